/*
 * Draws the selected character skin across eleven renderers, one for each sprite of
 * MainCharacterSkin. Eight of the sprites are also kept in fields and read through properties, so
 * other code can get the current skin's poses; the roll and head sprites go only to their
 * renderers. These properties stay null until the first ApplySkin, which BaseSkinReceiver runs in
 * Awake.
 */
using UnityEngine;

namespace peldador.Skyfish.Inventory.Skins.MainCharacter
{
    public class MainCharacterSkinReceiver : BaseSkinReceiver<MainCharacterSkin>
    {
        [SerializeField]
        private SpriteRenderer _bodyIdle;
        [SerializeField]
        private SpriteRenderer _bodyRoll;
        [SerializeField]
        private SpriteRenderer _bodyRun;
        [SerializeField]
        private SpriteRenderer _bodyRunBack;
        [SerializeField]
        private SpriteRenderer _bodyWalk;
        [SerializeField]
        private SpriteRenderer _capeIdle;
        [SerializeField]
        private SpriteRenderer _capeRoll;
        [SerializeField]
        private SpriteRenderer _capeRun;
        [SerializeField]
        private SpriteRenderer _capeWalk;
        [SerializeField]
        private SpriteRenderer _head;
        [SerializeField]
        private SpriteRenderer _runBack;

        private Sprite _mBodyIdle;
        private Sprite _mBodyRun;
        private Sprite _mBodyRunBack;
        private Sprite _mBodyWalk;
        private Sprite _mCapeIdle;
        private Sprite _mCapeRun;
        private Sprite _mCapeRunBack;
        private Sprite _mCapeWalk;

        public Sprite BodyIdle
        {
            get { return _mBodyIdle; }
        }

        public Sprite BodyRun
        {
            get { return _mBodyRun; }
        }

        public Sprite BodyRunBack
        {
            get { return _mBodyRunBack; }
        }

        public Sprite BodyWalk
        {
            get { return _mBodyWalk; }
        }

        public Sprite CapeIdle
        {
            get { return _mCapeIdle; }
        }

        public Sprite CapeRun
        {
            get { return _mCapeRun; }
        }

        /// <summary>
        /// Returns the skin's RunBack sprite; the skin has no separate cape run-back sprite.
        /// </summary>
        public Sprite CapeRunBack
        {
            get { return _mCapeRunBack; }
        }

        public Sprite CapeWalk
        {
            get { return _mCapeWalk; }
        }

        protected override MainCharacterSkin GetSkin()
        {
            return SkinRetriever.GetMainCharacterSkin(InventoryManager.Datasource.SelectedMainCharacterSkin);
        }

        /// <summary>
        /// Every renderer must be assigned in the inspector. A missing one throws partway through,
        /// leaving the earlier renderers and fields on the new skin and the later ones on the old.
        /// </summary>
        protected override void ApplySkin(MainCharacterSkin skin)
        {
            // The chained assignment stores the sprite in the field and puts the same sprite on
            // the renderer.
            _bodyIdle.sprite = _mBodyIdle = skin.BodyIdle;
            _bodyRoll.sprite = skin.BodyRoll;
            _bodyRun.sprite = _mBodyRun = skin.BodyRun;
            _bodyRunBack.sprite = _mBodyRunBack = skin.BodyRunBack;
            _bodyWalk.sprite = _mBodyWalk = skin.BodyWalk;
            _capeIdle.sprite = _mCapeIdle = skin.CapeIdle;
            _capeRoll.sprite = skin.CapeRoll;
            _capeRun.sprite = _mCapeRun = skin.CapeRun;
            _capeWalk.sprite = _mCapeWalk = skin.CapeWalk;
            _head.sprite = skin.Head;
            // The runBack renderer and CapeRunBack both take skin.RunBack.
            _runBack.sprite = _mCapeRunBack = skin.RunBack;
        }
    }
}

/*
 * Skin asset for the main character: eleven inspector-set sprites for the body poses, the cape
 * poses, the head and a run-back pose, each read through a read-only property.
 * MainCharacterSkinReceiver copies each of them onto its own renderer when the skin is applied.
 */
using UnityEngine;

namespace peldador.Skyfish.Inventory.Skins.MainCharacter
{
    public class MainCharacterSkin : BaseSkin
    {
        [SerializeField]
        private Sprite _bodyIdle;
        /// <summary>
        /// The receiver draws the roll sprites and the head but does not expose them as properties,
        /// unlike the other body and cape poses.
        /// </summary>
        [SerializeField]
        private Sprite _bodyRoll;
        [SerializeField]
        private Sprite _bodyRun;
        [SerializeField]
        private Sprite _bodyRunBack;
        [SerializeField]
        private Sprite _bodyWalk;
        [SerializeField]
        private Sprite _capeIdle;
        [SerializeField]
        private Sprite _capeRoll;
        [SerializeField]
        private Sprite _capeRun;
        [SerializeField]
        private Sprite _capeWalk;
        [SerializeField]
        private Sprite _head;
        /// <summary>
        /// Kept apart from BodyRunBack; the receiver draws it on its runBack renderer and exposes
        /// it as CapeRunBack.
        /// </summary>
        [SerializeField]
        private Sprite _runBack;

        public Sprite BodyIdle
        {
            get
            {
                return _bodyIdle;
            }
        }

        public Sprite BodyRoll
        {
            get
            {
                return _bodyRoll;
            }
        }

        public Sprite BodyRun
        {
            get
            {
                return _bodyRun;
            }
        }

        /// <summary>
        /// The body's run-back pose; RunBack is a separate sprite.
        /// </summary>
        public Sprite BodyRunBack
        {
            get
            {
                return _bodyRunBack;
            }
        }

        public Sprite BodyWalk
        {
            get
            {
                return _bodyWalk;
            }
        }

        public Sprite CapeIdle
        {
            get
            {
                return _capeIdle;
            }
        }

        public Sprite CapeRoll
        {
            get
            {
                return _capeRoll;
            }
        }

        public Sprite CapeRun
        {
            get
            {
                return _capeRun;
            }
        }

        public Sprite CapeWalk
        {
            get
            {
                return _capeWalk;
            }
        }

        public Sprite Head
        {
            get
            {
                return _head;
            }
        }

        public Sprite RunBack
        {
            get
            {
                return _runBack;
            }
        }
    }
}

using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Text;
using peldador.tk2d;
using UnityEngine;

namespace peldador.Skyfish.Views.LayerSystemViews
{
    /// <summary>
    /// Name card of a boss, shown while the boss presents itself; it removes its own layer once the
    /// datapack's display time has passed.
    /// </summary>
    public class BossFightIntroView : IInputReceivable
    {
        public delegate void BossFightIntroViewHandler(BossFightIntroView view);

        /// <summary>
        /// Fires when the removal animation begins.
        /// </summary>
        public event BossFightIntroViewHandler Closed;

        [SerializeField]
        private tk2dTextMesh _bossNameTextMesh;

        private BossFightIntroViewDatapack mDatapack;

        public override void OnStart()
        {
            GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () =>
            {
                LayerManager.Instance.RemoveLayer(gameObject, false, true);
            }, 1, mDatapack.DisplayTime);
        }

        public override void OnDataPackReceived(object dataPack)
        {
            mDatapack = (BossFightIntroViewDatapack)dataPack;

            string bossName = LocalizationManager.GetText(LocalizationFileName.UI, mDatapack.BossNameKey);
            TextMeshFormatter.FormatTextMeshFollowingTemplate(new Tk2dTextMeshContainer(_bossNameTextMesh), bossName);
        }

        public override void OnLayerEffectStarted(bool removing)
        {
            if (removing && Closed != null)
            {
                Closed(this);
            }
        }
    }

    public class BossFightIntroViewDatapack
    {
        /// <summary>
        /// The name of a boss is localized under its class name: BlowfishBoss gives
        /// "BLOWFISHBOSS_NAME".
        /// </summary>
        private const string BOSS_NAME_KEY_FORMAT = "{0}_NAME";

        private BossFightIntroViewDatapack(string bossNameKey, float displayTime)
        {
            BossNameKey = bossNameKey;
            DisplayTime = displayTime;
        }

        public string BossNameKey { get; private set; }

        /// <summary>
        /// Seconds of game time the card stays up.
        /// </summary>
        public float DisplayTime { get; private set; }

        public static BossFightIntroViewDatapack Create(MonoBehaviour boss, float displayTime)
        {
            return new BossFightIntroViewDatapack(string.Format(BOSS_NAME_KEY_FORMAT, boss.GetType().Name.ToUpperInvariant()), displayTime);
        }
    }
}

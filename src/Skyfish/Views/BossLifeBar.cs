/*
 * Shrinks a UI bar to show the boss's remaining life. Awake binds to the scene's boss only when
 * exactly one BaseBoss exists. The bar then rescales on each LifeChanged event, and its children
 * are switched on when the boss finishes its second presentation. OnDestroy detaches both
 * handlers, so the boss stops calling into a destroyed bar.
 */
using UnityEngine;

using peldador.Skyfish.Characters;
using peldador.Skyfish.Characters.Bosses;

using peldador.Utils;

namespace peldador.Skyfish.Views
{
    public class BossLifeBar : MonoBehaviour
    {
        [SerializeField]
        private GameObject _bar;

        [SerializeField]
        private GameObject _frame;

        [SerializeField]
        private GameObject _bg;

        private BaseBoss mBoss;
        private RectTransform mBarRectTransform;
        private float mMaxBarScale;

        private void Awake()
        {
            var bosses = FindObjectsOfType<BaseBoss>();

            if (bosses.Length == 1)
            {
                this.mBoss = bosses[0];

                this.mBoss.LifeChanged += this.HandleBossLifeChanged;
                this.mBoss.FinishedSecondPresentation += this.HandleBossFinishedSecondPresentation;

                this.mBarRectTransform = this._bar.GetComponent<RectTransform>();
                // The bar's starting X scale stands for full life.
                this.mMaxBarScale = this.mBarRectTransform.localScale.x;
            }
        }

        private void HandleBossFinishedSecondPresentation(BaseBoss boss)
        {
            this.transform.GetChildren().ForEach(child => child.gameObject.SetActive(true));
        }

        private void HandleBossLifeChanged(Character character)
        {
            // The width is the life fraction times the full scale: 30 of 120 life with a full
            // scale of 2 gives 0.25 × 2 = 0.5. The float cast makes the division fractional.
            this.mBarRectTransform.localScale =
                new Vector3((float)this.mBoss.CurrentLife / this.mBoss.MaxLife * this.mMaxBarScale, 1, 1);
        }

        private void OnDestroy()
        {
            if (this.mBoss != null)
            {
                this.mBoss.LifeChanged -= this.HandleBossLifeChanged;
                this.mBoss.FinishedSecondPresentation -= this.HandleBossFinishedSecondPresentation;
            }
        }
    }
}

/*
 * Shows a waiting layer whose cancel button stays hidden until APPEAR_CANCEL_BTN_TIME seconds have
 * passed. The owner closes it with ExternalClose. A user cancel, by button or by BACK, PAUSE or
 * COMMIT, closes it through InternalClose(true) and also invokes WindowClosedFromInside, so the
 * owner can tell the two cases apart.
 */
using peldador.Skyfish.Controllers;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using UnityEngine;

namespace peldador.Skyfish.Views.LayerSystemViews
{
    public class PleaseWaitView : IInputReceivable
    {
        public delegate void WindowClosedFromInsideDelegate();

        [SerializeField]
        private GameObject _cancelButtonObj;

        private const float APPEAR_CANCEL_BTN_TIME = 10;

        private float mButtonAppearElapsed;

        /// <summary>
        /// Invoked only for closes started by the user, never by ExternalClose.
        /// </summary>
        public WindowClosedFromInsideDelegate WindowClosedFromInside;

        void Awake()
        {
            // The button starts hidden, and Update reveals it later.
            _cancelButtonObj.SetActive(false);
        }

        public override void OnStart()
        {
            RegisterButtonAction(_cancelButtonObj.name, (gameObj) =>
            {

            }, (gameobject) =>
            {
                InternalClose(true);
            });
        }

        public override bool OnTestGenericInput()
        {
            // Controller cancel is accepted only once the cancel button is visible.
            if (_cancelButtonObj.activeSelf)
            {
                if (ControllerManager.TestCommandUp(CommandTags.BACK) ||
                    ControllerManager.TestCommandUp(CommandTags.PAUSE) ||
                    ControllerManager.TestCommandUp(CommandTags.COMMIT))
                {
                    InternalClose(true);
                    return true;
                }
            }
	       
            return base.OnTestGenericInput();
        }

        public void ExternalClose()
        {
            InternalClose(false);
        }

        private void InternalClose(bool fromInside)
        {
            if (fromInside && WindowClosedFromInside != null)
            {
                WindowClosedFromInside();
            }

            LayerManager.Instance.RemoveLayer(gameObject, false, true);
        }

        void Update()
        {
            if (!_cancelButtonObj.activeSelf)
            {
                // The timer uses Time.deltaTime, so it counts scaled time. Counting stops once the
                // button is active, because the check above then fails.
                mButtonAppearElapsed += Time.deltaTime;
                if (mButtonAppearElapsed.Compare(APPEAR_CANCEL_BTN_TIME) >= 0)
                {
                    _cancelButtonObj.SetActive(true);
                }
            }
        }
    }
}

/*
 * Ties the base lifetime callbacks to Unity's cycle: activation fires on Start and sleep on
 * OnDestroy.
 */
namespace peldador.Skyfish {

    public class DefaultObjectLifetimeController : BaseObjectLifetimeController {

        #region Unity Methods

        void Start() {

            InvokeOnActivate();
        }

        void OnDestroy() {

            InvokeOnSleep();
        }

        #endregion
    }
}

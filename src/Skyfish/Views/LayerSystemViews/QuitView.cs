using peldador.Skyfish.Controllers;
using peldador.Utils.LayerSystem;
using UnityEngine;

namespace peldador.Skyfish.Views.LayerSystemViews
{
	/// <summary>
	/// Asks for confirmation before quitting the application. "YesButton" quits, while "NoButton",
	/// the BACK command and Escape all remove this layer and leave the screen underneath in place.
	/// The buttons are found by those fixed names, so the prefab's objects must carry them.
	/// </summary>
	public class QuitView : SelectableItemContainerView
	{
        public override void OnStart()
        {
            //Register Buttons
            RegisterButtonAction("NoButton", (gameObj) =>
            {
				
            }, (gameobject) =>
            {
                Cancel();
            });

            RegisterButtonAction("YesButton", (gameObj) =>
            {
				
            }, (gameobject) =>
            {
                Quit();
            });
        }

        public override bool OnTestGenericInput()
        {
            // BACK is checked before the base class, so it cancels instead of acting on the
            // current selection.
            if (ControllerManager.TestCommandUp(CommandTags.BACK))
            {
                Cancel();
                return true;
            }

            return base.OnTestGenericInput();
        }

        private void Cancel()
        {
            LayerManager.Instance.RemoveLayer(gameObject, false, true);
        }

        private void Quit()
        {
            Application.Quit();
        }

        public override bool OnEscapeKeyDown()
        {
            Cancel();
            return true;
        }
	}
}

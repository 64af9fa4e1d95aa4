/*
 * Sits on an animated child object and forwards its animation events to the parent Chest's private
 * handlers by name. RequireReceiver makes Unity log an error if no handler receives the message.
 */
using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish.Objects
{
	public class ChestAnimationBridge : MonoBehaviour
	{
		private Chest mChest;
		
		private void Awake ()
		{
			mChest = GetComponentInParent<Chest> ();
		}

		public void OnOpeningAnimationEnded ()
		{
			mChest.SendMessage("OnOpeningAnimationEnded", SendMessageOptions.RequireReceiver);
		}

		public void OnGlowStarted ()
		{
			mChest.SendMessage ("OnGlowStarted", SendMessageOptions.RequireReceiver);
		}
	}
}

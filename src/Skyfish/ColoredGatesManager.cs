/*
 * Gathers the red/yellow gates and switches found under the scene's root objects at startup and
 * keeps them in step. When any switch starts moving toward a color, every other switch is set to
 * the same state. When a switch settles on red or yellow, each gate re-checks whether it should
 * open.
 */
using peldador.Skyfish.Objects;
using peldador.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Skyfish
{
	public class ColoredGatesManager : MonoBehaviour
	{
		private List<RedYellowGate> mGates = new List<RedYellowGate> ();
		private List<RedYellowSwitch> mLevers = new List<RedYellowSwitch> ();

		private void Awake ()
		{
			FindObjectsOfType<GameObject>().Where(obj => obj.transform.parent == null).ForEach (gameObj => {
				mGates.AddRange (gameObj.GetComponentsInChildren<RedYellowGate> ());
				mLevers.AddRange (gameObj.GetComponentsInChildren<RedYellowSwitch> ());
			});
			mLevers.ForEach (lever => {
				lever.StateChanged += HandleColoredLeverStateChanged;
			});
		}

		private void HandleColoredLeverStateChanged (object sender, RedYellowSwitch.StateChangedEventArgs e)
		{
			if (e.NewState == RedYellowSwitch.eColoredLeverStates.GoingToRed ||
				e.NewState == RedYellowSwitch.eColoredLeverStates.GoingToYellow) {
				// The sender is excluded so it is not switched a second time.
				mLevers.Except(sender as RedYellowSwitch).ForEach (lever => {
					lever.SwitchState (e.NewState, false);
				});
			}
			if (e.NewState == RedYellowSwitch.eColoredLeverStates.Red ||
				e.NewState == RedYellowSwitch.eColoredLeverStates.Yellow) {
				mGates.ForEach (gate => {
					// The first switch's color stands for the shared color. The list is non-empty
					// here, because only a registered switch can raise this event.
					gate.CheckGateOpen (RedYellowSwitch.GATE_COLOR_TO_BOOL_CONVERSION [mLevers [0].CurrentColor]);
				});
			}
		}
	}
}

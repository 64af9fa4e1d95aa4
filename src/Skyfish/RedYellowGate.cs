/*
 * Gate whose behaviour follows _gateColor. The color's entry in
 * RedYellowSwitch.GATE_COLOR_TO_BOOL_CONVERSION gives the initial open value and is compared with
 * each incoming clear state. The gate uses the ColoredLever opening mode, hands its color to the
 * gate base, has no camera animation, and ignores trigger entries and warnable listening.
 */
using peldador.Skyfish.Characters;
using peldador.Skyfish.Objects;
using UnityEngine;
using peldador.Utils;

namespace peldador.Skyfish
{
	public class RedYellowGate : Gate
	{
		#region SerializedFields
		[SerializeField]
		private RedYellowSwitch.eColoredGateColors _gateColor;
		#endregion

		#region Override Methods
		protected override bool ConvertClearState(bool clearState)
		{
			// If the color maps to true, the clear state passes through unchanged; if it maps to
			// false, the clear state is inverted.
			return (RedYellowSwitch.GATE_COLOR_TO_BOOL_CONVERSION[this._gateColor] == clearState);
		}

		protected override bool TryOverrideInitiallyOpenedValue()
		{
			return (RedYellowSwitch.GATE_COLOR_TO_BOOL_CONVERSION[this._gateColor]);
		}

		protected override bool TryOverrideHasCameraAnimationValue()
		{
			return (false);
		}

		protected override bool TryOverrideGetOpened(bool opened)
		{
			return (opened);
		}

		protected override void HandleTriggerEnter(Collider collider)
		{
		}

		protected override void OnWillConfigGateOpeningMode(GateBase gateBaseScript)
		{
			gateBaseScript.SetGateColor(this._gateColor);
		}

		protected override void AssertAndListenWarnable(Warnable warnableScript)
		{
		}

		protected override Gate.eGateOpeningMode GetGateOpeningMode()
		{
			return (Gate.eGateOpeningMode.ColoredLever);
		}
		#endregion
	}
}

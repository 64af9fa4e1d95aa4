/*
 * Completes the objective on every press of the child lever and shows a sword balloon. The hook
 * variant reuses this and only changes the icon.
 */
using peldador.Skyfish.Characters;
using peldador.Skyfish.Controllers;
using peldador.Skyfish.Objects;
using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish {
	public class TinyFishHighlightable_TimedLeverAttack : AbstractTinyFishHighlightable
	{
		protected override void OnDidAwake()
		{
			GetComponentInChildren<LeverSwitch>().LeverPressed += HandleLeverPressed;
		}

        /// <summary>
        /// There is no unsubscribe, so each press raises completion again.
        /// </summary>
        private void HandleLeverPressed(object sender, System.EventArgs e) {
			OnHighlightableObjectiveCompleted();
		}
		
		protected override Vector3 GetFishPositioningOffset()
		{
			return new Vector3 (0, 150, 0);
		}
		
		protected override TinyFlyingFish.eBalloonIconTypes GetBalloonIconType()
		{
			return TinyFlyingFish.eBalloonIconTypes.Sword;
		}
	}
}

/*
 * Completes the objective each time the child scripted box begins being pulled, and shows a hook
 * balloon. It does not unsubscribe, so repeated pulls raise completion again.
 */
using peldador.Skyfish.Characters;
using peldador.Skyfish.Controllers;
using peldador.Skyfish.Objects;
using peldador.Skyfish.HookPullable;
using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish {
	public class TinyFishHighlightable_ScriptedBox : AbstractTinyFishHighlightable
	{
		protected override void OnDidAwake()
		{
			GetComponentInChildren<ScriptedBox>().BeganPulling += HandleBeganPulling;
		}

        private void HandleBeganPulling(object sender, System.EventArgs e) {
			OnHighlightableObjectiveCompleted();
		}
		
		protected override Vector3 GetFishPositioningOffset()
		{
			return new Vector3 (0, 230, -10);
		}
		
		protected override TinyFlyingFish.eBalloonIconTypes GetBalloonIconType()
		{
			return TinyFlyingFish.eBalloonIconTypes.Hook;
		}
	}
}

/*
 * Variant of the armorfish highlight that completes the objective when a hook attaches or when the
 * enemy dies. It never shows or hides the attack tutorial, and it shows a hook balloon.
 */
using UnityEngine;
using peldador.Utils;
using peldador.Skyfish.Characters;
using peldador.Skyfish.Characters.Enemies;
using peldador.Skyfish.Controllers;
using System;

namespace peldador.Skyfish
{
	public class TinyFishHighlightable_PullableArmorfish : TinyFishHighlightable_Armorfish
	{
		protected override void OnDidAwake()
		{
			// Both handlers attach to the same first SimpleFishEnemy found, and the base call adds
			// the death handler.
			GetComponentInChildren<SimpleFishEnemy>().HookAttached += HandleHookAttachedOnArmorfish;
			base.OnDidAwake ();
		}

        protected override void HandleArmorfishDied(Character character)
		{
			OnHighlightableObjectiveCompleted();
		}

        private void HandleHookAttachedOnArmorfish(object sender, EventArgs e) {
			OnHighlightableObjectiveCompleted();
		}
		
        public override void OnTinyFishActivatedHeyListen() {
			
		}
		
		protected override TinyFlyingFish.eBalloonIconTypes GetBalloonIconType()
		{
			return TinyFlyingFish.eBalloonIconTypes.Hook;
		}
	}
}

/*
 * Points the fish at an armorfish. When the fish calls for attention, the attack tutorial is
 * shown; when the child enemy dies, the objective is completed and that tutorial is hidden. The
 * balloon shows a sword.
 */
using UnityEngine;
using peldador.Utils;
using peldador.Skyfish.Characters;
using peldador.Skyfish.Characters.Enemies;
using peldador.Skyfish.Views;

namespace peldador.Skyfish
{
	public class TinyFishHighlightable_Armorfish : AbstractTinyFishHighlightable
	{
		#region Protected methods
		
		protected override void OnDidAwake()
		{
			GetComponentInChildren<SimpleFishEnemy>().Death += HandleArmorfishDied;
		}

        /// <summary>
        /// Virtual so a subclass can complete the objective without touching the attack tutorial.
        /// </summary>
        protected virtual void HandleArmorfishDied(Character character)
		{
			OnHighlightableObjectiveCompleted();
			OnScreenController.SetAttackTutorialActivation(false);
		}

		protected override Vector3 GetFishPositioningOffset()
		{
			return new Vector3 (0f, 275f, 0f);
		}
		
        public override void OnTinyFishActivatedHeyListen() {
            OnScreenController.SetAttackTutorialActivation(true);
        }
		
		protected override TinyFlyingFish.eBalloonIconTypes GetBalloonIconType()
		{
			return TinyFlyingFish.eBalloonIconTypes.Sword;
		}
		
		#endregion
	}
}

/*
 * Completes the objective when the child totem raises Destroyed, and shows a sword balloon. Unlike
 * every other highlight here, the fish offset also shifts in x.
 */
using UnityEngine;
using peldador.Utils;
using peldador.Skyfish.Characters;
using peldador.Skyfish.Characters.Enemies;
using peldador.Skyfish.Controllers;
using peldador.Skyfish.Objects;

namespace peldador.Skyfish
{
	public class TinyFishHighlightable_Totem : AbstractTinyFishHighlightable
	{
		protected override void OnDidAwake()
		{
			// Subscribes to the first Totem found under this object.
			GetComponentInChildren<Totem>().Destroyed += HandleTotemDestroyed;
		}

        private void HandleTotemDestroyed(Totem totem) {
			OnHighlightableObjectiveCompleted();
		}
		
		protected override Vector3 GetFishPositioningOffset()
		{
			return new Vector3 (-65, 200, -55);
		}
		
		protected override TinyFlyingFish.eBalloonIconTypes GetBalloonIconType()
		{
			return TinyFlyingFish.eBalloonIconTypes.Sword;
		}
	}
}

/*
 * Same lever behavior as the attack variant, with a hook balloon instead of a sword.
 */
using peldador.Skyfish.Characters;
using peldador.Skyfish.Controllers;
using peldador.Skyfish.Objects;
using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish {
	public class TinyFishHighlightable_TimedLeverHook : TinyFishHighlightable_TimedLeverAttack {
		protected override TinyFlyingFish.eBalloonIconTypes GetBalloonIconType()
		{
			return TinyFlyingFish.eBalloonIconTypes.Hook;
		}
	}
}

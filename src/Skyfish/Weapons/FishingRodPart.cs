/*
 * Abstract base for rod parts that report completion, canceled or not, through the Finished event.
 */
using UnityEngine;

namespace peldador.Skyfish.Weapons
{
	public abstract class FishingRodPart : MonoBehaviour
	{
		public delegate void FishingRodPartFinishHandler(FishingRodPart slasher, bool canceled);

		public event FishingRodPartFinishHandler Finished;

		protected virtual void Finish(bool canceled)
		{
			Finished(this, canceled);
		}
	}
}

/*
 * Calls the GameTimeScheduler when the component starts, passing DoActionDelegate and a delay
 * drawn between zero and _maximumDelayTime, and removes that delegate on destroy.
 */
using UnityEngine;

namespace peldador.Utils
{
	public class RandomTimeActionMaker : MonoBehaviour
	{
		[SerializeField]
		private float _maximumDelayTime = 1.0f;

		public System.Action DoActionDelegate {
			get;
			set;
		}

		/// <summary>
		/// DoActionDelegate must be set before Start, because the scheduler receives the value it
		/// holds at that moment.
		/// </summary>
		private void Start()
		{
			float randomDelayTime = Random.Range(0, _maximumDelayTime);
			GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, DoActionDelegate, 1, randomDelayTime);
		}

		private void OnDestroy()
		{
			GameTimeScheduler.RemoveAll(DoActionDelegate);
		}
	}
}

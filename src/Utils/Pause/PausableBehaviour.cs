/*
 * Base MonoBehaviour whose per-frame work runs only while unpaused; subclasses override
 * UpdateWhenNotPaused instead of Update and react to pause changes through OnPauseStateChanged.
 */
using UnityEngine;

namespace peldador.Utils.Pause
{
	public class PausableBehaviour : MonoBehaviour
	{
		public delegate void PauseStateHandler(PausableBehaviour pausableBehaviour);

		public event PauseStateHandler PauseStateChanged;

		private bool _mIsPaused;

		public bool IsPaused
		{
			get
			{
				return _mIsPaused;
			}
		}

		void Update()
		{
			if (IsPaused == false)
			{
				UpdateWhenNotPaused();
			}
		}

		/// <summary>
		/// The flag is set before the hook and the event run, so both see the new IsPaused value.
		/// </summary>
		internal void Pause(bool isPaused)
		{
			_mIsPaused = isPaused;

			OnPauseStateChanged();
			
			if (PauseStateChanged != null)
			{
				PauseStateChanged(this);
			}
		}

		protected virtual void OnPauseStateChanged()
		{
		}

		protected virtual void UpdateWhenNotPaused()
		{
		}
	}
}

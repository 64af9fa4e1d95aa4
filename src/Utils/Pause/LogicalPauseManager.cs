/*
 * Singleton pause manager that reacts to each lock change by passing the new paused flag to every
 * PausableBehaviour that FindObjectsOfType returns.
 */
using System;
using UnityEngine;

namespace peldador.Utils.Pause
{
	public class LogicalPauseManager : BasePauseManager
	{
		public static LogicalPauseManager Instance { get; private set; }
		static LogicalPauseManager() { Instance = new LogicalPauseManager(); }
		
		protected override void HandlePauseStateChanged(bool isPaused)
		{
			UnityEngine.Object
				.FindObjectsOfType<PausableBehaviour>()
				.ForEach(pausableBehaviour => { pausableBehaviour.Pause(isPaused); });
		}
	}
}

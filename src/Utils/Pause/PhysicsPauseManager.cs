using UnityEngine;
using System;
using peldador.Utils;

namespace peldador.Utils.Pause
{
	/// <summary>
	/// <para>Gerencia a pausa do jogo através de semáforos e de uma política de pausa customizada.
	/// A política é implementada por meio de notificação de mudanças no estado da pausa.</para>
	/// </summary>
	public class PhysicsPauseManager : BasePauseManager
	{
		public static PhysicsPauseManager Instance { get; private set; }
		static PhysicsPauseManager() { Instance = new PhysicsPauseManager(); }
		
		protected override void HandlePauseStateChanged(bool isPaused)
		{
			// Each active group in the scene gets the new state. A group created while paused gets
			// no pause call.
			foreach (BasePausableBehaviourGroup group in
				UnityEngine.Object.FindObjectsOfType<BasePausableBehaviourGroup>())
			{
				group.SetPauseState(isPaused);
			}
		}
	}
}

using UnityEngine;

namespace peldador.Utils.Pause
{
	/// <summary>
	/// Essa classe que pausa componentes genéricos nessa classe.
	/// </summary>
	public abstract class BasePausableBehaviourGroupPlugin
	{
		/// <summary>
		/// Coloca o estado de pausa de um componente genérico, definindo o que deve
		/// ser feito ao despausar ou pausar.
		/// </summary>
		/// <param name="component">Componente que deve ser pausado ou despausado.</param>
		/// <param name="isPaused">If set to <c>true</c> if the object is paused.</param>
		public abstract void SetPauseState(Component component, bool isPaused);
	}
}

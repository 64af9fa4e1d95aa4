using UnityEngine;

namespace peldador.Utils.Pause
{
	/// <summary>
	/// <para>Gerencia a pausa do jogo através da mudança de velocidade do sistema de tempo da Unity.</para>
	/// </summary>
	public class TimeScalePauseManager : BasePauseManager
	{
		public static TimeScalePauseManager Instance { get; private set; }
		static TimeScalePauseManager() { Instance = new TimeScalePauseManager(); }
		
		/// <summary>
		/// Static, so the scale saved on pause is shared by every instance.
		/// </summary>
		private static float sOriginalTimeScale;

		/// <summary>
		/// <para>Maneja a mudança de estado de pausa deixando o Time.scale com 0, pausando o 
		/// jogo em sua essência, quando é chamado o método Pause e, quando é chamado o método
		/// Resume, volta para o valor normal. O valor normal anterior é mantido.</para>
		/// </summary>
		/// <param name="isPaused">Se o jogo foi pausado pelo gerenciador de pausa.</param>
		protected override void HandlePauseStateChanged(bool isPaused)
		{
			// This runs only when the lock state flips. For example, a scale of 0.5 is saved on
			// the first Pause and set back after the last Resume.
			if (isPaused)
			{
				// Armazena o valor anterior do Time.Scale.
				sOriginalTimeScale = Time.timeScale;
				Time.timeScale = Constants.PAUSED_TIME_SCALE;
			}
			else
			{
				// Restaura o valor antigo.
				Time.timeScale = sOriginalTimeScale;
			}
		}
	}
}

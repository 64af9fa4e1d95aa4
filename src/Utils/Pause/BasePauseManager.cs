using UnityEngine;
using peldador.Utils;

namespace peldador.Utils.Pause
{
	/// <summary>
	/// <para>Gerencia a pausa do jogo através de semáforos e de uma política de pausa customizada.
	/// A política é implementada por meio de notificação de mudanças no estado da pausa.</para>
	/// </summary>
	public abstract class BasePauseManager
	{
		/// <summary>
		/// The delegate receives the new state, which is true while at least one lock is held.
		/// </summary>
		public delegate void PauseStateChangedDelegate(bool isPaused);

		public event PauseStateChangedDelegate PauseStateChanged;

		private Semaphore mSemaphore;

		/// <summary>
		/// <para>Inicializa o gerenciador de pausa, criando um semáforo de pausa.</para>
		/// </summary>
		public BasePauseManager()
		{
			if (mSemaphore == null)
			{
				// The callback goes to the semaphore, and the manager's handlers run from there.
				mSemaphore = new Semaphore(SemaphoreStateChanged);	
			}
		}

		/// <summary>
		/// <para>Faz com que tudo que estiver usando esse gerenciador de pausa seja
		/// notificado de que o estado da pausa mudou.</para>
		/// </summary>
		/// <param name="semaphore">Semáforo de pausa.</param>
		private void SemaphoreStateChanged(Semaphore semaphore)
		{
			// Reacts only to its own semaphore.
			if (semaphore == mSemaphore)
			{
				// The subclass's own pause policy runs before any outside listener is told.
				HandlePauseStateChanged(semaphore.IsLocked);

				if (PauseStateChanged != null)
				{
					PauseStateChanged(semaphore.IsLocked);
				}
			}
		}

		/// <summary>
		/// <para>Lida com a mudança de estado da pausa.</para>
		/// </summary>
		/// <param name="isPaused">Informa se o jogo foi pausado, para casos de necessidade
		/// da classe filha.</param>
		protected abstract void HandlePauseStateChanged(bool isPaused);

		/// <summary>
		/// <para>Adiciona uma pausa no controlador de pausa. Se a pausa
		/// for adicionada mais de uma vez, será necessário despausar mais
		/// de uma vez.</para>
		/// </summary>
		public void Pause()
		{
			mSemaphore.AddLock();
		}

		/// <summary>
		/// <para>Remove a pausa do controlador de pausa. Pode ser necessário 
		/// usar mais de uma vez, dependendo de quantas vezes o efeito Pause
		/// tenha sido chamado antes.</para>
		/// </summary>
		public void Resume()
		{
			mSemaphore.RemoveLock();
		}
	}
}

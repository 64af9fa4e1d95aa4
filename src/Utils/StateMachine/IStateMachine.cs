namespace peldador.Utils.StateMachine
{
	/// <summary>
	/// State machine as its states see it: a prioritary state calls NotifyCompletion when it is
	/// done, which starts the next queued state.
	/// </summary>
	public interface IStateMachine<TOwner>
	{
		object RunningStateKey { get; }

		void AddState(object key, bool isPrioritary, IState<TOwner> state);

		void SetState(object key);

		void NotifyCompletion(object key);
	}
}

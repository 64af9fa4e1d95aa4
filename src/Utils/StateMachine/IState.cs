namespace peldador.Utils.StateMachine
{
	/// <summary>
	/// State of a StateMachine; Run is called with the machine's owner when the state starts.
	/// </summary>
	public interface IState<TOwner>
	{
		void Run(TOwner owner);
	}
}

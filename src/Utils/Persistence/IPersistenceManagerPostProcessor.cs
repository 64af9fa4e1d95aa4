namespace peldador.Utils.Persistence
{
	/// <summary>
	/// Step between a buffered persistence manager and its file interface: turns keys into stored
	/// keys and values into stored values and back.
	/// </summary>
	public interface IPersistenceManagerPostProcessor
	{
		string ProcessKey(string key);

		object ProcessFromInterface(string key, object defaultValue, System.Type typeOfValue, IPersistenceFileInterface persistenceFileInterface);

		void SaveToInterface(string key, object value, System.Type typeOfValue, IPersistenceFileInterface persistenceFileInterface);
	}
}

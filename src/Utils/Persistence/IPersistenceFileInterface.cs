namespace peldador.Utils.Persistence
{
	/// <summary>
	/// Key and value store that the persistence managers read and write, in the manner of
	/// PlayerPrefs.
	/// </summary>
	public interface IPersistenceFileInterface
	{
		bool HasKey(string key);

		float GetFloat(string key, float defaultValue);

		int GetInt32(string key, int defaultValue);

		string GetString(string key, string defaultValue);

		void SetFloat(string key, float value);

		void SetInt32(string key, int value);

		void SetString(string key, string value);

		void DeleteAll();

		void DeleteKey(string key);

		void Save();
	}
}

using System;

namespace peldador.Utils.Persistence
{
	/// <summary>
	/// Essa classe localiza-se entre a interface de persistência e o gerenciador e tem
	/// a função de realizar a manipulação de valores dependendo do tipo correto.
	/// </summary>
	public class DefaultPersistenceManagerPostProcessor : IPersistenceManagerPostProcessor
	{
		public object ProcessFromInterface(string key, object defaultValue, System.Type typeOfValue, IPersistenceFileInterface persistenceFileInterface)
		{
			object value = null;
			
			if (typeOfValue.Equals(typeof(float)))
			{
				// The unboxing cast throws if defaultValue is not exactly the same type.
				value = persistenceFileInterface.GetFloat(key, (float)defaultValue);
			}
			else if (typeOfValue.Equals(typeof(int)))
			{
				value = persistenceFileInterface.GetInt32(key, (int)defaultValue);
			}
			else if (typeOfValue.Equals(typeof(string)))
			{
				value = persistenceFileInterface.GetString(key, (string)defaultValue);
			}

			// Returns null for any type other than float, int or string.
			return value;
		}

		public void SaveToInterface(string key, object value, System.Type typeOfValue, IPersistenceFileInterface persistenceFileInterface)
		{
			if (typeOfValue.Equals(typeof(float)))
			{
				persistenceFileInterface.SetFloat(key, (float)value);
			}
			else if (typeOfValue.Equals(typeof(int)))
			{
				persistenceFileInterface.SetInt32(key, (int)value);
			}
			else if (typeOfValue.Equals(typeof(string)))
			{
				persistenceFileInterface.SetString(key, (string)value);
			}
		}

		public string ProcessKey(string key)
		{
			// The key is passed through as it is.
			return key;
		}
	}
}

using UnityEngine;
using System.Collections.Generic;
using System;

namespace peldador.Utils.Persistence
{
	/// <summary>
	/// Implementação de gerenciador de persistência que bufferiza todas as leituras e 
	/// escritas. Todas as atualizações são arquivadas pelos métodos Set apenas quando o
	/// desenvolver chamar o método Save manualmente.
	/// </summary>
	/// <remarks>Cuidado, este gerenciador consome recursos de armazenamento extras já que tudo é
	/// bufferado no momento que as chaves são carregadas e atualizadas.</remarks>
	public class BufferedPersistenceManager : PersistenceManager
	{
		public BufferedPersistenceManager(IPersistenceFileInterface persistenceFileInterface, IPersistenceManagerPostProcessor postProcessor)
			: base(persistenceFileInterface)
		{
			mPostProcessor = postProcessor;
		}

		public BufferedPersistenceManager(IPersistenceFileInterface persistenceFileInterface)
			: this(persistenceFileInterface, new DefaultPersistenceManagerPostProcessor())
		{

		}

		private IPersistenceManagerPostProcessor mPostProcessor;

		private Dictionary<string, object> mSettedKeysAndValues = new Dictionary<string, object>();
		private Dictionary<string, object> mGotKeysAndValues = new Dictionary<string, object>();
		private Dictionary<string, Type> mKeysAndTypes = new Dictionary<string, Type>();

		/// <summary>
		/// Caches the value under the raw key along with the type it was read as. A later read of
		/// the same key as another type returns defaultValue.
		/// </summary>
		private T GetValue<T>(string key, T defaultValue)
		{
			Type typeT = typeof(T);

			if (mGotKeysAndValues.ContainsKey(key))
			{
				if (mKeysAndTypes[key].Equals(typeT))
				{
					return (T)mGotKeysAndValues[key];
				}
				else
				{
					return defaultValue;
				}
			}
			
			string processedKey = mPostProcessor.ProcessKey(key);
			// The cast fails if the post-processor returns null, which happens when T is not
			// float, int or string.
			T returnedValue = (T)mPostProcessor.ProcessFromInterface(
				processedKey, defaultValue, typeT, PersistenceFileInterface);

			mGotKeysAndValues.Add(key, returnedValue);
			mKeysAndTypes.Add(key, typeT);

			return returnedValue;
		}

		private void SetValue<T>(string key, T value)
		{
			Type typeT = typeof(T);

			if (mGotKeysAndValues.ContainsKey(key))
			{
				mGotKeysAndValues[key] = value;
				mKeysAndTypes[key] = typeT;
			}
			else
			{
				mGotKeysAndValues.Add(key, value);
				mKeysAndTypes.Add(key, typeT);
			}

			// Only keys that were set get written by Save. Keys that were only read stay in the
			// read cache.
			if (mSettedKeysAndValues.ContainsKey(key))
			{
				mSettedKeysAndValues[key] = value;
			}
			else
			{
				mSettedKeysAndValues.Add(key, value);
			}
		}

		public override float GetFloat(string key, float defaultValue)
		{
			return GetValue<float>(key, defaultValue);
		}

		public override int GetInt32(string key, int defaultValue)
		{
			return GetValue<int>(key, defaultValue);
		}

		public override string GetString(string key, string defaultValue)
		{
			return GetValue<string>(key, defaultValue);
		}

		public override void SetFloat(string key, float value)
		{
			SetValue<float>(key, value);
		}

		public override void SetInt32(string key, int value)
		{
			SetValue<int>(key, value);
		}

		public override void SetString(string key, string value)
		{
			SetValue<string>(key, value);
		}

		public override void DeleteKey(string key)
		{
			// The store uses the processed key, and the caches use the raw key.
			string processedKey = mPostProcessor.ProcessKey(key);
			
			base.DeleteKey(processedKey);
			mSettedKeysAndValues.Remove(key);
			mGotKeysAndValues.Remove(key);
			mKeysAndTypes.Remove(key);
		}

		public override void DeleteAll()
		{
			// Set keys and read-only cached entries are all dropped, so no later Get returns a
			// value that DeleteAll removed from the store.
			mSettedKeysAndValues.Clear();
			mGotKeysAndValues.Clear();
			mKeysAndTypes.Clear();

			base.DeleteAll();
		}

		public override bool HasKey(string key)
		{
			// A cached key counts as present even before Save writes it.
			if (mGotKeysAndValues.ContainsKey(key))
			{
				return true;
			}
			else
			{
				string processedKey = mPostProcessor.ProcessKey(key);
				return base.HasKey(processedKey);
			}
		}

		private void SaveValue(string key, object value, Type typeOfValue)
		{
			string processedKey = mPostProcessor.ProcessKey(key);
			mPostProcessor.SaveToInterface(
				processedKey, value, typeOfValue, PersistenceFileInterface);
		}

		/// <summary>
		/// Use essa função para escrever as alterações no arquivo de estado.
		/// </summary>
		public override void Save()
		{
			// Every value set since construction is written again on each Save, because this
			// dictionary is never cleared.
			foreach (string key in mSettedKeysAndValues.Keys)
			{
				object value = mSettedKeysAndValues[key];
				Type typeOfValue = mKeysAndTypes[key];

				SaveValue(key, value, typeOfValue);
			}

			base.Save();
		}
	}
}

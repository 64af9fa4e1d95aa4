/*
 * Post-processor for BufferedPersistenceManager that stores float, int and string values as
 * encrypted strings and can optionally encrypt the keys as well. BufferedPersistenceManager runs
 * each key through ProcessKey before calling the load and save methods, so they receive the
 * already processed key. Unlike SafePersistenceManager, no salt is added, so any value that
 * decrypts is accepted.
 */
using peldador.Utils.Security;
using System;

namespace peldador.Utils.Persistence
{
	public class SafePersistenceManagerPostProcessor : IPersistenceManagerPostProcessor
	{
		private ICryptoProcessor mCryptoProcessor;
		private bool mScrambleKeys;

		public SafePersistenceManagerPostProcessor(ICryptoProcessor cryptoProcessor, bool scrambleKeys = false)
		{
			mCryptoProcessor = cryptoProcessor;
			mScrambleKeys = scrambleKeys;
		}

		/// <summary>
		/// Reads the stored text, then converts it to the requested type; on a failed parse, or a
		/// type other than float, int or string, the caller's default object is returned unchanged.
		/// </summary>
		public object ProcessFromInterface(string key, object defaultValue, System.Type typeOfValue, IPersistenceFileInterface persistenceFileInterface)
		{
			string value = GetStringValue(key, defaultValue, persistenceFileInterface);
			object returnedValue = defaultValue;

			if (typeOfValue.Equals(typeof(float)))
			{
				float returnedFloat;
				
				if (float.TryParse(value, out returnedFloat))
				{
					returnedValue = returnedFloat;
				}
			}
			else if (typeOfValue.Equals(typeof(int)))
			{
				int returnedInt;
				
				if (int.TryParse(value, out returnedInt))
				{
					returnedValue = returnedInt;
				}
			}
			else if (typeOfValue.Equals(typeof(string)))
			{
				returnedValue = value;
			}

			return returnedValue;
		}

		/// <summary>
		/// Values of any other type are not written at all.
		/// </summary>
		public void SaveToInterface(string key, object value, System.Type typeOfValue, IPersistenceFileInterface persistenceFileInterface)
		{
			if (typeOfValue.Equals(typeof(float))
			    || typeOfValue.Equals(typeof(int))
			    || typeOfValue.Equals(typeof(string)))
			{
				SetStringValue(key, value, persistenceFileInterface);
			}
		}

		private string GetStringValue(string key, object defaultValue, IPersistenceFileInterface persistenceFileInterface)
		{
			string defaultValueString = defaultValue != null ? defaultValue.ToString() : null;
			// The default is encrypted so that a missing key returns text that decrypts back to
			// the default's string form.
			string encryptedDefaultStringValue = defaultValueString != null ? EncryptValue(defaultValueString) : null;
			string value = persistenceFileInterface.GetString(key, encryptedDefaultStringValue);

			// Null is only mapped back here when no default was given.
			if (value == null)
			{
				return defaultValueString;
			}

			try
			{
				string decryptedValue = DecryptValue(value);
				return decryptedValue;
			}
			catch (UnableToDecryptException)
			{
				// A value that fails to decrypt is read as the default text, which the type
				// conversion then handles.
				return defaultValueString;
			}
		}

		private void SetStringValue(string key, object value, IPersistenceFileInterface persistenceFileInterface)
		{
			string encryptedValue = EncryptValue(value.ToString());
			persistenceFileInterface.SetString(key, encryptedValue);
		}

		private string EncryptValue(string value)
		{
			return mCryptoProcessor.Encrypt(value);
		}

		private string DecryptValue(string value)
		{
			return mCryptoProcessor.Decrypt(value);
		}

		/// <summary>
		/// With scrambling on, a key only finds its earlier entry if Encrypt returns the same text
		/// for the same key every time.
		/// </summary>
		public string ProcessKey(string key)
		{
			if (mScrambleKeys)
			{
				key = EncryptValue(key);
			}

			return key;
		}
	}
}

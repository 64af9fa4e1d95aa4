/*
 * Persistence manager that stores every value as the encrypted text of the salt followed by the
 * value's string form, and reads it back by decrypting and checking that the salt is a prefix.
 * Reads and writes go straight to the base manager's string methods, so numbers are written with
 * ToString and parsed back with TryParse. Any read that cannot be decrypted, lacks the salt or
 * fails to parse yields the caller's default.
 */
using System;
using peldador.Utils.Security;

namespace peldador.Utils.Persistence
{
	/// <summary>
	/// Gerenciador de persistência que armazena valores criptografados e com salt
	/// para dificultar a edição do arquivo. Esse gerenciador faz a carga e escrita
	/// imediatas.
	/// </summary>
	public class SafePersistenceManager : PersistenceManager
	{
		private string mSalt;
		private ICryptoProcessor mCryptoProcessor;

		public SafePersistenceManager(IPersistenceFileInterface persistenceFileInterface, ICryptoProcessor cryptoProcessor, string salt)
			: base(persistenceFileInterface)
		{
			mSalt = salt;
			mCryptoProcessor = cryptoProcessor;
		}

		public override string GetString(string key, string defaultValue)
		{
			return GetStringValue(key, defaultValue);
		}
		
		public override int GetInt32(string key, int defaultValue)
		{
			int result = defaultValue;
			
			// Example: stored text "abc" asked as an int fails TryParse, so defaultValue is
			// returned.
			if (int.TryParse(GetStringValue(key, defaultValue), out result))
			{
				return result;
			}
			else
			{
				return defaultValue;
			}
		}

		public override float GetFloat(string key, float defaultValue)
		{
			float result = defaultValue;
			
			if (float.TryParse(GetStringValue(key, defaultValue), out result))
			{
				return result;
			}
			else
			{
				return defaultValue;
			}
		}

		public override void SetString(string key, string value)
		{
			SetStringValue(key, value);
		}

		public override void SetInt32(string key, int value)
		{
			SetStringValue(key, value);
		}

		public override void SetFloat(string key, float value)
		{
			SetStringValue(key, value);
		}

		private string GetStringValue(string key, object defaultValue)
		{
			// The default is salted and encrypted as well, so a missing key comes back in the same
			// stored format and decrypts to the default's text.
			string defaultValueString = defaultValue != null ? defaultValue.ToString() : null;
			string encryptedDefaultStringValue = defaultValueString != null ? EncryptValue(defaultValueString) : null;
			string value = base.GetString(key, encryptedDefaultStringValue);

			// Null only arrives here when no default was given, and null is then returned.
			if (value == null)
			{
				return defaultValueString;
			}

			try
			{
				string decryptedValue = mCryptoProcessor.Decrypt(value);

				// A decrypted text that does not start with the salt is treated as not written by
				// this manager and yields the default.
				if (decryptedValue.IndexOf(mSalt) == 0)
				{
					string unsaltedValue = decryptedValue.Substring(mSalt.Length);
					return unsaltedValue;
				}
				else
				{
					return defaultValueString;
				}
			}
			catch (UnableToDecryptException)
			{
				// Decryption failure falls back to the default text; other exception types
				// propagate to the caller.
				return defaultValueString;
			}
		}

		private void SetStringValue(string key, object value)
		{
			string encryptedValue = EncryptValue(value.ToString());
			base.SetString(key, encryptedValue);
		}

		/// <summary>
		/// The salt goes in front of the value, which is the order GetStringValue relies on when it
		/// strips the prefix.
		/// </summary>
		private string EncryptValue(string value)
		{
			return mCryptoProcessor.Encrypt(mSalt + value);
		}
	}
}

/*
 * Exception raised when decryption fails. It keeps the input ciphertext in EncryptedValue and uses
 * the base default message.
 */
using System;

namespace peldador.Utils.Security
{
	public class UnableToDecryptException : Exception
	{
		private string _mEncryptedValue;

		public UnableToDecryptException (string encryptedValue) : base ()
		{
			_mEncryptedValue = encryptedValue;
		}

		public string EncryptedValue {
			get {
				return _mEncryptedValue;
			}
		}
	}
}

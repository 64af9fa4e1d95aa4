/*
 * Encrypts and decrypts strings with AES, taking the key and IV as UTF-8 text and exchanging
 * ciphertext as lowercase hexadecimal. Encrypt turns the text into UTF-8 bytes, writes them
 * through a CryptoStream and hex-encodes the result. Decrypt reverses those steps and replaces any
 * failure with UnableToDecryptException. Both directions use the key and IV held by one AesManaged
 * instance, so matching values are needed on each side.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace peldador.Utils.Security
{
	public class SymmetricCryptoProcessor : ICryptoProcessor
	{
		/// <summary>
		/// Lengths are checked in characters, but the key is turned into UTF-8 bytes. A
		/// 32-character key gives a 32-byte AES-256 key only when every character encodes to a
		/// single byte, and the same holds for the 16-character IV.
		/// </summary>
		private const uint KEY_LENGTH = 32;
		private const uint VECTOR_LENGTH = 16;

		private AesManaged mCryptoMethod;

		public SymmetricCryptoProcessor (string key, string vector)
		{
			if (string.IsNullOrEmpty (key)) {
				throw new ArgumentNullException("key");
			}
			if (key != null && key.Length != KEY_LENGTH) {
				throw new ArgumentException("A chave deve ter " + KEY_LENGTH + " caracteres!", "key");
			}
			// A null vector passes this check, but Encoding.GetBytes then throws
			// ArgumentNullException for it.
			if (vector != null && vector.Length != VECTOR_LENGTH) {
				throw new ArgumentException("O vector deve ter " + VECTOR_LENGTH + " caracteres!", "key");
			}

			mCryptoMethod = new AesManaged ();
			mCryptoMethod.Key = Encoding.UTF8.GetBytes(key);
			mCryptoMethod.IV = Encoding.UTF8.GetBytes(vector);
		}

		public string Decrypt (string value) 
		{
			try
			{
				// Any exception raised in here, such as bad hex, a wrong key or bad padding,
				// becomes UnableToDecryptException carrying the input. The original exception is
				// not attached.
				using (ICryptoTransform decryptor = mCryptoMethod.CreateDecryptor()) {
					byte[] valueBytes = FromHexString(value);
					using (MemoryStream memoryStream = new MemoryStream(valueBytes)) {
						using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read)) {
							List<byte> resultantBytes = new List<byte>();
							int byteValue;
							// Reads one byte at a time until the end of the stream; the decryptor
							// strips the final block's padding.
							while ((byteValue = cryptoStream.ReadByte()) != -1) {
								resultantBytes.Add ((byte)byteValue);
							}
							byte[] unencryptedValue = resultantBytes.ToArray ();
							return Encoding.UTF8.GetString (unencryptedValue, 0, unencryptedValue.Length );
						}
					}
				}
			}
			catch
			{
				throw new UnableToDecryptException (value);
			}
        }

        public string Encrypt (string value)
		{
			using (ICryptoTransform encryptor = mCryptoMethod.CreateEncryptor()) {
				using (MemoryStream memoryStream = new MemoryStream()) {
					using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write)) {
						byte[] valueBytes = Encoding.UTF8.GetBytes(value);
						cryptoStream.Write(valueBytes, 0, valueBytes.Length);
						// FlushFinalBlock writes the padded last block, so ToArray returns the
						// complete ciphertext. With the default PKCS7 padding, a 5-byte input
						// becomes one 16-byte block, which is 32 hex characters.
						cryptoStream.FlushFinalBlock();

						return ToHexString (memoryStream.ToArray());
					}
				}
			}
		}

		private string ToHexString (byte[] byteArray)
		{
			StringBuilder hex = new StringBuilder (byteArray.Length * 2);
			foreach (byte b in byteArray)
				hex.AppendFormat ("{0:x2}", b);
			return hex.ToString ();
		}

		private byte[] FromHexString (string hexString) 
		{
			// With an odd-length string, the last Substring(i, 2) throws, and Decrypt converts
			// that into UnableToDecryptException.
			byte[] raw = new byte[hexString.Length / 2];
			for (int i = 0; i < hexString.Length; i += 2) {
				raw [i / 2] = Byte.Parse(hexString.Substring(i, 2), NumberStyles.HexNumber);
			}
			return raw;
		}
	}
}

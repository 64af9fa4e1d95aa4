namespace peldador.Utils.Security
{
	/// <summary>
	/// Encrypts and decrypts strings; Decrypt(Encrypt(value)) gives value back.
	/// </summary>
	public interface ICryptoProcessor
	{
		string Encrypt(string value);

		string Decrypt(string value);
	}
}

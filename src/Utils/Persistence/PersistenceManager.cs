namespace peldador.Utils.Persistence
{
	/// <summary>
	/// Gerenciador de persitência de estado do jogo. Use esse gerenciador para armazenar estado do jogo para
	/// restaurar entre sessões, por exemplo. O gerenciador promove uma independência da plataforma de armazenamento
	/// e você pode aproveitar variadas implementações de interface de armazenamento como mecanismo interno de
	/// persistênca. O gerenciador oferece capacidades de guarda dos valores como strings, inteiros e float, que
	/// são os tipos mais básicos suportados para armazenamento.
	/// </summary>
	public class PersistenceManager
	{
		/// <summary>
		/// Every operation forwards directly to this interface. Subclasses decide whether to buffer
		/// or encrypt first.
		/// </summary>
		private IPersistenceFileInterface _mPersistenceFileInterface;

		/// <summary>
		/// Inicializa uma nova instância dessa classe, especificando qual será a interface de persistência
		/// a ser utilizada pelo gerenciador.
		/// </summary>
		/// <param name="persistenceFileInterface">Define a interface de persistência que será utilizada pelo
		/// gerenciador em cada operação de leitura e/ou gravação de dados.</param>
		public PersistenceManager(IPersistenceFileInterface persistenceFileInterface)
		{
			_mPersistenceFileInterface = persistenceFileInterface;
		}

		protected IPersistenceFileInterface PersistenceFileInterface { get { return _mPersistenceFileInterface; } }

		/// <summary>
		/// <para>Faz a consulta da existência de uma chave no sistema de persistência.</para>
		/// </summary>
		/// <param name="key">Chave que será consultada no sistema de persistência.</param>
		/// <returns>True se a chave for localizada; false caso contrário.</returns>
		public virtual bool HasKey(string key)
		{
			return PersistenceFileInterface.HasKey(key);
		}

		/// <summary>
		/// <para>Recupera um valor string armazenado com a chave informada.</para>
		/// </summary>
		/// <param name="key">Chave do valor a ser obtido no sistema de persistência.</param>
		/// <param name="defaultValue">Define o valor padrão que será retornado caso 
		/// a chave não seja localizada.</param>
		/// <returns></returns>
		public virtual string GetString(string key, string defaultValue)
		{
			return PersistenceFileInterface.GetString(key, defaultValue);
		}

		/// <summary>
		/// <para>Recupera um valor inteiro armazenado com a chave informada.</para>
		/// </summary>
		/// <param name="key">Chave do valor a ser obtido no sistema de persistência.</param>
		/// <param name="defaultValue">Define o valor padrão que será retornado caso 
		/// a chave não seja localizada.</param>
		/// <returns></returns>
		public virtual int GetInt32(string key, int defaultValue)
		{
			return PersistenceFileInterface.GetInt32(key, defaultValue);
		}

		/// <summary>
		/// <para>Recupera um valor de ponto flutuante armazenado com a chave informada.</para>
		/// </summary>
		/// <param name="key">Chave do valor a ser obtido no sistema de persistência.</param>
		/// <param name="defaultValue">Define o valor padrão que será retornado caso 
		/// a chave não seja localizada.</param>
		/// <returns></returns>
		public virtual float GetFloat(string key, float defaultValue)
		{
			return PersistenceFileInterface.GetFloat(key, defaultValue);
		}

		/// <summary>
		/// <para>Define um valor armazenado com a chave informada.</para>
		/// </summary>
		/// <param name="key">Chave do valor a ser armazenado no sistema de persistência.</param>
		/// <param name="value">Define o valor armazenado na chave informada.</param>
		public virtual void SetString(string key, string value)
		{
			PersistenceFileInterface.SetString(key, value);
		}

		/// <summary>
		/// <para>Define um valor inteiro armazenado com a chave informada.</para>
		/// </summary>
		/// <param name="key">Chave do valor a ser armazenado no sistema de persistência.</param>
		/// <param name="value">Define o valor armazenado na chave informada.</param>
		public virtual void SetInt32(string key, int value)
		{
			PersistenceFileInterface.SetInt32(key, value);
		}

		/// <summary>
		/// <para>Define um valor de ponto flutuante armazenado com a chave informada.</para>
		/// </summary>
		/// <param name="key">Chave do valor a ser armazenado no sistema de persistência.</param>
		/// <param name="value">Define o valor armazenado na chave informada.</param>
		public virtual void SetFloat(string key, float value)
		{
			PersistenceFileInterface.SetFloat(key, value);
		}

		/// <summary>
		/// <para>Remove uma chave do sistema de persistência.</para>
		/// </summary>
		/// <param name="key">Chave que será removida no sistema de persistência.</param>
		public virtual void DeleteKey(string key)
		{
			PersistenceFileInterface.DeleteKey(key);
		}

		/// <summary>
		/// <para>Remove todas as chaves de armazenamento do sistema de persistência.</para>
		/// </summary>
		public virtual void DeleteAll()
		{
			PersistenceFileInterface.DeleteAll();
		}

		/// <summary>
		/// <para>Escreve as alterações realizadas no sistema de persistência em disco ou outro local onde o estado devidamente 
		/// deve ser restaurado entre sessões.</para>
		/// </summary>
		public virtual void Save()
		{
			PersistenceFileInterface.Save();
		}
	}
}

using UnityEngine;

namespace peldador.Utils
{
	/// <summary>
	/// <para>Classe que encapsula a funcionalidade de um pool-genérico de objetos.
	/// Pré-aloca objetos que são continuamente prontos para reutilização, aumentando a
	/// performance do jogo e gerando **muito** menos coletas de lixo, garbage collections,
	/// que provocam resfriamento de memória, os terríveis e traumáticos resfriamentos que causam 
	/// desconfortáveis travamentos e instabilidade de fps.</para>
	/// </summary>
	public class ObjectPool : BasePool
	{
		private GameObject mModel;

		public ObjectPool(GameObject model, string poolName, int initialSize) : base(poolName, initialSize)
		{
			mModel = model;
		}

		/// <summary>
		/// The prefab or object that Instantiate copies for each element.
		/// </summary>
		protected override Object GetModelObject()
		{
			return mModel;
		}
	}
}

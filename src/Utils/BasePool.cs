using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils
{
	/// <summary>
	/// <para>Classe-base que implementa um pool de objetos.</para>
	/// </summary>
	public abstract class BasePool
	{
		private GameObject mPoolObject;
		/// <summary>
		/// mPool_In holds inactive free elements that Pop takes from the front. mPool_Out holds
		/// elements that are in use.
		/// </summary>
		private List<PoolElement> mPool_In = new List<PoolElement>();
		private List<PoolElement> mPool_Out = new List<PoolElement>();
		private string mPoolName;
		private int mInitialSize;
		private bool mIsInitialized;

		/// <summary>
		/// <para>Inicializa uma nova instância dessa classe-base.</para>
		/// </summary>
		/// <param name="poolName">Nome do pool de objetos.</param>
		/// <param name="initialSize">Tamanho inicial do pool.</param>
		public BasePool(string poolName, int initialSize)
		{
			mPoolName = poolName;
			mInitialSize = initialSize;
		}

		/// <summary>
		/// <para>Inicializa o pool, instanciando e armazenando
		/// os objetos nele.</para>
		/// </summary>
		public void Initialize()
		{
			// Runs once. Any later call does nothing.
			if (!mIsInitialized)
			{
				mIsInitialized = true;
				mPoolObject = new GameObject(mPoolName);
				GameObject.DontDestroyOnLoad(mPoolObject);

				for (int i = 0; i < mInitialSize; i++)
				{
					CreateElementAndIncPool();
				}
			}
		}

		/// <summary>
		/// <para>Cria um elemento e o coloca no pool.</para>
		/// </summary>
		private void CreateElementAndIncPool()
		{
			UnityEngine.Object modelObject = GetModelObject();
			UnityEngine.Object element = GameObject.Instantiate(modelObject);
			GameObject elementObject = element as GameObject;
			// The model must be a GameObject with a PoolElement, or this line or Push fails.
			PoolElement poolElementScript = elementObject.GetComponent<PoolElement>();

			Push(poolElementScript, true);
			AddInQueue(poolElementScript);
		}

		/// <summary>
		/// <para>Coloca um elemento do pool de volta no pool de objetos,
		/// reposicionando, re-escalando, re-rotacionando e re-nomeando o objeto.</para>
		/// </summary>
		/// <param name="poolElement">Objeto que será movido para dentro do pool.</param>
		/// <param name="justCreated">Indica se o objeto está sendo reciclado ou não.</param>
		private void Push(PoolElement poolElement, bool justCreated)
		{
			// Unsubscribing first means a recycled element is not handled twice. Pop subscribes it
			// again.
			poolElement.PoolElementActionFinished -= HandlePoolElementActionFinished;

			// Requires Initialize to have run, because mPoolObject is created there.
			poolElement.transform.parent = mPoolObject.transform;
			poolElement.RestoreOriginalSettings();
		}

		/// <summary>
		/// <para>Adiciona na fila de objetos livres dentro do pool de objetos, desativando
		/// estes objetos.</para>
		/// </summary>
		/// <param name="poolElement">Objeto que será movido para dentro da fila de objetos livres.</param>
		private void AddInQueue(PoolElement poolElement)
		{
			mPool_In.Add(poolElement);
			// Remove does nothing if the element is not in the out list, as for a newly created
			// one.
			mPool_Out.Remove(poolElement);
			poolElement.gameObject.SetActive(false);
		}

		/// <summary>
		/// <para>Retorna um objeto do pool para que ele possa ser usado no universo do jogo.
		/// Esse objeto retirado do pool encontra-se desativado, sendo, portando, necessário
		/// ativá-lo no seu universo atual.</para>
		/// </summary>
		/// <returns>Objeto retirado do pool.</returns>
		public PoolElement Pop()
		{
			if (mPool_In.Count == 0)
			{
				Debug.LogWarning(@"Pool (" + mPoolName + @") had no ready pre-instantiated element and had to create one. Consider increasing the pool's initial size.");
				CreateElementAndIncPool();
				// The target size grows, so Recharge keeps the bigger size from then on.
				mInitialSize++;
			}

			PoolElement poolElement = mPool_In[0];
			mPool_In.RemoveAt(0);
			mPool_Out.Add(poolElement);

			// The element returns to the pool itself when it raises PoolElementActionFinished.
			poolElement.PoolElementActionFinished += HandlePoolElementActionFinished;
			poolElement.gameObject.SetActive(true);
			return poolElement;
		}

		/// <summary>
		/// <para>Retorna o objeto model para ser instanciado pelo pool.
		/// A classe-filha DEVE sobrecarregar esse método para retornar
		/// o model.</para>
		/// </summary>
		/// <returns>Model que será usado para instanciar os elementos dentro do poll.</returns>
		protected abstract UnityEngine.Object GetModelObject();

		/// <summary>
		/// <para>Manipulador do evento de término de ação do objeto do pool, empurrando-o
		/// de volta ao pool de objetos.</para>
		/// </summary>
		/// <param name="poolElement">Objeto do pool que terminou sua ação.</param>
		private void HandlePoolElementActionFinished(PoolElement poolElement)
		{
			Push(poolElement, false);
			AddInQueue(poolElement);
		}

		/// <summary>
		/// <para>Recarrega o pool de objetos, de modo a necessitar poucas alocações e desalocações de
		/// memória, com a consequente desfragmentação de memória;</para>
		/// </summary>
		public void Recharge()
		{
			// Counts only free elements. Elements in use do not count towards mInitialSize.
			while (mPool_In.Count < mInitialSize)
			{
				this.CreateElementAndIncPool();
			}
		}

		/// <summary>
		/// <para>Esvazia o pool, desativando todos os objetos e os repondo corretamente no seu estado inicial.</para>
		/// </summary>
		public void PushAll()
		{
			// Copied to an array because returning an element removes it from mPool_Out during the
			// loop.
			PoolElement[] elements = mPool_Out.ToArray();

			foreach (PoolElement poolElement in elements)
			{
				// Elements that say they cannot be pushed stay out.
				if (poolElement.CanBePushed)
				{
					poolElement.OnPoolElementActionFinished();
				}
			}
		}
	}
}

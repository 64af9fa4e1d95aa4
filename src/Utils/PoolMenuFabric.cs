using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils
{
    /// <summary>
    /// Fábrica de menus que utilizam de pool, ou seja, para um menu que será instanciado com frequência, ao invés de
    /// criado e recriado continuamente, o mesmo será utilizado novamente.
    /// </summary>
    public class PoolMenuFabric: IMenuFabric
    {
        Dictionary<Type, string> mPaths = new Dictionary<Type, string>();

        /// <summary>
        /// Cria um Pool com uma referência específica a algum prefab de menu.
        /// </summary>
        /// <typeparam name="T">Classe que representa o Prefab de menu.</typeparam>
        /// <param name="path">Caminho do prefab na pasta Resources.</param>
        /// <param name="createPool">Indica se um pool será criado para esse tipo de menu.</param>
        public void RegisterPrefabForMenu<T>(string path, bool createPool = true) where T : BaseMenuBehaviour
        {
            Type type = typeof(T);

            if (createPool)
                PoolManager.Instance.CreatePool(path, 1);

            mPaths.Add(type, path);
        }

        /// <summary>
        /// Cria e retorna um menu do tipo <see cref="T"/> antes informado. 
        /// <para>Dessa forma um pool é montado e os prefabs serão reutilizados toda vez que necessário.</para>
        /// 
        /// </summary>
        /// <typeparam name="T">Tipo de classe do menu.</typeparam>
        /// <returns>Menu instanciado.</returns>
        public T Create<T>() where T: BaseMenuBehaviour
        {
            Type type = typeof(T);

            PoolElement instantiatedGameObject = PoolManager.Instance.Pop<PoolElement>(this.mPaths[type]);
            if (instantiatedGameObject == null)
                return null;
            // The handler is added on every pop and removed when the element finishes, so it never
            // builds up across reuses.
            instantiatedGameObject.PoolElementActionFinished += this.poolElement_PoolElementActionFinished;

            T instance = instantiatedGameObject.GetComponent<T>();

            return instance;
        }

        /// <summary>
        /// Ação realizada quando a ação de <see cref="IPoolElement"/> é finalizada.
        /// </summary>
        private void poolElement_PoolElementActionFinished(PoolElement element)
        {
            var menu = element.GetComponent<BaseMenuBehaviour>();
            element.PoolElementActionFinished -= this.poolElement_PoolElementActionFinished;
        }
        /// <summary>
        /// Destrói o menu informado.
        /// </summary>
        /// <param name="menu">O menu em questão.</param>
        public void Destroy(BaseMenuBehaviour menu)
        {
            PoolElement element = menu.GetComponent<PoolElement>();
            element.OnPoolElementActionFinished();
        }

        
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils
{
    /// <summary>
    /// Gerenciador de menus.
    /// </summary>
	public static class MenuManager
	{
        /// <summary>
        /// Fábrica de menus.
        /// </summary>
		private static IMenuFabric _sMenuFabric;

        /// <summary>
        /// Menus that are open, in the order they were shown. Only menus in this list receive
        /// updates.
        /// </summary>
        static List<BaseMenuBehaviour> mMenusInstances = new List<BaseMenuBehaviour>();

        /// <summary>
        /// The static constructor makes sure the per-frame driver object exists before any member
        /// is used.
        /// </summary>
        static MenuManager()
        {
            Create();
        }

        private static bool mObjectCreated = false;
        /// <summary>
        /// Creates one MenuManagerBehaviour object that survives scene loads. The flag prevents a
        /// second driver, which would update menus twice per frame.
        /// </summary>
        public static void Create()
        {
            if (!mObjectCreated)
            {
                var objectGO = new GameObject("MenuManager", typeof(MenuManagerBehaviour));
                objectGO.isStatic = true;
                GameObject.DontDestroyOnLoad(objectGO);
                mObjectCreated = true;
            }
        }


        /// <summary>
        /// Propriedade que retorna a fábrica de menus, e permite que esta seja definida.
        /// </summary>
        public static IMenuFabric MenuFabric
        {
            get { return _sMenuFabric; }
            set { _sMenuFabric = value; }
        }

        /// <summary>
        /// Cria o menu informado e invoca o método <see cref="BaseMenuBehaviour.OnShowMenu"/> de <see cref="BaseMenuBehaviour"/>, 
        /// com os parâmetros indicados.
        /// </summary>
        /// <typeparam name="T">Classe que representa o menu.</typeparam>
        /// <param name="parameters">Parâmetros opcionais do menu.</param>
        /// <returns></returns>
		public static T ShowMenu<T>(params object[] parameters)
        where T : BaseMenuBehaviour
		{
			var menu = MenuFabric.Create<T>();
            mMenusInstances.Add(menu);
			menu.OnShowMenu(parameters);

			return menu;
		}

        /// <summary>
        /// Fecha o menu atualmente aberto descrito na classe <see cref="T"/>.
        /// </summary>
        /// <typeparam name="T">Classe que representa o menu.</typeparam>
        public static void CloseMenu<T>()
            where T : BaseMenuBehaviour
        {
            // Matches the exact type only, so a subclass of T does not count. If several menus of
            // that type are open, the first one shown is closed.
            BaseMenuBehaviour menu = mMenusInstances.First(m => m.GetType().Equals(typeof(T)));
            if (menu != null)
            {
                CloseMenu(menu);
            }
        }

        /// <summary>
        /// Fecha o menu instânciado informado como parâmetro.
        /// </summary>
        /// <param name="menu">Menu a ser fechado.</param>
        public static void CloseMenu(BaseMenuBehaviour menu)
        {
            mMenusInstances.Remove(menu);
            menu.OnRemoveMenu();
            MenuFabric.Destroy(menu);
        }

        /// <summary>
        /// Atualiza todos os menus respeitando a hierarquia de modalidade.
        /// </summary>
        internal static void Update()
        {
            // Works on a copy, so menus that close or open other menus during their update do not
            // change the list being walked.
            BaseMenuBehaviour[] copy = mMenusInstances.ToArray();
            // Picks the modal menu with the highest priority. Only that menu is updated, and when
            // no modal menu is open, every open menu is updated.
            BaseMenuBehaviour modal = copy.Where(menu => menu.IsModal).NewOrderBy(menu => menu.Priority).Last();

            if (modal != null)
                modal.UpdateRespectingModal();
            else
                copy.ForEach(menu => menu.UpdateRespectingModal());
        }
	}
}

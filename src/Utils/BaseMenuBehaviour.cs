using UnityEngine;

namespace peldador.Utils
{
    /// <summary>
    /// Classe base de comportamento de um menu.
    /// </summary>
	public abstract class BaseMenuBehaviour : MonoBehaviour
	{
        /// <summary>
        /// Indica se quando instanciado o menu, será modal (isto é, se nenhum outro menu poderá rodar seus métodos Update, com exceção desse que
        /// for mais modal (isto é com prioridade mais alta).
        /// </summary>
		public bool IsModal;

        /// <summary>
        /// Indica a prioridade do menu (isto é, se vários menus são abertos, os que têm prioridade mais alta rodam o método 
        /// Update interno, enquanto o de prioridade mais baixa, não.
        /// </summary>
        public int Priority;

        /// <summary>
        /// Chamado pelo usuário, com os parâmetros especificados.
        /// </summary>
        /// <param name="parameters"></param>
		public virtual void OnShowMenu(params object[] parameters){}
      
        /// <summary>
        /// Chamado pelo usuário. Salve geralmente não é possível obter uma instância de um menu aberto
        /// caso ele esteja fechado, ou isn't loaded (aparece qdo o prefab instanciado pelo usuário não está na cena).
        /// </summary>
        public virtual void OnRemoveMenu() { }

        /// <summary>
        /// Método chamado quando a tecla Escape foi pressionada.
        /// <para>Essa tecla <see cref="UnityEngine.KeyCode.Escape"/> é uma boa prática para sair do jogo.</para>
        /// </summary>
        protected virtual void OnEscapePressed(){}
		
		/// <summary>
		/// Atualiza mas respeita o modal de outros menus, para que, caso tenha a prioridade mais alta, seja atualizado com prioridade
        /// e apenas se sua propriedade <see cref="BaseMenuBehaviour.IsModal"/> seja igual a true.
        /// </summary>
        public virtual void UpdateRespectingModal()
        {
            // Uses GetKeyUp, so Escape fires once when the key is released, not on every frame it
            // is held. Overrides should call the base to keep Escape handling.
            if (Input.GetKeyUp(KeyCode.Escape))
                this.OnEscapePressed();
        }
	}
}

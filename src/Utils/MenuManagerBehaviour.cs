/*
 * Forwards Unity's per-frame Update to MenuManager.Update, which updates the open menus.
 */
using UnityEngine;

namespace peldador.Utils
{
    internal class MenuManagerBehaviour : MonoBehaviour
    {
        private void Update()
        {
            MenuManager.Update();
        }
    }
}

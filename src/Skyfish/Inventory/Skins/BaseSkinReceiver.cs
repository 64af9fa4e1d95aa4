/*
 * Keeps a component's visuals in step with the equipped skin. Awake subscribes to
 * InventoryManager.EquipChanged and applies the current skin at once, and every later change
 * applies it again.
 */
using UnityEngine;

namespace peldador.Skyfish.Inventory.Skins
{
    public abstract class BaseSkinReceiver<T> : MonoBehaviour where T : BaseSkin
    {
        protected virtual void Awake()
        {
            InventoryManager.EquipChanged += OnInventoryManagerEquipChanged;

            ApplyCorrectSkin();
        }

        protected virtual void OnDestroy()
        {
            // The event is static, so without this unsubscribe it would keep calling a destroyed
            // component.
            InventoryManager.EquipChanged -= OnInventoryManagerEquipChanged;
        }

        protected abstract T GetSkin();

        protected abstract void ApplySkin(T skin);

        private void OnInventoryManagerEquipChanged()
        {
            ApplyCorrectSkin();
        }

        public void ApplyCorrectSkin()
        {
            ApplySkin(GetSkin());
        }
    }
}

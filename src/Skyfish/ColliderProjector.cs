using UnityEngine;

namespace peldador.Skyfish
{
    /// <summary>
    /// Projects the box collider of its object onto the ground plane of the tilted view: the
    /// created collider, added beside it, keeps the box's width and height and takes the height as
    /// its depth (z) too, so that an upright sprite's box also covers the ground it stands on. It
    /// follows the source box's centre, size and trigger flag every physics step; it starts enabled
    /// as the source is, and after that whether it is enabled is left to its users.
    /// </summary>
    [RequireComponent(typeof(BoxCollider))]
    public class ColliderProjector : MonoBehaviour
    {
        private BoxCollider mSourceCollider;

        public BoxCollider CreatedCollider { get; private set; }

        private void Awake()
        {
            mSourceCollider = GetComponent<BoxCollider>();
            CreatedCollider = gameObject.AddComponent<BoxCollider>();
            CreatedCollider.enabled = mSourceCollider.enabled;
            Project();
        }

        private void FixedUpdate()
        {
            Project();
        }

        private void Project()
        {
            Vector3 size = mSourceCollider.size;

            CreatedCollider.isTrigger = mSourceCollider.isTrigger;
            CreatedCollider.center = mSourceCollider.center;
            CreatedCollider.size = new Vector3(size.x, size.y, Mathf.Max(size.z, size.y));
        }
    }
}

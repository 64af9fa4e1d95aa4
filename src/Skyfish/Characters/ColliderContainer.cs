/*
 * Looks up the Collider on this object and the Character on this object or a parent on first
 * access and caches them; a lookup repeats while the cached value compares equal to null.
 */
using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish.Characters
{
    [RequireComponent(typeof(Collider))]
    [DisallowMultipleComponent]
    public class ColliderContainer : MonoBehaviour
	{
		private Collider _mCollider;
		private Character _mOwner;

		public Collider Collider { get {
			if (_mCollider == null)
				_mCollider = GetComponent<Collider>(); 
			return _mCollider; }
		}

		public Character Owner { get {
			if (_mOwner == null)
				_mOwner = GetComponentInParent<Character>();
			return _mOwner;
		} }
	}
}

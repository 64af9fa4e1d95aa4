/*
 * Keeps reusable box and sphere colliders on this GameObject and hands out a requested number of
 * one type. New components are added only when the cached ones run out.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace peldador.Utils
{
    public class MultipleColliderOwner : MonoBehaviour
    {
        private Dictionary<Type, List<Collider>> mCollidersBuffer = new Dictionary<Type, List<Collider>>();

        #region Unity Methods

        /// <summary>
        /// Only these two types get buffers, so PrepareColliders with any other collider type
        /// throws KeyNotFoundException.
        /// </summary>
        private void Awake()
        {
            this.mCollidersBuffer.Add(typeof(BoxCollider), new List<Collider>());
            this.mCollidersBuffer.Add(typeof(SphereCollider), new List<Collider>());
        }

        #endregion

        /// <summary>
        /// This is an iterator, so nothing runs until it is enumerated, and colliders past quantity
        /// are disabled only if enumeration reaches the end. With three cached boxes, asking for
        /// two yields two enabled colliders and disables the third. Asking for five reuses the
        /// three and adds two.
        /// </summary>
        public IEnumerable<T> PrepareColliders<T>(int quantity) where T : Collider
        {
            var colliderType = typeof(T);
            var collidersList = this.mCollidersBuffer[colliderType]; 

            int index = 0;
            while (index < quantity)
            {
                Collider collider;
                if (index < collidersList.Count)
                {
                    collider = collidersList[index];
                    collider.enabled = true;
                }
                else
                {
                    collider = this.gameObject.AddComponent<T>();
                    collidersList.Add(collider);
                }

                yield return (T) collider;
                index++;
            }

            while (index < collidersList.Count)
            {
                collidersList[index].enabled = false;
                index++;
            }
        }
    }
}

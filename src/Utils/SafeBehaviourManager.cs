/*
 * Keeps components passed to Destroy hidden from the lookup wrappers until Unity's deferred
 * destruction has taken effect. Destroy records the component under its hash code and then calls
 * Object.Destroy. Each wrapper queries Unity and filters out recorded components. A persistent
 * GameObject created on first use of the class runs LateUpdate, which drops entries whose
 * components now compare equal to null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils
{
    public class SafeBehaviourManager : MonoBehaviour
    {
        private static Dictionary<int, Component> sComponents;

        /// <summary>
        /// Runs on first use of the class. DontDestroyOnLoad keeps the cleanup object alive across
        /// scene loads.
        /// </summary>
        static SafeBehaviourManager ()
        {
            sComponents = new Dictionary<int, Component> ();
            GameObject safeBehaviourHandler = new GameObject (typeof(SafeBehaviourManager).Name);
            safeBehaviourHandler.AddComponent<SafeBehaviourManager> ();
            GameObject.DontDestroyOnLoad (safeBehaviourHandler);
        }

        private void LateUpdate ()
        {
            // Keys are collected first because a dictionary cannot be modified while its keys are
            // being enumerated.
            var componentsToRemove = new List<int> ();
            foreach (int hashCode in sComponents.Keys) {
                Component component = sComponents [hashCode];
                // Unity's overloaded == makes a destroyed component equal null, which marks its
                // entry as finished.
                if (component == null) {
                    componentsToRemove.Add (hashCode);
                }
            }
            foreach(int hashCode in componentsToRemove) {
                sComponents.Remove (hashCode);
            }
        }

        private static bool CanReturnComponent (Component component)
        {
            return !sComponents.ContainsKey (component.GetHashCode ());
        }

        private static T[] GetMultipleComponents<T>(IEnumerable<T> components) where T : Component
        {
            var validComponents = new List<T> ();
            foreach (T component in components) {
                if (CanReturnComponent (component)) {
                    validComponents.Add (component);
                }
            }
            return validComponents.ToArray();
        }

        /// <summary>
        /// Returns the first unrecorded component in Unity's order, or null when none exist or all
        /// are recorded.
        /// </summary>
        private static T GetSingularComponent<T>(IEnumerable<T> components) where T : Component
        {
            foreach (T component in components) {
                if (CanReturnComponent (component)) {
                    return component;
                }
            }
            return null;
        }

        public static void Destroy (Component objectToDestroy)
        {
            // Recording before Destroy hides the component from the wrappers at once. Destroying
            // the same component again only overwrites its entry.
            sComponents [objectToDestroy.GetHashCode ()] = objectToDestroy;
            GameObject.Destroy (objectToDestroy);
        }

        public static T[] GetComponents<T> (GameObject gameObject) where T : Component
        {
            return GetMultipleComponents<T>(gameObject.GetComponents<T> ());
        }

        /// <summary>
        /// Fetches every match rather than one, so a recorded first match can be skipped in favour
        /// of the next.
        /// </summary>
        public static T GetComponent<T> (GameObject gameObject) where T : Component
        {
            return GetSingularComponent<T> (gameObject.GetComponents<T> ());
        }

        public static T[] GetComponentsInParent<T> (GameObject gameObject) where T : Component
        {
            return GetMultipleComponents<T>(gameObject.GetComponentsInParent<T> ());
        }

        public static T GetComponentInParent<T> (GameObject gameObject) where T : Component
        {
            return GetSingularComponent<T> (gameObject.GetComponentsInParent<T> ());
        }

        public static T[] GetComponentsInChildren<T> (GameObject gameObject) where T : Component
        {
            return GetMultipleComponents<T>(gameObject.GetComponentsInChildren<T> ());
        }

        public static T GetComponentInChildren<T> (GameObject gameObject) where T : Component
        {
            return GetSingularComponent<T> (gameObject.GetComponentsInChildren<T> ());
        }
    }
}

// Stand-in for UnityEngine.GameObject and Component (the Unity engine is not on this machine):
// components, active state, layer, tag, SendMessage and BroadcastMessage by name, RequireComponent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptAcrossLoads;
        internal bool isAsset;
        private bool mActiveSelf = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = Engine.CreatingAssets > 0;
            AddComponentInternal(typeof(Transform));
            if (!isAsset) Engine.World.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public int layer { get; set; }
        /// <summary>
        /// Any string can be set as the tag in this stub. Unity throws when the tag is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool isStatic { get; set; }
        public bool activeSelf => mActiveSelf;
        public bool activeInHierarchy => mActiveSelf && !isAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (mActiveSelf == value) return;
            var before = transform.SelfAndDescendants().Select(t => (t.gameObject, t.gameObject.activeInHierarchy)).ToList();
            mActiveSelf = value;
            foreach (var (go, was) in before) if (go.activeInHierarchy != was) Engine.ActivationChanged(go, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (FieldInfo f in typeof(RequireComponent).GetFields().Where(f => f.FieldType == typeof(Type)))
                    if (f.GetValue(req) is Type needed && !needed.IsAbstract && GetComponent(needed) == null) AddComponent(needed);
            Component c = AddComponentInternal(componentType);
            if (!isAsset) Engine.ComponentAdded(c);
            return c;
        }

        internal Component AddComponentInternal(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => transform.GetComponent<T>();
        public Component GetComponent(Type type) => transform.GetComponent(type);
        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => transform.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInParent(Type type) => transform.GetComponentInParent(type);
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();
        public T[] GetComponents<T>() => transform.GetComponents<T>();
        public T[] GetComponentsInChildren<T>() => transform.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => transform.GetComponentsInChildren<T>(includeInactive);
        public T[] GetComponentsInParent<T>() => transform.GetComponentsInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive) => transform.GetComponentsInParent<T>(includeInactive);

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !c.destroyed) received |= Engine.CallMessage(mb, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = false;
            foreach (Transform t in transform.SelfAndDescendants().ToList())
                if (t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.components.ToArray())
                        if (c is MonoBehaviour mb && !c.destroyed) received |= Engine.CallMessage(mb, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"BroadcastMessage {methodName} has no receiver!");
        }

        /// <summary>
        /// The name is compared as a whole. Unity's GameObject.Find treats a name containing '/' as
        /// a path and walks the hierarchy along it.
        /// </summary>
        public static GameObject Find(string name) => Engine.World.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.name == name);

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // Only a collider is added, and only spheres get a SphereCollider, with a BoxCollider
            // for every other shape. Unity also adds a MeshFilter and a MeshRenderer, and gives
            // capsules and cylinders a CapsuleCollider and planes and quads a MeshCollider.
            if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
            else go.AddComponent<BoxCollider>();
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        private static IEnumerable<Component> Live(GameObject go) => go.components.Where(c => !c.destroyed);

        public T GetComponent<T>() { foreach (Component c in Live(gameObject)) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) => Live(gameObject).FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => Live(gameObject).OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            transform.SelfAndDescendants().Where(t => includeInactive || t.gameObject.activeInHierarchy || t.gameObject.isAsset)
                .SelectMany(t => Live(t.gameObject).OfType<T>()).ToArray();

        public T GetComponentInParent<T>() => GetComponentsInParent<T>(false).FirstOrDefault();
        public Component GetComponentInParent(Type type) => Ancestry(true).SelectMany(Live).FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => Ancestry(includeInactive).SelectMany(g => Live(g).OfType<T>()).ToArray();

        private IEnumerable<GameObject> Ancestry(bool includeInactive)
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy || t.gameObject.isAsset) yield return t.gameObject;
        }

        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObject.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName) => gameObject.BroadcastMessage(methodName);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => gameObject.BroadcastMessage(methodName, parameter, options);
    }

    public class Behaviour : Component
    {
        private bool mEnabled = true;
        public bool enabled
        {
            get => mEnabled;
            set { if (mEnabled == value) return; mEnabled = value; Engine.EnabledChanged(this); }
        }
        public bool isActiveAndEnabled => mEnabled && gameObject.activeInHierarchy;
    }
}

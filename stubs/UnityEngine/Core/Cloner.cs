// Stand-in for Unity's Object.Instantiate (the Unity engine is not on this machine): clones a GameObject
// with its children and components, copying serialized fields (public or [SerializeField], not
// [NonSerialized], no delegates), deep-copying arrays, lists and [Serializable] classes, and pointing
// references into the original hierarchy at their clones. The clones wake together, as a prefab's do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent)
        {
            if (original is GameObject || original is Component) {
                GameObject source = original as GameObject ?? ((Component)original).gameObject;
                var map = new Dictionary<Object, Object>();
                Engine.BeginBatch();
                try {
                    GameObject clone = CloneHierarchy(source, map);
                    clone.name = source.name + "(Clone)";
                    foreach (var pair in map.ToList())
                        if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
                    if (parent != null) clone.transform.SetParent(parent, false);
                } finally {
                    Engine.EndBatch();
                }
                return map[original];
            }
            if (original is ScriptableObject so) {
                var copy = ScriptableObject.CreateInstance(so.GetType());
                CopyFields(so, copy, new Dictionary<Object, Object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var plain = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, plain, new Dictionary<Object, Object>());
            plain.name = original.name + "(Clone)";
            return plain;
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { layer = source.layer, tag = source.tag, isStatic = source.isStatic };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            if (!source.activeSelf) go.SetActive(false);
            foreach (Component c in source.components.Where(c => !(c is Transform) && !c.destroyed)) {
                Component copy = go.AddComponentInternal(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
                Engine.ComponentAdded(copy);
            }
            foreach (Transform child in source.transform.children.ToList()) {
                GameObject childClone = CloneHierarchy(child.gameObject, map);
                childClone.transform.SetParent(go.transform, false);
            }
            return go;
        }

        private static readonly HashSet<Type> sEngineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && !sEngineBases.Contains(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
        }

        private static bool IsSerialized(FieldInfo f) =>
            (f.IsPublic || f.GetCustomAttributes(true).Any(a => a.GetType().Name == "SerializeField"))
            && !f.IsNotSerialized && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType);

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value) {
                // A null value stays null here. In Unity, a null field of a [Serializable] class
                // type is serialized as a new default instance, and a null array or List field is
                // serialized as an empty one, so the Unity clone gets an object or an empty
                // collection where this stub's clone gets null.
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _: return value;
                case Array a when depth < 8: {
                    var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                    return copy;
                }
                case IList list when depth < 8 && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>): {
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(CopyValue(item, map, depth + 1));
                    return copy;
                }
            }
            Type type = value.GetType();
            if (!type.IsValueType && type.IsSerializable && depth < 8 && type.GetConstructor(Type.EmptyTypes) != null) {
                object copy = Activator.CreateInstance(type);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }
}

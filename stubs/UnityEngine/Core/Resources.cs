// Stand-in for UnityEngine.Resources (the Unity engine is not on this machine). An asset that the host or
// a test handed in under a path (Resources.Add / AddPrefab, stand-in only) comes back as given; a JSON file
// under the game's Resources folder (copied beside the program) fills a ScriptableObject; any other path
// gives a blank placeholder: a prefab GameObject named after the path, carrying the component asked for,
// or, for a bare GameObject, the project's component of that name where one exists.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> sAssets = new Dictionary<string, Object>();
        private static readonly Dictionary<(string, Type), Object> sLoaded = new Dictionary<(string, Type), Object>();

        /// <summary>Folder holding the game's Resources data files.</summary>
        public static string DataFolder = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Stand-in only: hands in an asset under a path.</summary>
        public static void Add(string path, Object asset) => sAssets[path] = asset;

        /// <summary>Stand-in only: builds a prefab (an asset that is not in the scene) and hands it in under a path.</summary>
        public static GameObject AddPrefab(string path, Action<GameObject> build)
        {
            GameObject prefab = CreatePrefab(path.Split('/').Last(), build);
            Add(path, prefab);
            return prefab;
        }

        internal static GameObject CreatePrefab(string name, Action<GameObject> build)
        {
            Engine.CreatingAssets++;
            try {
                var prefab = new GameObject(name);
                build?.Invoke(prefab);
                return prefab;
            } finally {
                Engine.CreatingAssets--;
            }
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (sAssets.TryGetValue(path, out Object given)) return Pick(given, systemTypeInstance);
            if (sLoaded.TryGetValue((path, systemTypeInstance), out Object loaded)) return loaded;
            return sLoaded[(path, systemTypeInstance)] = Create(path, systemTypeInstance);
        }

        private static Object Pick(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        private static Object Create(string path, Type type)
        {
            string name = path.Split('/').Last();
            string json = Path.Combine(DataFolder, path + ".json");
            if (typeof(ScriptableObject).IsAssignableFrom(type)) {
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                if (File.Exists(json)) JsonConvert.PopulateObject(File.ReadAllText(json), so, Settings);
                so.name = name;
                return so;
            }
            if (typeof(Component).IsAssignableFrom(type))
                return CreatePrefab(name, p => p.AddComponent(type)).GetComponent(type);
            if (type == typeof(GameObject) || type == typeof(Object)) {
                Type own = ProjectComponent(name);
                return CreatePrefab(name, p => { if (own != null) p.AddComponent(own); });
            }
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        private static Dictionary<string, Type> sProjectComponents;

        /// <summary>The game's concrete script of a name; the loaded assemblies are read once.</summary>
        private static Type ProjectComponent(string name)
        {
            if (sProjectComponents == null) {
                sProjectComponents = new Dictionary<string, Type>();
                foreach (Type t in AppDomain.CurrentDomain.GetAssemblies().Where(a => a != typeof(Object).Assembly && !a.IsDynamic)
                    .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                    .Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition))
                    if (!sProjectComponents.ContainsKey(t.Name)) sProjectComponents[t.Name] = t;
            }
            return sProjectComponents.TryGetValue(name, out Type type) ? type : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object =>
            sAssets.Where(a => a.Key.StartsWith(path)).Select(a => Pick(a.Value, typeof(T))).OfType<T>().ToArray();

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest { asset = Load(path, type) };
            Engine.Pending.Add(request);
            return request;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            Engine.Pending.Add(op);
            return op;
        }

        /// <summary>Fills public and [SerializeField] fields, as Unity's serializer does.</summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { ContractResolver = new FieldResolver(), Converters = { new Newtonsoft.Json.Converters.StringEnumConverter() } };

        private sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(Object); t = t.BaseType)
                    members.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => f.IsPublic || f.GetCustomAttributes(true).Any(a => a.GetType().Name == "SerializeField")));
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }
    }
}

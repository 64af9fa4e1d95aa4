/*
 * Loads view prefabs from Resources at "Prefabs/Views/" plus the ViewsNames value's name, either
 * at once or through a coroutine, and instantiates them. Initialize must run before Instance is
 * used. It creates a GameObject that survives scene loads and holds the single instance, which
 * also hosts the loading coroutines.
 */
using UnityEngine;

using System;

namespace peldador.Skyfish
{
    public class ViewLoader : MonoBehaviour
    {
        private static ViewLoader _sInstance;
        public static ViewLoader Instance
        {
            get { return _sInstance; }
        }

        public static void Initialize()
        {
            var gameObject = new GameObject(typeof(ViewLoader).Name);
            DontDestroyOnLoad(gameObject);
            _sInstance = gameObject.AddComponent<ViewLoader>();
        }

        public GameObject LoadView(ViewsNames viewName)
        {
            var prefab = Resources.Load<GameObject>(GetPrefabName(viewName));
            return Instantiate(prefab);
        }

        public void LoadViewAsync(ViewsNames viewName, Action<GameObject> onLoad)
        {
            StartCoroutine(this.CreateLoadViewAsyncEnumerator(viewName, onLoad));
        }

        private System.Collections.IEnumerator CreateLoadViewAsyncEnumerator(ViewsNames viewName,
            Action<GameObject> onLoad)
        {
            var request = Resources.LoadAsync(GetPrefabName(viewName));
            // Polls once per frame until the request finishes, then instantiates the asset and
            // hands the clone to onLoad.
            while (!request.isDone)
            {
                yield return null;
            }

            var clonnedView = (GameObject)Instantiate(request.asset);
            onLoad(clonnedView);

            yield return request;
        }

        private string GetPrefabName(ViewsNames viewName)
        {
            return "Prefabs/Views/" + viewName;
        }
    }
}

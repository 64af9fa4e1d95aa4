// Stand-in for the Unity engine's player loop (the Unity engine is not on this machine). Stand-in only:
// the host (player/) and the tests call Engine.Step/Run to advance frames.
// Each frame: Start for new scripts, FixedUpdate and physics for each fixed step, Update, Invoke and
// coroutines, scene loads, LateUpdate, end-of-frame coroutines, then the destroys of the frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal enum Phase { Fixed, Update, EndOfFrame }

        internal static readonly List<GameObject> World = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float at)> Invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<AsyncOperation> Pending = new List<AsyncOperation>();
        private static readonly List<(Object obj, float at)> sDestroys = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> sMethods = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly List<GameObject> sBatch = new List<GameObject>();
        private static int sBatchDepth;
        private static float sFixedAccumulator;
        internal static int CreatingAssets;

        /// <summary>Raised at the start of every frame, before any script runs (input sources update here).</summary>
        public static event Action FrameStarted;

        /// <summary>Length of one frame in unscaled seconds.</summary>
        public static float FrameTime = 0.02f;

        public static void Run(int frames) { for (int i = 0; i < frames && !Application.quitRequested; i++) Step(); }

        public static void Step()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = FrameTime;
            Time.unscaledTime += FrameTime;
            Time.deltaTime = Math.Min(FrameTime, Time.maximumDeltaTime) * Time.timeScale;
            Time.time += Time.deltaTime;
            FrameStarted?.Invoke();
            Rewired.ReInput.UpdateInputSources();
            RunStarts();
            sFixedAccumulator += Time.deltaTime;
            while (Time.fixedDeltaTime > 0 && sFixedAccumulator >= Time.fixedDeltaTime - 1e-6f) {
                sFixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                ForEachScript("FixedUpdate");
                Physics.Step();
                RunCoroutines(Phase.Fixed);
                Time.inFixedStep = false;
            }
            RunStarts();
            ForEachScript("Update");
            foreach (var inv in Invokes.Where(i => i.at <= Time.time).ToList()) {
                Invokes.Remove(inv);
                if (inv.owner) CallMessage(inv.owner, inv.method, null);
            }
            RunCoroutines(Phase.Update);
            // Each pending operation finishes within one Step, and a plain AsyncOperation jumps
            // straight to progress 1 and isDone. In Unity, an asynchronous load can take several
            // frames to complete.
            foreach (AsyncOperation op in Pending.ToList()) {
                Pending.Remove(op);
                if (op is SceneManagement.SceneLoad load) SceneManagement.SceneManager.Complete(load);
                else { op.progress = 1f; op.isDone = true; }
            }
            ForEachScript("LateUpdate");
            RunCoroutines(Phase.EndOfFrame);
            foreach (var d in sDestroys.Where(d => d.at <= Time.time).ToList()) { sDestroys.Remove(d); DestroyNow(d.obj); }
            Input.EndFrame();
        }

        private static IEnumerable<MonoBehaviour> LiveScripts() =>
            World.ToList().Where(g => !g.destroyed && g.activeInHierarchy)
                 .SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>();

        private static void ForEachScript(string message)
        {
            foreach (MonoBehaviour mb in LiveScripts())
                if (!mb.destroyed && mb.enabled && mb.started && mb.gameObject.activeInHierarchy) CallMessage(mb, message, null);
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour mb in LiveScripts())
                if (!mb.started && mb.awoken && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) {
                    mb.started = true;
                    CallMessage(mb, "Start", null);
                }
        }

        private static void RunCoroutines(Phase phase)
        {
            foreach (Coroutine c in Coroutines.ToList()) {
                if (!c.done && (!c.owner || !c.owner.gameObject.activeInHierarchy)) c.done = true;
                if (!c.done && c.Ready(phase)) c.Advance();
            }
            Coroutines.RemoveAll(c => c.done);
        }

        // ### Lifecycle

        internal static void BeginBatch() => sBatchDepth++;
        internal static void EndBatch()
        {
            if (--sBatchDepth > 0) return;
            List<GameObject> batch = sBatch.ToList();
            sBatch.Clear();
            foreach (GameObject go in batch)
                if (!go.destroyed && go.activeInHierarchy) Activate(go);
        }

        internal static void ComponentAdded(Component c)
        {
            GameObject go = c.gameObject;
            if (sBatchDepth > 0) { if (!sBatch.Contains(go)) sBatch.Add(go); return; }
            if (go.activeInHierarchy && c is MonoBehaviour mb) AwakeAndEnable(mb);
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (go.isAsset) return;
            if (sBatchDepth > 0) { if (nowActive && !sBatch.Contains(go)) sBatch.Add(go); return; }
            if (nowActive) Activate(go);
            else foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) Disable(mb);
        }

        private static void Activate(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed && go.activeInHierarchy) AwakeAndEnable(mb);
        }

        private static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; CallMessage(mb, "Awake", null); }
            if (mb.enabled && !mb.enableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy) {
                mb.enableCalled = true;
                CallMessage(mb, "OnEnable", null);
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (!mb.enableCalled) return;
            mb.enableCalled = false;
            CallMessage(mb, "OnDisable", null);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || b.gameObject.isAsset || !b.gameObject.activeInHierarchy || sBatch.Contains(b.gameObject)) return;
            if (mb.enabled) AwakeAndEnable(mb); else Disable(mb);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if ((obj as GameObject)?.isAsset == true || (obj as Component)?.gameObject.isAsset == true) { DestroyNow(obj); return; }
            sDestroys.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go) {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                // As in Unity, each script's OnDestroy runs while the object still holds its other components.
                List<Component> parts = go.components.Where(c => !(c is Transform)).ToList();
                foreach (MonoBehaviour mb in parts.OfType<MonoBehaviour>()) TearDown(mb);
                foreach (Component c in parts) { c.destroyed = true; go.components.Remove(c); }
                go.transform.SetParent(null, false);
                go.destroyed = go.transform.destroyed = true;
                World.Remove(go);
            } else if (obj is Component c && !(c is Transform)) {
                if (c is MonoBehaviour mb) TearDown(mb);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        private static void TearDown(MonoBehaviour mb)
        {
            Disable(mb);
            if (mb.awoken) CallMessage(mb, "OnDestroy", null);
            foreach (Coroutine co in Coroutines) if (co.owner == mb) co.done = true;
            Invokes.RemoveAll(i => i.owner == mb);
        }

        // ### Messages

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (sMethods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition);
            return sMethods[key] = found;
        }

        /// <summary>Calls a method by name on a script, as Unity's messages do; returns whether it had one.</summary>
        internal static bool CallMessage(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = null;
            object[] args = null;
            if (value != null) {
                m = FindMethod(mb.GetType(), name, 1);
                if (m != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(value)) m = null;
                if (m != null) args = new[] { value };
            }
            if (m == null) m = FindMethod(mb.GetType(), name, 0);
            // With no value given, this stub still calls a one-parameter method and passes that
            // parameter's default value. Unity's SendMessage instead fails with an error that the
            // function requires a parameter.
            if (m == null && value == null && (m = FindMethod(mb.GetType(), name, 1)) != null) {
                Type p = m.GetParameters()[0].ParameterType;
                args = new[] { p.IsValueType ? Activator.CreateInstance(p) : null };
            }
            if (m == null) return false;
            try {
                object result = m.Invoke(mb, args);
                if (result is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
            }
            return true;
        }
    }
}

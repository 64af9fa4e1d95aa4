// Stand-in for UnityEngine.MonoBehaviour, coroutines and yield instructions (the Unity engine is not on
// this machine): coroutines resume on null, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate,
// a nested IEnumerator or Coroutine, and an AsyncOperation; Invoke calls a method by name later.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableCalled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            Engine.Coroutines.Add(c);
            c.Advance();
            return c;
        }
        /// <summary>
        /// A name with no matching parameterless method throws a NullReferenceException here. Unity
        /// logs that the coroutine couldn't be started instead.
        /// </summary>
        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)Engine.FindMethod(GetType(), methodName, 0).Invoke(this, null));
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in Engine.Coroutines) if (c.root == routine) c.done = true; }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() { foreach (Coroutine c in Engine.Coroutines) if (c.owner == this) c.done = true; }

        /// <summary>
        /// The later call goes through Engine.CallMessage, so a method taking one parameter is also
        /// run, with a default argument. Unity's Invoke only calls methods without parameters.
        /// </summary>
        public void Invoke(string methodName, float time) => Engine.Invokes.Add((this, methodName, Time.time + time));
        public void CancelInvoke() => Engine.Invokes.RemoveAll(i => i.owner == this);
        public void CancelInvoke(string methodName) => Engine.Invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        public bool IsInvoking(string methodName) => Engine.Invokes.Exists(i => i.owner == this && i.method == methodName);

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        private readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; mStack.Push(routine); }

        /// <summary>Runs the routine up to its next yield.</summary>
        internal void Advance()
        {
            waitingOn = null;
            while (!done && mStack.Count > 0) {
                IEnumerator top = mStack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!moved) { mStack.Pop(); continue; }
                object current = top.Current;
                if (current is IEnumerator nested) { mStack.Push(nested); continue; }
                waitingOn = current;
                yieldFrame = Time.frameCount;
                if (current is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                return;
            }
            done = true;
        }

        internal bool Ready(Engine.Phase phase)
        {
            switch (waitingOn) {
                case WaitForEndOfFrame _: return phase == Engine.Phase.EndOfFrame;
                case WaitForFixedUpdate _: return phase == Engine.Phase.Fixed;
                case WaitForSeconds _: return phase == Engine.Phase.Update && Time.time >= resumeAt;
                case Coroutine c: return phase == Engine.Phase.Update && c.done;
                case AsyncOperation op: return phase == Engine.Phase.Update && op.isDone;
                default: return phase == Engine.Phase.Update && Time.frameCount > yieldFrame;
            }
        }
    }
}

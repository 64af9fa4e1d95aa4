// Stands in for the FMOD Studio audio engine: a plain system that loads banks by name (asynchronously:
// a bank stays LOADING during the frame it was asked in) and creates event instances by path that only keep
// their state (playback, parameters, 3D position), and buses by path that hold the volume set on them.
// Nothing is heard.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }
    public enum LOADING_STATE { UNLOADING, UNLOADED, LOADING, LOADED, ERROR }
    public enum PLAYBACK_STATE { PLAYING, SUSTAINING, STOPPED, STARTING, STOPPING }

    /// <summary>The Studio system: banks by name and event instances by path.</summary>
    public static class StudioSystem
    {
        static readonly Dictionary<string, Bank> sBanks = new Dictionary<string, Bank>();
        static readonly Dictionary<string, Bus> sBuses = new Dictionary<string, Bus>();

        /// <summary>Starts loading a bank (or returns the one already loading or loaded under that name).</summary>
        public static Bank loadBank(string name)
        {
            if (!sBanks.TryGetValue(name, out Bank bank)) sBanks[name] = bank = new Bank(name, Time.frameCount);
            return bank;
        }

        /// <summary>The bank loaded or loading under that name, or null.</summary>
        public static Bank getBank(string name) => sBanks.TryGetValue(name, out Bank bank) ? bank : null;

        public static EventInstance createInstance(string path) => new EventInstance(path);

        /// <summary>The mixer bus at that path (the same one each time it is asked for).</summary>
        public static Bus getBus(string path)
        {
            if (!sBuses.TryGetValue(path, out Bus bus)) sBuses[path] = bus = new Bus();
            return bus;
        }

        internal static void Forget(Bank bank) { sBanks.Remove(bank.name); }
    }

    public class Bank
    {
        readonly int mRequestedFrame;
        bool mLoaded, mUnloaded;

        public string name { get; }

        internal Bank(string name, int requestedFrame) { this.name = name; mRequestedFrame = requestedFrame; }

        /// <summary>LOADING in the frame the load was asked in, LOADED from any other frame on.</summary>
        public LOADING_STATE getLoadingState() =>
            mUnloaded ? LOADING_STATE.UNLOADED : (mLoaded |= Time.frameCount != mRequestedFrame) ? LOADING_STATE.LOADED : LOADING_STATE.LOADING;

        public void unload() { mUnloaded = true; StudioSystem.Forget(this); }
    }

    /// <summary>A mixer bus: the events routed through it play at its volume (1 until set).</summary>
    public class Bus
    {
        float mVolume = 1f;

        internal Bus() { }

        public void setVolume(float volume) { mVolume = volume; }
        public float getVolume() => mVolume;
    }

    public class EventInstance
    {
        readonly Dictionary<string, float> mParameters = new Dictionary<string, float>();
        PLAYBACK_STATE mState = PLAYBACK_STATE.STOPPED;
        bool mReleased;

        public string path { get; }
        public Vector3 position { get; private set; }

        internal EventInstance(string path) { this.path = path; }

        public bool isValid() => !mReleased;
        public void start() { if (!mReleased) mState = PLAYBACK_STATE.PLAYING; }
        /// <summary>Either mode stops at once: there is no sound to fade.</summary>
        public void stop(STOP_MODE mode) { mState = PLAYBACK_STATE.STOPPED; }
        public PLAYBACK_STATE getPlaybackState() => mState;
        public void setParameterValue(string name, float value) { mParameters[name] = value; }
        public float getParameterValue(string name) => mParameters.TryGetValue(name, out float v) ? v : 0f;
        public void set3DAttributes(Vector3 position) { this.position = position; }
        /// <summary>Frees the instance: it stops and is no longer valid.</summary>
        public void release() { mReleased = true; mState = PLAYBACK_STATE.STOPPED; }
    }
}

// Stands in for CN Controls (on-screen joysticks and buttons): CnInputManager's axes and buttons hold
// what the host or a test sets. A button's "down" is the edge between the frames (Time.frameCount) in which it is read.
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        static readonly Dictionary<string, float> sAxes = new Dictionary<string, float>();
        static readonly HashSet<string> sSet = new HashSet<string>();
        static HashSet<string> sHeld = new HashSet<string>(), sPrevHeld = new HashSet<string>();
        static int sSampledFrame = -1;

        public static float GetAxis(string axisName) => sAxes.TryGetValue(axisName, out float v) ? v : 0f;

        /// <summary>True in the first frame in which the button is read as pressed after being read as released.</summary>
        public static bool GetButtonDown(string buttonName)
        {
            if (sSampledFrame != Time.frameCount)
            {
                sSampledFrame = Time.frameCount;
                sPrevHeld = sHeld;
                sHeld = new HashSet<string>(sSet);
            }
            return sHeld.Contains(buttonName) && !sPrevHeld.Contains(buttonName);
        }

        /// <summary>Stand-in: holds a virtual axis (e.g. "Horizontal", "VerticalFishing") at a value, -1..1.</summary>
        public static void SetAxis(string axisName, float value) { sAxes[axisName] = value; }

        /// <summary>Stand-in: holds a virtual button (e.g. "Attack") pressed or released; seen from the next frame's read on.</summary>
        public static void SetButton(string buttonName, bool pressed) { if (pressed) sSet.Add(buttonName); else sSet.Remove(buttonName); }
    }
}

/*
 * Hook settings kept on a MonoBehaviour, with distance and travel time scaled by StatChanger
 * multipliers on every read; StunningTime is returned as stored.
 */
using UnityEngine;

namespace peldador.Skyfish.Configurations {
    public class HookConfiguration: MonoBehaviour {
        private float _mHookDistance;
        private float _mHookTravelTime;

        public float HookDistance {
            get {
                return _mHookDistance * StatChanger.Instance.HookDistanceMultiplier;
            }

            set {
                _mHookDistance = value;
            }
        }

        /// <summary>
        /// A scaled time of 0 makes HookVelocity divide by zero, giving float infinity, or NaN when
        /// the distance is also 0, rather than an exception.
        /// </summary>
        public float HookTravelTime {
            get {
                return _mHookTravelTime * StatChanger.Instance.HookTravelTimeMultiplier;
            }

            set {
                _mHookTravelTime = value;
            }
        }

        public float StunningTime { get; set; }

        public float HookVelocity {
            get {
                // Uses the scaled distance and the scaled time. With distance 300, time 0.5 and
                // both multipliers 2: 600 / 1.0 = 600.
                return HookDistance / HookTravelTime;
            }
        }
    }
}

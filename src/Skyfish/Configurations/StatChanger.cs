/*
 * Global holder of the multipliers and the increment that other configuration getters apply on
 * every read. Instance stays null until Reset is called. Reset swaps in a new object whose
 * multipliers are 1, collider multiplier is Vector2.one and life increment is 0, so every scaled
 * getter then returns its stored value.
 */
using UnityEngine;

namespace peldador.Skyfish.Configurations {
    public class StatChanger {
        private static StatChanger _sInstance;

        private float _mMainCharVelocityMultiplier = 1.0F;

        private float _mEnemyRangeMultiplier = 1.0F;

        private float _mHookDistanceMultiplier = 1.0F;

        private float _mHookTravelTimeMultiplier = 1.0F;

        /// <summary>
        /// Vector2 is a struct, so the getter returns a copy; changing x or y on the result does
        /// not alter this field.
        /// </summary>
        private Vector2 _mHookColliderSizeMultiplier = Vector2.one;

        /// <summary>
        /// There is no setter: Reset is the only way to create or replace the instance, and values
        /// set on the previous instance are dropped.
        /// </summary>
        public static StatChanger Instance {
            get {
                return _sInstance;
            }
        }

        public int MainCharLifeIncrement { get; set; }

        public float MainCharVelocityMultiplier {
            get {
                return _mMainCharVelocityMultiplier;
            }

            set {
                _mMainCharVelocityMultiplier = value;
            }
        }

        public float EnemyRangeMultiplier {
            get {
                return _mEnemyRangeMultiplier;
            }

            set {
                _mEnemyRangeMultiplier = value;
            }
        }

        public float HookDistanceMultiplier {
            get {
                return _mHookDistanceMultiplier;
            }

            set {
                _mHookDistanceMultiplier = value;
            }
        }

        public float HookTravelTimeMultiplier {
            get {
                return _mHookTravelTimeMultiplier;
            }

            set {
                _mHookTravelTimeMultiplier = value;
            }
        }

        public Vector2 HookColliderSizeMultiplier {
            get {
                return _mHookColliderSizeMultiplier;
            }

            set {
                _mHookColliderSizeMultiplier = value;
            }
        }

        public static void Reset() {
            _sInstance = new StatChanger();
        }
    }
}

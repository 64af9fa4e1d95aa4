using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish.Views
{
    /// <summary>
    /// The pooled cursor that marks the selected item of a SelectableItemContainerView while a
    /// gamepad drives it: it is placed, flies to the next item, faces the item's side and plays its
    /// select animation. Remove hands it back to its pool.
    /// </summary>
    [PoolElementDescriptor("Prefabs/Views/FlyingSelector", 1)]
    [RequireComponent(typeof(PoolElement))]
    [RequireComponent(typeof(Animator))]
    public class FlyingSelector : MonoBehaviour
    {
        private const float FLY_TIME = 0.15f;
        private const string SELECT_TRIGGER = "Select";

        private PoolElement mPoolElement;
        private Animator mAnimator;
        private Vector3 mFlyFrom;
        private Vector3 mFlyTo;
        private float mFlyElapsed = FLY_TIME;

        public Vector3 Position
        {
            get { return transform.position; }
            set
            {
                transform.position = value;
                mFlyElapsed = FLY_TIME;
            }
        }

        public bool FlipX
        {
            get { return transform.localScale.x < 0f; }
            set
            {
                Vector3 scale = transform.localScale;
                scale.x = Mathf.Abs(scale.x) * (value ? -1f : 1f);
                transform.localScale = scale;
            }
        }

        public void Initialize()
        {
            mPoolElement = GetComponent<PoolElement>();
            mAnimator = GetComponent<Animator>();
            // Held by the view that popped it until Remove.
            mPoolElement.CanBePushed = false;
            gameObject.SetActive(true);
        }

        /// <summary>Flies in FLY_TIME (unscaled, as menus run paused) to the given point, keeping its depth.</summary>
        public void Fly(Vector3 position)
        {
            mFlyFrom = transform.position;
            mFlyTo = new Vector3(position.x, position.y, mFlyFrom.z);
            mFlyElapsed = 0f;
        }

        public void PlaySelectAnimation()
        {
            mAnimator.SetTrigger(SELECT_TRIGGER);
        }

        public void Remove()
        {
            mFlyElapsed = FLY_TIME;
            mPoolElement.OnPoolElementActionFinished();
        }

        private void Update()
        {
            if (mFlyElapsed >= FLY_TIME)
            {
                return;
            }
            mFlyElapsed = Mathf.Min(mFlyElapsed + Time.unscaledDeltaTime, FLY_TIME);
            transform.position = Vector3.Lerp(mFlyFrom, mFlyTo, mFlyElapsed / FLY_TIME);
        }
    }
}

/*
 * Pulses a new-item icon in a repeating loop. StartAnimating resets the sprite to unit scale and
 * runs a scale animation that reaches 1.3 at time 0.5 and settles back to 1.0 at time 0.7. Each
 * time the animation ends on its own, ScheduleAnimation queues the next run after
 * TIME_TO_WAIT_TO_ANIMATE. StopAnimating ends the loop by removing the animation and cancelling
 * any pending schedule, and OnDestroy calls it.
 */
using peldador.tk2d.Animations;
using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish.Views.LayerSystemViews
{
	public class NewAdviseIcon : MonoBehaviour
	{
		private const float TIME_TO_WAIT_TO_ANIMATE = 0.5f;
		private static readonly TimeAndVector3[] KEYFRAMES = new TimeAndVector3[] 
		{ 
			new TimeAndVector3(0.5f, new Vector3(1.3f, 1.3f, 1)), 
			new TimeAndVector3(0.7f, new Vector3(1.0f, 1.0f, 1)) 
		};

		private tk2dBaseSprite mSprite;
		private SchedulePayload mAnimateSchedulePayload;
		private Tk2dSpriteScaleAnimation mScaleAnimation;

		private void Awake()
		{
			// Requires a tk2dBaseSprite on the same GameObject, because every animation run
			// targets this sprite.
			mSprite = GetComponent<tk2dBaseSprite>();
			mScaleAnimation = new Tk2dSpriteScaleAnimation(KEYFRAMES.GetTimes(), KEYFRAMES.GetValues(), Vector3.one);
			mScaleAnimation.AnimationEnded += OnScaleAnimationEnded;
		}

		private void OnScaleAnimationEnded(object sender, AbstractCodeAnimation.AnimationEndedEventArgs e)
		{
			if (!e.StoppedAbruptly) {
				ScheduleAnimation();
			}
		}

		private void AnimateIcon()
		{
			CodeAnimationManager.Instance.ActivateAnimation(mScaleAnimation, new object[] { mSprite });
		}

		private void OnDestroy()
		{
			StopAnimating();
		}

		private void ScheduleAnimation()
		{
			mAnimateSchedulePayload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, AnimateIcon, 1, TIME_TO_WAIT_TO_ANIMATE);
		}

		public void StartAnimating()
		{
			mSprite.scale = Vector3.one;
			AnimateIcon();
		}

		public void StopAnimating()
		{
			if (mScaleAnimation != null) {
				CodeAnimationManager.Instance.StopAndRemoveAnimation(mScaleAnimation);
			}

			if (mAnimateSchedulePayload != null) {
				mAnimateSchedulePayload.Stop();
			}
		}
	}
}

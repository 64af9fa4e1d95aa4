/*
 * Completes the objective once the child pushable object has been pushed for TIME_NEEDED_TO_PUSH
 * seconds in total, counted across separate pushes. The balloon shows a push icon.
 */
using System;
using peldador.Skyfish.Characters;
using peldador.Skyfish.Controllers;
using peldador.Skyfish.Objects;
using peldador.Skyfish.PushableObject;
using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish {
	public class TinyFishHighlightable_Statue : AbstractTinyFishHighlightable
	{
        private const float TIME_NEEDED_TO_PUSH = 0.75f;
        private bool mIsPushing;
        private bool mAlreadyPushedEnough;
        /// <summary>
        /// Never reset when pushing stops, so time adds up across pushes.
        /// </summary>
        private float mElapsedPushing;

        #region Protected Methods

        protected override void OnDidAwake() {
            var vBox = GetComponentInChildren<AbstractPushableObject>();
            vBox.StartedPushing += HandleStartedPushing;
            vBox.StoppedPushing += HandleStoppedPushing;
        }

        private void HandleStoppedPushing(object sender, EventArgs e) {
            mIsPushing = false;
        }

        private void HandleStartedPushing(object sender, EventArgs e) {
            mIsPushing = true;
        }

        /// <summary>
        /// Example: push for 0.5 s, stop, then push for 0.3 s. The total reaches 0.8 during the
        /// second push, crosses 0.75 and completes once, after which mAlreadyPushedEnough blocks
        /// further counting.
        /// </summary>
        protected override void OnDidUpdate(float deltaTime) {
            // Push events only set mIsPushing; the timing itself is done here each frame.
            if (!mAlreadyPushedEnough && mIsPushing) {
                mElapsedPushing += deltaTime;
                if (mElapsedPushing >= TIME_NEEDED_TO_PUSH) {
                    mAlreadyPushedEnough = true;
                    OnHighlightableObjectiveCompleted();
                } 
            }
        }

        protected override Vector3 GetFishPositioningOffset() {
            return new Vector3(0, 340, -10);
        }

        protected override TinyFlyingFish.eBalloonIconTypes GetBalloonIconType() {
            return TinyFlyingFish.eBalloonIconTypes.BoxPush;
        }

        #endregion
	}
}

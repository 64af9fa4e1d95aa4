using System;
using UnityEngine;

namespace peldador.Utils.Typing
{
    /// <summary>
    /// Types a text through its typing method one character per delay, in game time, and raises
    /// FinishedTyping once the text is whole, by itself or through End.
    /// </summary>
    public class TypingBehaviour : MonoBehaviour
    {
        public event Action StartedTyping;
        public event Action<bool> FinishedTyping;

        private string mText;
        private int mTypedCount;
        private float mDelay;
        private float mElapsedTime;

        public ITypingMethod TypingMethod { get; set; }

        public ITextInterpreter TextInterpreter { get; set; }

        public bool IsTyping { get; private set; }

        public void Begin(string text, float delay)
        {
            mText = TextInterpreter.Interpret(text);
            mTypedCount = 0;
            mDelay = delay;
            mElapsedTime = 0.0f;
            IsTyping = true;

            if (StartedTyping != null)
            {
                StartedTyping();
            }
        }

        /// <summary>
        /// Stops typing; unless canceled, the rest of the text is shown at once. Does nothing when
        /// not typing.
        /// </summary>
        public void End(bool canceled)
        {
            if (!IsTyping)
            {
                return;
            }

            IsTyping = false;

            if (!canceled)
            {
                TypingMethod.TypeAllString(mText);
            }

            if (FinishedTyping != null)
            {
                FinishedTyping(canceled);
            }
        }

        private void Update()
        {
            if (!IsTyping)
            {
                return;
            }

            mElapsedTime += Time.deltaTime;

            // A long frame types every character whose delay has passed.
            while (mElapsedTime >= mDelay && mTypedCount < mText.Length)
            {
                mElapsedTime -= mDelay;
                TypingMethod.Type(mText[mTypedCount]);
                mTypedCount++;
            }

            if (mTypedCount == mText.Length)
            {
                End(false);
            }
        }
    }
}

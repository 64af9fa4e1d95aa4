/*
 * Fades GameObjects by interpolating the alpha of each renderer's material colour between float
 * key values, keeping its red, green and blue.
 */
using System;
using UnityEngine;
using peldador.Utils;
using System.Linq;

namespace peldador.Utils.Animations
{
    public class GameobjectAlphaAnimation : AbstractCodeAnimation
    {
        private GameObject[] mGameobjects;

        public GameobjectAlphaAnimation(float[] keyTimes, ValueType[] keyValues, ValueType initialValue, bool loop)
            : base(keyTimes, keyValues, initialValue, loop)
        {
        }

        protected override void Lerp(ValueType fromValue, ValueType toValue, float normalizedTime)
        {
            mGameobjects.ForEach(obj =>
                {
                    var renderer = obj.GetComponent<Renderer>();
                    // Reading renderer.material gives the renderer its own material instance, so
                    // the fade doesn't touch other objects that share the material.
                    renderer.material.color = new Color(renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, Mathf.Lerp((float)fromValue, (float)toValue, normalizedTime));
                });
        }

        protected override void OnActivateAnimation(object[] objs)
        {
            mGameobjects = objs.Select(obj => obj as GameObject).ToArray();
        }
    }
}

/*
 * Wraps one tk2d text mesh as an IColorContainer, so colour effects can tint its text and restore
 * it.
 */
using peldador.Utils;
using UnityEngine;

namespace peldador.tk2d
{
    /// <summary>
    /// Exposes a tk2d text mesh's colour through IColorContainer.
    /// </summary>
    public class TextMeshColorContainer : IColorContainer
    {
        private tk2dTextMesh mTextMesh;

        public TextMeshColorContainer(tk2dTextMesh textMesh)
        {
            mTextMesh = textMesh;
        }

        public Color Color
        {
            get
            {
                // Each get and set goes straight to the mesh's color field; no colour is held
                // here.
                return mTextMesh.color;
            }
            set
            {
                mTextMesh.color = value;
            }
        }
    }
}

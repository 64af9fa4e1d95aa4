/*
 * Exposes a tk2dTextMesh through the ITextMesh interface, passing text, scale, maximum character
 * count and size estimation straight to the wrapped mesh.
 */
using peldador.tk2d;
using UnityEngine;
using peldador.Utils;

namespace peldador.tk2d
{
    /// <summary>
    /// Container class for tk2dTextMesh
    /// </summary>
    public class Tk2dTextMeshContainer : ITextMesh
    {
        private tk2dTextMesh mTextMesh;

        public Tk2dTextMeshContainer(tk2dTextMesh textMesh)
        {
            mTextMesh = textMesh;
        }

        /// <summary>
        /// Gets the estimated size of the text in 3D World units
        /// </summary>
        public Bounds GetEstimatedMeshBoundsForString(string text)
        {
            // Measures the given string rather than the mesh's current text.
            return mTextMesh.GetEstimatedMeshBoundsForString(text);
        }

        public string Text
        {
            get
            {
                return mTextMesh.text;
            }
            set
            {
                mTextMesh.text = value;
                // Reassigns the colour to itself after the text change, the same step the typing
                // method takes to update the displayed text.
                mTextMesh.color = mTextMesh.color;
            }
        }

        public Vector3 Scale
        {
            get
            {
                return mTextMesh.scale;
            }
            set
            {
                mTextMesh.scale = value;
            }
        }

        public int MaxChars
        {
            get
            {
                return mTextMesh.maxChars;
            }
            set
            {
                mTextMesh.maxChars = value;
            }
        }
    }
}

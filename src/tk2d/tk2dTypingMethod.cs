using UnityEngine;
using peldador.Utils;
using peldador.Utils.Typing;

namespace peldador.tk2d
{
    public class tk2dTypingMethod : ITypingMethod
    {
        private tk2dTextMesh mTextMesh;

        public tk2dTypingMethod(tk2dTextMesh textMesh)
        {
            mTextMesh = textMesh;
        }

        /// <summary>
        /// Appends one character and then re-applies the colour, which refreshes the mesh as in
        /// TypeAllString.
        /// </summary>
        public void Type(char charToType)
        {
            mTextMesh.text += charToType;
            //Reapply the color to update the text
            mTextMesh.color = mTextMesh.color;
        }

        public void TypeAllString(string stringToType)
        {
            mTextMesh.text = stringToType;
            //Reapply the color to update the text
            mTextMesh.color = mTextMesh.color;
        }
    }
}

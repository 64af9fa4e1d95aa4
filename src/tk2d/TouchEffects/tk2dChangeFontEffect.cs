using peldador.Utils.LayerSystem;
using UnityEngine;
using peldador.Utils;

namespace peldador.tk2d.TouchEffects
{
    /// <summary>
    /// Effect that changes the font of the TextMesh components in the children, this only works if the child is a TextMesh
    /// Its probably better to simply use 2 prefabs and in the OnDown and OnUp event of the UIItem, change the prefab, but its ok if you want to do this
    /// </summary>
    public class tk2dChangeFontEffect : ITouchableEffects
    {
        /// <summary>
        /// These are collected once in Start, so text meshes added as children later are never
        /// recoloured. Neither font field may be null when a touch arrives.
        /// </summary>
        private tk2dTextMesh[] mTextMeshes;

        [SerializeField]
        private tk2dFont _unselectedFont;
        [SerializeField]
        private tk2dFont _selectedFont;

        // Use this for initialization
        private void Start()
        {
            mTextMeshes = GetComponentsInChildren<tk2dTextMesh>();
        }

        /// <summary>
        /// Commit makes the new font show up immediately instead of waiting for the next deferred
        /// update.
        /// </summary>
        private void ApplyFont(bool isSelected)
        {
            mTextMeshes.ForEach(textMesh =>
            {
                textMesh.font = (isSelected) ? _selectedFont.data : _unselectedFont.data;
                textMesh.Commit();
            });
        }

        public override void OnTouchBegan()
        {
            ApplyFont(true);
        }

        public override void OnTouchEnded()
        {
            ApplyFont(false);
        }

        /// <summary>
        /// Returning true makes this effect also react to mouse-over.
        /// </summary>
        public override bool GetMouseOverSensitive()
        {
            return true;
        }
    }
}

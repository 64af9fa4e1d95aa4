/*
 * Inspector-editable pair of a GameObject and a position. PositionSetterGroup turns the position
 * into a world position through its reference transform's TransformPoint.
 */
using System;
using UnityEngine;

namespace peldador.Utils
{
    [Serializable]
    public class ObjectAndPosition
    {
        #region Editable Properties

        [SerializeField]
        private GameObject _object;

        [SerializeField]
        private Vector3 _position;

        #endregion

        public GameObject GameObject
        {
            get { return this._object; }
        }

        public Vector3 Position
        {
            get { return this._position; }
            set { this._position = value; }
        }
    }
}

using System;
using UnityEngine;

namespace peldador.Utils.LayerSystem
{
    /// <summary>
    /// A class that represents a <see cref="IInputReceivable"/> that organize its layers dynamically, using <see cref="DynamicInputReceivableItem"/>. 
    /// It's best to be used when there is a need to have looping lists or depending on what is going to be displayed some layers are to be inserted or removed.
    /// </summary>
    public class DynamicInputReceivable : IInputReceivable
    {
        #region Fields
        /// <summary>
        /// Holds the unique layer.
        /// </summary>
        private LayerSlice _mUniqueLayer;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the unique layer.
        /// </summary>
        public LayerSlice UniqueLayer
        {
            get { return this._mUniqueLayer; }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The layer is created in Awake so UniqueLayer exists before any AddObject call.
        /// </summary>
        private void Awake()
        {
            GameObject uniqueLayerGameObject = new GameObject("UniqueLayer");
            uniqueLayerGameObject.transform.parent = this.transform;
            uniqueLayerGameObject.transform.localPosition = Vector3.zero;
            this._mUniqueLayer = uniqueLayerGameObject.AddComponent<LayerSlice>();
            this._mUniqueLayer.InsertionOrder = 1;
        }
        #endregion

        #region Public Methods
        public override void OnStart()
        {
        }

        /// <summary>
        /// Adds the clickable object that receives input.
        /// To add non receivable input gameobjects, see <see cref="AddObject"/>
        /// </summary>
        /// <param name="clickableObject">The object that will receive input.</param>
        /// <param name="onTouchDown">On touch began action.</param>
        /// <param name="onTouchUp">On touch ended action.</param>
        public void AddClickableObject(GameObject clickableObject, Action<GameObject> onTouchDown, Action<GameObject> onTouchUp)
        {
            // The touch actions are keyed by the object's name, so clickable objects need unique
            // names. Removal also goes by name.
            this.AddObject(clickableObject.gameObject);
            this.RegisterButtonAction(clickableObject.name, onTouchDown, onTouchUp);
        }

        /// <summary>
        /// Adds the object. It will not be touchable.
        /// To add touchable input gameobjects, see <see cref="AddClickableObject"/>.
        /// </summary>
        /// <param name="gameObject">The object that will no receive input.</param>
        public void AddObject(GameObject gameObject)
        {
            gameObject.transform.parent = this.UniqueLayer.transform;
        }

        /// <summary>
        /// Removes the clickable object with the specified name from the input receiver layer to deactivate it as a input source.
        /// </summary>
        /// <param name="clickableObject">The clickable object.</param>
        public void RemoveClickableObject(GameObject clickableObject)
        {
            // Only the actions are unregistered. The object stays parented under the layer.
            this.UnregisterButtonAction(clickableObject.name);
        }

        /// <summary>
        /// Creates a <see cref="DynamicInputReceivable"/> with its own orthographic camera.
        /// </summary>
        /// <param name="layerName">The name of the layer that will be created.</param>
        /// <returns>A <see cref="DynamicInputReceivable"/>.</returns>
        public static DynamicInputReceivable Create(string layerName = null)
        {
            if (layerName == null)
                layerName = typeof(DynamicInputReceivable).Name;

            GameObject inputGameObject = new GameObject(layerName);
            Camera inputCamera = inputGameObject.AddComponent<Camera>();
            inputCamera.orthographic = true;
            // The camera uses the shared orthographic size so that touch positions match the other
            // layers.
            inputCamera.orthographicSize = LayerManager.RequiredOrtographicSize;
            DynamicInputReceivable inputReceivable = inputGameObject.AddComponent<DynamicInputReceivable>();

            return inputReceivable;
        }

        #endregion
    }
}

/*
 * Pooled loading overlay with no animation. Show stops layer input and puts its camera at depth
 * 999; Close re-enables input and tells its PoolElement the action has finished.
 */
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Pause;
using UnityEngine;

namespace peldador.Skyfish.Views.Loading
{
    [PoolElementDescriptor("Prefabs/Views/WhiteLoadingView", 1)]
    [RequireComponent(typeof (PoolElement))]
    public class WhiteLoadingView : MonoBehaviour, ILoadingView
    {
        private const float LOADING_DEPTH = 999f;
        public const string ALIAS = "WhiteLoadingView";

        private Camera mCamera;
        private PoolElement mPoolElement;

        public GameObject GameObject
        {
            get { return gameObject; }
        }

        private void Awake()
        {
            mCamera = GetComponent<Camera>();
            mPoolElement = GetComponent<PoolElement>();
            mPoolElement.CanBePushed = false;
        }

        public void Show()
        {
            // Input stays off until Close, so a Show without a matching Close leaves the layer
            // system ignoring input.
            LayerManager.Instance.ListenInputs = false;
            mCamera.depth = LOADING_DEPTH;
        }

        public void Close()
        {
            LayerManager.Instance.ListenInputs = true;
            mPoolElement.OnPoolElementActionFinished();
        }
    }
}

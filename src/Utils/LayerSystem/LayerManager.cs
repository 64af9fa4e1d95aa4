/*
 * Stacks layers at rising camera depths and world heights, where each layer is a GameObject with
 * its own camera. It routes input to them through an InputManager and runs the slice effects that
 * play when a layer is added or removed. Initialize creates the single persistent instance and
 * derives the orthographic size and world-per-pixel factors from the screen. AddLayerOnTop and
 * RemoveLayer position or unregister a layer and hand its slices to OrganizeEffects, which records
 * a pending transition keyed by the layer and a removing flag. Update then advances those
 * transitions group by group and, when one completes, destroys, resets or disables the layer.
 * Input stays blocked while any active layer has a transition pending, and a removal requested
 * during an add is queued until the add finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils.LayerSystem
{
    public class LayerManager : MonoBehaviour
    {
        private InputManager mInputManager = new InputManager();

        public delegate void LayerHandler(GameObject layer);

        private List<GameObject> mLayersList = new List<GameObject>();
        private float mCurrentHeight = BASE_HEIGHT;

        public event LayerHandler OnLayerAdd;

        public static LayerManager Instance { get; private set; }
        public static float RequiredOrtographicSize { get; private set; }
        const float BASE_HEIGHT = 200f;
        const float HEIGHT_INC = 3240f;

        private int mCurrentDepth = 0;

        /// <summary>
        /// Holds pending transitions, keyed by the layer plus true for removing or false for
        /// adding, each mapped to its slices in play order. Update drops an entry once its list is
        /// empty.
        /// </summary>
        private Dictionary<KeyValuePair<GameObject, bool>, List<LayerSlice>> mTransitioningLayers = new Dictionary<KeyValuePair<GameObject, bool>, List<LayerSlice>>();
        /// <summary>
        /// Holds the receivables of layers that were asked to be removed while their adding
        /// transition was still running. Update removes them once that add completes.
        /// </summary>
        private List<IInputReceivable> mRemovalQueue = new List<IInputReceivable>();

        public static int ScreenWidth
        {
            get
            {
                if (Application.isPlaying)
                {
                    return mScreenWidth;
                }
                else
                {
                    return mEditorWidth;
                }
            }
        }

        public static int ScreenHeight
        {
            get
            {
                if (Application.isPlaying)
                {
                    return mScreenHeight;
                }
                else
                {
                    return mEditorHeight;
                }
            }
        }

        public static float NormalizedScreenHeight { get; private set; }
        public static float NormalizedScreenWidth { get; private set; }

        private bool _mListenInputs = true;
        public bool ListenInputs
        {
            get
            {
                return _mListenInputs;
            }
            set
            {
                _mListenInputs = value;
            }
        }

        static int mEditorWidth;
        static int mEditorHeight;
        static int mScreenWidth;
        static int mScreenHeight;

        public static float ScreenHeightNormalizer { get; private set; }
        public static float ScreenWidthNormalizer { get; private set; }

        public float YOffset { get; set; }
        public float XOffset { get; set; }
        public float ZOffset { get; set; }

        public static void Initialize(int targetWidth, int targetHeight, float targetOrtographicSize, bool reescale)
        {
            // The screen dimensions must be filled first, since ScreenWidth and ScreenHeight read
            // them while playing and both calculations below use them.
            ScreenExtensions.GetFixedDimensions(ref mScreenWidth, ref mScreenHeight);

            var obj = new GameObject("LayerManager");
            DontDestroyOnLoad(obj);
            Instance = obj.AddComponent<LayerManager>();

            // The orthographic size must be known before the normalized values, because they are
            // derived from it.
            CalculateRequiredOrtographicSize(targetWidth, targetHeight, targetOrtographicSize, reescale);

            CalculateNormalizedValues();
        }

        /// <summary>
        /// Starts from the given orthographic size. When reescale is set and the screen is
        /// relatively taller than the target, it enlarges the size by the ratio of the two scale
        /// factors. For example, a 1080x1920 target on a 1080x2340 screen gives a heightRatio of
        /// 1.21875 and a widthRatio of 1, so a size of 5 becomes 6.09375.
        /// </summary>
        private static void CalculateRequiredOrtographicSize(int targetWidth, int targetHeight, float ortographicSize, bool reescale)
        {
            var heightRatio = (float)ScreenHeight / targetHeight;
            var widthRatio = (float)ScreenWidth / targetWidth;

            RequiredOrtographicSize = ortographicSize;
            if (reescale && heightRatio > widthRatio)
            {
                RequiredOrtographicSize *= heightRatio / widthRatio;
            }
        }

        /// <summary>
        /// An orthographic size is half the view height in world units, so the height is twice it
        /// and the width follows the aspect ratio. The normalizers are world units per pixel. For
        /// example, a size of 5 on 1920x1080 gives a height of 10, a width of about 17.78, and a
        /// ScreenHeightNormalizer of about 0.00926.
        /// </summary>
        private static void CalculateNormalizedValues()
        {
            var ratio = (float)ScreenWidth / ScreenHeight;
            NormalizedScreenHeight = 2 * RequiredOrtographicSize;
            NormalizedScreenWidth = NormalizedScreenHeight * ratio;
            ScreenWidthNormalizer = NormalizedScreenWidth / ScreenWidth;
            ScreenHeightNormalizer = NormalizedScreenHeight / ScreenHeight;
        }

        public void RegisterInputReceivableOnTop(IInputReceivable receivable, bool inputShallNotPass = true, bool listenOnEffects = false)
        {
            mInputManager.RegisterInputReceivableOnTop(receivable, inputShallNotPass, listenOnEffects);
        }

        public void UnregisterInputReceivable(IInputReceivable receivable)
        {
            mInputManager.UnregisterInputReceivable(receivable);
        }

        /// <summary>
        /// True once a layer has taken input (a touch, Escape or a command) in this frame.
        /// </summary>
        public bool IsInputTakenThisFrame
        {
            get { return mInputManager.InputTakenFrame == Time.frameCount; }
        }

        public bool IsLayerAdded(GameObject layer)
        {
            return mLayersList.Contains(layer);
        }

        public GameObject GetCurrentTopLayer()
        {
            var index = mLayersList.Count - 1;
            if (index >= 0)
            {
                return mLayersList[index];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns 0 when there are no layers. Otherwise it returns the depth of the last camera
        /// after the layers' cameras are ordered by depth, so every layer must carry a Camera.
        /// </summary>
        public float GetCurrentMaxDepth()
        {
            float maxDepth = 0;

            if (mLayersList.Count > 0)
            {
                var list = mLayersList
                    .Select((GameObject layer) =>
                    {
                        return layer.GetComponent<Camera>();
                    })
                    .NewOrderBy((Camera camera) =>
                    {
                        return camera.depth;
                    });

                maxDepth = list.Last().depth;
            }

            return maxDepth;
        }

        /// <summary>
        /// Each depth step raises a layer by HEIGHT_INC on Y so stacked layers sit apart in world
        /// space. For example, depth 2 gives Y = YOffset + 200 + 6480.
        /// </summary>
        public Vector3 GetLayerPosition(float depth)
        {
            return new Vector3(XOffset, YOffset + BASE_HEIGHT + HEIGHT_INC * depth, ZOffset);
        }

        public GameObject AddLayerOnTop(GameObject newLayerObj, bool inputShallNotPass = true, System.Object dataPack = null, bool unstacking = false, bool listenOnEffects = false, float? forcedDepth = null)
        {
            var newLayerCam = newLayerObj.GetComponent<Camera>();
            newLayerCam.enabled = true;

            var inputReceivable = newLayerObj.GetComponent<IInputReceivable>();
            newLayerCam.orthographicSize = RequiredOrtographicSize * newLayerCam.rect.height * inputReceivable.GetOrthographicSizeMultiplier();
            // Clearing only depth lets the cameras of lower layers stay visible beneath this one.
            newLayerCam.clearFlags = CameraClearFlags.Depth;

            var depthToUse = !forcedDepth.HasValue ? (GetCurrentMaxDepth() + 1) : forcedDepth.Value;

            newLayerCam.depth = depthToUse;
            newLayerObj.transform.position = GetLayerPosition(depthToUse);

            // Anchors commit after the layer is moved to its depth position and before the slices
            // below record their positions.
            newLayerObj.GetComponentsInChildren<AnchoredPositioningBehaviour>(true).ForEach((AnchoredPositioningBehaviour anchor) =>
               {
                   anchor.Commit();
               });

            if (dataPack != null)
            {
                inputReceivable.OnDataPackReceived(dataPack);
            }

            newLayerObj.BroadcastMessage("OnLayerAdd", SendMessageOptions.DontRequireReceiver);

            // Every direct child is treated as a slice and must carry a LayerSlice. The slices
            // record their resting positions here, and the movement effects later slide toward
            // those positions.
            var layerSlices = newLayerObj.transform.GetChildren().Select((Transform transf) =>
            {
                return transf.gameObject;
            })
                .ToArray();

            var layerChildScripts = new List<LayerSlice>();
            layerChildScripts.AddRange(layerSlices.Select((GameObject sliceObj) =>
            {
                return sliceObj.GetComponent<LayerSlice>();
            }));

            layerChildScripts.ForEach((LayerSlice sliceScript) =>
            {
                sliceScript.OnLayerPositionSet();
            });

            mLayersList.Add(newLayerObj);

            mInputManager.RegisterInputReceivableOnTop(inputReceivable, inputShallNotPass, listenOnEffects);

            // Starts the adding transition. The unstacking flag chooses which effect each
            // two-effect slice plays.
            OrganizeEffects(newLayerObj, false, unstacking);

            if (OnLayerAdd != null)
            {
                OnLayerAdd(newLayerObj);
            }

            return newLayerObj;
        }

        /// <summary>
        /// True while an adding transition for the layer is still pending.
        /// </summary>
        private bool IsLayerUnderAdding(GameObject layer)
        {
            return mTransitioningLayers.Keys.Any((KeyValuePair<GameObject, bool> key) =>
            {
                return key.Key == layer && !key.Value;
            });
        }

        /// <summary>
        /// Removes only layers whose ShouldRemoveOnClean is true, destroying them. It also drops
        /// their pending transitions and evaluates the input blockade again. The whole removal
        /// queue is cleared, not only the entries for cleaned layers.
        /// </summary>
        public void ClearAllLayers()
        {
            var layersToRemove = new List<GameObject>();

            // Layers are collected first because RemoveLayer changes mLayersList, and changing a
            // list during foreach throws.
            foreach (var layer in mLayersList)
            {
                var receivable = layer.GetComponent<IInputReceivable>();
                if (receivable.ShouldRemoveOnClean)
                {
                    layersToRemove.Add(layer);
                }
            }

            foreach (var layerToRemove in layersToRemove)
            {
                RemoveLayer(layerToRemove, false, true);
            }

            //remove transitioning layers.
            {
                var keyToRemoveList = new List<KeyValuePair<GameObject, bool>>();

                // Keys are collected before removal for the same reason: a dictionary cannot
                // change while its keys are being enumerated.
                foreach (var key in mTransitioningLayers.Keys)
                {
                    var layer = key.Key;
                    var receivable = layer.GetComponent<IInputReceivable>();
                    if (receivable.ShouldRemoveOnClean)
                    {
                        keyToRemoveList.Add(key);
                    }
                }

                foreach (var key in keyToRemoveList)
                {
                    mTransitioningLayers.Remove(key);
                }

                mRemovalQueue.Clear();
                EvaluateInputManagerBlockade();
            }
        }

        /// <summary>
        /// The layer must be in the list. Otherwise IndexOf gives -1 and the indexer throws.
        /// </summary>
        public void RemoveLayer(GameObject layer, bool unstackPrevious = false, bool removeAndDestroy = false)
        {
            var index = mLayersList.IndexOf(layer);
            RemoveLayer(index, unstackPrevious, removeAndDestroy);
        }

        /// <summary>
        /// An empty stack gives an index of -1, which throws in the indexer.
        /// </summary>
        public void RemoveTopLayer(bool unstackPrevious = false, bool destroy = false)
        {
            var index = mLayersList.Count - 1;
            RemoveLayer(index, unstackPrevious, destroy);
        }

        public void RemoveLayer(int index, bool unstackPrevious = false, bool removeAndDestroy = false)
        {
            var layer = mLayersList[index];
            var layerScriptReceiv = layer.GetComponent<IInputReceivable>();
            // This is stored on the layer before the queue check so that both a deferred removal
            // and Update, when the transition ends, can see whether to destroy.
            layerScriptReceiv.RemoveAndDestroy = removeAndDestroy;

            // A layer still playing its add is queued, and Update calls RemoveLayer again once
            // that add finishes.
            if (IsLayerUnderAdding(layer))
            {
                mRemovalQueue.Add(layerScriptReceiv);
                return;
            }

            mLayersList.RemoveAt(index);
            mInputManager.UnregisterInputReceivable(layerScriptReceiv);

            if (removeAndDestroy)
            {
                mCurrentDepth--;
                mCurrentHeight -= HEIGHT_INC;
            }

            // The destroy flag is passed as unstacking. For a two-effect slice, a destroying
            // removal therefore plays the movement effect and any other removal plays the fade.
            OrganizeEffects(layer, true, removeAndDestroy);
        }

        private void OrganizeEffects(GameObject layerObj, bool removing, bool unstacking)
        {
			layerObj.GetComponent<IInputReceivable> ().OnLayerEffectStarted (removing);

            var layerSlices = layerObj.transform.GetChildren().Select((Transform transf) =>
            {
                return transf.gameObject;
            })
                .ToArray();

            var layerChildScripts = new List<LayerSlice>();
            layerChildScripts.AddRange(layerSlices.Select((GameObject sliceObj) =>
            {
                return sliceObj.GetComponent<LayerSlice>();
            }));

			// Sorts by ascending InsertionOrder when adding and descending when removing. For
			// example, orders 1, 2, 3 play as 1, 2, 3 on add and as 3, 2, 1 on removal.
			layerChildScripts.Sort((LayerSlice layer1, LayerSlice layer2) =>
            {
                if (layer1.InsertionOrder < layer2.InsertionOrder)
                {
                    return (removing ? 1 : -1);
                }
                else if (layer1.InsertionOrder > layer2.InsertionOrder)
                {
                    return (removing ? -1 : 1);
                }
                else
                {
                    return 0;
                }
            });

            foreach (var slice in layerChildScripts)
            {
                slice.Init(removing, unstacking);
            }
           
            // Setting every order to 1 makes Update treat all slices as one group, so a removal
            // plays them all at once.
            if (removing)
            {
                layerChildScripts.ForEach((LayerSlice slice) =>
                {
                    slice.InsertionOrder = 1;
                });
            }

            // Dictionary.Add throws if the same layer already has a pending transition in the same
            // direction.
            mTransitioningLayers.Add(new KeyValuePair<GameObject, bool>(layerObj, removing), layerChildScripts);

            EvaluateInputManagerBlockade();
        }

        private void EvaluateInputManagerBlockade()
        {
            // Inactive layers do not block input, even while their transitions are pending.
            var blocked = mTransitioningLayers.Keys.Where((KeyValuePair<GameObject, bool> layerAndFlag) => layerAndFlag.Key.activeSelf).Count() != 0;
            mInputManager.IsInputBlocked = blocked;
        }

        public void ForceInputBlockValue(bool value)
        {
            mInputManager.IsInputBlocked = value;
        }

        void Update()
        {
            if (ListenInputs)
            {
                mInputManager.Update(Time.deltaTime);
            }

            // Iterates a copy because entries are removed inside the loop, and RemoveLayer can add
            // new ones there too.
            foreach (var layerAndFlag in mTransitioningLayers.Keys.ToArray() /* Copy the key set */)
            {
                var layerList = mTransitioningLayers[layerAndFlag];
                var layerObj = layerAndFlag.Key;
                var layerScript = layerObj.GetComponent<IInputReceivable>();

                var removing = layerAndFlag.Value;

                // Only the leading run of slices that share the first slice's order advances this
                // frame, and when that run empties the next order starts. Indexing the first slice
                // relies on the list holding at least one slice.
                var layerInsertionOrder = layerList[0].InsertionOrder;
                int j = 0; //Indica cuantos elementos actualizar de la lista, posterior a eso remueve esas capas.

                if (layerScript.HasStarted) //No inicia realmente hasta que el layer lo dice.
                {
                    // When a slice finishes, RemoveAt shifts the next slice into index j while j
                    // still advances, so that slice is updated on the following frame.
                    for (; j < layerList.Count && layerList[j].InsertionOrder == layerInsertionOrder; j++)
                    {
                        var slice = layerList[j];
                        if (slice.UpdateSlice(Time.deltaTime))
                        {
                            layerList.RemoveAt(j);
                        }
                    }
                }

                if (layerList.Count == 0)
                {
                    if (removing)
                    {
                        if (layerScript.RemoveAndDestroy)
                        {
                            layerScript.OnBeforeLayerDestroyed();
                            // Destroy takes effect after this frame's updates, so the camera below
                            // can still be disabled.
                            Destroy(layerObj);
                        }
                        else
                        {
                            foreach (var slice in layerScript.GetComponentsInChildren<LayerSlice>())
                            {
                                slice.Reset();
                            }
                        }
                        layerObj.GetComponent<Camera>().enabled = false;
                    }

                    // The entry is removed before the queued removal below so that
                    // IsLayerUnderAdding returns false and RemoveLayer does not queue the layer
                    // again.
                    mTransitioningLayers.Remove(layerAndFlag);

                    EvaluateInputManagerBlockade();

                    if (!removing && mRemovalQueue.Contains(layerScript))
                    {
                        RemoveLayer(layerObj, false, layerScript.RemoveAndDestroy);
                        mRemovalQueue.Remove(layerScript);
                    }

                    layerScript.OnLayerEffectFinished(removing);
                }
            }
        }
    }
}

/*
 * Draws a two-point aim line on the ground from a start toward an end, stops it at the nearest
 * obstacle found by two collision tests and marks what it stopped on. A hookable target's
 * HookHighlighter is applied while aimed at and restored when the aim moves away or the renderer
 * is hidden, so at most one highlighter is active. When no target is found, a child sprite marks
 * the line's end with a block or blank image. Enabled shows or hides the whole object and starts
 * or stops the optional texture animator.
 */
using peldador.Skyfish.AreaManagement;
using peldador.Utils;
using peldador.Skyfish.Effects;
using peldador.Utils.MaterialImprovements;
using UnityEngine;

namespace peldador.Skyfish.Weapons
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(LineRenderer))]
    public class HookAimRenderer : MonoBehaviour
    {
        private const int NUMBER_OF_POINTS = 2;
        private const float GROUND_OFFSET = 0.5f;
        /// <summary>
        /// Sets texture tiling: one texture repeat per 25 units of line length.
        /// </summary>
        private const float SIZE_FACTOR = 25.0f;

        [SerializeField]
        private Sprite _blankSprite;
        [SerializeField]
        private Sprite _blockSprite;

        private LineRenderer mLineRenderer;
        private TextureCollectionMaterialAnimator mAnimator;
        private HookHighlighter mCurrentHighlighter;
        private SpriteRenderer mEndingSprite;

        public bool Enabled
        {
            get
            {
                return gameObject.activeSelf;
            }
            set
            {
                // Acts only on a real change, so setting the same value again neither replays the
                // animator nor restores the highlighter.
                bool enableStateWasChanged = Enabled != value;

                if (enableStateWasChanged)
                {
                    gameObject.SetActive(value);

                    if (value)
                    {
                        if (mAnimator != null)
                        {
                            mAnimator.Play();
                        }
                    }
                    else
                    {
                        if (mAnimator != null)
                        {
                            mAnimator.Stop();
                        }
                        RemoveCurrentHighlighter();
                    }
                }
            }
        }

        /// <summary>
        /// FoundTarget hides the end sprite; Block and FoundNothing show it with the block or blank
        /// image.
        /// </summary>
        private enum AimCollisionTestResultType
        {
            FoundNothing = 0,
            FoundTarget = 1,
            Block = 2
        }

        /// <summary>
        /// The animator is optional and drives the line's own material; the end sprite is the first
        /// SpriteRenderer found among the children.
        /// </summary>
        private void Awake()
        {
            mLineRenderer = GetComponent<LineRenderer>();
            mAnimator = GetComponent<TextureCollectionMaterialAnimator>();
            if (mAnimator != null)
            {
                mAnimator.TargetMaterial = mLineRenderer.material;
            }
            mEndingSprite = GetComponentInChildren<SpriteRenderer>();
        }

        private void RemoveCurrentHighlighter()
        {
            if (mCurrentHighlighter != null)
            {
                mCurrentHighlighter.Restore();
                mCurrentHighlighter = null;
            }
        }

        /// <summary>
        /// Works in the ground plane: the y difference is removed before direction and distance are
        /// taken. With no hit, the line runs to end unchanged.
        /// </summary>
        public void UpdateTrajectory(Vector3 start, Vector3 end)
        {
            mLineRenderer.SetVertexCount(NUMBER_OF_POINTS);

            Vector3 delta = (end - start).RemoveY();
            Vector3 direction = delta.NormalizedIgnoringY();
            Vector3 finalPositionTry = end;
            float distance = delta.magnitude;

            Area currentArea = AreaManager.Instance.CurrentArea;
            HookHighlighter highlighterToApply = null;

            CollisionTestResult? hittingPointDetails1 = null;
            // Two tests over the same distance: one on layer 31 from start, one on layer 12,
            // including triggers, from a start moved down and along z.
            CollisionTestResult verticalHittingPoint1 = CollisionTester.TestCollisionWithLayer(start, direction, distance, 31, new Bounds(), currentArea);
            // Example: start.y 3 gives startOffsetted a y of 0.5 and a z raised by 2.5; a hit from
            // that test has the 2.5 taken back off its z in the branch below.
            Vector3 startOffsetted = start + new Vector3(0f, -start.y + GROUND_OFFSET, start.y - GROUND_OFFSET);
            CollisionTestResult verticalHittingPoint2 = CollisionTester.TestCollisionWithLayer(startOffsetted, direction, distance, 12, QueryTriggerInteraction.Collide, new Bounds(), currentArea);


            // The nearer hit wins, and on equal distance the first test wins. Only x and z come
            // from the hit; the line keeps end's height.
            if ((verticalHittingPoint1.Hit && verticalHittingPoint2.Hit && verticalHittingPoint1.Distance <= verticalHittingPoint2.Distance)
                || (verticalHittingPoint1.Hit && !verticalHittingPoint2.Hit))
            {
                hittingPointDetails1 = verticalHittingPoint1;
                finalPositionTry = new Vector3(verticalHittingPoint1.Point.x, finalPositionTry.y, verticalHittingPoint1.Point.z);
            }
            else if ((verticalHittingPoint1.Hit && verticalHittingPoint2.Hit && verticalHittingPoint2.Distance < verticalHittingPoint1.Distance)
                     || (verticalHittingPoint2.Hit && !verticalHittingPoint1.Hit))
            {
                hittingPointDetails1 = verticalHittingPoint2;
                finalPositionTry = new Vector3(verticalHittingPoint2.Point.x, finalPositionTry.y, verticalHittingPoint2.Point.z - start.y + GROUND_OFFSET);
            }

            AimCollisionTestResultType aimCollisionTestResultType1 = AimCollisionTestResultType.FoundNothing;
            
            // A hit counts as a target only if its object has a HookHighlighter and either no
            // HookEvaluator or one whose predicate returns true; every other hit, including one
            // without a collider, blocks.
            if (hittingPointDetails1 != null)
            {
                if (hittingPointDetails1.Value.Collider != null)
                {
                    HookHighlighter highlighterAgent = hittingPointDetails1.Value.Collider.GetComponentInAllLevels<HookHighlighter>();
                    var hookEvaluator = hittingPointDetails1.Value.Collider.GetComponentInAllLevels<HookEvaluator>();

                    if (highlighterAgent != null)
                    {
                        if (hookEvaluator == null || hookEvaluator.AcceptsHookEvaluator())
                        {
                            aimCollisionTestResultType1 = AimCollisionTestResultType.FoundTarget;
                            highlighterToApply = highlighterAgent;
                        }
                        else
                        {
                            aimCollisionTestResultType1 = AimCollisionTestResultType.Block;
                        }
                    }
                    else
                    {
                        aimCollisionTestResultType1 = AimCollisionTestResultType.Block;
                    }
                }
                else
                {
                    aimCollisionTestResultType1 = AimCollisionTestResultType.Block;
                }
            }

            // Highlighters are swapped only when the target changes, so the same target is not
            // re-applied every frame.
            if (highlighterToApply == null)
            {
                RemoveCurrentHighlighter();
            }
            else if (highlighterToApply != mCurrentHighlighter)
            {
                if (mCurrentHighlighter != null)
                {
                    mCurrentHighlighter.Restore();
                }
                highlighterToApply.Apply();
                mCurrentHighlighter = highlighterToApply;
            }
            mLineRenderer.SetPositions(new Vector3[] { start, finalPositionTry });

            {
                Vector3 dimensions = finalPositionTry - start;
                {
                    float hookDistance = dimensions.magnitude;
                    // Example: a 50-unit line gets an x tiling of 2; the y tiling is kept.
                    mLineRenderer.material.mainTextureScale = new Vector2(hookDistance / SIZE_FACTOR, mLineRenderer.material.mainTextureScale.y); 

                    if (aimCollisionTestResultType1 == AimCollisionTestResultType.FoundTarget)
                    {
                        mEndingSprite.gameObject.SetActive(false);
                    }
                    else
                    {
                        mEndingSprite.gameObject.SetActive(true);
                        mEndingSprite.transform.position = finalPositionTry;
                        mEndingSprite.sprite = (aimCollisionTestResultType1 == AimCollisionTestResultType.Block) ? _blockSprite : _blankSprite;
                    }
                }
            }
        }

        /// <summary>
        /// Hides the line by dropping its vertices; the object stays active and any applied
        /// highlighter stays on.
        /// </summary>
        public void Clear()
        {
            mLineRenderer.SetVertexCount(0);
        }
    }
}

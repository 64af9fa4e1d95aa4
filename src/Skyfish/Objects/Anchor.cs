/*
 * Tracks one character at a time on an anchor, from Use through arrival to leaving. Use stores the
 * character and raises Used. OnArrived disables the box collider and raises Arrived. After that,
 * Update rebuilds the anchor's box each frame; when IntersectsXAndZOnly reports the character's
 * collider no longer overlaps it, Update re-enables the collider, raises Leaved and clears the
 * character.
 */
using UnityEngine;
using peldador.Skyfish.Characters;
using peldador.Skyfish.Traps;

namespace peldador.Skyfish.Objects
{
    public class Anchor : MonoBehaviour
    {
        #region Delegates
        public delegate void AnchorWithCharacterHandler(Anchor anchor, Character character);
        #endregion

        #region Events
        public event AnchorWithCharacterHandler Used;
        public event AnchorWithCharacterHandler Arrived;
        public event AnchorWithCharacterHandler Leaved;
        #endregion

        #region Fields
        BoxCollider mBoxCollider;

        Vector3 mColliderCenterOffset;
        Vector3 mColliderSize;

        Character mCharacterUsing;

        bool mWasCharacterArrived = false;
        #endregion

        #region Methods

        #region Implementation of MonoBehaviour
        void Awake()
        {
            // Obtenemos el box collider
            mBoxCollider = GetComponent<BoxCollider>();

            // Guardamos el offset del centro y el tamaño del collider
            Bounds boxColliderBounds = mBoxCollider.bounds;
            // Offset and size are captured once, so the box rebuilt in Update follows the
            // transform as it moves without reading the collider again.
            mColliderCenterOffset = boxColliderBounds.center - transform.position;
            mColliderSize = boxColliderBounds.size;

            // Buscamos el MovingPlatform padre (si existe, claro; en caso contrario devolverá null como 
            // valor del campo MovingPlatformParent)
            MovingPlatformParent = (transform.parent.transform.parent != null) ? transform.parent.transform.parent.GetComponent<MovingPlatform>() : null;
        }

        void Update()
        {
            if (mCharacterUsing != null)
            {
                // Leaving is only checked after OnArrived; before that the character stays
                // assigned however far away it is.
                if (mWasCharacterArrived)
                {
                    Bounds characterBounds = mCharacterUsing.SceneColliderContainer.Collider.bounds;
                    Bounds anchorBounds = new Bounds(transform.position + mColliderCenterOffset, mColliderSize);
                    if (!characterBounds.IntersectsXAndZOnly(anchorBounds))
                    {
                        mWasCharacterArrived = false;
                        Enabled = true;

                        if (Leaved != null)
                        {
                            Leaved(this, mCharacterUsing);
                        }

                        mCharacterUsing = null;
                    }
                }
            }
        }
        #endregion

        #region Events handlers
        public void Use(Character character)
        {
            mCharacterUsing = character;

            if (Used != null)
            {
                Used(this, mCharacterUsing);
            }
        }

        public void OnArrived()
        {
            mWasCharacterArrived = true;

            Enabled = false;

            if (Arrived != null)
            {
                // Arrived passes whichever character the last Use stored.
                Arrived(this, mCharacterUsing);
            }
        }
        #endregion
        #endregion

        #region Properties
        private bool Enabled
        {
            get { return mBoxCollider.enabled; }
            set { mBoxCollider.enabled = value; }
        }

        public MovingPlatform MovingPlatformParent
        {
            get; private set;
        }

        public Vector3 CenterPosition
        {
            get
            {
                // Returns the transform position itself, not the collider centre, which sits at
                // mColliderCenterOffset from it.
                Vector3 centerPosition = transform.position;

                return centerPosition;
            }
        }
        #endregion
    }
}

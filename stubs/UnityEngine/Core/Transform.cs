// Stand-in for UnityEngine.Transform (the Unity engine is not on this machine): the hierarchy, local and
// world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform mParent;

        public Vector3 localPosition { get; set; } = Vector3.zero;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => mParent; set => SetParent(value, true); }
        public Transform root => mParent == null ? this : mParent.root;
        public int childCount => children.Count;
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, while Unity
        /// throws a UnityException for a child out of bounds.
        /// </summary>
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == mParent) return;
            Vector3 p = position, s = lossyScale; Quaternion r = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            mParent?.children.Remove(this);
            mParent = parent;
            mParent?.children.Add(this);
            if (worldPositionStays) {
                position = p; rotation = r;
                Vector3 ps = mParent == null ? Vector3.one : mParent.lossyScale;
                localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
            }
            if (gameObject.activeInHierarchy != wasActive)
                foreach (Transform t in SelfAndDescendants().ToList())
                    if (t.gameObject.activeSelf) Engine.ActivationChanged(t.gameObject, !wasActive);
        }

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;
        private static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public Vector3 position
        {
            get => mParent == null ? localPosition : mParent.TransformPoint(localPosition);
            set => localPosition = mParent == null ? value : mParent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => mParent == null ? localRotation : mParent.rotation * localRotation;
            set => localRotation = mParent == null ? value : Inverse(mParent.rotation) * value;
        }
        public Vector3 lossyScale => mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        /// <summary>
        /// These directions are read-only in this stub, while Unity's right, up and forward can
        /// also be set to turn the transform.
        /// </summary>
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 inParent = localRotation * Vector3.Scale(localScale, position) + localPosition;
            return mParent == null ? inParent : mParent.TransformPoint(inParent);
        }
        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 inParent = mParent == null ? position : mParent.InverseTransformPoint(position);
            Vector3 p = Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
        }
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo) =>
            position += relativeTo == Space.Self ? rotation * translation : translation;
        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler(eulers);
            else rotation = Quaternion.Euler(eulers) * rotation;
        }

        /// <summary>Finds a child by name, or by a path of names separated by '/'.</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/')) {
                current = current.children.FirstOrDefault(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }
        public Transform FindChild(string n) => Find(n);

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform c in children.ToList())
                foreach (Transform d in c.SelfAndDescendants()) yield return d;
        }
    }

    /// <summary>
    /// Adds nothing to Transform, so the anchors, pivot, sizeDelta and rect of Unity's
    /// RectTransform are absent from this stub.
    /// </summary>
    public class RectTransform : Transform { }
}

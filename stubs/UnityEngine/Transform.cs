// Stand-in for the Unity engine (not rebuilt): Transform and RectTransform, a parent/child tree
// with local and world position, rotation and scale. Every object carries a RectTransform here.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Transform parent { get { return parent_; } set { SetParent(value, true); } }

        public Vector3 position
        {
            get { return parent_ == null ? localPos : parent_.position + parent_.rotation * Vector3.Scale(parent_.lossyScale, localPos); }
            set { localPos = parent_ == null ? value : Divide(Quaternion.Inverse(parent_.rotation) * (value - parent_.position), parent_.lossyScale); }
        }

        public Quaternion rotation
        {
            get { return parent_ == null ? localRot : parent_.rotation * localRot; }
            set { localRot = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
        }

        /// <summary>
        /// Multiplies the parents' local scales component by component and ignores their rotation.
        /// Unity's lossyScale comes from the world matrix, so the two differ under a rotated parent
        /// with non-uniform scale.
        /// </summary>
        public Vector3 lossyScale { get { return parent_ == null ? localScl : Vector3.Scale(parent_.lossyScale, localScl); } }

        static Vector3 Divide(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            SetParentRaw(parent);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScl = parent == null ? scale : Divide(scale, parent.lossyScale);
            }
            EngineLoop.Refresh(gameObject);
        }

        internal void SetParentRaw(Transform parent)
        {
            if (parent_ != null) parent_.children.Remove(this);
            parent_ = parent;
            if (parent != null) parent.children.Add(this);
        }

        public void Translate(Vector3 translation) { position += rotation * translation; }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(xAngle, yAngle, zAngle, Space.Self); }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            Quaternion r = Quaternion.Euler(xAngle, yAngle, zAngle);
            if (relativeTo == Space.Self) localRot = localRot * r; else rotation = r * rotation;
        }

        public void LookAt(Transform target) { rotation = Quaternion.LookRotation(target.position - position); }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition, anchorMin, anchorMax, sizeDelta;

        /// <summary>
        /// Treats the pivot as the centre and ignores the anchors, and anchoredPosition never moves
        /// the object. In Unity, rect follows the pivot, and setting anchoredPosition moves the
        /// object.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }
}

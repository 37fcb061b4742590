// A plain stand-in for the Unity engine (not the engine): Transform with a parent chain.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        Quaternion _localRotation = Quaternion.identity;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        internal Transform() { }

        /// <summary>Stored normalised; a zero quaternion becomes identity.</summary>
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value.SafeNormalized(); }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value.SafeNormalized();
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Transform parent => _parent;
        public int childCount => children.Count;
        /// <summary>True when this is parent itself or lies under it.</summary>
        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t._parent)
                if (t == parent) return true;
            return false;
        }
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        /// <summary>Keeps the world pose.</summary>
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                localScale = p == null ? ws : Vector3.Scale(ws, Vector3.Reciprocal(p.lossyScale));
            }
            Engine.ActiveChanged(gameObject, was);
        }
        internal void SetParentRaw(Transform p)
        {
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
        }

        public void SetAsFirstSibling()
        {
            // A root transform stays where it is in this stub. In Unity, SetAsFirstSibling on a
            // root object moves it to the front of its scene's root order.
            if (_parent == null) return;
            _parent.children.Remove(this);
            _parent.children.Insert(0, this);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            var r = localPosition + _localRotation * Vector3.Scale(localScale, p);
            return _parent == null ? r : _parent.TransformPoint(r);
        }
        /// <summary>World to local, undoing rotation and scale of the whole chain.</summary>
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var l = _parent == null ? p : _parent.InverseTransformPoint(p);
            return Vector3.Scale(Quaternion.Inverse(_localRotation) * (l - localPosition), Vector3.Reciprocal(localScale));
        }

        /// <summary>Local space: localRotation = localRotation * AngleAxis(angle, axis).</summary>
        public void Rotate(Vector3 axis, float angle) => localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);
    }
}

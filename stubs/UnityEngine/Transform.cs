// Stand-in for the Unity engine (UnityEngine), written for this game: the transform hierarchy
// with local and world poses.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [SerializeField] Vector3 m_LocalPosition;
        [SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] Vector3 m_LocalScale = Vector3.one;
        Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        public Vector3 position
        {
            get => parentRef == null ? m_LocalPosition : parentRef.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = parentRef == null ? value : parentRef.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentRef == null ? m_LocalRotation : parentRef.rotation * m_LocalRotation;
            set => m_LocalRotation = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }
        public Vector3 right => rotation * Vector3.right;

        /// <summary>
        /// This multiplies scales axis by axis and ignores rotation. Under a rotated, non-uniformly
        /// scaled parent it can therefore differ from Unity's lossyScale, which is derived from the
        /// full world matrix.
        /// </summary>
        public Vector3 lossyScale
        {
            get
            {
                var s = m_LocalScale;
                return parentRef == null ? s : Vector3.Scale(parentRef.lossyScale, s);
            }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return parentRef == null ? v : parentRef.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = parentRef == null ? p : parentRef.InverseTransformPoint(p);
            v = Quaternion.Inverse(m_LocalRotation) * (v - m_LocalPosition);
            return new Vector3(v.x / m_LocalScale.x, v.y / m_LocalScale.y, v.z / m_LocalScale.z);
        }

        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(Vector3 translation) => position += rotation * translation;

        /// <summary>Setting the parent keeps the world pose, as SetParent(p) does.</summary>
        public Transform parent { get => parentRef; set => SetParent(value, true); }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentRef) return;
            bool before = gameObject.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentRef?.children.Remove(this);
            parentRef = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            EngineHost.HierarchyChanged(gameObject, before);
        }

        /// <summary>Links a child without lifecycle calls, for Instantiate.</summary>
        internal void LinkChild(Transform child)
        {
            child.parentRef = this;
            children.Add(child);
        }

        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.parentRef)
                if (t == p) return true;
            return false;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Transform FindChild(string n) => Find(n);

        /// <summary>Enumerates a snapshot of the direct children.</summary>
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        /// <summary>This transform and all below it, depth first.</summary>
        internal IEnumerable<Transform> Walk()
        {
            yield return this;
            foreach (var c in children.ToList())
                foreach (var t in c.Walk()) yield return t;
        }
    }

    /// <summary>A UI transform; anchoredPosition is the local x and y, rect is sizeDelta around the pivot.</summary>
    public class RectTransform : Transform
    {
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        /// <summary>
        /// The rect is always centred on the local origin because this stub has no pivot or
        /// anchors. Unity offsets the rect by the pivot.
        /// </summary>
        public Rect rect => new Rect(-m_SizeDelta.x / 2, -m_SizeDelta.y / 2, m_SizeDelta.x, m_SizeDelta.y);
    }
}

// Stand-in for the Unity engine (Transform, RectTransform), which is not on these machines: the parent/child
// hierarchy and positions (world = parent's + local); rotation and scale are only stored.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        [SerializeField]
        private Vector3 m_LocalPosition;
        [SerializeField]
        private Quaternion m_Rotation = Quaternion.identity;
        [SerializeField]
        private Vector3 m_LocalScale = Vector3.one;
        [SerializeField]
        private Vector3 m_Forward = Vector3.forward;

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }

        public Vector3 position
        {
            get => parent == null ? m_LocalPosition : parent.position + m_LocalPosition;
            set => m_LocalPosition = parent == null ? value : value - parent.position;
        }

        public Quaternion rotation { get => m_Rotation; set => m_Rotation = value; }

        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        /// <summary>
        /// Stored apart from rotation here; in Unity forward follows rotation, and setting it turns
        /// the transform.
        /// </summary>
        public Vector3 forward { get => m_Forward; set => m_Forward = value; }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public Transform root => parent == null ? this : parent.root;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// A root is left in place here; Unity moves it last among its scene's roots.
        /// </summary>
        public void SetAsLastSibling()
        {
            if (parent == null)
                return;
            parent.children.Remove(this);
            parent.children.Add(this);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
                position = world;
            PlayerLoop.Refresh(gameObject);
        }

        internal void CopyFrom(Transform other)
        {
            m_LocalPosition = other.m_LocalPosition;
            m_Rotation = other.m_Rotation;
            m_LocalScale = other.m_LocalScale;
            m_Forward = other.m_Forward;
            parentTransform = other.parentTransform;
            if (parentTransform != null)
                parentTransform.children[parentTransform.children.IndexOf(other)] = this;
            children.AddRange(other.children);
            foreach (var child in children)
                child.parentTransform = this;
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField]
        private Rect m_Rect = new Rect(0, 0, 100, 100);

        /// <summary>
        /// Settable here; Unity computes rect from anchors and size and gives it no setter.
        /// </summary>
        public Rect rect { get => m_Rect; set => m_Rect = value; }
    }
}

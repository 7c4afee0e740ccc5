// Stand-in for the Unity engine's Transform and RectTransform: a hierarchy with positions that add up
// along it (no rotation or scale is composed). Not Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [SerializeField]
        private Vector3 m_LocalPosition;

        [SerializeField]
        private Quaternion m_LocalRotation = Quaternion.identity;

        [SerializeField]
        private Vector3 m_LocalScale = Vector3.one;

        private Transform parentTransform;
        private List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? m_LocalPosition : parentTransform.position + m_LocalPosition; }
            set { m_LocalPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        /// <summary>
        /// Gets and sets the local rotation unchanged in this stub, while Unity's rotation is in
        /// world space and includes the parents' rotations.
        /// </summary>
        public Quaternion rotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// With worldPositionStays only the world position is kept here. Unity also keeps the world
        /// rotation and scale.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
            Engine.Refresh(gameObject);
        }

        public void SetAsFirstSibling()
        {
            MoveInParent(0);
        }

        /// <summary>
        /// A root object stays where it is in this stub, whereas Unity also reorders root objects
        /// within the scene.
        /// </summary>
        public void SetAsLastSibling()
        {
            MoveInParent(parentTransform == null ? 0 : parentTransform.children.Count - 1);
        }

        private void MoveInParent(int index)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Insert(index, this);
            }
        }

        // Swaps this object's Transform for a RectTransform, keeping its place in the hierarchy.
        internal RectTransform BecomeRect()
        {
            var rect = new RectTransform { owner = owner };
            rect.m_LocalPosition = m_LocalPosition;
            rect.m_LocalRotation = m_LocalRotation;
            rect.m_LocalScale = m_LocalScale;
            rect.parentTransform = parentTransform;
            rect.children = children;
            foreach (Transform child in children)
            {
                child.parentTransform = rect;
            }
            if (parentTransform != null)
            {
                parentTransform.children[parentTransform.children.IndexOf(this)] = rect;
            }
            owner.components[0] = rect;
            destroyed = true;
            return rect;
        }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField]
        private Vector2 m_AnchoredPosition;

        [SerializeField]
        private Vector2 m_OffsetMin;

        [SerializeField]
        private Vector2 m_OffsetMax;

        public Vector2 anchoredPosition
        {
            get { return m_AnchoredPosition; }
            set { m_AnchoredPosition = value; }
        }

        public Vector2 offsetMin
        {
            get { return m_OffsetMin; }
            set { m_OffsetMin = value; }
        }

        public Vector2 offsetMax
        {
            get { return m_OffsetMax; }
            set { m_OffsetMax = value; }
        }

        // With the anchors together, the size is the distance between the two offsets, centred on
        // the pivot.
        public Rect rect
        {
            get
            {
                Vector2 size = m_OffsetMax - m_OffsetMin;
                return new Rect(-size.x / 2, -size.y / 2, size.x, size.y);
            }
        }
    }
}

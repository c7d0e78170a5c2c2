// Stand-in for Unity's Transform and RectTransform: the object hierarchy, local and world positions and scales.
using System.Collections;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 _localPosition;
        Vector3 _localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        internal Vector3 lossyScale
        {
            get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
        }

        public Vector3 position
        {
            // Parents only offset and scale the world position here, while Unity also turns it by
            // the parents' rotations.
            get { return _parent == null ? _localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, _localPosition); }
            set
            {
                if (_parent == null) { _localPosition = value; return; }
                Vector3 s = _parent.lossyScale, d = value - _parent.position;
                _localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }

        static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            bool wasActive = go.activeInHierarchy;
            Vector3 world = position;
            if (_parent != null) _parent.children.Remove(this);
            _parent = parent;
            if (parent != null) parent.children.Add(this);
            // Only the world position is kept here, while Unity's worldPositionStays also keeps
            // the world rotation and scale by changing the local ones.
            if (worldPositionStays) position = world;
            if (!go.live) return;
            if (!wasActive && go.activeInHierarchy) Engine.Activate(go);
            else if (wasActive && !go.activeInHierarchy) Engine.Deactivate(go);
        }

        public void SetAsFirstSibling()
        {
            // A root transform stays where it is here, while Unity also moves root objects to the
            // front of their scene.
            if (_parent == null) return;
            _parent.children.Remove(this);
            _parent.children.Insert(0, this);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t.children)
                    if (c.name == part && !c.go.destroyed) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z));
        }

        public void Translate(Vector3 translation)
        {
            position = position + translation;
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(children).GetEnumerator();
        }

        internal string Path
        {
            get { return _parent == null ? name : _parent.Path + "/" + name; }
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
    }
}

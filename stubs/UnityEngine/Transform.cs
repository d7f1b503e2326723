// Stand-in for UnityEngine.Transform and RectTransform: a hierarchy with local position, rotation
// about z, and scale; world values compose up the parent chain as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos, localEuler, localScl = Vector3.one;

        internal void CopyFrom(Transform t)
        {
            localPos = t.localPos; localEuler = t.localEuler; localScl = t.localScl;
            parentT = t.parentT;
            if (parentT != null) parentT.children[parentT.children.IndexOf(t)] = this;
            children.AddRange(t.children);
            foreach (var c in children) c.parentT = this;
        }

        internal static Vector3 RotateZ(Vector3 v, float deg)
        {
            if (deg == 0) return v;
            double r = deg * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
            return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 localEulerAngles { get => localEuler; set => localEuler = new Vector3(value.x, value.y, Norm(value.z)); }
        public Quaternion localRotation { get => Quaternion.Euler(localEuler); set => localEulerAngles = value.eulerAngles; }
        static float Norm(float a) { a %= 360; return a < 0 ? a + 360 : a; }

        float WorldZ => Norm(localEuler.z + (parentT != null ? parentT.WorldZ : 0));
        public Vector3 eulerAngles
        {
            // Only z is kept: the getter gives x and y as 0 and adds up the local z angles through
            // the parents, whereas Unity returns the angles of the full 3D rotation.
            get => new Vector3(0, 0, WorldZ);
            set => localEulerAngles = new Vector3(value.x, value.y, value.z - (parentT != null ? parentT.WorldZ : 0));
        }
        public Quaternion rotation { get => Quaternion.Euler(eulerAngles); set => eulerAngles = value.eulerAngles; }
        public Vector3 position
        {
            get => parentT == null ? localPos : parentT.TransformPoint(localPos);
            set => localPos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Vector3 lossyScale => parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);
        public Vector3 up
        {
            get => RotateZ(Vector3.up, WorldZ);
            set => eulerAngles = new Vector3(0, 0, Mathf.Atan2(-value.x, value.y) * Mathf.Rad2Deg);
        }
        public Vector3 right
        {
            get => RotateZ(Vector3.right, WorldZ);
            set => eulerAngles = new Vector3(0, 0, Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg);
        }
        /// <summary>
        /// forward stays world +z whatever the rotation, unlike Unity's, which turns with the
        /// transform.
        /// </summary>
        public Vector3 forward => Vector3.forward;

        public Vector3 TransformPoint(Vector3 p)
        {
            // Only the z angle rotates the point here; Unity's TransformPoint applies the full
            // rotation, so x and y angles have no effect in this stub.
            var q = RotateZ(Vector3.Scale(p, localScl), localEuler.z) + localPos;
            return parentT == null ? q : parentT.TransformPoint(q);
        }
        public Vector3 InverseTransformPoint(Vector3 w)
        {
            var q = RotateZ((parentT == null ? w : parentT.InverseTransformPoint(w)) - localPos, -localEuler.z);
            return new Vector3(Div(q.x, localScl.x), Div(q.y, localScl.y), Div(q.z, localScl.z));
        }
        public Vector3 TransformDirection(Vector3 d) => RotateZ(d, WorldZ);
        public void Translate(Vector3 d) => localPos += RotateZ(d, localEuler.z);
        public void Rotate(Vector3 e) => localEulerAngles = localEuler + e;
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public int GetSiblingIndex() => parentT == null ? 0 : parentT.children.IndexOf(this);
        public void SetSiblingIndex(int i) { if (parentT == null) return; parentT.children.Remove(this); parentT.children.Insert(Math.Min(i, parentT.children.Count), this); }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();
        public bool IsChildOf(Transform t) => this == t || (parentT != null && parentT.IsChildOf(t));

        /// <summary>A child by name, or a path of names separated by '/'.</summary>
        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var c in cur.children) if (Alive(c) && c.name == part) { next = c; break; }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }
        public Transform FindChild(string n) => Find(n);

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 wp = position, ws = lossyScale; float wz = WorldZ;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                eulerAngles = new Vector3(localEuler.x, localEuler.y, wz);
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            Engine.Refresh(gameObject);
        }
        public void DetachChildren() { foreach (var c in new List<Transform>(children)) c.SetParent(null); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// This stub has no anchors: anchoredPosition is the local x and y, and rect comes from
        /// sizeDelta and pivot only, whereas in Unity both depend on the anchors.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        /// <summary>Bottom-left, top-left, top-right, bottom-right, in world space.</summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
    }
}

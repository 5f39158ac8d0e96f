// Stands in for Unity's Transform, RectTransform, RectTransformUtility, Camera and Screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> kids = new List<Transform>();
        internal Vector3 localPos, localScl = Vector3.one;
        internal Quaternion localRot = Quaternion.identity;

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        public Vector3 position
        {
            get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
            set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentT == null ? localRot : parentT.rotation * localRot; }
            set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 lossyScale => parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);
        public Vector3 up => rotation * Vector3.up;

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];
        public void SetAsFirstSibling()
        {
            if (parentT == null) return;
            parentT.kids.Remove(this);
            parentT.kids.Insert(0, this);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT)) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            parentT?.kids.Remove(this);
            parentT = p;
            p?.kids.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            bool now = gameObject.activeInHierarchy;
            if (was && !now) Engine.Sleep(gameObject);
            if (!was && now) Engine.Wake(gameObject);
        }
        static float Div(float a, float b) => b == 0 ? a : a / b;

        public Vector3 TransformPoint(Vector3 p)
        {
            var l = localPos + localRot * Vector3.Scale(localScl, p);
            return parentT == null ? l : parentT.TransformPoint(l);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(localRot) * ((parentT == null ? p : parentT.InverseTransformPoint(p)) - localPos);
            return new Vector3(Div(l.x, localScl.x), Div(l.y, localScl.y), Div(l.z, localScl.z));
        }
        public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }

        // Turns this GameObject's Transform into a RectTransform, as Unity does for UI objects.
        internal void ToRect()
        {
            var r = new RectTransform { go = go, parentT = parentT, kids = kids, localPos = localPos, localRot = localRot, localScl = localScl };
            if (parentT != null) parentT.kids[parentT.kids.IndexOf(this)] = r;
            foreach (var k in kids) k.parentT = r;
            go.comps[go.comps.IndexOf(this)] = r;
            go.tr = r;
            destroyed = true;
        }
    }

    public class RectTransform : Transform { }

    public static class RectTransformUtility
    {
        // Screen-space canvas: a RectTransform's position is in screen pixels.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Always returns true and ignores cam and the rectangle's rotation and scale; Unity
            // returns false when the screen point cannot reach the rectangle's plane.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1280 by 720, where Unity reports the real display size.
        /// </summary>
        public static int width { get; } = 1280;
        public static int height { get; } = 720;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var c in Engine.cameras)
                {
                    if (c.destroyed || !c.enabled || !c.gameObject.activeInHierarchy) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    // When no camera is tagged MainCamera, the first live camera is returned,
                    // unlike Unity, which returns null.
                    if (first == null) first = c;
                }
                return first;
            }
        }

        float UnitsPerPixel => orthographicSize * 2 / Screen.height;
        // Orthographic mapping: the screen centre is the camera's x/y.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }
    }
}

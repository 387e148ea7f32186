// Stand-in for the Unity engine (physics): colliders and Rigidbody. Shapes are kept in the object's
// local space; World() gives the world shape (position, rotation and lossy scale of the transform).
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public PhysicMaterial sharedMaterial;
        public Rigidbody attachedRigidbody
        {
            get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody rb = t.GetComponent<Rigidbody>(); if (rb != null) return rb; } return null; }
        }
        internal bool Live => this != null && m_Enabled && gameObject.activeInHierarchy;
        internal abstract Shape World();
        /// <summary>
        /// The bounds are always worked out from the world shape, unlike Unity, which gives an
        /// empty bounding box when the collider is disabled or its object is inactive.
        /// </summary>
        public Bounds bounds => World().Bounds();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override Shape World()
        {
            Transform t = transform; Vector3 s = t.lossyScale;
            return Shape.Box(t.TransformPoint(center), t.rotation, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        internal override Shape World()
        {
            Transform t = transform; Vector3 s = t.lossyScale;
            Vector3 c = t.TransformPoint(center);
            return Shape.Round(c, c, radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1; // 0 = X, 1 = Y, 2 = Z
        internal override Shape World()
        {
            Transform t = transform; Vector3 s = t.lossyScale;
            float along = Mathf.Abs(s[direction]), across = Mathf.Max(Mathf.Abs(s[(direction + 1) % 3]), Mathf.Abs(s[(direction + 2) % 3]));
            float r = radius * across, half = Mathf.Max(0f, height * along * 0.5f - r);
            Vector3 axis = Vector3.zero; axis[direction] = 1f;
            Vector3 c = t.TransformPoint(center), a = t.rotation * axis * half;
            return Shape.Round(c - a, c + a, r);
        }
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    // World-space shape: an oriented box (center, rotation, half extents) or a segment swept by a radius
    // (a sphere when both ends meet, else a capsule).
    internal struct Shape
    {
        public bool IsBox;
        public Vector3 A, B, Half;   // A: box center or segment start; B: segment end
        public Quaternion Rot;
        public float R;
        public static Shape Box(Vector3 c, Quaternion rot, Vector3 half) => new Shape { IsBox = true, A = c, B = c, Rot = rot, Half = half };
        public static Shape Round(Vector3 a, Vector3 b, float r) => new Shape { A = a, B = b, R = r, Rot = Quaternion.identity };

        Vector3 Axis(int i) => Rot * (i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward);

        public Bounds Bounds()
        {
            if (!IsBox) { var b = new Bounds(A, Vector3.one * 2f * R); b.Encapsulate(B + Vector3.one * R); b.Encapsulate(B - Vector3.one * R); return b; }
            Vector3 e = Vector3.zero;
            for (int i = 0; i < 3; i++) { Vector3 ax = Axis(i) * Half[i]; e += new Vector3(Mathf.Abs(ax.x), Mathf.Abs(ax.y), Mathf.Abs(ax.z)); }
            return new Bounds(A, e * 2f);
        }

        // Distance from a point to this shape (0 inside).
        public float Distance(Vector3 p)
        {
            if (!IsBox) return Mathf.Max(0f, (p - ClosestOnSegment(A, B, p)).magnitude - R);
            Vector3 d = p - A, q = Vector3.zero;
            for (int i = 0; i < 3; i++) { float v = Vector3.Dot(d, Axis(i)); q[i] = v - Mathf.Clamp(v, -Half[i], Half[i]); }
            return q.magnitude;
        }

        public static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a; float l = ab.sqrMagnitude;
            return l < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
        }

        public bool Overlaps(Shape o)
        {
            if (IsBox && o.IsBox) return BoxesOverlap(this, o);
            Shape round = IsBox ? o : this, other = IsBox ? this : o;
            // Distance to a convex shape is convex along a segment: ternary search for its minimum.
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 40; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (other.Distance(Vector3.LerpUnclamped(round.A, round.B, m1)) <= other.Distance(Vector3.LerpUnclamped(round.A, round.B, m2))) hi = m2; else lo = m1;
            }
            return other.Distance(Vector3.LerpUnclamped(round.A, round.B, (lo + hi) * 0.5f)) <= round.R;
        }

        // Separating axis test over the 3 + 3 face normals and their 9 cross products.
        static bool BoxesOverlap(Shape a, Shape b)
        {
            var axes = new System.Collections.Generic.List<Vector3>();
            for (int i = 0; i < 3; i++) { axes.Add(a.Axis(i)); axes.Add(b.Axis(i)); }
            for (int i = 0; i < 3; i++) for (int j = 0; j < 3; j++) { Vector3 c = Vector3.Cross(a.Axis(i), b.Axis(j)); if (c.sqrMagnitude > 1e-8f) axes.Add(c.normalized); }
            Vector3 d = b.A - a.A;
            foreach (Vector3 ax in axes)
            {
                float ra = 0f, rb = 0f;
                for (int i = 0; i < 3; i++) { ra += a.Half[i] * Mathf.Abs(Vector3.Dot(a.Axis(i), ax)); rb += b.Half[i] * Mathf.Abs(Vector3.Dot(b.Axis(i), ax)); }
                if (Mathf.Abs(Vector3.Dot(d, ax)) > ra + rb) return false;
            }
            return true;
        }

        // Ray cast: distance and normal of the first surface hit from outside, within maxDistance.
        public bool Raycast(Ray ray, float maxDistance, out float dist, out Vector3 normal)
        {
            dist = 0f; normal = Vector3.zero;
            Vector3 o = ray.origin, v = ray.direction;
            if (Distance(o) <= 0f) return false; // Unity does not hit a collider the ray starts inside
            if (IsBox)
            {
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int face = 0; float sign = 1f;
                for (int i = 0; i < 3; i++)
                {
                    Vector3 ax = Axis(i); float p = Vector3.Dot(o - A, ax), dv = Vector3.Dot(v, ax);
                    if (Mathf.Abs(dv) < 1e-9f) { if (Mathf.Abs(p) > Half[i]) return false; continue; }
                    float t1 = (-Half[i] - p) / dv, t2 = (Half[i] - p) / dv;
                    if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                    if (t1 > tmin) { tmin = t1; face = i; sign = dv > 0 ? -1f : 1f; }
                    tmax = Mathf.Min(tmax, t2);
                    if (tmin > tmax) return false;
                }
                if (tmin < 0f || tmin > maxDistance) return false;
                dist = tmin; normal = Axis(face) * sign; return true;
            }
            float best = float.PositiveInfinity;
            SphereHit(o, v, A, R, ref best); SphereHit(o, v, B, R, ref best);
            Vector3 ab = B - A; float len = ab.magnitude;
            if (len > 1e-6f)
            {
                Vector3 d = ab / len, w = o - A;
                Vector3 wp = w - d * Vector3.Dot(w, d), vp = v - d * Vector3.Dot(v, d);
                float qa = vp.sqrMagnitude, qb = 2f * Vector3.Dot(wp, vp), qc = wp.sqrMagnitude - R * R, disc = qb * qb - 4f * qa * qc;
                if (qa > 1e-12f && disc >= 0f)
                {
                    float t = (-qb - Mathf.Sqrt(disc)) / (2f * qa), s = Vector3.Dot(o + v * t - A, d);
                    if (t >= 0f && s >= 0f && s <= len && t < best) best = t;
                }
            }
            if (float.IsInfinity(best) || best > maxDistance) return false;
            dist = best; Vector3 hit = o + v * best; normal = (hit - ClosestOnSegment(A, B, hit)).normalized;
            return true;
        }

        static void SphereHit(Vector3 o, Vector3 v, Vector3 c, float r, ref float best)
        {
            Vector3 m = o - c; float b = Vector3.Dot(m, v), disc = b * b - (m.sqrMagnitude - r * r);
            if (disc < 0f) return;
            float t = -b - Mathf.Sqrt(disc);
            if (t >= 0f && t < best) best = t;
        }
    }
}

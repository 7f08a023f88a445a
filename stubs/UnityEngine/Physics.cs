// Stand-in for Unity's colliders, Physics.Raycast (ray against each collider's box) and LayerMask.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        // The collider's box in its own transform's space.
        internal virtual Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.zero); } }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBox { get { return new Bounds(Vector3.zero, size); } }
    }

    // Uses the bounds of the MeshFilter's mesh on the same object.
    public sealed class MeshCollider : Collider
    {
        internal override Bounds LocalBox
        {
            get { Mesh m = GetComponent<MeshFilter>()?.sharedMesh; return m != null ? m.bounds : base.LocalBox; }
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        // Nearest hit among enabled colliders on active objects whose layer is in the mask. The test is done in
        // each collider's local space against its box; textureCoord is the hit's place on the struck face (0..1).
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            Vector3 dir = direction.normalized;
            foreach (GameObject go in StandIn.SceneObjects)
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Component c in go.components)
                {
                    if (!(c is Collider col) || !col.enabled) continue;
                    Matrix4x4 toLocal = col.transform.worldToLocalMatrix;
                    Vector3 lo = toLocal.MultiplyPoint3x4(origin), ld = toLocal.MultiplyVector(dir);
                    Bounds box = col.LocalBox;
                    // As in Unity, a ray that starts inside a collider does not hit it.
                    if (Inside(lo, box) || !Slab(lo, ld, box, out float t, out int axis)) continue;
                    Vector3 local = lo + ld * t;
                    Vector3 point = col.transform.TransformPoint(local);
                    float dist = (point - origin).magnitude;
                    if (dist > maxDistance || (found && dist >= hitInfo.distance)) continue;
                    int u = axis == 0 ? 2 : 0, v = axis == 1 ? 2 : 1;
                    Vector3 min = box.min, size = box.size;
                    hitInfo = new RaycastHit
                    {
                        point = point, distance = dist, collider = col,
                        textureCoord = new Vector2(Frac(local[u] - min[u], size[u]), Frac(local[v] - min[v], size[v]))
                    };
                    found = true;
                }
            }
            return found;
        }
        static bool Inside(Vector3 p, Bounds b)
        {
            Vector3 min = b.min, max = b.max;
            return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
        }
        static float Frac(float a, float b) { return b == 0 ? 0 : Mathf.Clamp01(a / b); }

        static bool Slab(Vector3 o, Vector3 d, Bounds b, out float tHit, out int axis)
        {
            float tMin = 0, tMax = float.PositiveInfinity;
            tHit = 0; axis = 0;
            Vector3 min = b.min, max = b.max;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tMin) { tMin = t1; axis = i; }
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) return false;
            }
            tHit = tMin;
            return true;
        }
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Skybox" };
        // -1 for a name not in the table.
        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }
    }
}

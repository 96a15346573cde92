// Stand-in for the Unity engine's physics, camera and rendering components, which are not on these machines:
// a Collider is a box (centre and size around its transform), RaycastAll tests a ray against every enabled one,
// a Camera's screen point is the ray along +z from (x, y, the camera's z); renderers only keep what is set.
// As in Unity, Collider and Renderer are abstract: a BoxCollider or a MeshRenderer is what can be added.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        [SerializeField]
        private bool m_Enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider.attachedRigidbody;
    }

    public struct RaycastHit
    {
        public float distance { get; internal set; }
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray, Mathf.Infinity);

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            var hits = new List<RaycastHit>();
            foreach (var go in PlayerLoop.objects.Where(o => o.InScene && o.activeInHierarchy).ToList())
                foreach (var collider in go.components.OfType<Collider>())
                    if (collider.enabled && Intersect(ray, collider, out float distance) && distance <= maxDistance)
                        hits.Add(new RaycastHit { distance = distance, point = ray.origin + ray.direction * distance, collider = collider });
            // Sorted nearest first here, while Unity's RaycastAll returns hits in no guaranteed
            // order.
            return hits.OrderBy(h => h.distance).ToArray();
        }

        // Slab test of the ray against the collider's box.
        static bool Intersect(Ray ray, Collider collider, out float distance)
        {
            Vector3 centre = collider.transform.position + collider.center;
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] min = { centre.x - collider.size.x / 2, centre.y - collider.size.y / 2, centre.z - collider.size.z / 2 };
            float[] max = { centre.x + collider.size.x / 2, centre.y + collider.size.y / 2, centre.z + collider.size.z / 2 };
            // Because near starts at 0, a box holding the ray's origin is hit at distance 0.
            // Unity's raycasts skip colliders the ray starts inside.
            float near = 0f, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (direction[i] == 0f)
                {
                    if (origin[i] < min[i] || origin[i] > max[i])
                    {
                        distance = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (min[i] - origin[i]) / direction[i], t2 = (max[i] - origin[i]) / direction[i];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }
    }

    public class Camera : Behaviour
    {
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(new Vector3(position.x, position.y, transform.position.z), Vector3.forward);
        }
    }

    public abstract class Renderer : Component
    {
        [SerializeField]
        private bool m_Enabled = true;
        [SerializeField]
        private Material m_Material;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        public Material material
        {
            get => m_Material != null ? m_Material : m_Material = new Material();
            set => m_Material = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }
}

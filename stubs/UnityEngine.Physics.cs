// Stand-in for the physics of Unity's engine (UnityEngine: Physics, Rigidbody, Collider, BoxCollider,
// Collision, RaycastHit). Not PhysX: axis-aligned boxes, bodies that fall and move by their velocity,
// and collisions that stop the moving body along the blocked axes and tell both objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual void GetBounds(out Vector3 min, out Vector3 max) { min = max = transform.position; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        // Axis-aligned in world space, scaled by the transform.
        internal override void GetBounds(out Vector3 min, out Vector3 max)
        {
            // This box stays aligned to the world axes and ignores the transform's rotation,
            // unlike Unity's BoxCollider, whose box turns with its object. The lossy scale still
            // stretches it along the world axes.
            Vector3 c = transform.TransformPoint(center);
            Vector3 s = transform.lossyScale;
            Vector3 half = new Vector3(Math.Abs(s.x * size.x), Math.Abs(s.y * size.y), Math.Abs(s.z * size.z)) * 0.5f;
            min = c - half;
            max = c + half;
        }
    }

    public class Collision
    {
        public Vector3 relativeVelocity;
        public Collider collider;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        /// <summary>
        /// This gives the hit collider's own transform, unlike Unity, which gives the transform of
        /// the attached Rigidbody when there is one.
        /// </summary>
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public bool isKinematic;
        [NonSerialized] internal Vector3 force, torque;
        [NonSerialized] internal bool sleeping;
        [NonSerialized] internal List<Collider> contacts = new List<Collider>();

        // A force acts over the next physics step: velocity += force / mass * 0.02 (one fixed step).
        public void AddForce(Vector3 f) { force = force + f; sleeping = false; }
        public void AddRelativeForce(Vector3 f) { AddForce(transform.rotation * f); }
        public void AddTorque(Vector3 t) { torque = torque + t; sleeping = false; }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            float distance = Vector3.Distance(transform.position, explosionPosition);
            if (explosionRadius > 0 && distance > explosionRadius) return;
            float falloff = explosionRadius > 0 ? 1 - distance / explosionRadius : 1;
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            AddForce((transform.position - from).normalized * (explosionForce * falloff));
        }
        public void Sleep() { sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { sleeping = false; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        const float friction = 0.6f;
        const int DefaultRaycastLayers = ~(1 << 2);
        internal static HashSet<int> ignored = new HashSet<int>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            int key = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
            if (ignore) ignored.Add(key); else ignored.Remove(key);
        }
        static bool Ignored(int a, int b) { return ignored.Contains(Math.Min(a, b) * 32 + Math.Max(a, b)); }

        static IEnumerable<Collider> Colliders() { return Engine.InScene().OfType<Collider>().Where(c => c.enabled).ToList(); }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(origin, direction, out hitInfo, float.PositiveInfinity);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance);
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }

        // A collider that holds the ray's origin is not hit; layer 2 (Ignore Raycast) is skipped.
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 d = direction.normalized;
            if (d == Vector3.zero) return hits.ToArray();
            foreach (Collider c in Colliders())
            {
                if ((DefaultRaycastLayers & (1 << (c.gameObject.layer & 31))) == 0) continue;
                Vector3 min, max;
                c.GetBounds(out min, out max);
                float[] o = { origin.x, origin.y, origin.z }, dir = { d.x, d.y, d.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                int axis = -1;
                bool inside = true, miss = false;
                for (int i = 0; i < 3; i++)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) inside = false;
                    if (Math.Abs(dir[i]) < 1e-9f) { if (o[i] < lo[i] || o[i] > hi[i]) miss = true; continue; }
                    float t1 = (lo[i] - o[i]) / dir[i], t2 = (hi[i] - o[i]) / dir[i];
                    if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                    if (t1 > enter) { enter = t1; axis = i; }
                    if (t2 < exit) exit = t2;
                }
                if (inside || miss || enter > exit || enter < 0 || enter > maxDistance) continue;
                Vector3 normal = Vector3.zero;
                if (axis == 0) normal.x = -Math.Sign(d.x);
                if (axis == 1) normal.y = -Math.Sign(d.y);
                if (axis == 2) normal.z = -Math.Sign(d.z);
                hits.Add(new RaycastHit { point = origin + d * enter, normal = normal, distance = enter, collider = c });
            }
            return hits.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Colliders().Where(c =>
            {
                Vector3 min, max;
                c.GetBounds(out min, out max);
                Vector3 closest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                return Vector3.Distance(closest, position) <= radius;
            }).ToArray();
        }

        struct Box
        {
            public Collider collider;
            public Vector3 min, max;
            public Box(Collider c) { collider = c; c.GetBounds(out min, out max); }
            public bool Overlaps(Box o, float margin)
            {
                return min.x < o.max.x + margin && max.x > o.min.x - margin && min.y < o.max.y + margin && max.y > o.min.y - margin
                    && min.z < o.max.z + margin && max.z > o.min.z - margin;
            }
        }

        // One step: forces and gravity change the velocity, the body moves by it one axis at a
        // time; an axis whose move starts an overlap with another solid collider stays put and
        // loses its speed, and both objects get OnCollisionEnter for a newly touched collider. A
        // body stopped from below slides against friction and sleeps once it is at rest.
        internal static void Simulate(float dt)
        {
            List<Box> solids = Colliders().Where(c => !c.isTrigger).Select(c => new Box(c)).ToList();
            foreach (Rigidbody rb in Engine.InScene().OfType<Rigidbody>().ToList())
            {
                Vector3 f = rb.force, tq = rb.torque;
                rb.force = rb.torque = Vector3.zero;
                if (rb.isKinematic || rb.destroyed || (rb.sleeping && f == Vector3.zero && tq == Vector3.zero)) continue;
                // A force acts over one fixed physics step, whatever the time scale.
                rb.velocity = rb.velocity + f * (Engine.frameLength / rb.mass) + (rb.useGravity ? gravity * dt : Vector3.zero);
                rb.angularVelocity = rb.angularVelocity + tq * (Engine.frameLength / rb.mass);
                if (rb.angularVelocity != Vector3.zero)
                {
                    rb.transform.rotation = Quaternion.AngleAxis(rb.angularVelocity.magnitude * dt * Mathf.Rad2Deg, rb.angularVelocity) * rb.transform.rotation;
                }
                if (rb.velocity == Vector3.zero) continue;
                Collider own = rb.collider;
                Vector3 from = rb.transform.position;
                if (own == null || own.isTrigger || !own.enabled)
                {
                    rb.transform.position = from + rb.velocity * dt;
                    continue;
                }
                List<Box> others = solids.Where(b => b.collider.gameObject != rb.gameObject && !Ignored(b.collider.gameObject.layer, rb.gameObject.layer)).ToList();
                Box start = new Box(own);
                List<Collider> before = others.Where(b => start.Overlaps(b, 0)).Select(b => b.collider).ToList();
                Vector3 v = rb.velocity, move = v * dt;
                List<Collider> hit = new List<Collider>();
                bool grounded = false;
                foreach (Vector3 axis in new[] { Vector3.right, Vector3.up, Vector3.forward })
                {
                    float along = Vector3.Dot(move, axis);
                    if (along == 0) continue;
                    Vector3 at = rb.transform.position;
                    rb.transform.position = at + axis * along;
                    Box moved = new Box(own);
                    List<Collider> blocked = others.Where(b => !before.Contains(b.collider) && moved.Overlaps(b, 0)).Select(b => b.collider).ToList();
                    if (blocked.Count == 0) continue;
                    rb.transform.position = at;
                    v = v - axis * Vector3.Dot(v, axis);
                    if (axis == Vector3.up && along < 0) grounded = true;
                    hit.AddRange(blocked.Except(hit));
                }
                Vector3 moving = rb.velocity;
                rb.velocity = v;
                if (grounded)
                {
                    float slide = new Vector3(v.x, 0, v.z).magnitude, left = slide - friction * gravity.magnitude * dt;
                    if (left > 0) rb.velocity = v * (left / slide); else rb.Sleep();
                }
                Box end = new Box(own);
                rb.contacts.RemoveAll(c => !hit.Contains(c) && !others.Any(b => b.collider == c && end.Overlaps(b, 0.1f)));
                foreach (Collider c in hit)
                {
                    if (rb.contacts.Contains(c)) continue;
                    rb.contacts.Add(c);
                    Vector3 relative = moving - (c.rigidbody != null ? c.rigidbody.velocity : Vector3.zero);
                    SendCollision(rb.gameObject, new Collision { relativeVelocity = relative, collider = c });
                    SendCollision(c.gameObject, new Collision { relativeVelocity = relative, collider = own });
                }
            }
            foreach (ParticleSystem p in Engine.InScene().OfType<ParticleSystem>().ToList()) p.Simulate(dt);
        }

        static void SendCollision(GameObject go, Collision collision)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo m = b.GetType().GetMethod("OnCollisionEnter", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m == null || b.destroyed) continue;
                Engine.Invoke(b, m, m.GetParameters().Length == 1 ? new object[] { collision } : new object[0]);
            }
        }
    }
}

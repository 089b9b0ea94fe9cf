// Stand-in for the Unity engine (UnityEngine): plain physics (gravity, sphere/box contacts, trigger and collision messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
        public Vector3 angularVelocity;
        Vector3 vel;
        Vector3? movePos;
        Quaternion? moveRot;
        bool sleeping;

        public Vector3 velocity { get => vel; set { vel = value; sleeping = false; } }
        public Vector3 position => transform.position;
        public Quaternion rotation => transform.rotation;

        /// <summary>
        /// Bodies sleep only when Sleep is called here; Unity also puts slow-moving bodies to sleep
        /// on its own.
        /// </summary>
        public void Sleep() { sleeping = true; vel = Vector3.zero; angularVelocity = Vector3.zero; }
        public bool IsSleeping() => sleeping;
        public void WakeUp() => sleeping = false;
        public void MovePosition(Vector3 p) => movePos = p;
        public void MoveRotation(Quaternion r) => moveRot = r;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            sleeping = false;
            switch (mode)
            {
                case ForceMode.Impulse: vel += force / mass; break;
                default: vel += force; break;
            }
        }

        public void AddExplosionForce(float force, Vector3 explosionPosition, float radius, float upwardsModifier, ForceMode mode)
        {
            Vector3 pos = position;
            float dist = Vector3.Distance(pos, explosionPosition);
            if (radius > 0f && dist >= radius) return;
            Vector3 dir = (pos - (explosionPosition - new Vector3(0f, upwardsModifier, 0f))).normalized;
            if (dir.sqrMagnitude == 0f) dir = Vector3.up;
            AddForce(dir * (radius > 0f ? force * (1f - dist / radius) : force), mode);
        }

        internal bool Awake_ => !isKinematic && !sleeping;

        internal void Integrate(float dt)
        {
            if (movePos.HasValue) { transform.position = movePos.Value; movePos = null; }
            if (moveRot.HasValue) { transform.rotation = moveRot.Value; moveRot = null; }
            if (!Awake_) return;
            vel += (useGravity ? Physics.gravity : Vector3.zero) * dt;
            // angularVelocity is stored but never turns the transform in this stub, unlike Unity,
            // which rotates the body by it.
            transform.position += vel * dt;
        }

        internal float InvMass => isKinematic || mass <= 0f ? 0f : 1f / mass;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal Vector3 Center => transform.position;
        internal static Vector3 AbsScale(Transform t) { var s = t.lossyScale; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); }
    }

    public class SphereCollider : Collider
    {
        /// <summary>
        /// Radius and center are fixed at Unity's defaults of 0.5 and the transform's position,
        /// with no settable radius or center.
        /// </summary>
        internal float Radius { get { var s = AbsScale(transform); return 0.5f * Math.Max(s.x, Math.Max(s.y, s.z)); } }
    }

    public class BoxCollider : Collider
    {
        /// <summary>
        /// The box is always unit-sized and axis-aligned in world space here; Unity's box collider
        /// has a settable size and turns with its transform.
        /// </summary>
        internal Vector3 HalfExtents => AbsScale(transform) * 0.5f;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        const float Skin = 0.01f;

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var hits = new List<Collider>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled) continue;
                Vector3 d = position - (c is BoxCollider bx ? ClosestOnBox(bx, position) : c.Center);
                float r = radius + (c is SphereCollider sc ? sc.Radius : 0f);
                if (d.sqrMagnitude <= r * r) hits.Add(c);
            }
            return hits.ToArray();
        }

        static Vector3 ClosestOnBox(BoxCollider b, Vector3 p)
        {
            Vector3 c = b.Center, h = b.HalfExtents;
            return new Vector3(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y), Mathf.Clamp(p.z, c.z - h.z, c.z + h.z));
        }

        // Depth > 0 means overlap; normal points from a to b.
        static float Depth(Collider a, Collider b, out Vector3 n)
        {
            n = Vector3.up;
            if (a is SphereCollider sa && b is SphereCollider sb)
            {
                Vector3 d = b.Center - a.Center;
                float m = d.magnitude;
                if (m > 1e-6f) n = d / m;
                return sa.Radius + sb.Radius - m;
            }
            if (a is BoxCollider && b is SphereCollider)
            {
                float dep = Depth(b, a, out n);
                n = -n;
                return dep;
            }
            if (a is SphereCollider s && b is BoxCollider box)
            {
                Vector3 p = a.Center, q = ClosestOnBox(box, p), d = q - p;
                float m = d.magnitude;
                if (m > 1e-6f) { n = d / m; return s.Radius - m; }
                float inner = AxisOverlap(p, Vector3.zero, b.Center, box.HalfExtents, out n);
                return s.Radius + inner;
            }
            var ba = (BoxCollider)a; var bb = (BoxCollider)b;
            return AxisOverlap(a.Center, ba.HalfExtents, b.Center, bb.HalfExtents, out n);
        }

        static float AxisOverlap(Vector3 ca, Vector3 ha, Vector3 cb, Vector3 hb, out Vector3 n)
        {
            Vector3 d = cb - ca;
            float ox = ha.x + hb.x - Math.Abs(d.x), oy = ha.y + hb.y - Math.Abs(d.y), oz = ha.z + hb.z - Math.Abs(d.z);
            if (ox <= oy && ox <= oz) { n = new Vector3(d.x < 0 ? -1f : 1f, 0f, 0f); return ox; }
            if (oy <= oz) { n = new Vector3(0f, d.y < 0 ? -1f : 1f, 0f); return oy; }
            n = new Vector3(0f, 0f, d.z < 0 ? -1f : 1f);
            return oz;
        }

        internal static void Step(float dt)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>()) rb.Integrate(dt);

            var cols = Array.FindAll(Object.FindObjectsOfType<Collider>(), c => c.enabled);
            var bodies = Array.ConvertAll(cols, c => c.attachedRigidbody);
            var now = new HashSet<(Collider, Collider)>();
            var events = new List<Action>();
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ra != null && ra == rb) continue;
                    // Kinematic bodies never count as awake here, so a kinematic body entering a
                    // trigger sends no OnTriggerEnter, whereas Unity sends it.
                    if (!(ra != null && ra.Awake_) && !(rb != null && rb.Awake_)) continue;
                    float depth = Depth(a, b, out Vector3 n);
                    bool known = contacts.Contains((a, b));
                    if (depth > 0f || (known && depth > -Skin)) now.Add((a, b));
                    if (depth <= 0f) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger) Respond(ra, rb, n, depth);
                    if (known) continue;
                    if (trigger)
                        events.Add(() => { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); });
                    else
                        events.Add(() =>
                        {
                            Send(a, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                            Send(b, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
                        });
                }
            // Only enter messages are sent in this stub; Unity also sends the Stay and Exit
            // trigger and collision messages.
            contacts = now;
            foreach (var e in events) e();
        }

        static void Respond(Rigidbody ra, Rigidbody rb, Vector3 n, float depth)
        {
            float ia = ra != null ? ra.InvMass : 0f, ib = rb != null ? rb.InvMass : 0f, sum = ia + ib;
            if (sum <= 0f) return;
            if (ia > 0f) { ra.WakeUp(); ra.transform.position -= n * (depth * ia / sum); }
            if (ib > 0f) { rb.WakeUp(); rb.transform.position += n * (depth * ib / sum); }
            Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
            float approach = Vector3.Dot(vb - va, n);
            if (approach >= 0f) return;
            // Bounce uses a fixed restitution of 0.3 with no friction, while Unity's default
            // physic material has bounciness 0 and friction 0.6.
            float j = -(1f + 0.3f) * approach / sum;
            if (ia > 0f) ra.velocity = va - n * (j * ia);
            if (ib > 0f) rb.velocity = vb + n * (j * ib);
        }

        static void Send(Collider self, string msg, object arg)
        {
            if (self == null) return;
            self.gameObject.SendMessage(msg, arg);
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) rb.gameObject.SendMessage(msg, arg);
        }
    }
}

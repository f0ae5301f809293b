// Stand-in for the Unity engine: plain 2D physics. Bodies are integrated at each fixed step, with
// gravity on dynamic ones; overlaps of colliders (convex shapes) send the trigger and collision
// messages. There is no collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Reads the angle from the transform's Euler z, so it stays within 0 to 360. Unity's
    /// Rigidbody2D.rotation keeps counting past a full turn.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool isKinematic;
        Vector2 m_force;
        float m_torque;
        Vector2? m_move_position;
        float? m_move_rotation;

        public Vector2 position { get { return transform.position; } }
        public float rotation { get { return transform.rotation.eulerAngles.z; } }

        public void AddForce(Vector2 force) { m_force += force; }
        public void AddRelativeForce(Vector2 force) { m_force += (Vector2)(transform.rotation * force); }
        public void AddTorque(float torque) { m_torque += torque; }
        public void MovePosition(Vector2 p) { m_move_position = p; }
        public void MoveRotation(float angle) { m_move_rotation = angle; }

        /// <summary>
        /// Unit mass and inertia; a moved body goes where it was moved.
        /// </summary>
        internal void Integrate(float dt)
        {
            // A kinematic body here ignores velocity and angularVelocity and moves only by
            // MovePosition and MoveRotation. In Unity a kinematic Rigidbody2D still moves by its
            // velocity; only forces and gravity leave it alone.
            if (!isKinematic)
            {
                velocity += (Physics2D.gravity + m_force) * dt;
                angularVelocity += m_torque * dt;
                transform.position = position + velocity * dt;
                transform.rotation = Quaternion.Euler(0, 0, rotation + angularVelocity * dt);
            }
            if (m_move_position.HasValue)
            {
                transform.position = m_move_position.Value;
            }
            if (m_move_rotation.HasValue)
            {
                transform.rotation = Quaternion.Euler(0, 0, m_move_rotation.Value);
            }
            m_force = Vector2.zero;
            m_torque = 0;
            m_move_position = null;
            m_move_rotation = null;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        /// <summary>
        /// The shape's corners in world space, in order round a convex outline.
        /// </summary>
        internal abstract Vector2[] Outline();

        internal Rigidbody2D Body()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
                if (rb != null)
                {
                    return rb;
                }
            }
            return null;
        }

        internal Vector2[] World(IEnumerable<Vector2> local) { return local.Select(p => (Vector2)transform.TransformPoint(p + offset)).ToArray(); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2[] Outline()
        {
            Vector2 h = size / 2;
            return World(new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), h, new Vector2(-h.x, h.y) });
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2[] Outline()
        {
            // Circles are 16-sided polygons here, so overlaps and ray hits land on flat sides,
            // while Unity tests the true circle.
            return World(Enumerable.Range(0, 16).Select(i => radius * new Vector2(Mathf.Cos(i * Mathf.PI / 8), Mathf.Sin(i * Mathf.PI / 8))));
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        internal override Vector2[] Outline() { return World(points); }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;
    }

    public class Collision2D
    {
        public ContactPoint2D[] contacts;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public static class LayerMask
    {
        // The project's layers: the engine's own, then those the scripts name.
        static readonly string[] s_layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "LevelGeometry", "DynamicLevelGeometry" };

        public static int NameToLayer(string name) { return Array.IndexOf(s_layers, name); }
        public static int GetMask(params string[] names) { return names.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l); }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal static readonly Dictionary<Tuple<Collider2D, Collider2D>, bool> s_contacts = new Dictionary<Tuple<Collider2D, Collider2D>, bool>();

        static IEnumerable<Collider2D> Colliders() { return Host.LiveComponents<Collider2D>().Where(c => c.enabled); }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D best = new RaycastHit2D { distance = distance };
            Vector2 d = direction.normalized;
            foreach (Collider2D c in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                Vector2[] o = c.Outline();
                for (int i = 0; i < o.Length; i++)
                {
                    Vector2 p = o[i];
                    Vector2 s = o[(i + 1) % o.Length] - p;
                    float denom = Cross(d, s);
                    if (Mathf.Abs(denom) < 1e-9f)
                    {
                        continue;
                    }
                    // A ray that starts inside a shape hits that shape's far edge here. Unity,
                    // with queries starting in colliders as by default, reports that collider at
                    // distance 0.
                    float t = Cross(p - origin, s) / denom;
                    float u = Cross(p - origin, d) / denom;
                    if (t >= 0 && t <= best.distance && u >= 0 && u <= 1)
                    {
                        best = new RaycastHit2D { collider = c, point = origin + t * d, distance = t };
                    }
                }
            }
            return best.collider != null ? best : new RaycastHit2D();
        }

        static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }
        static Vector2 Middle(Vector2[] points) { return points.Aggregate(Vector2.zero, (s, p) => s + p) / points.Length; }

        static bool Inside(Vector2 p, Vector2[] shape)
        {
            float side = 0;
            for (int i = 0; i < shape.Length; i++)
            {
                float c = Cross(shape[(i + 1) % shape.Length] - shape[i], p - shape[i]);
                if (c * side < 0)
                {
                    return false;
                }
                side = c != 0 ? c : side;
            }
            return true;
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody2D rb in Host.LiveComponents<Rigidbody2D>().ToArray())
            {
                rb.Integrate(dt);
            }
            Collider2D[] all = Colliders().ToArray();
            Vector2[][] outlines = all.Select(c => c.Outline()).ToArray();
            Rigidbody2D[] bodies = all.Select(c => c.Body()).ToArray();
            Dictionary<Tuple<Collider2D, Collider2D>, bool> now = new Dictionary<Tuple<Collider2D, Collider2D>, bool>();
            for (int i = 0; i < all.Length; i++)
            {
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynamic = (ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic);
                    Vector2 normal, point;
                    if (ra == rb || !(trigger ? ra != null || rb != null : dynamic) || !Overlap(outlines[i], outlines[j], out normal, out point))
                    {
                        continue;
                    }
                    Tuple<Collider2D, Collider2D> pair = Tuple.Create(a, b);
                    now[pair] = trigger;
                    // Collisions only ever get OnCollisionEnter2D here. Unity also sends
                    // OnCollisionStay2D while the colliders touch and OnCollisionExit2D when they
                    // part.
                    if (s_contacts.ContainsKey(pair))
                    {
                        if (trigger)
                        {
                            Tell(a, b, "OnTriggerStay2D");
                        }
                    }
                    else if (trigger)
                    {
                        Tell(a, b, "OnTriggerEnter2D");
                    }
                    else
                    {
                        // Normals point away from the other body.
                        Send(a, "OnCollisionEnter2D", new Collision2D { contacts = new[] { new ContactPoint2D { point = point, normal = normal } } });
                        Send(b, "OnCollisionEnter2D", new Collision2D { contacts = new[] { new ContactPoint2D { point = point, normal = -normal } } });
                    }
                }
            }
            foreach (KeyValuePair<Tuple<Collider2D, Collider2D>, bool> old in s_contacts)
            {
                if (old.Value && !now.ContainsKey(old.Key))
                {
                    Tell(old.Key.Item1, old.Key.Item2, "OnTriggerExit2D");
                }
            }
            s_contacts.Clear();
            foreach (KeyValuePair<Tuple<Collider2D, Collider2D>, bool> pair in now)
            {
                s_contacts.Add(pair.Key, pair.Value);
            }
        }

        static void Tell(Collider2D a, Collider2D b, string message)
        {
            Send(a, message, b);
            Send(b, message, a);
        }

        /// <summary>
        /// Sends to the scripts of a live object; a destroyed or inactive one hears nothing.
        /// </summary>
        static void Send(Collider2D to, string message, object arg)
        {
            if (to != null && to.gameObject.activeInHierarchy)
            {
                foreach (MonoBehaviour b in to.GetComponents<MonoBehaviour>())
                {
                    Host.Call(b, message, arg);
                }
            }
        }

        /// <summary>
        /// Separating axes of two convex outlines; the normal is the axis of least overlap, pointing
        /// from b toward a, and the point is the middle of the corners that lie inside the other shape.
        /// </summary>
        static bool Overlap(Vector2[] a, Vector2[] b, out Vector2 normal, out Vector2 point)
        {
            normal = point = Vector2.zero;
            float least = float.MaxValue;
            foreach (Vector2[] shape in new[] { a, b })
            {
                for (int i = 0; i < shape.Length; i++)
                {
                    Vector2 edge = shape[(i + 1) % shape.Length] - shape[i];
                    Vector2 axis = new Vector2(-edge.y, edge.x).normalized;
                    float overlap = Math.Min(a.Max(p => Vector2.Dot(p, axis)), b.Max(p => Vector2.Dot(p, axis)))
                        - Math.Max(a.Min(p => Vector2.Dot(p, axis)), b.Min(p => Vector2.Dot(p, axis)));
                    if (overlap <= 0)
                    {
                        return false;
                    }
                    if (overlap < least)
                    {
                        least = overlap;
                        normal = axis;
                    }
                }
            }
            Vector2 between = Middle(a) - Middle(b);
            Vector2[] inside = a.Where(p => Inside(p, b)).Concat(b.Where(p => Inside(p, a))).ToArray();
            point = inside.Length > 0 ? Middle(inside) : (Middle(a) + Middle(b)) / 2;
            if (Vector2.Dot(between, normal) < 0)
            {
                normal = -normal;
            }
            return true;
        }
    }
}

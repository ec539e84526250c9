// A stand-in for the Unity engine's 2D physics, written from the game's callers: not the engine.
// Bodies fall, take their forces and move; a circle that sinks into the ground (a polygon with no body) is pushed back onto it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public PhysicsMaterial2D sharedMaterial;
        internal Vector2 force;
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        /// <summary>
        /// The stub has no mass, so a force acts as if the body's mass were 1, unlike Unity, which
        /// divides the force by the body's mass.
        /// </summary>
        public void AddForce(Vector2 force) { this.force += force; }
    }

    public abstract class Collider2D : Behaviour
    {
        public PhysicsMaterial2D sharedMaterial;
        public abstract Vector2 ClosestPoint(Vector2 position);
        // How far a point lies from the collider's edge: below zero inside.
        internal abstract float Distance(Vector2 point);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        public override Vector2 ClosestPoint(Vector2 position)
        {
            Vector2 center = transform.position, away = position - center;
            return away.magnitude <= radius ? position : center + away.normalized * radius;
        }
        /// <summary>
        /// The transform's scale and any offset are left out, unlike Unity, where the circle's size
        /// follows the transform's scale.
        /// </summary>
        internal override float Distance(Vector2 point) => (point - (Vector2)transform.position).magnitude - radius;
    }

    public class PolygonCollider2D : Collider2D
    {
        Vector2[] path = new Vector2[0];
        /// <summary>
        /// The index is ignored, so the polygon always holds a single path, unlike Unity, which
        /// sets the path at that index.
        /// </summary>
        public void SetPath(int index, Vector2[] points) { path = (Vector2[])points.Clone(); }
        Vector2[] World() => path.Select(p => (Vector2)transform.TransformPoint(p)).ToArray();

        internal static bool Inside(Vector2 p, Vector2[] w)
        {
            bool inside = false;
            for (int i = 0, j = w.Length - 1; i < w.Length; j = i++)
                if ((w[i].y > p.y) != (w[j].y > p.y) && p.x < (w[j].x - w[i].x) * (p.y - w[i].y) / (w[j].y - w[i].y) + w[i].x) inside = !inside;
            return inside;
        }

        internal static Vector2 Edge(Vector2 p, Vector2[] w)
        {
            Vector2 best = w[0];
            for (int i = 0, j = w.Length - 1; i < w.Length; j = i++)
            {
                Vector2 a = w[j], ab = w[i] - w[j];
                Vector2 q = a + ab * Mathf.Clamp01(Vector2.Dot(p - a, ab) / Vector2.Dot(ab, ab));
                if ((q - p).magnitude < (best - p).magnitude) best = q;
            }
            return best;
        }

        public override Vector2 ClosestPoint(Vector2 position)
        {
            Vector2[] w = World();
            return Inside(position, w) ? position : Edge(position, w);
        }

        internal override float Distance(Vector2 point)
        {
            Vector2[] w = World();
            float d = (Edge(point, w) - point).magnitude;
            return Inside(point, w) ? -d : d;
        }

        // Pushes a circle out of this polygon; returns the surface's normal, or zero where they don't touch.
        internal Vector2 PushOut(ref Vector2 center, float radius)
        {
            Vector2[] w = World();
            Vector2 q = Edge(center, w), normal = (center - q).normalized;
            if (Inside(center, w)) normal = -normal;
            else if ((center - q).magnitude >= radius) return Vector2.zero;
            center = q + normal * radius;
            return normal;
        }
    }

    public class DistanceJoint2D : Behaviour
    {
        public Vector2 anchor;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        static IEnumerable<T> InScene<T>() => Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToList();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) => OverlapCircleAll(point, radius, layerMask).FirstOrDefault();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            InScene<Collider2D>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Distance(point) <= radius).ToArray();

        internal static void Simulate(float deltaTime)
        {
            List<PolygonCollider2D> ground = InScene<PolygonCollider2D>().Where(c => c.enabled && c.GetComponent<Rigidbody2D>() == null).ToList();
            foreach (Rigidbody2D body in InScene<Rigidbody2D>())
            {
                body.velocity += (gravity * body.gravityScale + body.force) * deltaTime;
                body.force = Vector2.zero;
                Vector2 center = body.position + body.velocity * deltaTime;
                CircleCollider2D circle = body.GetComponent<CircleCollider2D>();
                if (circle != null && circle.enabled)
                    foreach (PolygonCollider2D g in ground)
                    {
                        Vector2 normal = g.PushOut(ref center, circle.radius);
                        float into = Vector2.Dot(body.velocity, normal);
                        if (into >= 0) continue;
                        // The speed into the surface is lost, and friction takes from the speed along it.
                        Vector2 along = body.velocity - normal * into;
                        float friction = (body.sharedMaterial ?? circle.sharedMaterial)?.friction ?? 0.4f;
                        friction *= g.sharedMaterial?.friction ?? 0.4f;
                        float speed = along.magnitude, loss = -into * friction;
                        body.velocity = speed > loss ? along * ((speed - loss) / speed) : Vector2.zero;
                    }
                body.position = center;
            }
        }
    }
}

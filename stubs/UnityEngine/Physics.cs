// Stand-in for Unity's engine: 2D trigger overlaps, box colliders and ray casts for the interface, without rendering.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        /// <summary>
        /// MovePosition sets the transform at once here, while Unity applies the move during the
        /// next physics step.
        /// </summary>
        public void MovePosition(Vector2 position) => this.position = position;
    }

    public abstract class Collider2D : Behaviour
    {
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        internal Vector2 Center
        {
            get { return transform.position; }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        /// <summary>
        /// The half-extents come from scale alone, so a rotated box stays axis-aligned here, unlike
        /// Unity's colliders, which rotate with the transform.
        /// </summary>
        internal Vector2 HalfSize
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Vector2(Math.Abs(size.x * scale.x) / 2f, Math.Abs(size.y * scale.y) / 2f);
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public struct RaycastHit
    {
    }

    public struct LayerMask
    {
        private static readonly string[] _names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        public static int NameToLayer(string layerName) => Array.IndexOf(_names, layerName);
    }

    public static class Physics
    {
        /// <summary>
        /// Only BoxCollider is tested here, as a flat rectangle at its centre's z, and hitInfo
        /// always stays default, while Unity tests every 3D collider shape and fills in the hit.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            float best = float.PositiveInfinity;
            foreach (BoxCollider box in World.Components.OfType<BoxCollider>().ToArray())
            {
                if (box._destroyed || !box.enabled || !box.gameObject.activeInHierarchy || (layerMask & (1 << box.gameObject.layer)) == 0)
                {
                    continue;
                }
                Vector3 scale = box.transform.lossyScale;
                Vector3 center = box.transform.position + Vector3.Scale(box.center, scale);
                Vector3 half = new Vector3(Math.Abs(box.size.x * scale.x), Math.Abs(box.size.y * scale.y), 0f) / 2f;
                float distance = ray.direction.z != 0f ? (center.z - ray.origin.z) / ray.direction.z : 0f;
                Vector3 point = ray.origin + ray.direction * distance;
                if (Math.Abs(point.x - center.x) > half.x || Math.Abs(point.y - center.y) > half.y || distance > maxDistance || distance >= best)
                {
                    continue;
                }
                best = distance;
                found = true;
            }
            return found;
        }
    }

    internal static class Physics2D
    {
        private sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) a, (Collider2D, Collider2D) b) => ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2);
            public int GetHashCode((Collider2D, Collider2D) pair) => HashCode.Combine(pair.Item1.GetHashCode(), pair.Item2.GetHashCode());
        }

        private static readonly PairComparer _comparer = new PairComparer();
        private static HashSet<(Collider2D, Collider2D)> _overlaps = new HashSet<(Collider2D, Collider2D)>(_comparer);

        internal static void ResetState()
        {
            _overlaps.Clear();
        }

        /// <summary>
        /// Only OnTriggerEnter2D is sent here, and every overlap counts as a trigger, while Unity
        /// also sends OnTriggerStay2D and OnTriggerExit2D and needs isTrigger set to send trigger
        /// messages.
        /// </summary>
        internal static void Step()
        {
            Collider2D[] colliders = World.Components.OfType<Collider2D>().Where(Live).ToArray();
            Rigidbody2D[] bodies = colliders.Select(c => c.attachedRigidbody).ToArray();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>(_comparer);
            List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    if ((bodies[i] == null && bodies[j] == null) || (bodies[i] != null && bodies[i] == bodies[j]))
                    {
                        continue;
                    }
                    if (!Overlap(colliders[i], colliders[j]))
                    {
                        continue;
                    }
                    var pair = (colliders[i], colliders[j]);
                    now.Add(pair);
                    if (!_overlaps.Contains(pair))
                    {
                        entered.Add(pair);
                    }
                }
            }
            _overlaps = now;
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                if (!Live(a) || !Live(b))
                {
                    _overlaps.Remove((a, b));
                    continue;
                }
                Notify(a, b);
                if (Live(a) && Live(b))
                {
                    Notify(b, a);
                }
            }
        }

        private static bool Live(Collider2D c) => !c._destroyed && c.enabled && c.gameObject.activeInHierarchy;

        private static void Notify(Collider2D self, Collider2D other)
        {
            List<GameObject> targets = new List<GameObject> { self.gameObject };
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                targets.Add(body.gameObject);
            }
            foreach (GameObject go in targets)
            {
                foreach (Component c in go._components.ToArray())
                {
                    if (c is MonoBehaviour && !c._destroyed && c._awakeState == Component.Awoken && go.activeInHierarchy)
                    {
                        Messages.Send(c, "OnTriggerEnter2D", other);
                    }
                }
            }
        }

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                float r = ca.WorldRadius + cb.WorldRadius;
                return (ca.Center - cb.Center).sqrMagnitude < r * r;
            }
            if (a is BoxCollider2D ba && b is BoxCollider2D bb)
            {
                Vector2 d = ba.Center - bb.Center;
                Vector2 h = ba.HalfSize + bb.HalfSize;
                return Math.Abs(d.x) < h.x && Math.Abs(d.y) < h.y;
            }
            CircleCollider2D circle = a as CircleCollider2D ?? b as CircleCollider2D;
            BoxCollider2D rect = a as BoxCollider2D ?? b as BoxCollider2D;
            if (circle == null || rect == null)
            {
                return false;
            }
            Vector2 c = circle.Center;
            Vector2 center = rect.Center;
            Vector2 half = rect.HalfSize;
            Vector2 closest = new Vector2(Mathf.Clamp(c.x, center.x - half.x, center.x + half.x), Mathf.Clamp(c.y, center.y - half.y, center.y + half.y));
            float radius = circle.WorldRadius;
            return (c - closest).sqrMagnitude < radius * radius;
        }
    }
}

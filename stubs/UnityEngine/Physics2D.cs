// Stand-in for the Unity engine's 2D physics: box colliders from the transforms, Rigidbody2D motion at
// each fixed step, trigger messages when colliders begin or end to overlap, and the queries the scripts make.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        /// <summary>
        /// A collider that is not a box gets a zero-size box at its position here, while in Unity
        /// the bounds cover the collider's real shape.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, new Vector3());

        internal bool live => !destroyed && enabled && gameObject.activeInHierarchy && !gameObject.prefab;

        internal Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                // Rotation and any offset are left out, while Unity's bounds enclose the box as it
                // is offset and rotated.
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)));
            }
        }
    }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// Only this velocity and MovePosition move a body here: no gravity, mass or forces act,
        /// unlike Unity, where a dynamic body falls under gravity by default.
        /// </summary>
        public Vector2 velocity;
        internal Vector2? target;

        internal override void resetCopy() { target = null; }

        // Applied at the next physics step.
        public void MovePosition(Vector2 position) { target = position; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        static readonly HashSet<long> ignoredLayers = new HashSet<long>();
        static List<KeyValuePair<Collider2D, Collider2D>> touching = new List<KeyValuePair<Collider2D, Collider2D>>();

        internal static void reset()
        {
            ignoredLayers.Clear();
            touching.Clear();
        }

        // A collider that goes off leaves its overlaps at once, so that it enters them anew when it comes back.
        internal static void forget(Collider2D c)
        {
            if (!c.live) touching.RemoveAll(pair => pair.Key == c || pair.Value == c);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            long key = Math.Min(layer1, layer2) * 64L + Math.Max(layer1, layer2);
            if (ignore) ignoredLayers.Add(key); else ignoredLayers.Remove(key);
        }

        static List<Collider2D> colliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (GameObject go in Engine.objects)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Collider2D col && col.live) list.Add(col);
            return list;
        }

        static bool overlap(Bounds a, Bounds b)
        {
            const float e = 1e-4f;
            return a.min.x < b.max.x - e && b.min.x < a.max.x - e && a.min.y < b.max.y - e && b.min.y < a.max.y - e;
        }

        internal static void simulate()
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                Rigidbody2D rb = go.GetComponent<Rigidbody2D>();
                if (rb == null || !go.activeInHierarchy) continue;
                if (rb.target.HasValue)
                {
                    go.transform.position = new Vector3(rb.target.Value.x, rb.target.Value.y, go.transform.position.z);
                    rb.target = null;
                }
                else if (rb.velocity != new Vector2()) go.transform.position += (Vector3)(rb.velocity * Engine.step);
            }

            List<Collider2D> all = colliders();
            List<KeyValuePair<Collider2D, Collider2D>> now = new List<KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == null && rb == null || ra == rb) continue;
                    if (ignoredLayers.Contains(Math.Min(a.gameObject.layer, b.gameObject.layer) * 64L + Math.Max(a.gameObject.layer, b.gameObject.layer))) continue;
                    // isTrigger is never read, so every overlapping pair gets trigger messages and
                    // nothing is pushed apart, whereas Unity sends these only when one of the two
                    // is a trigger and otherwise resolves the contact and sends collision
                    // messages; OnTriggerStay2D is never sent here.
                    if (overlap(a.bounds, b.bounds)) now.Add(new KeyValuePair<Collider2D, Collider2D>(a, b));
                }
            List<KeyValuePair<Collider2D, Collider2D>> before = touching;
            touching = now;
            foreach (var pair in now.ToArray())
                if (!before.Contains(pair)) message(pair, "OnTriggerEnter2D");
            // A collider that was disabled, deactivated or destroyed just leaves its overlaps.
            foreach (var pair in before)
                if (!now.Contains(pair) && pair.Key.live && pair.Value.live) message(pair, "OnTriggerExit2D");
        }

        static void message(KeyValuePair<Collider2D, Collider2D> pair, string name)
        {
            tell(pair.Key, pair.Value, name);
            tell(pair.Value, pair.Key, name);
        }

        static void tell(Collider2D self, Collider2D other, string name)
        {
            if (self.destroyed || other.destroyed) return;
            foreach (Component c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour b && b.awoken && !b.destroyed) Engine.send(b, name, other);
        }

        // Every collider whose box meets the area between the two corners, edges included.
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB)
        {
            float minX = Math.Min(pointA.x, pointB.x), maxX = Math.Max(pointA.x, pointB.x);
            float minY = Math.Min(pointA.y, pointB.y), maxY = Math.Max(pointA.y, pointB.y);
            return colliders().FindAll(c => c.bounds.min.x <= maxX && minX <= c.bounds.max.x && c.bounds.min.y <= maxY && minY <= c.bounds.max.y).ToArray();
        }

        // The callers cast with a zero direction, which tests the box where it stands.
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction) =>
            hits(colliders().FindAll(c => overlap(c.bounds, new Bounds(origin, size))));

        // Every collider the segment from origin along direction, distance long, passes through.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            Vector2 d = direction.normalized;
            // Hits come in the order of the scene's objects and carry only the collider, while
            // Unity sorts them by distance and fills in point, normal and distance.
            return hits(colliders().FindAll(c => segmentMeets(origin, d, distance, c.bounds)));
        }

        static bool segmentMeets(Vector2 origin, Vector2 d, float length, Bounds b)
        {
            float enter = 0, leave = length;
            float[] o = { origin.x, origin.y }, dir = { d.x, d.y }, min = { b.min.x, b.min.y }, max = { b.max.x, b.max.y };
            for (int axis = 0; axis < 2; axis++)
            {
                if (Math.Abs(dir[axis]) < 1e-8f)
                {
                    if (o[axis] < min[axis] || o[axis] > max[axis]) return false;
                    continue;
                }
                float t1 = (min[axis] - o[axis]) / dir[axis], t2 = (max[axis] - o[axis]) / dir[axis];
                enter = Math.Max(enter, Math.Min(t1, t2));
                leave = Math.Min(leave, Math.Max(t1, t2));
            }
            return enter <= leave;
        }

        static RaycastHit2D[] hits(List<Collider2D> found) => found.ConvertAll(c => new RaycastHit2D { collider = c }).ToArray();
    }
}

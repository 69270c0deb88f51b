// Stand-in for Unity's physics (no engine here): boxes only.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        /// <summary>
        /// Gravity is fixed downward here; Unity keeps it in the settable Physics.gravity, which
        /// this stub does not have.
        /// </summary>
        const float Gravity = -9.81f;
        const float Skin = 0.02f;          // collisions within this gap still touch
        const float PushEps = 1e-4f;       // penetration below this is resting contact
        const float LandTolerance = 0.01f; // a body this far inside a box below still lands on it
        const float MaxSubStep = 0.25f;    // longest sideways move between overlap checks

        static readonly HashSet<long> s_Ignored = new HashSet<long>();
        static Dictionary<long, Contact> s_Contacts = new Dictionary<long, Contact>();
        static readonly Vector3[] s_Axes = new Vector3[15];

        // A collider's box in world space: centre, unit axes, half extents and the enclosing AABB.
        internal sealed class Box
        {
            public Vector3 C;
            public readonly Vector3[] U = new Vector3[3];
            public readonly float[] E = new float[3];
            public Vector3 Min;
            public Vector3 Max;
        }

        sealed class Entry
        {
            public Collider Collider;
            public Rigidbody Body;
            public Box Box;
        }

        sealed class Contact
        {
            public Collider A;
            public Collider B;
            public Rigidbody BodyA;
            public Rigidbody BodyB;
            public GameObject[] TargetsA;
            public GameObject[] TargetsB;
            public bool Trigger;
            public ContactPoint[] PointsA;
            public ContactPoint[] PointsB;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers)
        {
            return Raycast(origin, direction, out RaycastHit hit, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            float length = direction.magnitude;
            if (!(length > 1e-5f) || float.IsNaN(maxDistance) || maxDistance < 0)
            {
                return false;
            }
            Vector3 dir = direction / length;
            bool found = false;
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if (!Usable(collider) || (layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                if (RayBox(collider, origin, dir, out float distance, out Vector3 point, out Vector3 normal)
                    && distance <= maxDistance && (!found || distance < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { point = point, normal = normal, distance = distance, collider = collider };
                }
            }
            return found;
        }

        /// <summary>
        /// Pairs only accumulate until Reset clears them all; Unity's IgnoreCollision takes a third
        /// argument, ignore, that can take a pair off the list again.
        /// </summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2)
        {
            if (ReferenceEquals(collider1, null) || ReferenceEquals(collider2, null))
            {
                return;
            }
            s_Ignored.Add(Key(collider1, collider2));
        }

        internal static void Reset()
        {
            s_Ignored.Clear();
            s_Contacts.Clear();
        }

        internal static void Step(float dt)
        {
            List<Entry> entries = new List<Entry>();
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if (!Usable(collider))
                {
                    continue;
                }
                Box box = BoxOf(collider);
                if (box != null)
                {
                    entries.Add(new Entry { Collider = collider, Body = collider.attachedRigidbody, Box = box });
                }
            }

            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (body.isKinematic || !body.gameObject.activeInHierarchy)
                {
                    body.pendingForce = Vector3.zero;
                    continue;
                }
                Move(body, dt, entries);
            }

            foreach (Entry entry in entries)
            {
                entry.Box = BoxOf(entry.Collider);
            }
            SendMessages(entries);
        }

        /// <summary>
        /// Each collider is handled as the oriented box that GetLocalBox gives, and one that gives
        /// no box is left out of the step and missed by RayBox; Unity instead uses the collider's
        /// real shape, such as a sphere, capsule or mesh.
        /// </summary>
        internal static Box BoxOf(Collider collider)
        {
            if (!collider.GetLocalBox(out Vector3 center, out Vector3 size))
            {
                return null;
            }
            Transform t = collider.transform;
            Box box = new Box();
            box.C = t.TransformPoint(center);
            Vector3[] local = { new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(0, 0, 1) };
            float[] half = { Mathf.Abs(size.x) * 0.5f, Mathf.Abs(size.y) * 0.5f, Mathf.Abs(size.z) * 0.5f };
            for (int i = 0; i < 3; i++)
            {
                Vector3 axis = t.TransformPoint(center + local[i]) - box.C;
                float scale = axis.magnitude;
                box.U[i] = scale > 1e-9f ? axis / scale : Vector3.zero;
                box.E[i] = half[i] * scale;
            }
            for (int i = 0; i < 3; i++)
            {
                if (box.U[i] == Vector3.zero)
                {
                    // Flattened by a zero scale: take the axis square to the other two, or the world axis.
                    Vector3 other = Vector3.Cross(box.U[(i + 1) % 3], box.U[(i + 2) % 3]);
                    box.U[i] = other.magnitude > 1e-6f ? other.normalized : local[i];
                }
            }
            Vector3 extents = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                Vector3 u = box.U[i];
                extents += new Vector3(Mathf.Abs(u.x), Mathf.Abs(u.y), Mathf.Abs(u.z)) * box.E[i];
            }
            box.Min = box.C - extents;
            box.Max = box.C + extents;
            return box;
        }

        static bool Usable(Collider collider)
        {
            return collider != null && collider.enabled && collider.gameObject.activeInHierarchy;
        }

        static long Key(Collider a, Collider b)
        {
            int lo = Mathf.Min(a.id, b.id);
            int hi = Mathf.Max(a.id, b.id);
            return ((long)lo << 32) | (uint)hi;
        }

        static float Get(Vector3 v, int i)
        {
            return i == 0 ? v.x : i == 1 ? v.y : v.z;
        }

        // Slab test in the box's local space; the parameter along the unit world direction is the world distance.
        static bool RayBox(Collider collider, Vector3 origin, Vector3 dir, out float distance, out Vector3 point,
            out Vector3 normal)
        {
            distance = 0;
            point = Vector3.zero;
            normal = Vector3.zero;
            if (!collider.GetLocalBox(out Vector3 center, out Vector3 size))
            {
                return false;
            }
            Transform t = collider.transform;
            Vector3 o = t.InverseTransformPoint(origin);
            Vector3 d = t.InverseTransformPoint(origin + dir) - o;
            Vector3 half = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)) * 0.5f;
            Vector3 lo = center - half;
            Vector3 hi = center + half;
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float oi = Get(o, i);
                float di = Get(d, i);
                float loi = Get(lo, i);
                float hii = Get(hi, i);
                if (Mathf.Abs(di) < 1e-9f)
                {
                    // Parallel to these faces: only a ray strictly between them can hit; grazing ones miss.
                    if (!(oi > loi + 1e-5f && oi < hii - 1e-5f))
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (loi - oi) / di;
                float t2 = (hii - oi) / di;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > enter)
                {
                    enter = t1;
                    axis = i;
                }
                if (t2 < exit)
                {
                    exit = t2;
                }
            }
            // A ray starting inside the box (enter < 0) does not hit it.
            if (axis < 0 || !(enter >= 0) || enter > exit || float.IsInfinity(enter))
            {
                return false;
            }
            distance = enter;
            point = t.TransformPoint(o + d * enter);
            Vector3 c = t.TransformPoint(center);
            Vector3 a1 = t.TransformPoint(center + UnitAxis((axis + 1) % 3)) - c;
            Vector3 a2 = t.TransformPoint(center + UnitAxis((axis + 2) % 3)) - c;
            normal = Vector3.Cross(a1, a2);
            if (normal.magnitude < 1e-9f)
            {
                normal = -dir;
            }
            normal = normal.normalized;
            if (Vector3.Dot(normal, dir) > 0)
            {
                normal = -normal;
            }
            return true;
        }

        static Vector3 UnitAxis(int i)
        {
            return i == 0 ? new Vector3(1, 0, 0) : i == 1 ? new Vector3(0, 1, 0) : new Vector3(0, 0, 1);
        }

        static Vector3 Free(Vector3 v, RigidbodyConstraints c)
        {
            if ((c & RigidbodyConstraints.FreezePositionX) != 0)
            {
                v.x = 0;
            }
            if ((c & RigidbodyConstraints.FreezePositionY) != 0)
            {
                v.y = 0;
            }
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0)
            {
                v.z = 0;
            }
            return v;
        }

        static bool IsUnder(Transform t, Transform root)
        {
            for (Transform x = t; !ReferenceEquals(x, null); x = x.parent)
            {
                if (ReferenceEquals(x, root))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only position and velocity change. Rotation, drag, friction and bounce, which Unity's
        /// solver handles, are not simulated. A body that meets a box while moving up or down has
        /// its vertical speed set to zero.
        /// </summary>
        static void Move(Rigidbody body, float dt, List<Entry> entries)
        {
            Vector3 v = body.velocity;
            if (body.useGravity)
            {
                v.y += Gravity * dt;
            }
            v += body.pendingForce / Mathf.Max(body.mass, 1e-7f) * dt;
            body.pendingForce = Vector3.zero;
            RigidbodyConstraints frozen = body.constraints;
            v = Free(v, frozen);

            List<Entry> own = new List<Entry>();
            List<Entry> others = new List<Entry>();
            foreach (Entry entry in entries)
            {
                if (entry.Collider.isTrigger)
                {
                    continue;
                }
                if (ReferenceEquals(entry.Body, body))
                {
                    own.Add(entry);
                }
                else if (!IsUnder(entry.Collider.transform, body.transform))
                {
                    others.Add(entry);
                }
            }

            Vector3 delta = v * dt;
            if (own.Count == 0)
            {
                body.transform.position += delta;
                body.velocity = v;
                return;
            }

            // Sideways: in short moves, each followed by pushing out of what it went into.
            Vector3 side = new Vector3(delta.x, 0, delta.z);
            int steps = Mathf.Max(1, Mathf.CeilToInt(side.magnitude / MaxSubStep));
            for (int i = 0; i < steps; i++)
            {
                Translate(body, own, side / steps);
                PushOut(body, own, others, frozen, ref v);
            }

            // Up or down: swept, stopping at the first box met.
            if (delta.y != 0)
            {
                Vector3 d = new Vector3(0, delta.y > 0 ? 1 : -1, 0);
                float best = Mathf.Abs(delta.y);
                bool landed = false;
                foreach (Entry a in own)
                {
                    foreach (Entry b in others)
                    {
                        if (s_Ignored.Contains(Key(a.Collider, b.Collider)) || !SweepReach(a.Box, b.Box, d, best))
                        {
                            continue;
                        }
                        if (Sweep(a.Box, b.Box, d, out float enter, out float exit) && exit > 0
                            && enter >= -LandTolerance && enter <= best)
                        {
                            best = enter;
                            landed = true;
                        }
                    }
                }
                Translate(body, own, d * best);
                if (landed)
                {
                    v.y = 0;
                }
                PushOut(body, own, others, frozen, ref v);
            }
            body.velocity = v;
        }

        static void Translate(Rigidbody body, List<Entry> own, Vector3 delta)
        {
            if (delta == Vector3.zero)
            {
                return;
            }
            body.transform.position += delta;
            foreach (Entry entry in own)
            {
                entry.Box = BoxOf(entry.Collider);
            }
        }

        static void PushOut(Rigidbody body, List<Entry> own, List<Entry> others, RigidbodyConstraints frozen,
            ref Vector3 v)
        {
            for (int pass = 0; pass < 4; pass++)
            {
                bool moved = false;
                foreach (Entry a in own)
                {
                    foreach (Entry b in others)
                    {
                        if (!AabbOverlap(a.Box, b.Box, -PushEps) || s_Ignored.Contains(Key(a.Collider, b.Collider)))
                        {
                            continue;
                        }
                        if (Penetration(a.Box, b.Box, frozen, out Vector3 push))
                        {
                            Translate(body, own, push);
                            Vector3 n = push.normalized;
                            float into = Vector3.Dot(v, n);
                            if (into < 0)
                            {
                                v -= n * into;
                            }
                            moved = true;
                        }
                    }
                }
                if (!moved)
                {
                    return;
                }
            }
        }

        static bool AabbOverlap(Box a, Box b, float margin)
        {
            return a.Min.x - margin < b.Max.x && b.Min.x - margin < a.Max.x
                && a.Min.y - margin < b.Max.y && b.Min.y - margin < a.Max.y
                && a.Min.z - margin < b.Max.z && b.Min.z - margin < a.Max.z;
        }

        // Can box a, moved along d by up to reach, come near box b at all?
        static bool SweepReach(Box a, Box b, Vector3 d, float reach)
        {
            float down = d.y < 0 ? reach + LandTolerance : LandTolerance;
            float up = d.y > 0 ? reach + LandTolerance : LandTolerance;
            return a.Min.x < b.Max.x && b.Min.x < a.Max.x
                && a.Min.z < b.Max.z && b.Min.z < a.Max.z
                && a.Min.y - down <= b.Max.y && b.Min.y <= a.Max.y + up;
        }

        static int Axes(Box a, Box b)
        {
            int n = 0;
            for (int i = 0; i < 3; i++)
            {
                s_Axes[n++] = a.U[i];
                s_Axes[n++] = b.U[i];
            }
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    Vector3 c = Vector3.Cross(a.U[i], b.U[j]);
                    float m = c.magnitude;
                    if (m > 1e-3f)
                    {
                        s_Axes[n++] = c / m;
                    }
                }
            }
            return n;
        }

        static float Radius(Box box, Vector3 axis)
        {
            return Mathf.Abs(Vector3.Dot(box.U[0], axis)) * box.E[0]
                + Mathf.Abs(Vector3.Dot(box.U[1], axis)) * box.E[1]
                + Mathf.Abs(Vector3.Dot(box.U[2], axis)) * box.E[2];
        }

        // True when the boxes overlap by more than -gap on every separating axis (gap 0: strict overlap).
        static bool Overlapping(Box a, Box b, float gap)
        {
            Vector3 between = b.C - a.C;
            int n = Axes(a, b);
            for (int i = 0; i < n; i++)
            {
                Vector3 axis = s_Axes[i];
                if (Radius(a, axis) + Radius(b, axis) + gap - Mathf.Abs(Vector3.Dot(between, axis)) <= 0)
                {
                    return false;
                }
            }
            return true;
        }

        // The shortest push, along free axes, that takes box a out of box b.
        static bool Penetration(Box a, Box b, RigidbodyConstraints frozen, out Vector3 push)
        {
            push = Vector3.zero;
            Vector3 between = a.C - b.C;
            float best = float.PositiveInfinity;
            int n = Axes(a, b);
            for (int i = 0; i < n; i++)
            {
                Vector3 axis = s_Axes[i];
                float along = Vector3.Dot(between, axis);
                float depth = Radius(a, axis) + Radius(b, axis) - Mathf.Abs(along);
                if (depth <= PushEps)
                {
                    return false;
                }
                Vector3 free = Free(axis, frozen);
                float rate = free.magnitude;
                if (rate < 1e-3f)
                {
                    continue;
                }
                float distance = depth / rate;
                if (distance < best)
                {
                    best = distance;
                    push = free / rate * distance * (along >= 0 ? 1 : -1);
                }
            }
            return best < float.PositiveInfinity;
        }

        // Interval of travel along d (unit) during which box a overlaps box b.
        static bool Sweep(Box a, Box b, Vector3 d, out float enter, out float exit)
        {
            enter = float.NegativeInfinity;
            exit = float.PositiveInfinity;
            Vector3 between = b.C - a.C;
            int n = Axes(a, b);
            for (int i = 0; i < n; i++)
            {
                Vector3 axis = s_Axes[i];
                float d0 = Vector3.Dot(between, axis);
                float k = Vector3.Dot(d, axis);
                float r = Radius(a, axis) + Radius(b, axis);
                if (Mathf.Abs(k) < 1e-6f)
                {
                    if (Mathf.Abs(d0) >= r - PushEps)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (d0 - r) / k;
                float t2 = (d0 + r) / k;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                enter = Mathf.Max(enter, t1);
                exit = Mathf.Min(exit, t2);
                if (exit - enter <= 1e-6f)
                {
                    return false;
                }
            }
            return true;
        }

        static GameObject[] Targets(Collider collider, Rigidbody body)
        {
            GameObject own = collider.gameObject;
            if (body != null && !ReferenceEquals(body.gameObject, own))
            {
                return new[] { own, body.gameObject };
            }
            return new[] { own };
        }

        // Contact for the side of a: the centre of where the two AABBs meet, normal from b toward a.
        static void Touch(Box a, Box b, out Vector3 point, out Vector3 normal)
        {
            Vector3 lo = new Vector3(Mathf.Max(a.Min.x, b.Min.x), Mathf.Max(a.Min.y, b.Min.y), Mathf.Max(a.Min.z, b.Min.z));
            Vector3 hi = new Vector3(Mathf.Min(a.Max.x, b.Max.x), Mathf.Min(a.Max.y, b.Max.y), Mathf.Min(a.Max.z, b.Max.z));
            point = (lo + hi) * 0.5f;
            Vector3 overlap = hi - lo;
            int axis = 0;
            for (int i = 1; i < 3; i++)
            {
                if (Get(overlap, i) < Get(overlap, axis))
                {
                    axis = i;
                }
            }
            float away = Get((a.Min + a.Max) - (b.Min + b.Max), axis);
            normal = UnitAxis(axis) * (away >= 0 ? 1 : -1);
        }

        static void SendMessages(List<Entry> entries)
        {
            Dictionary<long, Contact> current = new Dictionary<long, Contact>();
            foreach (Entry a in entries)
            {
                if (a.Body == null)
                {
                    continue;
                }
                foreach (Entry b in entries)
                {
                    if (ReferenceEquals(a, b) || (b.Body != null && b.Collider.id < a.Collider.id)
                        || ReferenceEquals(a.Collider.gameObject, b.Collider.gameObject)
                        || ReferenceEquals(a.Body, b.Body))
                    {
                        continue;
                    }
                    bool trigger = a.Collider.isTrigger || b.Collider.isTrigger;
                    if (!trigger && a.Body.isKinematic && (b.Body == null || b.Body.isKinematic))
                    {
                        continue;
                    }
                    float gap = trigger ? 0 : Skin;
                    if (!AabbOverlap(a.Box, b.Box, gap) || !Overlapping(a.Box, b.Box, gap)
                        || s_Ignored.Contains(Key(a.Collider, b.Collider)))
                    {
                        continue;
                    }
                    Contact contact = new Contact
                    {
                        A = a.Collider,
                        B = b.Collider,
                        BodyA = a.Body,
                        BodyB = b.Body,
                        TargetsA = Targets(a.Collider, a.Body),
                        TargetsB = Targets(b.Collider, b.Body),
                        Trigger = trigger
                    };
                    if (!trigger)
                    {
                        Touch(a.Box, b.Box, out Vector3 point, out Vector3 normal);
                        contact.PointsA = new[] { new ContactPoint(point, normal) };
                        contact.PointsB = new[] { new ContactPoint(point, -normal) };
                    }
                    current[Key(a.Collider, b.Collider)] = contact;
                }
            }

            List<KeyValuePair<string, Contact>> messages = new List<KeyValuePair<string, Contact>>();
            foreach (KeyValuePair<long, Contact> pair in current)
            {
                bool stays = s_Contacts.TryGetValue(pair.Key, out Contact before) && before.Trigger == pair.Value.Trigger;
                if (!stays && before != null)
                {
                    messages.Add(new KeyValuePair<string, Contact>("Exit", before));
                }
                messages.Add(new KeyValuePair<string, Contact>(stays ? "Stay" : "Enter", pair.Value));
            }
            foreach (KeyValuePair<long, Contact> pair in s_Contacts)
            {
                if (!current.ContainsKey(pair.Key))
                {
                    messages.Add(new KeyValuePair<string, Contact>("Exit", pair.Value));
                }
            }
            s_Contacts = current;

            foreach (KeyValuePair<string, Contact> message in messages)
            {
                Contact c = message.Value;
                bool exit = message.Key == "Exit";
                if (c.Trigger)
                {
                    Send(c.TargetsA, "OnTrigger" + message.Key, c.B);
                    Send(c.TargetsB, "OnTrigger" + message.Key, c.A);
                }
                else
                {
                    ContactPoint[] none = new ContactPoint[0];
                    Send(c.TargetsA, "OnCollision" + message.Key, new Collision(c.B, c.BodyB, exit ? none : c.PointsA));
                    Send(c.TargetsB, "OnCollision" + message.Key, new Collision(c.A, c.BodyA, exit ? none : c.PointsB));
                }
            }
        }

        static void Send(GameObject[] targets, string method, object argument)
        {
            foreach (GameObject target in targets)
            {
                if (target != null)
                {
                    target.SendToBehaviours(method, argument);
                }
            }
        }
    }
}

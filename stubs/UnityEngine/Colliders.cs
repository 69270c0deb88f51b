// Stand-in for Unity's physics (no engine here): boxes only.
namespace UnityEngine
{
    public class Collider : Component
    {
        static int s_NextId;

        internal readonly int id = ++s_NextId;

        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        // World-space box of the collider, or an empty box at the pivot when it has no shape.
        public Bounds bounds
        {
            get
            {
                Physics.Box box = Physics.BoxOf(this);
                if (box == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                return new Bounds((box.Min + box.Max) * 0.5f, box.Max - box.Min);
            }
        }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        // The box in the local space of the transform; false when the collider has no shape.
        internal virtual bool GetLocalBox(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.zero;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public Vector3 size { get; set; } = new Vector3(1, 1, 1);

        internal override bool GetLocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = size;
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        Mesh m_Mesh;

        // Like Unity, a collider without a mesh takes the one of the object's MeshFilter.
        public Mesh sharedMesh
        {
            get
            {
                if (m_Mesh == null)
                {
                    MeshFilter filter = GetComponent<MeshFilter>();
                    if (filter != null)
                    {
                        m_Mesh = filter.sharedMesh;
                    }
                }
                return m_Mesh;
            }
            set { m_Mesh = value; }
        }

        internal override bool GetLocalBox(out Vector3 c, out Vector3 s)
        {
            Mesh mesh = sharedMesh;
            if (mesh == null)
            {
                c = Vector3.zero;
                s = Vector3.zero;
                return false;
            }
            // Unity's MeshCollider collides against the mesh's triangles or its convex hull, but
            // here the collider is only the mesh's bounds box in local space.
            c = mesh.bounds.center;
            s = mesh.bounds.size;
            return true;
        }
    }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        internal Vector3 pendingForce;

        public Vector3 velocity { get; set; }

        public bool isKinematic { get; set; }

        public bool useGravity { get; set; } = true;

        public float mass { get; set; } = 1;

        public RigidbodyConstraints constraints { get; set; }

        // ForceMode.Force: applied over the next physics step.
        public void AddForce(Vector3 force)
        {
            pendingForce += force;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }

        public Vector3 normal { get; set; }

        public float distance { get; set; }

        public Collider collider { get; internal set; }

        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;

        public Transform transform
        {
            get
            {
                if (collider == null)
                {
                    return null;
                }
                Rigidbody body = collider.attachedRigidbody;
                return body != null ? body.transform : collider.transform;
            }
        }
    }

    public struct ContactPoint
    {
        internal ContactPoint(Vector3 point, Vector3 normal)
        {
            this.point = point;
            this.normal = normal;
        }

        public Vector3 point { get; }

        public Vector3 normal { get; }
    }

    public class Collision
    {
        internal Collision(Collider other, Rigidbody body, ContactPoint[] contacts)
        {
            collider = other;
            rigidbody = body;
            this.contacts = contacts;
        }

        public Collider collider { get; }

        public Rigidbody rigidbody { get; }

        public ContactPoint[] contacts { get; }

        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;

        public Transform transform => rigidbody != null ? rigidbody.transform : collider.transform;
    }
}

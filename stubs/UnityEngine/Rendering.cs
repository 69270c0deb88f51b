// Stand-in for Unity's rendering types: renderers, meshes, materials, textures, cameras, lights (no engine here).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
    }

    public class Texture : Object
    {
    }

    public class RenderTexture : Texture
    {
    }

    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset()
        {
        }

        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; set; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            mainTextureOffset = source.mainTextureOffset;
            foreach (var pair in source.textures)
            {
                textures[pair.Key] = pair.Value;
            }
        }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 mainTextureOffset { get; set; }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetTexture(string name, Texture texture)
        {
            textures[name] = texture;
        }

        public Texture GetTexture(string name)
        {
            Texture texture;
            return textures.TryGetValue(name, out texture) ? texture : null;
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public class Mesh : Object
    {
        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.zero);

        /// <summary>
        /// Only the bounds are merged here, and an array with no meshes gives a zero box at the
        /// origin; Unity builds the combined vertices and triangles as well.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine)
        {
            bool any = false;
            Vector3 min = Vector3.zero;
            Vector3 max = Vector3.zero;
            foreach (var instance in combine)
            {
                if (instance.mesh == null)
                {
                    continue;
                }
                Bounds b = TransformBounds(instance.mesh.bounds, instance.transform);
                min = any ? MinOf(min, b.min) : b.min;
                max = any ? MaxOf(max, b.max) : b.max;
                any = true;
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        // The world-axis box around the 8 corners of b carried through m.
        internal static Bounds TransformBounds(Bounds b, Matrix4x4 m)
        {
            Vector3 lo = b.min;
            Vector3 hi = b.max;
            Vector3 min = Vector3.zero;
            Vector3 max = Vector3.zero;
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z);
                Vector3 p = m.MultiplyPoint3x4(corner);
                min = i == 0 ? p : MinOf(min, p);
                max = i == 0 ? p : MaxOf(max, p);
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }

        private static Vector3 MinOf(Vector3 a, Vector3 b)
        {
            return new Vector3(System.Math.Min(a.x, b.x), System.Math.Min(a.y, b.y), System.Math.Min(a.z, b.z));
        }

        private static Vector3 MaxOf(Vector3 a, Vector3 b)
        {
            return new Vector3(System.Math.Max(a.x, b.x), System.Math.Max(a.y, b.y), System.Math.Max(a.z, b.z));
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        public Mesh mesh
        {
            // Hands back the shared mesh itself, making an empty one if none is set; Unity copies
            // the shared mesh on first use instead, so edits made through this getter here reach
            // every user of that mesh.
            get
            {
                if (sharedMesh == null)
                {
                    sharedMesh = new Mesh();
                }
                return sharedMesh;
            }
            set { sharedMesh = value; }
        }
    }

    public class Renderer : Component
    {
        private Material instanceMaterial;

        public bool enabled { get; set; } = true;

        public Material material
        {
            // Makes a blank material the first time; Unity's getter copies the shared material
            // into a new instance.
            get
            {
                if (instanceMaterial == null)
                {
                    instanceMaterial = new Material { name = "Default-Material (Instance)" };
                }
                return instanceMaterial;
            }
            set { instanceMaterial = value; }
        }

        // The mesh's bounds (or a unit cube round the pivot) under the transform, as a world box.
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Bounds local = filter != null && filter.sharedMesh != null
                    ? filter.sharedMesh.bounds
                    : new Bounds(Vector3.zero, Vector3.one);
                return Mesh.TransformBounds(local, transform.localToWorldMatrix);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Light : Behaviour
    {
    }

    public class Projector : Behaviour
    {
        public Material material { get; set; }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (var camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.gameObject.activeInHierarchy && camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Draws nothing in this stub, unlike Unity.
        /// </summary>
        public void Render()
        {
        }
    }

    public static class Graphics
    {
        /// <summary>
        /// Copies nothing into dest, unlike Unity.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }

    /// <summary>
    /// None of these draws anything in this stub.
    /// </summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }
}

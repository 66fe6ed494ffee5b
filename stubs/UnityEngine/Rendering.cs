// Stand-in for Unity's cameras, renderers, textures and physics raycasts (part of the engine stand-in).
// Nothing is drawn: Camera.Render does nothing and a read-back frame is blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, orthographicSize = 5;
        public bool orthographic;
        public RenderTexture targetTexture;
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main => Engine.s_Objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>
        /// Empty in this stub, so nothing is drawn and no target texture is filled, whereas Unity's
        /// Render draws the camera's view at once.
        /// </summary>
        public void Render() { }

        /// <summary>Camera space looks down -Z, as in Unity.</summary>
        public Matrix4x4 cameraToWorldMatrix => Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one) * Matrix4x4.Scale(new Vector3(1, 1, -1));

        Vector2 HalfView(float depth)
        {
            var tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth;
            return orthographic ? new Vector2(orthographicSize * aspect, orthographicSize) : new Vector2(tan * aspect, tan);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var half = HalfView(v.z);
            return transform.position + transform.rotation * new Vector3((v.x * 2 - 1) * half.x, (v.y * 2 - 1) * half.y, v.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            var half = HalfView(local.z);
            return new Vector3((local.x / half.x + 1) / 2 * Screen.width, (local.y / half.y + 1) / 2 * Screen.height, local.z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var near = ViewportToWorldPoint(new Vector3(pos.x / Screen.width, pos.y / Screen.height, nearClipPlane));
            return new Ray(near, orthographic ? transform.forward : near - transform.position);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_Scales = new Dictionary<string, Vector2>(source.m_Scales);
        }

        public Texture mainTexture => GetTexture("_MainTex");
        public void SetTexture(string name, Texture texture) => m_Textures[name] = texture;
        public Texture GetTexture(string name) => m_Textures.TryGetValue(name, out var t) ? t : null;
        public void SetTextureScale(string name, Vector2 scale) => m_Scales[name] = scale;
        public Vector2 GetTextureScale(string name) => m_Scales.TryGetValue(name, out var s) ? s : Vector2.one;
    }

    public class Renderer : Behaviour
    {
        [SerializeField] Material m_Material = new Material();
        bool m_OwnMaterial;

        public Material sharedMaterial { get => m_Material; set => m_Material = value; }

        /// <summary>This renderer's own copy of its material, made at the first use.</summary>
        public Material material
        {
            get
            {
                if (!m_OwnMaterial)
                {
                    m_Material = new Material(m_Material);
                    m_OwnMaterial = true;
                }
                return m_Material;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    /// <summary>Records a point each frame its object has moved at least minVertexDistance, and drops points older than time.</summary>
    public class TrailRenderer : Renderer
    {
        public float time = 5, minVertexDistance = 0.1f;
        readonly List<(Vector3 Point, float Time)> m_Points = new List<(Vector3, float)>();
        public int positionCount => m_Points.Count;

        void LateUpdate()
        {
            m_Points.RemoveAll(p => Time.time - p.Time > time);
            var position = transform.position;
            if (m_Points.Count == 0 || Vector3.Distance(m_Points[m_Points.Count - 1].Point, position) >= minVertexDistance)
            {
                m_Points.Add((position, Time.time));
            }
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public int vertexCount => vertices.Length;
        /// <summary>
        /// These three do nothing in this stub, while Unity's versions compute bounds, normals and
        /// tangents from the vertices.
        /// </summary>
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
        public void RecalculateTangents() { }
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        public Mesh mesh { get => m_Mesh ?? (m_Mesh = new Mesh()); set => m_Mesh = value; }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public enum TextureFormat { RGB24, RGBA32 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// The format and mipChain arguments are ignored here; Unity uses them for the pixel layout
        /// and for mipmaps.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>
        /// ReadPixels and Apply are empty here, so no pixels are copied or uploaded; Unity copies
        /// pixels from the active render target and uploads them to the GPU.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        /// <summary>The texture's pixels as PNG: blank, since nothing renders.</summary>
        public byte[] EncodeToPNG()
        {
            using (var stream = new MemoryStream())
            {
                new ImageWriter().WritePng(new byte[width * height * 3], width, height, ColorComponents.RedGreenBlue, stream);
                return stream.ToArray();
            }
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        /// <summary>
        /// The depth argument is ignored here; Unity uses it for the depth buffer's bits.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect => new Rect(0, 0, texture.width, texture.height);
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public static class LayerMask
    {
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Model" };
        public static int NameToLayer(string name) => Array.IndexOf(s_Names, name);
        public static int GetMask(params string[] names) => names.Select(NameToLayer).Where(i => i >= 0).Aggregate(0, (mask, i) => mask | 1 << i);
    }

    public static class Physics
    {
        /// <summary>The nearest enabled BoxCollider on an active object of the mask's layers that the ray meets.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            var best = maxDistance;
            foreach (var obj in Engine.s_Objects.Where(o => o.activeInHierarchy && (layerMask & 1 << o.layer) != 0))
            {
                foreach (var box in obj.m_Components.OfType<BoxCollider>().Where(b => b.enabled))
                {
                    var toLocal = box.transform.worldToLocalMatrix;
                    var o = toLocal.MultiplyPoint3x4(ray.origin) - box.center;
                    var d = toLocal.MultiplyVector(ray.direction);
                    float[] origin = { o.x, o.y, o.z }, dir = { d.x, d.y, d.z }, half = { box.size.x / 2, box.size.y / 2, box.size.z / 2 };
                    float near = 0, far = best;
                    for (var a = 0; a < 3 && near <= far; a++)
                    {
                        if (Math.Abs(dir[a]) < 1e-9f)
                        {
                            near = Math.Abs(origin[a]) > half[a] ? float.MaxValue : near;
                            continue;
                        }
                        float t1 = (-half[a] - origin[a]) / dir[a], t2 = (half[a] - origin[a]) / dir[a];
                        near = Math.Max(near, Math.Min(t1, t2));
                        far = Math.Min(far, Math.Max(t1, t2));
                    }
                    if (near <= far && near < best)
                    {
                        best = near;
                        hit = new RaycastHit { collider = box };
                    }
                }
            }
            // Unlike Unity's RaycastHit, this hit carries only the collider, with no point,
            // distance or normal.
            return hit.collider != null;
        }
    }
}

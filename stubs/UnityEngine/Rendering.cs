// Stand-in for Unity's cameras, renderers, materials and other render assets (engine not available here):
// nothing is drawn. They keep the values set on them; a Camera's matrices and WorldToScreenPoint are the
// real perspective/orthographic maths from its transform, field of view and Screen (or target texture) size.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
        public int cullingMask = -1;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        RenderTexture texture;
        public RenderTexture targetTexture { get => texture; set => texture = value; }

        /// <summary>The first enabled, active camera tagged "MainCamera", else the first enabled, active camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var c in FindObjectsOfType<Camera>())
                {
                    if (!c.enabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    // Unity's Camera.main returns null when no enabled camera is tagged
                    // MainCamera; this one falls back to the first enabled camera it finds.
                    if (first == null) first = c;
                }
                return first;
            }
        }

        float PixelWidth => (texture != null ? texture.width : Screen.width) * rect.width;
        float PixelHeight => (texture != null ? texture.height : Screen.height) * rect.height;

        /// <summary>World to camera space: right-handed, looking down -z (as Unity's worldToCameraMatrix).</summary>
        float[,] View()
        {
            var m = new float[4, 4];
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            for (int j = 0; j < 3; j++)
            {
                Vector3 col = inv * new Vector3(j == 0 ? 1f : 0f, j == 1 ? 1f : 0f, j == 2 ? 1f : 0f);
                m[0, j] = col.x; m[1, j] = col.y; m[2, j] = -col.z;
            }
            Vector3 t = inv * -transform.position;
            m[0, 3] = t.x; m[1, 3] = t.y; m[2, 3] = -t.z; m[3, 3] = 1f;
            return m;
        }

        float[,] Projection()
        {
            var m = new float[4, 4];
            float n = nearClipPlane, f = farClipPlane, aspect = PixelWidth / PixelHeight;
            if (orthographic)
            {
                m[0, 0] = 1f / (orthographicSize * aspect); m[1, 1] = 1f / orthographicSize;
                m[2, 2] = -2f / (f - n); m[2, 3] = -(f + n) / (f - n); m[3, 3] = 1f;
            }
            else
            {
                float c = 1f / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                m[0, 0] = c / aspect; m[1, 1] = c;
                m[2, 2] = -(f + n) / (f - n); m[2, 3] = -2f * f * n / (f - n); m[3, 2] = -1f;
            }
            return m;
        }

        static Vector4 Mul(float[,] m, Vector4 v)
        {
            var r = new float[4];
            for (int i = 0; i < 4; i++) r[i] = m[i, 0] * v.x + m[i, 1] * v.y + m[i, 2] * v.z + m[i, 3] * v.w;
            return new Vector4(r[0], r[1], r[2], r[3]);
        }

        /// <summary>Projection × view (clip space from world space).</summary>
        public Matrix4x4 cullingMatrix
        {
            get
            {
                float[,] p = Projection(), v = View();
                var c = new float[4, 4];
                for (int i = 0; i < 4; i++)
                    for (int j = 0; j < 4; j++)
                        for (int k = 0; k < 4; k++) c[i, j] += p[i, k] * v[k, j];
                return new Matrix4x4
                {
                    m00 = c[0, 0], m01 = c[0, 1], m02 = c[0, 2], m03 = c[0, 3],
                    m10 = c[1, 0], m11 = c[1, 1], m12 = c[1, 2], m13 = c[1, 3],
                    m20 = c[2, 0], m21 = c[2, 1], m22 = c[2, 2], m23 = c[2, 3],
                    m30 = c[3, 0], m31 = c[3, 1], m32 = c[3, 2], m33 = c[3, 3],
                };
            }
        }

        /// <summary>Pixels from the bottom-left of the screen; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector4 view = Mul(View(), new Vector4(position.x, position.y, position.z, 1f));
            Vector4 clip = Mul(Projection(), view);
            float fullW = texture != null ? texture.width : Screen.width, fullH = texture != null ? texture.height : Screen.height;
            return new Vector3(
                rect.x * fullW + (clip.x / clip.w + 1f) * 0.5f * PixelWidth,
                rect.y * fullH + (clip.y / clip.w + 1f) * 0.5f * PixelHeight,
                -view.z);
        }
    }

    /// <summary>Holds its material (Unity keeps an array; one is enough here) and sorting order; bounds are a point at the object.</summary>
    public class Renderer : Component
    {
        [SerializeField] Material m_Material;
        Material instance;
        public int sortingOrder;

        public Material sharedMaterial { get => m_Material; set { m_Material = value; instance = null; } }
        /// <summary>As in Unity, the first read makes this renderer's own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (instance == null && m_Material != null)
                    instance = m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                return instance;
            }
            set => sharedMaterial = value;
        }
        /// <summary>
        /// Unity gives the world-space box around the rendered geometry, so code that reads its
        /// size or extents here always gets zero.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }
    public class TrailRenderer : Renderer
    {
        /// <summary>
        /// Empty here, so no trail points are removed, unlike Unity, which erases the trail drawn
        /// so far.
        /// </summary>
        public void Clear() { }
    }

    public class ParticleSystem : Component
    {
        [SerializeField] float m_StartSizeMultiplier = 1f;
        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public float startSizeMultiplier { get => system.m_StartSizeMultiplier; set => system.m_StartSizeMultiplier = value; }
        }
    }

    public class Shader : Object
    {
        Shader() { }
        /// <summary>A blank shader of that name.</summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    /// <summary>Properties set by name are kept and read back; an unset one reads as its default.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader { get; set; }

        Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var kv in source.props) props[kv.Key] = kv.Value;
        }

        T Get<T>(string name) => props.TryGetValue(name, out var v) && v is T t ? t : default;
        public void SetColor(string name, Color value) => props[name] = value;
        public Color GetColor(string name) => Get<Color>(name);
        public void SetFloat(string name, float value) => props[name] = value;
        public void SetVector(string name, Vector4 value) => props[name] = value;
        public Vector2 mainTextureOffset { get => Get<Vector2>("_MainTex_Offset"); set => props["_MainTex_Offset"] = value; }
    }

    public class Mesh : Object
    {
        public Bounds bounds;
    }

    public enum RenderTextureFormat { ARGB32 = 0 }

    public class RenderTexture : Texture
    {
        public int depth;
        public RenderTextureFormat format;
        public int antiAliasing = 1;
        public bool useMipMap;

        RenderTexture() { }
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.ARGB32) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }
    }

    public static class Graphics
    {
        /// <summary>
        /// Empty here: dest keeps its contents, unlike Unity, which copies source into dest through
        /// the material.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// Both draw calls are empty here, so setting color only changes the stored value.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}

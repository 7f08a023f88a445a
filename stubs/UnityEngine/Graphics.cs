// Stand-in for Unity's textures, materials, shaders, renderers, meshes, cameras and render settings (values kept; no drawing).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum FilterMode { Bilinear = 1, Trilinear }
    /// <summary>
    /// No members here, while Unity's FogMode has Linear, Exponential and ExponentialSquared.
    /// </summary>
    public enum FogMode { }
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public class Texture : Object
    {
        [SerializeField] internal int w, h;
        public virtual int width { get { return w; } }
        public virtual int height { get { return h; } }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
    }

    // Pixels are kept bottom row first, as in Unity.
    public class Texture2D : Texture
    {
        [SerializeField] Color32[] pixels;
        public TextureFormat format { get; private set; }

        internal Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The mipChain argument is ignored and no mipmaps are kept, while in Unity it adds a
        /// mipmap chain.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Allocate(width, height);
        }
        void Allocate(int width, int height) { w = width; h = height; pixels = new Color32[width * height]; }

        public Color[] GetPixels() { return pixels.Select(p => (Color)p).ToArray(); }
        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length) throw new ArgumentException("SetPixels: the array size does not match the texture size.");
            for (int i = 0; i < colors.Length; i++) pixels[i] = colors[i];
        }
        /// <summary>
        /// Does nothing here, while in Unity it uploads the pixels set on the CPU side to the GPU.
        /// </summary>
        public void Apply() { }
        /// <summary>
        /// Leaves pixels and format unchanged, while Unity converts the texture to a compressed
        /// format.
        /// </summary>
        public void Compress(bool highQuality) { }
        // Unity leaves the contents undefined after a resize; here they are cleared.
        public bool Resize(int width, int height) { Allocate(width, height); return true; }
        // No rendering happens, so a read gives opaque black pixels.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int px = destX + x, py = destY + y;
                    if (px < w && py < h) pixels[py * w + px] = new Color32(0, 0, 0, 255);
                }
        }

        // PNG or JPG; the size follows the image. A PNG gives ARGB32, a JPG RGB24.
        public bool LoadImage(byte[] data)
        {
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            // StbImageSharp also decodes formats such as BMP or GIF, which Unity's LoadImage does
            // not take; here they load with RGB24.
            bool png = data.Length > 4 && data[0] == 0x89 && data[1] == (byte)'P';
            format = png ? TextureFormat.ARGB32 : TextureFormat.RGB24;
            Allocate(img.Width, img.Height);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int s = ((h - 1 - y) * w + x) * 4;
                    pixels[y * w + x] = new Color32(img.Data[s], img.Data[s + 1], img.Data[s + 2], img.Data[s + 3]);
                }
            return true;
        }
        public byte[] EncodeToPNG() { return Encode(false, 0); }
        public byte[] EncodeToJPG() { return Encode(true, 75); }
        public byte[] EncodeToJPG(int quality) { return Encode(true, quality); }
        byte[] Encode(bool jpg, int quality)
        {
            byte[] data = new byte[w * h * 4];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    Color32 p = pixels[y * w + x];
                    int d = ((h - 1 - y) * w + x) * 4;
                    data[d] = p.r; data[d + 1] = p.g; data[d + 2] = p.b; data[d + 3] = p.a;
                }
            var ms = new MemoryStream();
            var writer = new StbImageWriteSharp.ImageWriter();
            if (jpg) writer.WriteJpg(data, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
            else writer.WritePng(data, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The depth argument is ignored here, while in Unity it sets the depth buffer's bit count.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { w = width; h = height; }
        public static RenderTexture active { get; set; }
    }

    public class Cubemap : Texture { }

    public class ShaderVariantCollection : Object
    {
        /// <summary>
        /// Does nothing here, while Unity compiles the collection's shader variants ahead of use.
        /// </summary>
        public void WarmUp() { }
    }

    // Each shader name src uses has the property list its callers check with HasProperty.
    public sealed class Shader : Object
    {
        static readonly string[] Lit = { "_MainTex", "_Color", "_LightIntensity", "_UseDefaultLightIntensity", "_Softoutfit", "_SoftoutfitLightMap", "_HighlightColor", "_HighlightIntensity" };
        // Paving shaders: the lit list plus the four colour layers, the mask and their rotations.
        static readonly string[] Paving = Lit.Concat(new[] { "_GlobalRotation", "_RedTex", "_GreenTex", "_BlueTex", "_BlackTex", "_MaskTex",
            "_RedRotation", "_GreenRotation", "_BlueRotation", "_BlackRotation", "_MaskRotation",
            "_RedRotationSin", "_RedRotationCos", "_GreenRotationSin", "_GreenRotationCos", "_BlueRotationSin", "_BlueRotationCos",
            "_BlackRotationSin", "_BlackRotationCos", "_MaskRotationSin", "_MaskRotationCos" }).ToArray();
        static readonly Dictionary<string, string[]> known = new Dictionary<string, string[]>
        {
            { "AC/Lightmapped/Diffuse", Lit },
            { "AC/Transparent/Diffuse", new[] { "_MainTex", "_Color", "_LightIntensity" } },
            { "AC/Diffuse", new[] { "_MainTex", "_Color", "_LightIntensity" } },
            { "AC/AR", Paving },
            { "Legacy Shaders/Diffuse", new[] { "_MainTex", "_Color" } },
            { "AC/Unlit/Transparent Colored", new[] { "_MainTex" } },
        };
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        internal static readonly Dictionary<string, float> globals = new Dictionary<string, float>();
        internal readonly HashSet<string> properties;

        Shader(string name, string[] props) { this.name = name; properties = new HashSet<string>(props); }

        // Null for names outside the table, as for a shader missing from a build.
        public static Shader Find(string name) { return known.ContainsKey(name) ? Named(name) : null; }
        // A shader named in a layout: the table's, or one with the paving property list (bundle shaders).
        internal static Shader Named(string name)
        {
            lock (shaders)
            {
                if (!shaders.TryGetValue(name, out Shader s))
                    shaders[name] = s = new Shader(name, known.TryGetValue(name, out string[] p) ? p : Paving);
                return s;
            }
        }
        public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
    }

    public class Material : Object
    {
        Shader _shader;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Material(Shader shader) { _shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { _shader = source._shader; name = source.name; values = new Dictionary<string, object>(source.values); }

        // Changing the shader keeps the stored values; HasProperty follows the new shader.
        public Shader shader { get { return _shader; } set { _shader = value; } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public bool HasProperty(string name) { return _shader != null && _shader.properties.Contains(name); }
        /// <summary>
        /// A name never set gives the fallback passed in, such as 1 for _LightIntensity or white
        /// for a colour, where Unity gives the default value the shader declares.
        /// </summary>
        T Get<T>(string key, T fallback) { return values.TryGetValue(key, out object v) ? (T)v : fallback; }
        public float GetFloat(string name) { return Get(name, name == "_LightIntensity" ? 1f : 0f); }
        public void SetFloat(string name, float value) { values[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetColor(string name, Color value) { values[name] = value; }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
        public void SetVector(string name, Vector4 value) { values[name] = value; }
        public void SetMatrix(string name, Matrix4x4 value) { values[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTexture(string name, Texture value) { values[name] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "#scale", Vector2.one); }
        public void SetTextureScale(string name, Vector2 value) { values[name + "#scale"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "#offset", Vector2.zero); }
        public void SetTextureOffset(string name, Vector2 value) { values[name + "#offset"] = value; }
    }

    public class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        /// <summary>
        /// Read-only here, while Unity's sharedMesh can also be assigned.
        /// </summary>
        public Mesh sharedMesh { get { return m_Mesh; } }
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[0];

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        // World box of the MeshFilter's mesh bounds through this transform; an empty box at the position without a mesh.
        public Bounds bounds
        {
            get
            {
                Mesh mesh = GetComponent<MeshFilter>()?.sharedMesh;
                return mesh != null ? mesh.bounds.Transformed(transform.localToWorldMatrix) : new Bounds(transform.position, Vector3.zero);
            }
        }
    }

    public sealed class AudioListener : Behaviour { }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        // Orthographic (as NGUI's UI camera is): orthographicSize is half the view's height in world units.
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        /// <summary>
        /// Fixed at Unity's default of 0.3, while Unity's nearClipPlane is public and can be
        /// changed.
        /// </summary>
        const float nearClipPlane = 0.3f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }

        // The first enabled camera, on an active object, tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in StandIn.SceneObjects)
                    if (go.activeInHierarchy && go.CompareTag("MainCamera"))
                        foreach (Component c in go.components)
                            if (c is Camera cam && cam.enabled) return cam;
                return null;
            }
        }

        int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        float TanHalf { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        float aspect { get { return pixelWidth / (float)pixelHeight; } }

        // Half the view's height at distance z along the view direction.
        float HalfHeight(float z) { return orthographic ? orthographicSize : z * TanHalf; }

        // Perspective or orthographic projection: screen x/y in pixels, z the distance along the view direction.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float sx = v.x / (HalfHeight(v.z) * aspect), sy = v.y / HalfHeight(v.z);
            return new Vector3((sx + 1) / 2 * pixelWidth, (sy + 1) / 2 * pixelHeight, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float sx = position.x / pixelWidth * 2 - 1, sy = position.y / pixelHeight * 2 - 1;
            Vector3 v = new Vector3(sx * HalfHeight(position.z) * aspect, sy * HalfHeight(position.z), position.z);
            return transform.position + transform.rotation * v;
        }
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, orthographic ? transform.forward : near - transform.position);
        }
        /// <summary>
        /// Draws nothing, while Unity renders the camera's view, into targetTexture when one is
        /// set.
        /// </summary>
        public void Render() { }
    }

    public static class RenderSettings
    {
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
        public static float ambientIntensity { get; set; }
        public static Color ambientLight { get; set; }
        public static Rendering.AmbientMode ambientMode { get; set; }
        public static Rendering.SphericalHarmonicsL2 ambientProbe { get; set; }
        public static Color ambientSkyColor { get; set; }
        public static Cubemap customReflection { get; set; }
        public static Rendering.DefaultReflectionMode defaultReflectionMode { get; set; }
        public static int defaultReflectionResolution { get; set; }
        public static float flareFadeSpeed { get; set; }
        public static float flareStrength { get; set; }
        public static bool fog { get; set; }
        public static Color fogColor { get; set; }
        public static float fogDensity { get; set; }
        public static float fogEndDistance { get; set; }
        public static FogMode fogMode { get; set; }
        public static float fogStartDistance { get; set; }
        public static float haloStrength { get; set; }
        public static int reflectionBounces { get; set; }
        public static float reflectionIntensity { get; set; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>
    /// Only Flat here, while Unity's AmbientMode also has Skybox, Trilight and Custom.
    /// </summary>
    public enum AmbientMode { Flat = 3 }
    /// <summary>
    /// No members here, while Unity's DefaultReflectionMode has Skybox and Custom.
    /// </summary>
    public enum DefaultReflectionMode { }
    public struct SphericalHarmonicsL2 { }
}

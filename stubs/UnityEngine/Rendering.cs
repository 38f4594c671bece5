// Stand-in for the Unity engine (absent): renderers, materials, shaders, textures, lights and the scene's
// render and lightmap settings hold their values and draw nothing. Camera does the projection math of a
// perspective (fieldOfView) or orthographic camera over the screen, so screen points give world rays.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3 }
    public enum DepthTextureMode { None = 0, Depth = 1 }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum CursorLockMode { None, Locked }
    public static class Cursor { public static CursorLockMode lockState { get; set; } }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader here, unlike Unity, which returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        public void SetPixel(int x, int y, Color color) { }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        /// <summary>
        /// This stub always returns an empty array, whereas Unity returns the texture's pixels
        /// encoded as PNG bytes.
        /// </summary>
        public byte[] EncodeToPNG() { return new byte[0]; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; renderQueue = source.renderQueue; props = new Dictionary<string, object>(source.props); }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public Texture GetTexture(string name) { return props.TryGetValue(name, out var v) ? v as Texture : null; }
        public void SetFloat(string name, float value) { props[name] = value; }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
    }

    public class Renderer : Component
    {
        Material[] shared = { new Material(Shader.Find("Standard")) };
        int owner;
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get { return shared.FirstOrDefault(); } set { shared = new[] { value }; owner = 0; } }
        public Material[] materials
        {
            get { if (owner != GetInstanceID()) { shared = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray(); owner = GetInstanceID(); } return shared; }
            set { shared = value; owner = GetInstanceID(); }
        }
        public Material material { get { return materials.FirstOrDefault(); } set { materials = new[] { value }; } }
        /// <summary>
        /// The box is centred on the position and sized by lossyScale alone, so it is a scaled unit
        /// cube; in Unity a renderer's bounds follow its mesh and rotation.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1;
    }

    public class LightProbes : Object { }
    public class LightmapData
    {
        public Texture2D lightmapFar { get; set; }
        public Texture2D lightmapNear { get; set; }
    }
    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
        public static LightProbes lightProbes { get; set; }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Material skybox { get; set; }
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f);
        public static Color ambientEquatorColor { get; set; } = new Color(0.114f, 0.125f, 0.133f);
        public static Color ambientGroundColor { get; set; } = new Color(0.047f, 0.043f, 0.035f);
    }

    /// <summary>A camera's lens flare layer (found by name), on or off.</summary>
    public class FlareLayer : Behaviour { }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000;
        public DepthTextureMode depthTextureMode { get; set; }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        // camera space (x right, y up, z forward) of a screen point at depth z
        Vector3 Local(Vector3 screen, float z)
        {
            float nx = screen.x / pixelWidth * 2 - 1, ny = screen.y / pixelHeight * 2 - 1;
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
            return new Vector3(nx * h * aspect, ny * h, z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return transform.position + transform.rotation * Local(p, p.z); }
        public Ray ScreenPointToRay(Vector3 p)
        {
            var origin = transform.position + transform.rotation * Local(p, nearClipPlane);
            return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}

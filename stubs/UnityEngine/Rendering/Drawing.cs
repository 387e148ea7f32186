// Stand-in for the Unity engine (drawing): shaders, materials, textures, sprites, Graphics.Blit,
// SystemInfo, renderers. Nothing is drawn: materials keep the values set on them, textures keep pixels in
// memory, and Graphics.Blit records each call in Graphics.Blits.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // No shader assets exist: Find gives one shader object per name. isSupported and
    // SystemInfo.supportsImageEffects are true unless the host sets them false.
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        public bool isSupported { get; set; } = true;
        public static Shader Find(string name)
        {
            if (!s_Shaders.TryGetValue(name, out Shader s) || s == null) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public static class SystemInfo
    {
        public static bool supportsImageEffects { get; set; } = true;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        T Get<T>(string n, T dflt) => m_Values.TryGetValue(n, out object v) && v is T t ? t : dflt;
        public void SetFloat(string n, float v) => m_Values[n] = v;
        public float GetFloat(string n) => Get(n, 0f);
        public void SetVector(string n, Vector4 v) => m_Values[n] = v;
        public Vector4 GetVector(string n) => Get(n, Vector4.zero);
        public void SetTexture(string n, Texture v) => m_Values[n] = v;
        public Texture GetTexture(string n) => Get<Texture>(n, null);
    }

    public enum TextureFormat { RGBA32 = 4 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    // Pixels row by row from the bottom left.
    public class Texture2D : Texture
    {
        Color[] m_Pixels;
        public Texture2D(int width, int height) { base.width = width; base.height = height; m_Pixels = new Color[width * height]; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public Color[] GetPixels() => (Color[])m_Pixels.Clone();
        public void SetPixels(Color[] colors)
        {
            if (colors.Length != m_Pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, m_Pixels, colors.Length);
        }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { base.width = width; base.height = height; }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    public static class Graphics
    {
        // Every Blit since the host last cleared the list.
        public static readonly List<(Texture source, RenderTexture dest, Material mat, int pass)> Blits = new List<(Texture, RenderTexture, Material, int)>();
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) => Blits.Add((source, dest, mat, pass));
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[0];
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])value.Clone(); }
        public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
    }

    public class MeshRenderer : Renderer { }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

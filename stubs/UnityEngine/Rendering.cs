// Stand-in for Unity's rendering types (Texture, Texture2D, Sprite, Material, Renderer, Camera, Rect): values only, no drawing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Size from a PNG header (IHDR width and height, big-endian); null when the bytes are no PNG.
        internal static Texture2D FromPng(byte[] bytes, string name)
        {
            if (bytes == null || bytes.Length < 24 || bytes[0] != 0x89 || bytes[1] != 'P' || bytes[2] != 'N' || bytes[3] != 'G') return null;
            return new Texture2D(BigEndian(bytes, 16), BigEndian(bytes, 20)) { name = name ?? "" };
        }
        static int BigEndian(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // Ignores rect and pivot and keeps only the texture; Unity's Sprite.Create uses rect
            // for the sprite's area and pivot for its origin.
            return new Sprite { texture = texture, name = texture == null ? "" : texture.name };
        }
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        internal Renderer owner;
        public Texture mainTexture;

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string property, Color value) { colors[property] = value; }
        public Color GetColor(string property) { return colors.TryGetValue(property, out Color c) ? c : Color.white; }
        public void SetFloat(string property, float value) { floats[property] = value; }
    }

    // material gives this renderer its own copy of the shared material on first use, as in Unity.
    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared = new Material();
        public Material material
        {
            get
            {
                if (shared != null && shared.owner != this) shared = new Material(shared) { owner = this };
                return shared;
            }
            set { shared = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return Engine.ActiveComponents().OfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }
    }
}

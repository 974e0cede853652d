// Stand-in for the Unity engine: plain rendering (renderers, sprites, materials, textures with real
// pixels, render textures, the camera), particles and audio.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public enum FilterMode
    {
        Point,
        Bilinear
    }

    public class Texture : Object
    {
        public int width;
        public int height;
        public FilterMode filterMode = FilterMode.Bilinear;
        [NonSerialized] internal Color[] pixels;

        internal Color Sample(int x, int y) =>
            x < 0 || y < 0 || x >= width || y >= height ? Color.clear : pixels[y * width + x];
    }

    /// <summary>Pixels kept as colours, row 0 at the bottom as in the engine.</summary>
    public class Texture2D : Texture
    {
        public TextureFormat format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            pixels = Enumerable.Repeat(Color.white, width * height).ToArray();
        }

        public Color GetPixel(int x, int y) => Sample(Math.Clamp(x, 0, width - 1), Math.Clamp(y, 0, height - 1));

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
                pixels[y * width + x] = color;
        }

        /// <summary>Copies the rectangle of RenderTexture.active into this texture at (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            if (from == null)
                return;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, from.Sample((int)source.x + x, (int)source.y + y));
        }

        /// <summary>
        /// The body is empty because SetPixel already writes the pixels; in Unity, Apply uploads
        /// the changed pixels to the graphics card.
        /// </summary>
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            var bytes = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[(height - 1 - y) * width + x];
                    int i = (y * width + x) * 4;
                    bytes[i] = ToByte(c.r);
                    bytes[i + 1] = ToByte(c.g);
                    bytes[i + 2] = ToByte(c.b);
                    bytes[i + 3] = ToByte(c.a);
                }
            using var stream = new MemoryStream();
            new ImageWriter().WritePng(bytes, width, height, ColorComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }

        private static byte ToByte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255);

        /// <summary>A blank texture the size the image file's header gives (the project's images are blank placeholders).</summary>
        internal static Texture2D FromFile(string file)
        {
            byte[] header = File.ReadAllBytes(file);
            bool png = header.Length >= 24 && header[1] == 'P' && header[2] == 'N' && header[3] == 'G';
            int width = png ? header[16] << 24 | header[17] << 16 | header[18] << 8 | header[19] : 1;
            int height = png ? header[20] << 24 | header[21] << 16 | header[22] << 8 | header[23] : 1;
            var texture = new Texture2D(width, height);
            texture.pixels = Enumerable.Repeat(Color.clear, width * height).ToArray();
            return texture;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public static RenderTexture GetTemporary(int width, int height) => new RenderTexture(width, height, 0);

        public static void ReleaseTemporary(RenderTexture temp) => Destroy(temp);
    }

    public static class Graphics
    {
        /// <summary>Scales the source's pixels into the target (nearest pixel).</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
            for (int y = 0; y < dest.height; y++)
                for (int x = 0; x < dest.width; x++)
                    dest.pixels[y * dest.width + x] = source.Sample(x * source.width / dest.width, y * source.height / dest.height);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        /// <summary>A sprite showing the texture (the stand-in draws no sprites, so rect and pivot are not kept).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, name = texture?.name ?? "" };
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        [NonSerialized] private bool _enabled = true;
        public Material material = new Material();
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Vector2 size = new Vector2(1, 1);

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public Bounds bounds => new Bounds(transform.position, new Vector3(size.x, size.y, 0));
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Unity's main gives the first enabled camera tagged MainCamera; here the camera's enabled
        /// flag is not checked.
        /// </summary>
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        public RenderTexture targetTexture;
        public Color backgroundColor = new Color(0.2f, 0.5f, 0.8f);
        public float orthographicSize = 5f;

        /// <summary>Fills the target with the background colour: the stand-in draws no sprites.</summary>
        public void Render()
        {
            if (targetTexture != null)
                Array.Fill(targetTexture.pixels, backgroundColor);
        }

        /// <summary>Viewport coordinates of a world point for an orthographic camera at this position.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            float halfHeight = orthographicSize, halfWidth = orthographicSize * Screen.width / Screen.height;
            Vector3 p = position - transform.position;
            return new Vector3(0.5f + p.x / (2 * halfWidth), 0.5f + p.y / (2 * halfHeight), p.z);
        }
    }

    public class ParticleSystem : Component
    {
        public int particleCount;

        /// <summary>
        /// No particles are made here: only the count grows.
        /// </summary>
        public void Emit(int count) => particleCount += count;
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name) => new AudioClip { name = name };
    }

    /// <summary>Plays nothing; remembers what it was asked to play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        [NonSerialized] public bool isPlaying;
        [NonSerialized] public readonly List<AudioClip> oneShots = new List<AudioClip>();

        public void Play() => isPlaying = true;

        public void PlayOneShot(AudioClip clip) => oneShots.Add(clip);

        public void Stop() => isPlaying = false;

        public void Pause() => isPlaying = false;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        /// <summary>
        /// Any name is stored and true is returned, whereas Unity returns false when the mixer
        /// exposes no parameter of that name.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => floats.TryGetValue(name, out value);
    }
}

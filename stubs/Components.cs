// Stand-in for the engine: a plain replacement, written from the game's scripts, that lets them
// run here. Time, input, logging, attributes, audio, rendering and physics components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// Reads what the host set through Engine.SetInput.
    /// </summary>
    public static class Input
    {
        internal static readonly Dictionary<string, float> values = new Dictionary<string, float>();
        internal static readonly Dictionary<string, int> downFrames = new Dictionary<string, int>();

        public static float GetAxis(string name)
        {
            // A name the host never set reads 0 here, whereas Unity throws an ArgumentException
            // for an axis or button that is not set up in its input settings.
            return values.TryGetValue(name, out float value) ? value : 0;
        }

        public static bool GetKey(string name)
        {
            return GetAxis(name) != 0;
        }

        public static bool GetButton(string name)
        {
            return GetAxis(name) != 0;
        }

        /// <summary>
        /// True in the frame the button went down.
        /// </summary>
        public static bool GetButtonDown(string name)
        {
            return GetButton(name) && downFrames.TryGetValue(name, out int frame) && frame == Time.frameCount;
        }
    }

    public struct LayerMask
    {
        public int value;

        /// <summary>
        /// -1 for a name the host did not set.
        /// </summary>
        public static int NameToLayer(string name)
        {
            return Engine.layers.TryGetValue(name, out int layer) ? layer : -1;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored here, whereas in Unity RequireComponent makes AddComponent add the
        /// required component too.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }

    public class AudioClip : Object
    {
        internal float[] samples;
        internal int channels;
        internal int frequency;

        public float length
        {
            get { return samples.Length / channels / (float)frequency; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = new float[lengthSamples * channels], channels = channels, frequency = frequency };
        }

        /// <summary>
        /// data is interleaved by channel.
        /// </summary>
        public bool SetData(float[] data, int offsetSamples)
        {
            data.CopyTo(samples, offsetSamples * channels);
            return true;
        }
    }

    /// <summary>
    /// The frame loop advances time and stops the source at the clip's end.
    /// </summary>
    public class AudioSource : Component
    {
        float level = 1;
        AudioClip sound;
        public float pitch = 1;
        public float time;
        public bool playOnAwake = true;

        public float volume
        {
            get { return level; }
            set { level = Mathf.Clamp01(value); }
        }

        /// <summary>
        /// Another clip stops the source.
        /// </summary>
        public AudioClip clip
        {
            get { return sound; }
            set
            {
                if (value != sound)
                {
                    Stop();
                }
                sound = value;
            }
        }

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }

        /// <summary>
        /// The samples just played on channel, times volume.
        /// </summary>
        public void GetOutputData(float[] samples, int channel)
        {
            int end = isPlaying ? (int)(time * clip.frequency) : 0;
            for (int i = 0; i < samples.Length; i++)
            {
                int index = end - samples.Length + i;
                samples[i] = index >= 0 ? clip.samples[index * clip.channels + channel] * volume : 0;
            }
        }

        /// <summary>
        /// The amplitudes in the last 2 x samples.Length samples played on channel, times volume:
        /// bin k holds k x frequency / (2 x samples.Length) hertz. Only the rectangular window.
        /// </summary>
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            // The window argument is ignored and any length is accepted here, whereas Unity
            // requires a power of two from 64 to 8192.
            float[] output = new float[2 * samples.Length];
            GetOutputData(output, channel);
            for (int k = 0; k < samples.Length; k++)
            {
                double re = 0;
                double im = 0;
                for (int n = 0; n < output.Length; n++)
                {
                    re += output[n] * Math.Cos(Math.PI * k * n / samples.Length);
                    im += output[n] * Math.Sin(Math.PI * k * n / samples.Length);
                }
                samples[k] = (float)(Math.Sqrt(re * re + im * im) / samples.Length);
            }
        }

        internal void Advance(float deltaTime)
        {
            if (isPlaying)
            {
                time += deltaTime * pitch;
                if (time >= clip.length)
                {
                    Stop();
                }
            }
        }

        internal override void Enter()
        {
            if (playOnAwake)
            {
                Play();
            }
        }
    }

    public enum FFTWindow
    {
        Rectangular
    }

    public enum TextureWrapMode
    {
        Repeat,
        Mirror
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        readonly Color[] pixels;

        /// <summary>
        /// Set by the host for a texture imported as not readable.
        /// </summary>
        public bool isReadable = true;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>
        /// Row by row from the bottom left.
        /// </summary>
        public void SetPixels(Color[] colors)
        {
            colors.CopyTo(pixels, 0);
        }

        /// <summary>
        /// Does nothing here, whereas in Unity Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        public Color32[] GetPixels32()
        {
            if (!isReadable)
            {
                throw new UnityException("Texture '" + name + "' is not readable.");
            }
            return pixels.Select(c => (Color32)c).ToArray();
        }

        /// <summary>
        /// Blends the four pixels around (u, v), wrapping around the edges.
        /// </summary>
        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f;
            float y = v * height - 0.5f;
            int left = (int)Math.Floor(x);
            int bottom = (int)Math.Floor(y);
            Color Pixel(int column, int row)
            {
                // Always wraps here, whatever wrapMode says, whereas Unity clamps or repeats by
                // the texture's wrap mode.
                return pixels[(row % height + height) % height * width + (column % width + width) % width];
            }
            Color Mix(Color a, Color b, float t)
            {
                return new Color(Mathf.Lerp(a.r, b.r, t), Mathf.Lerp(a.g, b.g, t), Mathf.Lerp(a.b, b.b, t), Mathf.Lerp(a.a, b.a, t));
            }
            return Mix(Mix(Pixel(left, bottom), Pixel(left + 1, bottom), x - left), Mix(Pixel(left, bottom + 1), Pixel(left + 1, bottom + 1), x - left), y - bottom);
        }
    }

    /// <summary>
    /// A released temporary is destroyed.
    /// </summary>
    public class RenderTexture : Texture
    {
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            // Makes a new texture on each call, whereas Unity reuses pooled temporaries.
            return new RenderTexture { width = width, height = height };
        }

        public static void ReleaseTemporary(RenderTexture texture)
        {
            texture.destroyed = true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot is dropped here, whereas Unity's sprites keep it.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public static class Screen
    {
        public static int width
        {
            // A fixed 1280 x 720 here, whatever the display is.
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            properties = new Dictionary<string, object>(source.properties);
        }

        public void SetFloat(string property, float value)
        {
            properties[property] = value;
        }

        public void SetTexture(string property, Texture value)
        {
            properties[property] = value;
        }

        public float GetFloat(string property)
        {
            return properties.TryGetValue(property, out object value) ? (float)value : 0;
        }

        public Texture GetTexture(string property)
        {
            return properties.TryGetValue(property, out object value) ? (Texture)value : null;
        }
    }

    public class Renderer : Component
    {
        bool ownMaterial;
        public Material sharedMaterial;

        /// <summary>
        /// The renderer's own copy, made on first use.
        /// </summary>
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        /// <summary>
        /// Always two positions here, whereas Unity's LineRenderer has a positionCount that can
        /// change.
        /// </summary>
        readonly Vector3[] positions = new Vector3[2];
        public float widthMultiplier = 1;

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public void SetPositions(Vector3[] positions)
        {
            positions.CopyTo(this.positions, 0);
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    public class Camera : Component
    {
        public RenderTexture targetTexture;
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Starts stopped here, whereas in Unity a particle system plays on awake by default.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Animator : Component
    {
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();

        public void SetInteger(string name, int value)
        {
            integers[name] = value;
        }

        public int GetInteger(string name)
        {
            return integers.TryGetValue(name, out int value) ? value : 0;
        }
    }

    public class Collider : Component
    {
    }

    /// <summary>
    /// The ground is the plane y = 0.
    /// </summary>
    public class CharacterController : Collider
    {
        public bool isGrounded { get; private set; }

        /// <summary>
        /// Only the plane y = 0 stops the motion here, and the controller's size and other
        /// colliders are ignored. Nothing is returned, whereas Unity's Move returns CollisionFlags.
        /// </summary>
        public void Move(Vector3 motion)
        {
            Vector3 position = transform.position + motion;
            isGrounded = position.y <= 0;
            position.y = Math.Max(position.y, 0);
            transform.position = position;
        }
    }

    public class GUITexture : Component
    {
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public class RectTransform : Component
    {
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Rect rect;
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// On an overlay canvas: the point less the rect's position.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Ignores the pivot, rotation and scale, and always returns true.
            localPoint = new Vector2(screenPoint.x - rect.transform.position.x, screenPoint.y - rect.transform.position.y);
            return true;
        }
    }
}

// Stand-in for the Unity 4.6 engine (UnityEngine, UnityEngine.UI): camera, sound, animation, 2D physics
// data, textures and UI. No renderer is rebuilt: Render draws nothing and every screen read is blank.
using System;
using System.Collections.Generic;
using BigGustave;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>An orthographic camera of size 5 centred on the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 10f / Screen.height;
            var centre = transform.position;
            return new Vector3(centre.x + (position.x - Screen.width / 2f) * unit, centre.y + (position.y - Screen.height / 2f) * unit, centre.z + position.z);
        }

        public void Render() { }
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        public bool isPlaying;

        /// <summary>
        /// Play only sets isPlaying, and nothing here clears it; in Unity isPlaying turns false
        /// again once the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class AnimationClip : Object { }

    public class AnimationState
    {
        public float speed = 1, time;
    }

    /// <summary>Remembers the clip it last played.</summary>
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public string lastPlayed;
        Dictionary<string, AnimationState> states;

        public AnimationState this[string name]
        {
            get
            {
                states ??= new Dictionary<string, AnimationState>();
                if (!states.ContainsKey(name))
                    states[name] = new AnimationState();
                return states[name];
            }
        }

        public bool Play() => Play(clip?.name);
        public bool Play(string animation) { lastPlayed = animation; return true; }
        public AnimationState PlayQueued(string animation) { lastPlayed = animation; return this[animation]; }
        public void Stop() => lastPlayed = null;
    }

    public class Renderer : Component
    {
        public int sortingOrder;
    }

    public enum ForceMode2D { Impulse }

    /// <summary>Moves by its velocity, which the ground's friction takes within about a second.
    /// No gravity and no collision detection: contacts come from the host.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool fixedAngle;

        /// <summary>
        /// The force goes straight into velocity, ignoring mass, position and mode; in Unity an
        /// impulse adds force divided by mass, and an off-centre one also adds spin.
        /// </summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode) => velocity += force;

        internal void Step()
        {
            transform.position += (Vector3)velocity * Time.deltaTime;
            velocity *= 1 - Math.Min(1, 3 * Time.deltaTime);
        }
    }

    public struct JointMotor2D
    {
        public float motorSpeed;
    }

    public struct JointAngleLimits2D
    {
        public float min, max;
    }

    public class HingeJoint2D : Component
    {
        public JointMotor2D motor;
        public JointAngleLimits2D limits;
        public bool useMotor = true;
        public float jointAngle;
    }

    public class SpringJoint2D : Component
    {
        public float frequency;
    }

    public class Collider2D : Component { }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public string text;
    }

    public enum TextureFormat { RGB24 }

    public class RenderTexture : Object
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth) { }
    }

    public class Texture2D : Object
    {
        Color[] pixels;

        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height) => Resize(width, height);
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
        public void Apply() { }

        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            return true;
        }

        /// <summary>Reads from the active RenderTexture, else the screen: both are blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = destY; y < Math.Min(height, destY + (int)source.height); y++)
                for (int x = destX; x < Math.Min(width, destX + (int)source.width); x++)
                    pixels[y * width + x] = Color.black;
        }

        public byte[] EncodeToPNG()
        {
            var png = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[y * width + x];
                    png.SetPixel(new Pixel((byte)(c.r * 255), (byte)(c.g * 255), (byte)(c.b * 255), (byte)(c.a * 255), false), x, height - 1 - y);
                }
            return png.Save();
        }
    }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored; Unity adds the required component when the script is added.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = new Color(1, 1, 1);
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
    }

    public class Button : Behaviour { }
}

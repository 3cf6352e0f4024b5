// Stand-in for XNA and its Windows Phone interop (a renderer and devices): the game timer, the
// shared graphics device, sprites and fonts, content loading, sound and touch. Written from
// GamePage's calls; it draws nothing: a frame is the list of what was drawn where, for the host.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public static Vector2 Zero
        {
            get { return new Vector2(); }
        }

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 Divide(Vector2 value, float divider)
        {
            return new Vector2(value.X / divider, value.Y / divider);
        }

        public static float Dot(Vector2 a, Vector2 b)
        {
            return a.X * b.X + a.Y * b.Y;
        }

        public float Length()
        {
            return (float)Math.Sqrt(Dot(this, this));
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.X + b.X, a.Y + b.Y);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.X - b.X, a.Y - b.Y);
        }

        public static Vector2 operator *(Vector2 value, float scale)
        {
            return new Vector2(value.X * scale, value.Y * scale);
        }
    }

    public struct Rectangle
    {
        private int x;
        private int y;
        private int width;
        private int height;

        public Rectangle(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public bool Contains(int x, int y)
        {
            return x >= this.x && x < this.x + width && y >= this.y && y < this.y + height;
        }
    }

    // Nothing is painted, so a colour carries nothing
    public struct Color
    {
        /// <summary>
        /// All five are the default struct and so equal one another, unlike XNA, where each holds
        /// its own RGBA value.
        /// </summary>
        public static readonly Color White, Black, Red, Green, Yellow;
    }

    public struct Matrix
    {
        /// <summary>
        /// Left at its default, this is an all-zero matrix, not XNA's identity with ones on the
        /// diagonal.
        /// </summary>
        public static readonly Matrix Identity;

        public static Matrix CreateOrthographicOffCenter(float left, float right, float bottom, float top, float zNearPlane, float zFarPlane)
        {
            // Every argument is ignored in this stub, whereas XNA builds a real orthographic
            // projection.
            return Identity;
        }
    }

    public class GameTimerEventArgs : EventArgs
    {
        public TimeSpan ElapsedTime { get; private set; }
        public TimeSpan TotalTime { get; private set; }

        internal GameTimerEventArgs(TimeSpan elapsedTime, TimeSpan totalTime)
        {
            ElapsedTime = elapsedTime;
            TotalTime = totalTime;
        }
    }

    public class GameTimer
    {
        private static List<GameTimer> started = new List<GameTimer>();
        private TimeSpan totalTime;

        public TimeSpan UpdateInterval { get; set; }
        public event EventHandler<GameTimerEventArgs> Update;
        public event EventHandler<GameTimerEventArgs> Draw;

        public void Start()
        {
            totalTime = TimeSpan.Zero;
            started.Add(this);
        }

        public void Stop()
        {
            started.Remove(this);
        }

        // The host's clock: one frame of every started timer, its update then its draw
        public static void RunFrame()
        {
            foreach (GameTimer timer in started.ToArray())
            {
                timer.totalTime += timer.UpdateInterval;
                GameTimerEventArgs e = new GameTimerEventArgs(timer.UpdateInterval, timer.totalTime);
                timer.Update?.Invoke(timer, e);
                timer.Draw?.Invoke(timer, e);
            }
        }
    }

    public class SharedGraphicsDeviceManager
    {
        public static SharedGraphicsDeviceManager Current { get; private set; }

        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public GraphicsDevice GraphicsDevice { get; private set; }

        public SharedGraphicsDeviceManager()
        {
            GraphicsDevice = new GraphicsDevice();
            Current = this;
        }
    }
}

namespace Microsoft.Xna.Framework.Graphics
{
    public class GraphicsDevice
    {
        internal List<string> drawing = new List<string>();

        public bool SharingMode { get; internal set; }

        // What the last whole frame drew, an item a line: asset or "text", then position
        public IList<string> LastFrame { get; internal set; } = new List<string>();

        /// <summary>
        /// The colour is ignored; clearing only starts a fresh list of drawn items for the next End
        /// to capture.
        /// </summary>
        public void Clear(Color color)
        {
            drawing = new List<string>();
        }
    }

    public static class GraphicsDeviceExtensions
    {
        public static void SetSharingMode(this GraphicsDevice device, bool enabled)
        {
            device.SharingMode = enabled;
        }
    }

    public class Texture2D
    {
        public string Name { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }

        internal Texture2D(string name, int width, int height)
        {
            Name = name;
            Width = width;
            Height = height;
        }
    }

    public class SpriteFont
    {
        private float size;

        internal SpriteFont(float size)
        {
            this.size = size;
        }

        // Each character half the font's size wide
        public Vector2 MeasureString(string text)
        {
            return new Vector2(text.Length * size / 2, size);
        }
    }

    public class SpriteBatch
    {
        private GraphicsDevice device;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            device = graphicsDevice;
        }

        public void Begin()
        {
        }

        /// <summary>
        /// No check that Begin came first, unlike XNA, which throws when Draw is called outside
        /// Begin and End.
        /// </summary>
        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            device.drawing.Add(texture.Name + " " + At(position));
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            device.drawing.Add("\"" + text + "\" " + At(position));
        }

        public void End()
        {
            device.LastFrame = device.drawing.ToList();
        }

        private static string At(Vector2 position)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:0.#},{1:0.#}", position.X, position.Y);
        }
    }

    // Renders the Silverlight page into a texture that XNA draws over the game
    public class UIElementRenderer
    {
        /// <summary>
        /// Named after the element's type, so it shows up under that name in a frame listing.
        /// </summary>
        public Texture2D Texture { get; private set; }

        public UIElementRenderer(UIElement rootElement, int textureWidth, int textureHeight)
        {
            Texture = new Texture2D(rootElement.GetType().Name, textureWidth, textureHeight);
        }

        public void Render()
        {
        }
    }
}

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message)
        {
        }
    }

    // Loads PNG textures, .spritefont descriptions and WAV sounds under the program's folder
    public class ContentManager
    {
        private string rootDirectory;

        public ContentManager(string rootDirectory)
        {
            this.rootDirectory = rootDirectory;
        }

        /// <summary>
        /// Reads raw .png, .spritefont and .wav files and builds a new object on every call,
        /// whereas XNA loads compiled .xnb assets and returns a cached instance for a repeated
        /// name.
        /// </summary>
        public T Load<T>(string assetName)
        {
            string extension = typeof(T) == typeof(Texture2D) ? ".png" : typeof(T) == typeof(SpriteFont) ? ".spritefont" : ".wav";
            string path = Path.Combine(AppContext.BaseDirectory, rootDirectory, assetName + extension);
            if (!File.Exists(path))
            {
                throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.");
            }
            object asset;
            if (typeof(T) == typeof(Texture2D))
            {
                //width and height stand big-endian in the PNG's header
                byte[] png = File.ReadAllBytes(path);
                asset = new Texture2D(assetName, BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)));
            }
            else if (typeof(T) == typeof(SpriteFont))
            {
                asset = new SpriteFont(float.Parse(XDocument.Load(path).Descendants("Size").First().Value, CultureInfo.InvariantCulture));
            }
            else
            {
                asset = new SoundEffect(assetName);
            }
            return (T)asset;
        }
    }
}

namespace Microsoft.Xna.Framework.Audio
{
    public class SoundEffect
    {
        private string name;

        internal SoundEffect(string name)
        {
            this.name = name;
        }

        // No speaker here: it tells the sound that it plays
        public void Play()
        {
            Console.WriteLine("sound " + name);
        }
    }
}

namespace Microsoft.Xna.Framework.Input.Touch
{
    [Flags]
    public enum GestureType
    {
        Tap = 1,
        DoubleTap = 2,
        Flick = 4
    }

    public struct GestureSample
    {
        public GestureType GestureType { get; private set; }
        public Vector2 Position { get; private set; }
        public Vector2 Delta { get; private set; }

        public GestureSample(GestureType gestureType, Vector2 position, Vector2 delta)
        {
            GestureType = gestureType;
            Position = position;
            Delta = delta;
        }
    }

    public static class TouchPanel
    {
        private static Queue<GestureSample> gestures = new Queue<GestureSample>();

        /// <summary>
        /// Stored but never consulted, so any queued gesture is delivered; XNA reports only enabled
        /// gesture types.
        /// </summary>
        public static GestureType EnabledGestures { get; set; }

        public static bool IsGestureAvailable
        {
            get { return gestures.Count > 0; }
        }

        public static GestureSample ReadGesture()
        {
            return gestures.Dequeue();
        }

        // The host's finger: a gesture for the next update to read
        public static void AddGesture(GestureSample gesture)
        {
            gestures.Enqueue(gesture);
        }
    }
}

// GamePage's usings name it; nothing in it is called
namespace Microsoft.Xna.Framework.Media
{
}

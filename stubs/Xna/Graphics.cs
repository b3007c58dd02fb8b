// Stands in for XNA 3.1 (Microsoft.Xna.Framework.Graphics); no part of the game. There is no
// window: the screen is the text (and the pictures' names) drawn in each frame.
using System;
using System.Collections.Generic;
using System.Text;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum ClearOptions
    {
        /// <summary>
        /// Only Target exists here; XNA also has DepthBuffer and Stencil flags.
        /// </summary>
        Target = 1
    }

    public enum SpriteBlendMode
    {
        None,
        AlphaBlend
    }

    public enum SpriteEffects
    {
        None = 0,
        FlipHorizontally = 1
    }

    public struct Viewport
    {
        private int width;
        private int height;

        public int Width { get { return width; } set { width = value; } }
        public int Height { get { return height; } set { height = value; } }

        public float AspectRatio
        {
            get { return height == 0 ? 0f : (float)width / (float)height; }
        }

        /// <summary>The viewport less 10% on each side.</summary>
        public Rectangle TitleSafeArea
        {
            get
            {
                int marginX = (int)(width * 0.1f);
                int marginY = (int)(height * 0.1f);
                return new Rectangle(marginX, marginY, width - 2 * marginX, height - 2 * marginY);
            }
        }
    }

    public class GraphicsDevice : IDisposable
    {
        private Viewport viewport;
        private bool isDisposed;
        private readonly object frameLock = new object();
        // The strings (and pictures) drawn since the last Present, in first-draw order, with their last colour.
        private List<string> frameTexts = new List<string>();
        private Dictionary<string, Color> frameColors = new Dictionary<string, Color>();
        private string screenText = "";
        private string lastPrinted = "";

        /// <summary>The device of the running game; the avatar renderer draws on it.</summary>
        internal static GraphicsDevice Current;

        internal GraphicsDevice(int width, int height)
        {
            viewport.Width = width;
            viewport.Height = height;
            Current = this;
        }

        public Viewport Viewport
        {
            get { return viewport; }
        }

        public bool IsDisposed { get { return isDisposed; } }

        /// <summary>The last presented frame's text block.</summary>
        public string ScreenText
        {
            get { lock (frameLock) return screenText; }
        }

        /// <summary>
        /// Both Clear overloads do nothing, where XNA fills the render target; the text screen is
        /// emptied in Present instead.
        /// </summary>
        public void Clear(Color color)
        {
        }

        public void Clear(ClearOptions options, Color color, float depth, int stencil)
        {
        }

        internal void RecordString(string text, Color color)
        {
            if (color.A == 0)
                return;
            lock (frameLock)
            {
                if (!frameColors.ContainsKey(text))
                    frameTexts.Add(text);
                frameColors[text] = color;
            }
        }

        /// <summary>
        /// Instead of showing the back buffer, Present joins each recorded string with its colour's
        /// name, one per line with newlines escaped. It writes the block to the console only when
        /// it differs from the last one written.
        /// </summary>
        public void Present()
        {
            lock (frameLock)
            {
                StringBuilder block = new StringBuilder();
                foreach (string text in frameTexts)
                {
                    block.Append(text.Replace("\r", "").Replace("\n", "\\n"));
                    block.Append("  [");
                    block.Append(frameColors[text].ScreenName);
                    block.Append("]\n");
                }
                frameTexts.Clear();
                frameColors.Clear();
                screenText = block.ToString();
                if (screenText != lastPrinted)
                {
                    lastPrinted = screenText;
                    Console.Out.Write(screenText + "----\n");
                    Console.Out.Flush();
                }
            }
        }

        public void Dispose()
        {
            isDisposed = true;
        }
    }

    public abstract class GraphicsResource : IDisposable
    {
        private bool isDisposed;

        public bool IsDisposed { get { return isDisposed; } }

        public void Dispose()
        {
            isDisposed = true;
        }
    }

    public class Texture2D : GraphicsResource
    {
        private int width;
        private int height;

        internal Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>The asset name it was loaded under, or null.</summary>
        internal string Name;

        public int Width { get { return width; } }
        public int Height { get { return height; } }

        /// <summary>The texture is blank: every element is the default value.</summary>
        public void GetData<T>(T[] data) where T : struct
        {
            if (data.Length > width * height)
                throw new ArgumentException("The array is larger than the texture.", "data");
            Array.Clear(data, 0, data.Length);
        }

        /// <summary>Reads a PNG's size from its IHDR chunk.</summary>
        internal static Texture2D FromPng(byte[] png)
        {
            if (png.Length < 24 || png[12] != (byte)'I' || png[13] != (byte)'H' || png[14] != (byte)'D' || png[15] != (byte)'R')
                throw new InvalidOperationException("Not a PNG file.");
            return new Texture2D(ReadBigEndian(png, 16), ReadBigEndian(png, 20));
        }

        private static int ReadBigEndian(byte[] bytes, int offset)
        {
            return (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
        }
    }

    public class Model
    {
    }

    public class SpriteFont
    {
        private float size;
        private float spacing;
        private int lineSpacing;

        internal SpriteFont(float size, float spacing)
        {
            this.size = size;
            this.spacing = spacing;
            // Line spacing is worked out from the size, where XNA reads it from the compiled font:
            // size 12 gives ceil(16) = 16.
            lineSpacing = (int)Math.Ceiling(size * 4f / 3f);
        }

        public int LineSpacing
        {
            get { return lineSpacing; }
        }

        /// <summary>A monospace measure: the longest line's characters by the lines.</summary>
        public Vector2 MeasureString(string text)
        {
            string[] lines = text.Replace("\r", "").Split('\n');
            int longest = 0;
            foreach (string line in lines)
                longest = Math.Max(longest, line.Length);
            float width = longest * (size * 0.6f + spacing);
            return new Vector2(width, lines.Length * lineSpacing);
        }
    }

    public class SpriteBatch : GraphicsResource
    {
        private GraphicsDevice graphicsDevice;
        private bool inBeginEnd;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            if (graphicsDevice == null)
                throw new ArgumentNullException("graphicsDevice");
            this.graphicsDevice = graphicsDevice;
        }

        public void Begin()
        {
            Begin(SpriteBlendMode.AlphaBlend);
        }

        /// <summary>
        /// The blend mode is ignored; Begin only tracks that it is paired with End.
        /// </summary>
        public void Begin(SpriteBlendMode blendMode)
        {
            if (inBeginEnd)
                throw new InvalidOperationException("End must be called before Begin can be called again.");
            inBeginEnd = true;
        }

        public void End()
        {
            if (!inBeginEnd)
                throw new InvalidOperationException("Begin must be called before End can be called.");
            inBeginEnd = false;
        }

        // A picture stands on the text screen as its asset name in angle brackets.
        private void CheckDraw(Texture2D texture, Color color)
        {
            if (texture == null)
                throw new ArgumentNullException("texture");
            CheckBegin();
            if (texture.Name != null)
                graphicsDevice.RecordString("<" + texture.Name + ">", color);
        }

        private void CheckBegin()
        {
            if (!inBeginEnd)
                throw new InvalidOperationException("Begin must be called before Draw can be called.");
        }

        /// <summary>
        /// Every Draw overload ignores where and how the picture goes and records only its name and
        /// colour; a texture without a Name is checked but shows nothing.
        /// </summary>
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            CheckDraw(texture, color);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color)
        {
            CheckDraw(texture, color);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            CheckDraw(texture, color);
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            CheckDraw(texture, color);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color)
        {
            CheckDraw(texture, color);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            CheckDraw(texture, color);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            DrawString(spriteFont, text, position, color, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            if (spriteFont == null)
                throw new ArgumentNullException("spriteFont");
            if (text == null)
                throw new ArgumentNullException("text");
            CheckBegin();
            // The text is recorded as one entry, not rendered; position, rotation, origin, scale
            // and effects are ignored.
            graphicsDevice.RecordString(text, color);
        }
    }
}

/*
 * Animates a sprite sheet cut into a grid of equal tiles, stepping from startFrame to endFrame at
 * a fixed frame rate and drawing the current tile centred on a position. Every sprite built by a
 * constructor or Copy is added to the static Sprites list. Update takes elapsed time off a frame
 * timer and advances at most one frame when it runs out. It raises LoopMinusOne on reaching
 * endFrame and Loop on wrapping back to startFrame. Draw picks the source rectangle from the frame
 * index and skips drawing once the texture is disposed.
 */
#region Using Statements

using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace Avatar_Showdown
{
    /// Contains the code for
    /// displaying and updating
    /// 2D Sprites.
    ///
    public class Sprite
    {
        #region Fields 

        /// <summary>
        /// Every constructor chains to the full constructor, which appends the new sprite here;
        /// this class never removes entries.
        /// </summary>
        public static List<Sprite> Sprites = new List<Sprite>();

        public Texture2D Texture;  // full image

        protected int tilesX;        // # of columns in animation strip
        protected int tilesY;        // # of rows in animation strip
        protected int tileWidth;     // width of one frame
        protected int tileHeight;    // height of one frame

        protected int frame;            // current frame number
        protected int frameCount;       // #frames total.
        protected int startFrame;
        protected int endFrame;

        public SpriteEffects spriteEffects = SpriteEffects.None;  // how to mirror

        /// <summary>
        /// Seconds per frame, the inverse of the frame rate: 10 frames per second gives 0.1.
        /// </summary>
        protected double frameInterval; // frame rate in seconds
        protected double frameTimeRemaining; // time left in frame

        #endregion

        #region Events
        /// <summary>
        /// LoopMinusOne fires when the frame reaches endFrame; Loop fires when it passes endFrame
        /// and wraps to startFrame.
        /// </summary>
        public event NotifyHandler Loop;
        public event NotifyHandler LoopMinusOne;
        #endregion

        #region Properties

        public int Width
        {
            get { return tileWidth; }
        }

        public int Height
        {
            get { return tileHeight; }
        }
        public int Frame
        {
            get
            {
                return frame;
            }
            set
            {
                frame = value;
            }
        }

        public double FrameRate
        {
            // Inverts the stored interval back into frames per second.
            get { return 1d / frameInterval; }
        }

        public double FrameClock
        {
            get
            {
                // Time already spent on the current frame: with a 0.1 interval and 0.03 remaining,
                // this gives 0.07.
                return frameInterval - frameTimeRemaining;
            }
        }

        public Rectangle FrameBounds
        {
            get
            {
                // Frames are numbered row-major.
                int X = (frame % tilesX) * tileWidth;
                // With 4 columns, frame 6 is column 2 of row 1, so the source corner is
                // (2·tileWidth, tileHeight).
                int Y = (frame / tilesX) * tileHeight;

                return new Rectangle(X, Y, tileWidth, tileHeight);
            }
        }
        public Vector2 Origin
        {
            get
            {
                // Integer halving, so a 65-pixel tile gets an origin of 32.
                return new Vector2(tileWidth / 2, tileHeight / 2);
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// A single-frame sprite.
        /// </summary>
        public Sprite(Texture2D texture)
            : this(texture, 1, 1, 1, 1, 0, 0, false)
        {
        }

        /// <summary>
        /// Plays the whole sheet: a 4 by 2 grid gives 8 frames, numbered 0 to 7.
        /// </summary>
        public Sprite(Texture2D texture, int tilesX, int tilesY, double frameRate)
            : this(texture, tilesX, tilesY, frameRate, tilesX * tilesY, 0, (tilesX * tilesY) - 1, false)
        {

        }

        public Sprite(Texture2D texture, int tilesX, int tilesY, double frameRate, int frameCount, int startFrame, int endFrame, bool isFlipped)
        {
            Sprites.Add(this);
            Texture = texture;
            this.tilesX = tilesX;
            this.tilesY = tilesY;
            // Integer division drops any leftover pixels: a 512-pixel-wide texture with 5 columns
            // gives 102-pixel tiles.
            tileWidth = texture.Width / tilesX;
            tileHeight = texture.Height / tilesY;
            this.frameCount = frameCount;

            // A frame rate of 0, as the single-frame constructor passes, makes 1d/0 positive
            // infinity, so the timer never runs out and the frame never advances.
            frameInterval = (1d / frameRate);
            frameTimeRemaining = frameInterval;

            this.startFrame = startFrame;
            this.endFrame = endFrame;

            frame = startFrame;

            spriteEffects = isFlipped ? SpriteEffects.FlipHorizontally : SpriteEffects.None;

        }
        #endregion

        /// <summary>
        /// Extends the current frame by the given seconds; a negative amount shortens it.
        /// </summary>
        public void DelayFrame(double amount)
        {
            frameTimeRemaining += amount;
        }

        public Sprite Copy()
        {
            // The copy is rebuilt from the interval's inverse. It starts at startFrame with a full
            // timer and no mirroring, and is itself added to Sprites.
            return new Sprite(Texture, tilesX, tilesY, 1 / frameInterval, frameCount, startFrame, endFrame, false);
        }
        #region Update & Draw

        /// <summary>
        /// Advances the animation by the elapsed time and raises the loop events.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
            frameTimeRemaining -= gameTime.ElapsedGameTime.TotalSeconds;

            if (frameTimeRemaining <= 0d)
            {
                // With startFrame 0 and endFrame 3, successive ticks give frames 1, 2 and 3, which
                // raises LoopMinusOne. The next tick reaches 4, resets to 0 and raises Loop.
                frame++;
                if (frame == endFrame)
                {
                    if (LoopMinusOne != null)
                    {
                        LoopMinusOne();
                    }
                }
                if (frame > endFrame)
                {
                    frame = startFrame;
                    if (Loop != null)
                    {
                        Loop();
                    }
                }
                // The timer is refilled to a whole interval rather than carrying the overshoot,
                // and one Update never skips more than one frame.
                frameTimeRemaining = frameInterval;
            }
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 position, float rotation, Color color, float layerDepth)
        {
            // The shorter overloads fill in a scale of 1, and white tint where no colour is given.
            Draw(spriteBatch, position, rotation, color, 1.0f, layerDepth);
        }
        public void Draw(SpriteBatch spriteBatch, Vector2 position, float rotation, float layerDepth)
        {
            Draw(spriteBatch, position, rotation, Color.White, 1.0f, layerDepth);
        }

        public virtual void Draw(SpriteBatch spriteBatch, Vector2 position, float rotation, Color color, float scale, float layerDepth)
        {
            // A disposed texture is skipped instead of being passed to the sprite batch.
            if (!Texture.IsDisposed)
            {
                spriteBatch.Draw(Texture, position, FrameBounds, color, rotation, Origin, scale, spriteEffects, layerDepth);
            }
        }

        /// <summary>
        /// Rewinds to startFrame with a full frame timer; the loop events are not raised.
        /// </summary>
        public void Reset()
        {
            frame = startFrame;
            frameTimeRemaining = frameInterval;
        }

        #endregion
    }
}

/*
 * Shows a black screen that moves on to the start screen after ten seconds, or after one second if
 * the player has pressed select. Update adds up elapsed time and tests both limits each frame.
 * HandleInput sets the skip flag and shortens the fade-out to half a second. Draw fills the whole
 * screen bounds with black. A static helper draws outlined text in the small font.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Avatar_Showdown
{
    /// <summary>
    /// The legal screen shows a black screen for a while, or until the
    /// player skips it, and then goes on to the start screen.
    /// </summary>

    internal class LegalScreen : GameScreen
    {
        #region Initialization
        /// <summary>
        /// Seconds since this screen was constructed, summed from each Update's elapsed game time.
        /// </summary>
        double timeOn;

        /// <summary>
        /// Set by any player's menu-select press, and never cleared once set.
        /// </summary>
        bool skipRequested;

        Vector2 position;

        /// <summary>
        /// Constructor.
        /// </summary>
        public LegalScreen()
        {
            this.TransitionOnTime = TimeSpan.FromSeconds(1.0);
            this.TransitionOffTime = TimeSpan.FromSeconds(2.0);

            timeOn = 0;

            skipRequested = false;

            // Top-left corner that centres the logo texture in the safe area. For a safe area
            // centred at (640, 360) and a 400 by 200 logo, this gives (440, 260).
            position = new Vector2(Sts.ScreenBoundsSafe.Center.X, Sts.ScreenBoundsSafe.Center.Y) - new Vector2(Assets.tx_logo.Width, Assets.tx_logo.Height) / 2f;
        }

        #endregion

        #region Update and Draw
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            timeOn += gameTime.ElapsedGameTime.TotalSeconds;

            // Ten seconds always advances. A skip only takes effect once at least one second has
            // passed, so a press at 0.4 s waits until the total reaches 1 s.
            if ((timeOn >= 10) || ((timeOn >= 1) && skipRequested))
            {
                Functions.GoToStartScreen();
            }
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            PlayerIndex playerIndex;

            if (input.IsMenuSelect(null, out playerIndex))
            {
                skipRequested = true;
                // Only the fade-out is shortened; the fade-in keeps its one-second time.
                TransitionOffTime = TimeSpan.FromSeconds(0.5);
            }
        }

        /// <summary>
        /// Draws the legal screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            Color color = Color.Black;

            color = Color.Black;
            color.A = (byte)(TransitionPosition * 255);

            ScreenManager.SpriteBatch.Begin();
            ScreenManager.SpriteBatch.Draw(Assets.tx_blank, Sts.ScreenBounds, Color.Black);
            ScreenManager.SpriteBatch.End();
        }

        /// <summary>
        /// Draws count copies of the text in backColor at angles TwoPi/count·(i+1), each pushed
        /// offset units along the direction from Tools.RadiansToVector, and then one foreColor copy
        /// on top. With count 4 the angles are π/2, π, 3π/2 and 2π.
        /// </summary>
        public static void drawOutlineText(SpriteBatch spriteBatch, string text, Vector2 position, float offset, int count, Color foreColor, Color backColor, float scale)
        {

            Vector2 origin = Vector2.Zero;

            for (int i = 0; i < count; ++i)
            {
                Vector2 realPos = position + Tools.RadiansToVector((MathHelper.TwoPi / count) * (i + 1)) * offset;
                spriteBatch.DrawString(Assets.font_small, text, realPos, backColor, 0, origin, scale, SpriteEffects.None, 0);
            }

            spriteBatch.DrawString(Assets.font_small, text, position, foreColor, 0, origin, scale, SpriteEffects.None, 0);
        }
        #endregion
    }

}

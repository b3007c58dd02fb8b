/*
 * Pops up over the current screen with notes on the latest update. It dims what is underneath,
 * draws a gradient panel over a widened safe area, an A-button icon at the bottom and the note
 * text with a black outline. The only menu entry is Back, wired to the cancel handler. Both fade
 * times are 0.3 seconds.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Avatar_Showdown
{
    /// <summary>
    /// The update screen pops up over other screens and shows what changed in the latest update.
    /// </summary>
    internal class UpdateScreen : MenuScreen
    {
        /// <summary>
        /// Filled once in the constructor, and drawn each frame by Draw.
        /// </summary>
        string message = "";
        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public UpdateScreen()
            : base("")
        {
            // Show this screen on top of the screen beneath it.
            IsPopup = true;

            //make our scrolling rectangle
            scrollRectangle = Sts.ScreenBoundsSafe;
            // Widens the inherited scroll rectangle by 100 pixels on each side and keeps its
            // height: a 1000-pixel safe width becomes 1200, starting 100 further left.
            scrollRectangle.Inflate(100, 0);

            // Create our menu entries.
            MenuEntry backMenuEntry = new MenuEntry(Resources.Back);

            // Selecting Back does the same as pressing cancel.
            backMenuEntry.Selected += OnCancel;

            MenuEntries.Add(backMenuEntry);

            message = "In this update we fixed a few things, such as the crashes\n" +
                "that were happening in online mode. We also added two new\n" +
                "characters to single player. Awesome!\n\n" +
                "And hey, if you like the game or it made you laugh, please\n" +
                "give it a 5 star rating! (just bring up the guide menu, go\n" +
                "left and go to your game library. Then click on our game and\n" +
                "go to Rate) Thanks! And even bigger thanks to everyone who\n" +
                "bought the game. It's a huge help in getting our studio\n" +
                "started. Also, we have the complete sales data public on\n" +
                "our website, updated every day. So check it out if you're\n" +
                "curious.";

            TransitionOnTime = TimeSpan.FromSeconds(0.3);
            TransitionOffTime = TimeSpan.FromSeconds(0.3);
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws the update notes.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Text starts 10 pixels right of and 90 pixels below the safe area's top-left corner.
            Vector2 pos = new Vector2(Sts.ScreenBoundsSafe.Left + 10, Sts.ScreenBoundsSafe.Top + 90);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Integer arithmetic: a full TransitionAlpha of 255 dims the screen beneath by 170.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            Color menuColor = Color.White;
            Color backColor = Color.Black;

            // Both text colours share the transition alpha, so the outline and the fill fade
            // together.
            menuColor.A = TransitionAlpha;
            backColor.A = TransitionAlpha;

            spriteBatch.Begin();

            spriteBatch.Draw(Assets.tx_gradient, scrollRectangle, menuColor);
            // Centres the A-button icon horizontally and sits its bottom edge on the safe area's
            // bottom.
            spriteBatch.Draw(Assets.button_A, new Vector2(Sts.ScreenBoundsSafe.Center.X - Assets.button_A.Width / 2f,
                Sts.ScreenBoundsSafe.Bottom - Assets.button_A.Height), menuColor);

            // With Back as the only entry, index 0 is that entry. This branch draws a heavier
            // outline: 16 copies at radius 3, at 0.8 scale.
            if (selectedEntry == 0)
            {
                drawOutlineText(Assets.font_small, spriteBatch, message, pos, 3, 16, menuColor, backColor, 0.8f);
            }
            else
            {
                // Any other selection draws a thinner outline (8 copies at radius 1) at full
                // scale.
                drawOutlineText(Assets.font_small, spriteBatch, message, pos, 1, 8, menuColor, backColor, 1f);
            }

            spriteBatch.End();

        }

        /// <summary>
        /// Outline pass: draws the text count times in the back colour around a circle of radius
        /// offset, then once in the fore colour on top.
        /// </summary>
        public static void drawOutlineText(SpriteFont font, SpriteBatch spriteBatch, string text, Vector2 position, float offset, int count, Color foreColor, Color backColor, float scale)
        {
            Vector2 origin = Vector2.Zero;

            for (int i = 0; i < count; ++i)
            {
                // With count 16 the copies sit every π/8 radians, the last at a full turn.
                Vector2 realPos = position + Tools.RadiansToVector((MathHelper.TwoPi / count) * (i + 1)) * offset;
                spriteBatch.DrawString(font, text, realPos, backColor, 0, origin, scale, SpriteEffects.None, 0);
            }

            // The fore-colour copy is drawn after all outline copies, so it lands on top of them.
            spriteBatch.DrawString(font, text, position, foreColor, 0, origin, scale, SpriteEffects.None, 0);
        }

        #endregion
    }

}

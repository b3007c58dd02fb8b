/*
 * Builds a popup message congratulating the player, with an extra paragraph chosen by a mode flag
 * at construction, and closes the popup when any player presses menu cancel. Each frame Draw dims
 * whatever lies beneath and draws a gradient panel. It then draws the outlined message centred on
 * the title-safe area and a button icon at the area's bottom edge, all faded with the transition
 * alpha.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Avatar_Showdown
{
    class EndingScreen : GameScreen
    {
        /// <summary>
        /// Built once in the constructor and not changed afterwards.
        /// </summary>
        String message;

        public EndingScreen()
            : base()
        {
            // Because the screen is a popup, ScreenManager.Update does not mark the screens
            // beneath it as covered.
            IsPopup = true;            
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            message = "Congratulations! You beat the game.\n" +
                "If you liked it please give it a\n" +
                "5 star rating!";
            // The flag is read only here, at construction, so changing it later does not change
            // this screen's text.
            if (Sts.zombieMode)
            {
                message += "\n\nPS: Beat the game on hard and you'll\nunlock a secret weapon in our next\n game, Unstoppable.";
            }
            else
            {
                message += "\n\nUse the code \"roundhouse\" in\nCalleVo: UNSTOPPABLE to\nunlock an exclusive weapon.";
            }
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            PlayerIndex player;
            // Passing null accepts a cancel press from any controller.
            if (input.IsMenuCancel(null, out player))
            {
                this.ExitScreen();
            }

        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // The dimming uses a fixed alpha of 100 out of 255, which does not follow the
            // transition.
            this.ScreenManager.FadeBackBufferToBlack(100);
      
            spriteBatch.Begin();

            Color fadeColor = Color.White;
            // Text and outline both take TransitionAlpha, so they fade in and out together with
            // the screen.
            fadeColor.A = TransitionAlpha;

            Color fadeBlack = Color.Black;
            fadeBlack.A = TransitionAlpha;

            spriteBatch.Draw(Assets.tx_gradient, Sts.ScreenBoundsSafe, fadeColor);
            // Subtracting half of this measured size from the safe-area centre puts the middle of
            // the text block at that centre.
            Vector2 size = Assets.font_large.MeasureString(message);
            // Sixteen black copies at a distance of 3 pixels form the outline under the white
            // text.
            Tools.drawOutlineText(Assets.font_large, spriteBatch, message,
                new Vector2(Sts.ScreenBoundsSafe.Center.X, Sts.ScreenBoundsSafe.Center.Y) - size / 2f, 3, 16, fadeColor, fadeBlack, 1f);

            // The icon is placed horizontally centred and flush against the bottom of the safe
            // area.
            spriteBatch.Draw(Assets.button_B, new Vector2(Sts.ScreenBoundsSafe.Center.X - Assets.button_A.Width / 2f,
                Sts.ScreenBoundsSafe.Bottom - Assets.button_A.Height - 0), fadeColor);                

            spriteBatch.End();
        }
    }
}

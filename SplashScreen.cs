/*
 * Shows the logo centred on the title-safe area over black, fading in from black as the screen
 * transitions on. Update adds up time on screen. It calls Functions.GoToStartScreen once the
 * maximum splash time has passed, or after at least one second if a menu-select press asked to
 * skip. HandleInput records that request and shortens the transition-off time.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Avatar_Showdown
{
    class SplashScreen : GameScreen
    {
        /// <summary>
        /// Seconds accumulated from each update's elapsed game time.
        /// </summary>
        double timeOn;
        Vector2 position;
        bool skipRequested;

        public SplashScreen()
            : base()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(2);

            timeOn = 0;
            skipRequested = false;

            // Computed in the constructor, so Sts.ScreenBoundsSafe and Assets.tx_logo must be set
            // before the screen is created. Subtracting half the logo size puts its centre at the
            // safe-area centre.
            position = new Vector2(Sts.ScreenBoundsSafe.Center.X, Sts.ScreenBoundsSafe.Center.Y) - 
                    new Vector2(Assets.tx_logo.Width, Assets.tx_logo.Height) / 2;
                                        
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            timeOn += gameTime.ElapsedGameTime.TotalSeconds;

            // A skip takes effect only after timeOn reaches 1 second; without a skip the screen
            // stays until Sts.SplashScreenMaxTime.
            if (timeOn >= Sts.SplashScreenMaxTime || (timeOn >= 1 && skipRequested))
            {
                Functions.GoToStartScreen();
            }
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            PlayerIndex player;
            // Null accepts a select press from any controller.
            if (input.IsMenuSelect(null, out player))
            {
                skipRequested = true;
                //if the player requests to skip, then make the screen transition really fast.
                TransitionOffTime = TimeSpan.FromSeconds(0.5);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            
            float scale=5f;
            Color outerColor;
            if (Tools.GetRandomBool(0.5f))
            {
                outerColor = Color.DarkGray;
            }
            else
            {
                outerColor = Color.Black;
            }
            
            // The overlay's alpha follows TransitionPosition: 1 gives opaque black, 0.5 gives 127,
            // and 0 leaves the logo fully visible.
            Color fadeColor = Color.Black;
            // TransitionPosition runs from 1 (off) to 0 (fully on).
            fadeColor.A = (byte)(TransitionPosition*255);

            String text = "CALLEVO\nGAMES";
            Vector2 textSize = Assets.font_large.MeasureString(text);

            Vector2 textPosition = new Vector2(Sts.ScreenBounds.Center.X, Sts.ScreenBounds.Center.Y) -
                            textSize * scale / 2;

            this.ScreenManager.SpriteBatch.Begin();
            // Draw order matters: black fill, then the logo, then the fading overlay on top of
            // both.
            this.ScreenManager.SpriteBatch.Draw(Assets.tx_blank, Sts.ScreenBounds, Color.Black);
            this.ScreenManager.SpriteBatch.Draw(Assets.tx_logo, position, Color.White);
            this.ScreenManager.SpriteBatch.Draw(Assets.tx_blank, Sts.ScreenBounds, fadeColor);
            this.ScreenManager.SpriteBatch.End();
            
        }
    }
}

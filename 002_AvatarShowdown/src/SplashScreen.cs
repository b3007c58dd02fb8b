using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Avatar_Showdown
{
    /// <summary>
    /// Splash screen that appears at the start of the game so
    /// you can see how cool my company is. If you're not into
    /// that, you can press a menu select button to skip it.
    /// </summary>
    class SplashScreen : GameScreen
    {
        private double timeOn;
        private bool skipRequested;
        
        //meat fields
        Vector2 position;
        
        /// <summary>
        /// Sets up the transition times and the logo position.
        /// </summary>
        public SplashScreen()
        {
            // The fade-in lasts 1.5 s and the fade-out 2 s. Skipping shortens the fade-out to 0.5
            // s.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(2.0);
            timeOn = 0;
            skipRequested = false;
            
            position = new Vector2((float)Sts.ScreenBoundsSafe.Center.X, (float)Sts.ScreenBoundsSafe.Center.Y);
            // The logo's top-left corner is shifted by half its size, so its centre lands on the
            // centre of the safe area.
            position -= new Vector2((float)Assets.tx_logo.Width, (float)Assets.tx_logo.Height) / 2;
        }
        
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            
            timeOn += gameTime.ElapsedGameTime.TotalSeconds;
            
            // A skip only takes effect once at least 1 second has passed. Without a skip, the
            // splash ends at SplashScreenMaxTime. GoToStartScreen is called on every update until
            // the screen goes away.
            if ((timeOn >= Sts.SplashScreenMaxTime) || ((timeOn >= 1) && skipRequested))
            {
                Functions.GoToStartScreen();
            }
        }
        
        /// <summary>
        /// Give me input and stuff
        /// </summary>
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            
            PlayerIndex index;
            // A null player index means any controller can skip.
            if(input.IsMenuSelect(null, out index))
            {
                skipRequested = true;
                TransitionOffTime = TimeSpan.FromSeconds(.5);
            }
        }
        
        /// <summary>
        /// Draw the screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            
            Color fade = Color.Black;
            // TransitionPosition runs from 1 to 0 on the way in and from 0 to 1 on the way out, so
            // this black overlay fades the logo in and out.
            fade.A = (byte)(TransitionPosition * 255);
            
            ScreenManager.SpriteBatch.Begin();
            
            ScreenManager.SpriteBatch.Draw(Assets.tx_blank, Sts.ScreenBounds, Color.Black);
            ScreenManager.SpriteBatch.Draw(Assets.tx_logo, position, Color.White);
            ScreenManager.SpriteBatch.Draw(Assets.tx_blank, Sts.ScreenBounds, fade);
            
            ScreenManager.SpriteBatch.End();
        }
    }
}

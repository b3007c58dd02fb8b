/*
 * Draws the shared space texture stretched over the whole screen as a backdrop for other screens,
 * with half-second transitions on and off. The newest instance is published through a static
 * field, and its update ignores being covered so screens stacked above leave it in place.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace Avatar_Showdown
{
    class BackgroundScreen : GameScreen
    {
        /// <summary>
        /// Set by every constructor call, so it holds the most recently created background screen.
        /// </summary>
        public static BackgroundScreen CurrentBackGroundScreen = null;

        protected ContentManager content;
        private Texture2D backgroundTexture;

        public BackgroundScreen()
        {
            CurrentBackGroundScreen = this;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            // The manager is created only on the first load; the texture below comes from shared
            // assets, not from this manager.
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }
            backgroundTexture = Assets.tx_space;
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passes false for coveredByOtherScreen whatever the caller reports, so the base
            // update never treats this screen as covered.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = Sts.ScreenBounds;

            Color color = Color.White;
            color.A = TransitionAlpha;

            if (Assets.ScreenManager.DrawDojo) { ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha); }

            // SpriteBlendMode.None draws the texture opaque, stretched to the full screen bounds.
            spriteBatch.Begin(SpriteBlendMode.None);

            spriteBatch.Draw(backgroundTexture, fullscreen, Color.White);

            spriteBatch.End();
        }
    }
}

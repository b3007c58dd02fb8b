/*
 * Shows one image centred on screen over a darkened backdrop, as a menu screen with an empty
 * title.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Avatar_Showdown
{
    class CalleVoScreen : MenuScreen
    {
        private Texture2D texture;
        private Vector2 position;
        private Color white;

        public CalleVoScreen()
            : base("")
        {
            texture = Assets.tx_calleVoScreen;
            // Computed once: the screen centre minus half the texture size gives the image's
            // top-left corner.
            position = new Vector2(Sts.ScreenBounds.Center.X, Sts.ScreenBounds.Center.Y) - new Vector2(texture.Width, texture.Height) / 2;
            white = Color.White;
        }

        public override void Draw(GameTime gameTime)
        {
            // The backdrop reaches two-thirds black.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            // The image fades with the screen because its alpha follows TransitionAlpha each
            // frame; the base menu drawing goes on top.
            white.A = TransitionAlpha;
            ScreenManager.SpriteBatch.Begin();
            ScreenManager.SpriteBatch.Draw(texture, position, white);
            ScreenManager.SpriteBatch.End();
            base.Draw(gameTime);
        }
    }
}

/*
 * Covers the screen with black that fades in over a 0.7 second transition, then exits the game
 * once a little more time has passed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Avatar_Showdown
{
    class ExitScreen : GameScreen
    {
        double onTime;

        public ExitScreen()
        {
            TransitionOnTime = System.TimeSpan.FromSeconds(0.7);
            onTime = 0;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Accumulates elapsed game time; the game exits only after 0.85 seconds, shortly after
            // the 0.7 second transition ends.
            onTime += gameTime.ElapsedGameTime.TotalSeconds;

            if (onTime > 0.85)
            {
                this.ScreenManager.Game.Exit();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            Color color = Color.Black;
            // The alpha comes from TransitionAlpha, so the black cover fades along with the
            // screen's transition.
            color.A = this.TransitionAlpha;

            this.ScreenManager.SpriteBatch.Begin();

            this.ScreenManager.SpriteBatch.Draw(Assets.tx_blank, Sts.ScreenBounds, color);

            this.ScreenManager.SpriteBatch.End();
        }
    }
}

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;

namespace Avatar_Showdown
{
    class PressStartScreen : MenuScreen
    {
        /// <summary>
        /// Public and static, so the title music starts once per run across all instances of this
        /// screen.
        /// </summary>
        public static bool HasPlayedMusic = false;
        /// <summary>
        /// Static, so the 5-second wait applies only to the first title screen; later ones accept
        /// input once their transition ends.
        /// </summary>
        static bool hasPlayedOnce = false;
        Vector2 titlePosition;
        Vector2 startPositon;
        double timeOn = 0;

        public PressStartScreen()
            : base("")
        {
            MenuEntry pressStartMenuEntry = new MenuEntry(Resources.PressStart);
            pressStartMenuEntry.Selected += pressStartMenuEntrySelected;
            MenuEntries.Add(pressStartMenuEntry);

            //find positions
            startPositon = new Vector2(Sts.ScreenBoundsSafe.Center.X, Sts.ScreenBoundsSafe.Bottom);
            startPositon.X -= (Assets.font_large.MeasureString(Resources.PressStart).X / 2);
            startPositon.Y -= (Assets.font_large.MeasureString(Resources.PressStart).Y);

            TransitionOffTime = TimeSpan.FromSeconds(.5);
            drawScroll = false;
        }


        public override void HandleInput(InputState input)
        {
            // Input is ignored during transitions and until the title has shown for 5 seconds the
            // first time.
            if (TransitionPosition == 0 && hasPlayedOnce)
            {
                base.HandleInput(input);
            }
        }

        /// <summary>
        /// Event handler for when the Press Start menu entry is selected.
        /// </summary>
        void pressStartMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Signing in first lets the pressing player become GamerOne before the main menu
            // opens.
            ProfileSignInScreen ssipc = new ProfileSignInScreen(NetworkSessionType.Local);
            ssipc.ProfileSignedIn += (object b, EventArgs m) =>
            {

                GamerManager.PressStart(e.PlayerIndex);
                Functions.GoToMainMenu(null, GamerManager.GamerOne.PlayerIndex);
            };
            ScreenManager.AddScreen(ssipc, e.PlayerIndex);
            
        }


        /// <summary>
        /// Empty so Back cannot leave the title screen.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
        }



        /// <summary>
        /// Updates the press start screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            if (IsActive || otherScreenHasFocus)
            {
                timeOn += gameTime.ElapsedGameTime.TotalSeconds;
            }

            // The flag is set only when the song actually starts. If other media is already
            // playing, the check repeats each frame and the song starts once that playback stops.
            if (!HasPlayedMusic && MediaPlayer.State != MediaState.Playing)
            {
                HasPlayedMusic = true;
                MediaPlayer.Volume = .65f;
                MediaPlayer.Play(Assets.song_1);
            }



            if (!hasPlayedOnce && timeOn >= 5)
            {
                hasPlayedOnce = true;
            }



        }



        /// <summary>
        /// Draws the press start screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.SpriteBatch.Begin();

            // |sin t| runs 0 to 1, so scale pulses between 0.7 and 0; the prompt's alpha is
            // TransitionAlpha times (1 - scale), e.g. 255 × 0.3 ≈ 76 at the dimmest point.
            float scale = .7f * (1 - (float)Math.Abs(Math.Sin(gameTime.TotalGameTime.TotalSeconds)));

            //ease in
            byte startAlpha = (byte)((TransitionAlpha) * (1 - scale));
            Color black = Color.Black;
            black.A = startAlpha;
            Color white = Color.White;
            white.A = startAlpha;
            

            if (hasPlayedOnce)
            {
                Tools.drawOutlineText(Assets.font_large, ScreenManager.SpriteBatch, Resources.PressStart.ToLower(), startPositon, 5, 16, black, white, 1f);
            }

            drawTitle(ScreenManager.SpriteBatch);
            ScreenManager.SpriteBatch.End();
        }

        void drawTitle(SpriteBatch spriteBatch)
        {
            Vector2 position = new Vector2(Sts.ScreenBounds.Center.X, Sts.ScreenBounds.Center.Y - 40);
            Vector2 center = new Vector2(Assets.tx_title.Width, Assets.tx_title.Height) / 2;
            // The title grows from nothing to full size over its first 5 seconds on screen: half
            // size at 2.5 s.
            float scale = gs(0, 5f, 0);
            spriteBatch.Draw(Assets.tx_title, position, null, Color.White, 0f, center, scale, SpriteEffects.None, 0);

        }

        /// <summary>
        /// Returns 0 before startTime, 1 after endTime, and a linear blend from startScale to 1 in
        /// between.
        /// </summary>
        float gs(double startTime, double endTime, float startScale)
        {
            if (timeOn <= startTime)
            {
                return 0;
            }
            if (timeOn >= endTime)
            {
                return 1;
            }
            return MathHelper.Lerp(startScale, 1, (float)((timeOn - startTime) / (endTime - startTime)));
        }

       
    }
}

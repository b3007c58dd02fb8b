/*
 * Title screen that plays an announcement sound, animates a stacked title into place and shows a
 * pulsing prompt as its only menu entry. Input is ignored until the screen has fully transitioned
 * on and the announcement has been seen stopped once. Selecting the entry opens a local profile
 * sign-in screen. When a profile signs in, the pressing player is registered, the song starts if
 * nothing is playing, and the main menu opens. The static sound instance and flags are shared by
 * every instance of this screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;


namespace Avatar_Showdown
{
    class PressStartScreen : MenuScreen
    {
        /// <summary>
        /// Static so a later instance of this screen can tell whether the announcement from an
        /// earlier one is still playing.
        /// </summary>
        static SoundEffectInstance soundInstance;

        public static bool HasPlayedMusic = false;
        /// <summary>
        /// Set once the announcement has finished and never reset here, so later visits skip the
        /// wait for the prompt and input.
        /// </summary>
        static bool hasPlayedOnce = false;
        Vector2 titlePosition;
        Vector2 startPosition;

        /// <summary>
        /// Seconds this screen has been active or under a focused screen. It drives the title
        /// animation in getTitleScale.
        /// </summary>
        double timeOn = 0;

        public PressStartScreen()
            : base("")
        {
            MenuEntry pressStart = new MenuEntry(Resources.PressStart);
            pressStart.Selected += new EventHandler<PlayerIndexEventArgs>(pressStartMenuEntrySelected);
            this.MenuEntries.Add(pressStart);
            // Centers the prompt horizontally in the safe area with its bottom edge on the
            // safe-area bottom; the measured text is the unlowered string.
            this.startPosition = new Vector2(Sts.ScreenBoundsSafe.Center.X, Sts.ScreenBoundsSafe.Bottom);
            this.startPosition.X -= Assets.font_large.MeasureString(Resources.PressStart).X / 2f;
            this.startPosition.Y -= Assets.font_large.MeasureString(Resources.PressStart).Y;
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            this.drawScroll = false;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // A playing announcement is left alone; a paused or stopped one is disposed and
            // replaced, so only one instance is kept.
            if (soundInstance == null || soundInstance.State != SoundState.Playing)
            {
                if (soundInstance != null)
                    soundInstance.Dispose();
                soundInstance = Assets.sfx_announce.CreateInstance();
                soundInstance.Play();
            }
        }

        public override void UnloadContent()
        {
            base.UnloadContent();

            if (soundInstance != null && soundInstance.State != SoundState.Stopped)
            {
            	soundInstance.Stop();
            }
        }

        public override void HandleInput(InputState input)
        {
            // TransitionPosition 0 means fully on screen; combined with hasPlayedOnce this matches
            // when Draw shows the prompt.
            if (TransitionPosition == 0f && hasPlayedOnce)
                base.HandleInput(input);
        }

        void pressStartMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ProfileSignInScreen profileScreen = new ProfileSignInScreen(NetworkSessionType.Local);
            // Runs only after sign-in succeeds and uses the player index captured from the
            // selection.
            profileScreen.ProfileSignedIn += delegate(Object ob, EventArgs args)
            {
                GamerManager.PressStart(e.PlayerIndex);
                // Skips restarting the song when it is already playing, for example when returning
                // to this screen.
                if (MediaPlayer.State != MediaState.Playing)
                {
                    HasPlayedMusic = true;
                    MediaPlayer.Volume = 0.65f;
                    MediaPlayer.Play(Assets.song_1);
                }
                Functions.GoToMainMenu(null, GamerManager.GamerOne.PlayerIndex);
            };
            ScreenManager.AddScreen(profileScreen, e.PlayerIndex);
        }

        /// <summary>
        /// Empty so cancel input does nothing on the title screen.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        { 
        }

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The clock also runs while the sign-in screen has focus above this one, so the title
            // keeps animating; otherwise it freezes.
            if (this.IsActive || otherScreenHasFocus)
            {
                timeOn += gameTime.ElapsedGameTime.TotalSeconds;
            }
            // Polled every update; the first update that sees the instance stopped unlocks the
            // prompt and input.
            if (hasPlayedOnce == false && soundInstance != null && soundInstance.State == SoundState.Stopped)
            {
                hasPlayedOnce = true;

            }


        }


        /// <summary>
        /// Draws the start screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            // Pulsing alpha. Since |sin| is in 0..1, pulse runs from 0.3 to 1 with a period
            // of pi seconds.
            float pulse = .7f * (1f-(float)Math.Abs(Math.Sin(gameTime.TotalGameTime.TotalSeconds)));
            pulse = 1f - pulse;
            byte fade = (byte)(TransitionAlpha * pulse);

            // Text and outline share one alpha, so the outline fades with the text.
            Color textColor = Color.Black;
            textColor.A = fade;

            Color outlineColor = Color.White;
            outlineColor.A = fade;
            if (hasPlayedOnce)
            {
                Tools.drawOutlineText(Assets.font_large, spriteBatch, Resources.PressStart.ToLower(), startPosition, 5, 16, textColor, outlineColor, 1f);
            }
            this.drawTitle(spriteBatch);


            spriteBatch.End();
        }

        private void drawTitle(SpriteBatch spriteBatch)
        {
            // The pieces stack downward from y=190, centered on the full screen bounds rather than
            // the safe area.
            Vector2 pos = new Vector2(Sts.ScreenBounds.Center.X, 190);

            Vector2 center;
            float scale;

            // Each piece has its own time window and starting scale, so they pop in one after
            // another and shrink to full size.
            scale = this.getTitleScale(.1, .6, 4f);
            center= new Vector2(Assets.tx_title_avatar.Width, Assets.tx_title_avatar.Height) / 2f;
            spriteBatch.Draw(Assets.tx_title_avatar, pos, null, Color.White, 0f, center, scale, SpriteEffects.None, 0f);

            scale = this.getTitleScale(.9, 1.3, 6f);
            pos.Y += 100;
            center = new Vector2(Assets.tx_title_zombie.Width, Assets.tx_title_zombie.Height) / 2f;
            spriteBatch.Draw(Assets.tx_title_zombie, pos, null, Color.White, 0f, center, scale, SpriteEffects.None, 0f);

            scale = this.getTitleScale(1.6, 2.1, 6f);
            pos.Y += 105;
            center = new Vector2(Assets.tx_title_massage.Width, Assets.tx_title_massage.Height) / 2f;
            spriteBatch.Draw(Assets.tx_title_massage, pos, null, Color.White, 0f, center, scale, SpriteEffects.None, 0f);

            scale = this.getTitleScale(4, 4.5, 6f);
            // Shifts the last two pieces off the center line; the final piece sits 238 pixels to
            // the right of the one before it.
            pos.X -= 20;
            pos.Y += 70;
            center = new Vector2(Assets.tx_title_online.Width, Assets.tx_title_online.Height) / 2f;
            spriteBatch.Draw(Assets.tx_title_online, pos, null, Color.White, 0f, center, scale, SpriteEffects.None, 0f);

            scale = this.getTitleScale(5.7, 7.5, 15f);
            pos.X += 238;
            pos.Y += 18;
            center = new Vector2(Assets.tx_title_two.Width, Assets.tx_title_two.Height) / 2f;
            spriteBatch.Draw(Assets.tx_title_two, pos, null, Color.White, 0f, center, scale, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Returns 0 up to startTime, 1 from endTime, and a linear mix in between.
        /// </summary>
        float getTitleScale(double startTime, double endTime, float startScale)
        {
            if (this.timeOn <= startTime)
                return 0f;
            if (this.timeOn >= endTime)
                return 1f;
            // For example, with the window 0.1 to 0.6 and startScale 4, timeOn 0.35 gives t = 0.5
            // and scale 2.5, shrinking toward 1.
            return MathHelper.Lerp(startScale, 1f, (float)((this.timeOn - startTime) / (endTime - startTime)));
        }
        #endregion
    }
}

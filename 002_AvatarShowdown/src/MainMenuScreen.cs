using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;

namespace Avatar_Showdown
{
    /// <summary>
    /// Main menu. Local and online play go through profile sign-in first. In trial mode they open
    /// the sell screen instead.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        MenuEntry unlockME;
        MenuEntry latencyME;

        bool unlockExists;
        bool hasShownSecret = false;
        public MainMenuScreen()
            : base(Resources.MainMenu)
        {
            MenuEntry soloME = new MenuEntry(Resources.SinglePlayer);
            MenuEntry localME = new MenuEntry(Resources.LocalMatch);
            MenuEntry liveME = new MenuEntry(Resources.PlayerMatch);
            MenuEntry tellME = new MenuEntry(Resources.TellFriends);
            MenuEntry creditsME = new MenuEntry("Credits");
            MenuEntry calleVoME = new MenuEntry("CalleVo");
            unlockME = new MenuEntry(Resources.UnlockGame);
            MenuEntry exitME = new MenuEntry(Resources.Exit);
            MenuEntry photoME = new MenuEntry("photos");
            MenuEntry helpME = new MenuEntry(Resources.HowToPlay);
            MenuEntry updateME = new MenuEntry(Resources.Update);
            MenuEntry showdownTrailerME = new MenuEntry("Promo Video");
            this.latencyME = new MenuEntry(getLatencyTitle());
            MenuEntry settingsME = new MenuEntry(Resources.Settings);

            soloME.Selected += new EventHandler<PlayerIndexEventArgs>(SinglePlayerMenuEntrySelected);
            localME.Selected += new EventHandler<PlayerIndexEventArgs>(LocalMenuEntrySelected);
            liveME.Selected += new EventHandler<PlayerIndexEventArgs>(LiveMenuEntrySelected);
            settingsME.Selected += new EventHandler<PlayerIndexEventArgs>(settingsMESelected);
            photoME.Selected += new EventHandler<PlayerIndexEventArgs>(faceMESelected);
            tellME.Selected += new EventHandler<PlayerIndexEventArgs>(tellSelected);
            helpME.Selected += new EventHandler<PlayerIndexEventArgs>(helpSelected);
            showdownTrailerME.Selected += new EventHandler<PlayerIndexEventArgs>(showdownSelected);
            creditsME.Selected += new EventHandler<PlayerIndexEventArgs>(creditsSelected);
            calleVoME.Selected += new EventHandler<PlayerIndexEventArgs>(calleVoSelected);
            updateME.Selected += new EventHandler<PlayerIndexEventArgs>(updateSelected);
            unlockME.Selected += new EventHandler<PlayerIndexEventArgs>(unlockSelected);
            exitME.Selected += new EventHandler<PlayerIndexEventArgs>(exitMESelected);
            latencyME.Selected += new EventHandler<PlayerIndexEventArgs>(latencySelected);
 
 


            // The order added is the order on screen. Unlock appears only in trial mode, just
            // above Exit.
            this.MenuEntries.Add(soloME);
            this.MenuEntries.Add(localME);
            this.MenuEntries.Add(liveME);
            this.MenuEntries.Add(tellME);
            this.MenuEntries.Add(creditsME);
            this.MenuEntries.Add(calleVoME);
            if (Guide.IsTrialMode)
                MenuEntries.Add(unlockME);
            this.MenuEntries.Add(exitME);

            // Remembers whether Unlock was added, so Update can remove it once the trial ends.
            unlockExists = Guide.IsTrialMode;
        }

        public override void LoadContent()
        {
            base.LoadContent();
            if (!Functions.FirstStartPressed)
            {
                Functions.FirstStartPressed = true;
            }
            // Gameplay assets are loaded once, on first entry to the menu, before any mode can
            // start.
            if (!Assets.HasLoadedGameplayAssets)
            {
                Assets.LoadGamePlayAssets(ScreenManager.Game.Content);
            }
        }



        /// <summary>
        /// Label for the current latency mode. Any value outside the three known ones gets the
        /// fallback label.
        /// </summary>
        private string getLatencyTitle()
        {
            if (Sts.LatencyMode == LatencyMode.None)
                return "latency: none";
            if (Sts.LatencyMode == LatencyMode.Low)
                return "latency: low";
            if (Sts.LatencyMode == LatencyMode.High)
                return "latency: high";
            return "latency: huh?";
        }

        void NetworkSession_InviteAccepted(object sender, Microsoft.Xna.Framework.Net.InviteAcceptedEventArgs e)
        {
            NetworkSessionComponent.InviteAccepted(ScreenManager, e);
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }
        public override void HandleInput(InputState input)
        {


            base.HandleInput(input);
        }

        /// <summary>
        /// Single player goes straight to difficulty choice, with no sign-in and no trial check.
        /// </summary>
        void SinglePlayerMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
 
                ScreenManager.AddScreen(new DifficultyScreen(), ControllingPlayer);

        }

        void tellSelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new TellScreen(), ControllingPlayer);
        }

        void latencySelected(object sender, PlayerIndexEventArgs e)
        {
            // Cycles None, Low, High, None. The modulo 3 relies on LatencyMode having exactly
            // three values from 0. For example, High (2) + 1 = 3, and 3 % 3 gives None.
            int wtf = (int)Sts.LatencyMode;
            ++wtf;
            wtf %= 3;
            Sts.LatencyMode=(LatencyMode)wtf;
            this.latencyME.Text = this.getLatencyTitle();
        }

        void helpSelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new helpScreen(), ControllingPlayer);
        }

        void updateSelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new UpdateScreen(), null);
        }

        void calleVoSelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new CalleVoScreen(), ControllingPlayer);
        }

        void creditsSelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new CreditsScreen(), ControllingPlayer);
        }

        /// <summary>
        /// The marketplace opens only for a signed-in LIVE gamer with purchase privileges. A null
        /// gamer or a missing privilege gets the message box.
        /// </summary>
        void unlockSelected(object sender, PlayerIndexEventArgs e)
        {
            SignedInGamer gamer = Functions.GetSignedInGamer(e.PlayerIndex);

            if (gamer != null && gamer.IsSignedInToLive && gamer.Privileges.AllowPurchaseContent)
            {
                Guide.ShowMarketplace(e.PlayerIndex);
            }
            else
            {
                ScreenManager.AddScreen(new MessageBoxScreen("You must sign in with a LIVE\nenabled gamertag with purchasing\nprivileges to buy the game.",false), null);
            }
        }


        void showdownSelected(object sender, PlayerIndexEventArgs e)
        {
            VideoPopUp promoScreen = new PromoVideoScreen();
            ScreenManager.AddScreen(promoScreen, ControllingPlayer);
        }

        void unstoppableSelected()
        {
            Assets.sfx_menu_accept.Play();

            VideoPopUp video = new UnstoppableVideoScreen();
            ScreenManager.AddScreen(video, ControllingPlayer);
        }

        /// <summary>
        /// This upates local play.
        /// </summary>
        void LocalMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            if (Guide.IsTrialMode)
            {
                ScreenManager.AddScreen(new SellScreen(PlayMode.Local), null);
            }
            else
            {
                CreateOrFindSession(NetworkSessionType.Local, PlayMode.Local, e.PlayerIndex);
            }
        }

        void settingsMESelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(), e.PlayerIndex);
        }

        void faceMESelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new PhotoScreen(e.PlayerIndex), null);
        }

        void LiveMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            if (Guide.IsTrialMode)
            {
                ScreenManager.AddScreen(new SellScreen(PlayMode.Live), null);
            }
            else
            {
                CreateOrFindSession(NetworkSessionType.PlayerMatch, PlayMode.Live, e.PlayerIndex);
            }
        }

        /// <summary>
        /// Sign-in comes first. The session screen is added only when ProfileSignedIn fires, for
        /// the same player index. If it never fires, no session screen opens.
        /// </summary>
        private void CreateOrFindSession(NetworkSessionType sessionType, PlayMode playmode, PlayerIndex playerIndex)
        {
            

            // whip up a profile screen
            ProfileSignInScreen profileScreen = new ProfileSignInScreen(sessionType);

            profileScreen.ProfileSignedIn += delegate(Object ob, EventArgs args)
            {
                GameScreen gameScreen = new CreateOrFindSessionScreen(sessionType, playmode);

                ScreenManager.AddScreen(gameScreen, playerIndex);

            };

            ScreenManager.AddScreen(profileScreen, playerIndex);
        }

        /// <summary>
        /// Back returns to the title screen. Leaving the game goes through the Exit confirmation.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            Functions.GoToStartScreen();
        }

        #region Menu Entry Messages
        /// <summary>
        /// Exiting needs confirmation. ExitScreen is added only from the Accepted handler.
        /// </summary>
        void exitMESelected(object sender, PlayerIndexEventArgs e)
        {
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(Resources.ConfirmExitSample);

            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmExitMessageBox, e.PlayerIndex);
        }

        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new ExitScreen(), ControllingPlayer);
        }
        #endregion
        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Removes Unlock once the game is bought while this menu exists. The flag makes this
            // happen only once.
            if (unlockExists && !Guide.IsTrialMode)
            {
                this.menuEntries.Remove(unlockME);
                unlockExists = false;
            }

            // Shown once. It fires when all but one entry has the inverse-yellow colour and the
            // selected entry is the one that does not.
            if (hasShownSecret == false)
            {
                int count = 0;
                for (int i = 0; i < menuEntries.Count; ++i)
                {
                    if (menuEntries[i].randomColor == Tools.ColorInverse(Color.Yellow))
                        ++count;
                }
                if (count >= menuEntries.Count - 1)
                {
                    if (menuEntries[selectedEntry].randomColor != Tools.ColorInverse(Color.Yellow))
                    {
                        this.ScreenManager.AddScreen(new MessageBoxScreen("GREAT JOB!", false), null);
                        hasShownSecret = true;
                    }
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Rectangle unstoppableBounds = new Rectangle(0,0,500,375);
            unstoppableBounds.X = Sts.ScreenBoundsSafe.Right - unstoppableBounds.Width - 10;
            unstoppableBounds.Y = Sts.ScreenBoundsSafe.Center.Y - (int)(unstoppableBounds.Height / 2f);
            Color colorOne = Color.White;
            colorOne.A = TransitionAlpha;
            Color colorTwo = Color.Black;
            colorTwo.A = TransitionAlpha;
        }
        #endregion
    }
}

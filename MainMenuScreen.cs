/*
 * Builds the main menu, whose entries mostly push another screen through ScreenManager, and keeps
 * two parts of the menu live while it is shown. An unlock entry appears only in trial mode, and
 * Update drops it once Guide.IsTrialMode turns false. Update also watches the entries' randomColor
 * values to show a one-time message. HandleInput adds a Y-button shortcut to an image popup, and
 * Draw overlays the matching Y icon. The local and LIVE match entries share CreateOrFindSession,
 * which chains a sign-in screen to the session screen.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace Avatar_Showdown
{
    class MainMenuScreen : MenuScreen
    {
        #region fields
        /// <summary>
        /// Kept as a field so Update can find and remove this entry after the game is bought.
        /// </summary>
        MenuEntry unlockME;
        /// <summary>
        /// Kept as a field so latencySelected can replace its text after changing the mode.
        /// </summary>
        MenuEntry latencyME;
        /// <summary>
        /// True while the unlock entry is in the menu, so Update removes it at most once.
        /// </summary>
        bool unlockExists;
        /// <summary>
        /// Set once the hidden message has been shown, so the color check in Update stops running.
        /// </summary>
        bool hasShownSecret = false;

#endregion
        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public MainMenuScreen()
            : base(Resources.MainMenu)
        {
            // Create our menu entries.
            MenuEntry playGameMenuEntry = new MenuEntry(Resources.SinglePlayer);
            MenuEntry localMenuEntry = new MenuEntry(Resources.LocalMatch);
            MenuEntry liveMenuEntry = new MenuEntry(Resources.PlayerMatch);
            MenuEntry tellMenuEntry = new MenuEntry(Resources.TellFriends);
            MenuEntry creditsMenuEntry = new MenuEntry("Credits");
            MenuEntry pointsMenuEntry = new MenuEntry("CalleVo: Unstoppable");
            MenuEntry calleVoME = new MenuEntry("CalleVo");
            unlockME = new MenuEntry(Resources.UnlockGame);
            MenuEntry exitMenuEntry = new MenuEntry(Resources.Exit);
            MenuEntry faceME = new MenuEntry("photos");
            MenuEntry helpME = new MenuEntry(Resources.HowToPlay);
            MenuEntry updateME = new MenuEntry(Resources.Update);
            MenuEntry showdownME = new MenuEntry("Promo Video");
            // The label reflects Sts.LatencyMode at the time the menu is built, and
            // latencySelected refreshes it afterwards.
            latencyME = new MenuEntry(getLatencyTitle());
            MenuEntry optionsMenuEntry = new MenuEntry(Resources.Settings);
            // Hook up menu event handlers.
            playGameMenuEntry.Selected += SinglePlayerMenuEntrySelected;
            localMenuEntry.Selected += LocalMenuEntrySelected;
            liveMenuEntry.Selected += LiveMenuEntrySelected;
            optionsMenuEntry.Selected += settingsMESelected;
            faceME.Selected += faceMESelected;
            tellMenuEntry.Selected += tellSelected;
            helpME.Selected += helpSelected;
            showdownME.Selected += showdownSelected;
            creditsMenuEntry.Selected += creditsSelected;
            pointsMenuEntry.Selected += pointsSelected;
            calleVoME.Selected += calleVoSelected;
           updateME.Selected += updateSelected;
            unlockME.Selected += unlockSelected;
           exitMenuEntry.Selected += exitMESelected;
           latencyME.Selected += latencySelected;

            // Add entries to the menu.
            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(localMenuEntry);
            MenuEntries.Add(liveMenuEntry);
            MenuEntries.Add(pointsMenuEntry);
            MenuEntries.Add(tellMenuEntry);
            MenuEntries.Add(creditsMenuEntry);
            MenuEntries.Add(calleVoME);
         
            // The unlock entry is added just before exit, so exit stays the last entry.
            if (Guide.IsTrialMode)
            {
                MenuEntries.Add(unlockME);
            }
            MenuEntries.Add(exitMenuEntry);

            // Records whether the unlock entry was actually added, which is what Update later
            // tests before removing it.
            unlockExists = Guide.IsTrialMode;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // Only flips the flag to true on the first load; later loads leave it as it is.
            if(!Functions.FirstStartPressed)
            {
                Functions.FirstStartPressed = true;
                
            }

            // Gameplay assets go through the game's shared ContentManager and are loaded only when
            // the flag says they are missing, so coming back to this menu does not load them
            // again.
            if(!Avatar_Showdown.Assets.HasLoadedGameplayAssets)
            {
                Assets.LoadGamePlayAssets(ScreenManager.Game.Content);
            }
        }

        /// <summary>
        /// Maps each of the three named modes to a label; any other value gets the fallback text.
        /// </summary>
        private string getLatencyTitle()
        {
            if(Sts.LatencyMode == LatencyMode.None)
            {
                return "latency: none";
            }

            else if (Sts.LatencyMode == LatencyMode.Low)
            {
                return "latency: low";
            }

            else if (Sts.LatencyMode == LatencyMode.High)
            {
                return "latency: high";
            }

            else
            {
                return "latency: huh?";
            }
        }

        private void NetworkSession_InviteAccepted(object sender, InviteAcceptedEventArgs e)
        {
            NetworkSessionComponent.InviteAccepted(ScreenManager, e);
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }
        #endregion

        #region Handle Input
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            // A new Y press by the controlling player opens the ad image; the index of the
            // pressing player is written into input.JunkPI and not used here.
            if(input.IsNewButtonPress(Buttons.Y,ControllingPlayer,out input.JunkPI))
            {
                ScreenManager.AddScreen(new ImagePopupScreen(Assets.tx_showdown_ad),ControllingPlayer);
            }
        }
        /// <summary>
        /// Event handler for when the Play Game menu entry is selected.
        /// </summary>
        void SinglePlayerMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new DifficultyScreen(), ControllingPlayer);
        }

        void pointsSelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new PointsScreen(), ControllingPlayer);
        }

        void tellSelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new TellScreen(), ControllingPlayer);
        }

        void latencySelected(object sender, PlayerIndexEventArgs e)
        {
            // Steps the mode through its underlying values and wraps with modulo 3: 0 goes to 1, 1
            // to 2, and 2 back to 0. The entry's text is then rebuilt from the new mode.
            int latencyMode = (int)Sts.LatencyMode;
            latencyMode++;
            latencyMode %= 3;
            Sts.LatencyMode = (LatencyMode)latencyMode;
            latencyME.Text = getLatencyTitle();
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

        void unlockSelected(object sender, PlayerIndexEventArgs e)
        {
            // Opening the marketplace requires a gamer signed in on this pad who is on LIVE and
            // has purchase privileges. Any other case, including no gamer at all, shows the
            // explanation box instead.
            SignedInGamer sig = Functions.GetSignedInGamer(e.PlayerIndex);
            if(sig != null && sig.IsSignedInToLive && sig.Privileges.AllowPurchaseContent)
            {
                Guide.ShowMarketplace(e.PlayerIndex);
            }
            else
            {
                ScreenManager.AddScreen(new MessageBoxScreen("You must sign in with a LIVE\nenabled gamertag with purchasing\nprivileges to buy the game.", false),null);
            }
        }
        
        
        void showdownSelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new PromoVideoScreen(),ControllingPlayer);
        }

        void unstoppableSelected()
        {
            Assets.sfx_menu_accept.Play();

            ScreenManager.AddScreen(new UnstoppableVideoScreen(), ControllingPlayer);
        }
        

        void LocalMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // In trial mode a sell screen is shown, and the early return keeps the local session
            // from being created.
            if(Guide.IsTrialMode)
            {
                ScreenManager.AddScreen(new SellScreen(PlayMode.Local),null);
                return;
            }
            CreateOrFindSession(NetworkSessionType.Local, PlayMode.Local, e.PlayerIndex);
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
            // Trial mode gets the sell screen for LIVE play; full mode goes through sign-in to a
            // player match.
            if(Guide.IsTrialMode)
            {
                ScreenManager.AddScreen(new SellScreen(PlayMode.Live),null);
            }
            else
            {
                CreateOrFindSession(NetworkSessionType.PlayerMatch, PlayMode.Live, e.PlayerIndex);
            }
           
        }

        /// <summary>
        /// Works in two steps: the sign-in screen is pushed first, and only when it raises
        /// ProfileSignedIn does the lambda push CreateOrFindSessionScreen. The lambda captures
        /// sessionType, playmode and playerIndex, so the second screen uses the same values and the
        /// same player as the first.
        /// </summary>
        void CreateOrFindSession(NetworkSessionType sessionType,PlayMode playmode, PlayerIndex playerIndex)
        {
            ProfileSignInScreen profileSignIn = new ProfileSignInScreen(sessionType);
            profileSignIn.ProfileSignedIn += (object sender, EventArgs e) =>
            {
                GameScreen createOrFindScreen = new CreateOrFindSessionScreen(sessionType,playmode);
                ScreenManager.AddScreen(createOrFindScreen, playerIndex);
            };
           
            ScreenManager.AddScreen(profileSignIn,playerIndex);
        }

        
        /// <summary>
        /// Backing out of the main menu goes to the start screen instead of closing the game.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            Functions.GoToStartScreen();
        }

        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void exitMESelected(object sender, PlayerIndexEventArgs e)
        {
            // Exiting needs a confirmation: the box's Accepted event leads to
            // ConfirmExitMessageBoxAccepted, and cancelling just closes the box.
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(Resources.ConfirmExitSample);
            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;
            ScreenManager.AddScreen(confirmExitMessageBox, e.PlayerIndex);
        }


        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // The exit screen is added for the menu's controlling player, not for the player who
            // confirmed.
            ScreenManager.AddScreen(new ExitScreen(), ControllingPlayer);
        }

        
        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Guide.IsTrialMode can turn false while this menu is open, for example after a
            // purchase, so the unlock entry is dropped here and unlockExists makes this happen
            // once.
            if (unlockExists && !Guide.IsTrialMode)
            {
                menuEntries.Remove(unlockME);
                unlockExists = false;
            }

            if(!hasShownSecret)
            {
                // Counts the entries whose randomColor equals the inverse of yellow.
                int count = 0;
                for(int i = 0; i < menuEntries.Count; i++)
                {
                    if(menuEntries[i].randomColor == Tools.ColorInverse(Color.Yellow))
                    {
                        count++;
                    }
                }
                // The message appears when all but at most one entry match and the selected entry
                // does not, which means exactly one entry is left and it is the selected one. For
                // example, with 8 entries and 7 matching, count is 7, which is at least 8 - 1; if
                // the selected entry is the unmatched one, the message shows.
                if(count >= menuEntries.Count - 1 && menuEntries[selectedEntry].randomColor != Tools.ColorInverse(Color.Yellow))
                {
                    ScreenManager.AddScreen(new MessageBoxScreen("GREAT JOB!", false),null);
                    hasShownSecret = true;
                }
            }
        }



        /// <summary>
        /// Draws the main menu screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
           
            base.Draw(gameTime);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Color is a struct, so this copy takes the transition alpha without changing
            // Color.White, and the Y icon fades in and out with the screen.
            Color white = Color.White;
            white.A = TransitionAlpha;


            // Subtracting the icon's size places its bottom-right corner at the bottom-right of
            // the safe area.
            Vector2 yPosition = new Vector2(Sts.ScreenBoundsSafe.Right, Sts.ScreenBoundsSafe.Bottom) - new Vector2(Assets.button_Y.Width, Assets.button_Y.Height);


            spriteBatch.Begin();
            // The icon is drawn only while this menu is active, so it is hidden whenever another
            // screen takes focus.
            if(IsActive)
            {
                spriteBatch.Draw(Assets.button_Y, yPosition, white);
            }

            spriteBatch.End();

        }
        #endregion

    }
}

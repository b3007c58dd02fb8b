/*
 * Runs the lobby for a network session that is already open, until play starts or the connection
 * is lost. The constructor turns off host migration and join-in-progress and clears each local
 * gamer's Tag. If session property 0 is 0, it starts the game at once. Each frame, Update reads
 * the session state: it loads a play screen once the session is Playing, lets the host start when
 * everyone is ready, or ends the session and goes to the main menu. It then pumps the session.
 * HandleInput sets and clears readiness, signs in extra pads and leaves the session, while Draw
 * shows the prompts and each gamer's name.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;



namespace Avatar_Showdown
{
    /// <summary>
    /// Holds one session reference for its lifetime; every method reads from it, and only Update
    /// pumps it.
    /// </summary>
    class LobbyScreen : GameScreen
    {

        /// <summary>
        /// Passed on unchanged to whichever play screen is loaded once the session reaches Playing.
        /// </summary>
        NetworkSession networkSession;

        /// <summary>
        /// Anchor for the centered join or waiting prompt, 100 pixels above the safe-area center;
        /// computed once here and reused by every Draw.
        /// </summary>
        Vector2 messageCenter;

        public LobbyScreen(NetworkSession networkSession)
        {
            this.networkSession = networkSession;
            // leaving/rejoining not currently supported
            networkSession.AllowHostMigration = false;
            networkSession.AllowJoinInProgress = false;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // Runs only for gamers who are local at construction, so gamers added later by
            // checkForSignin don't get their Tag cleared or their presence set here.
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {
                gamer.Tag = null;

                gamer.SignedInGamer.Presence.PresenceMode = GamerPresenceMode.ChallengeManeuvers;
            }

            // With property 0 equal to 0 the lobby is skipped: StartGame moves the session on, and
            // a later Update sees Playing and loads the play screen. Draw also shows nothing for
            // this value.
            if (networkSession.SessionProperties[0] == 0)
            {
                networkSession.StartGame();
            }



            messageCenter = new Vector2(Sts.ScreenBoundsSafe.Center.X, Sts.ScreenBoundsSafe.Center.Y - 100);
        }



        public override void LoadContent()
        {

        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Once the screen is exiting, nothing here runs, including networkSession.Update.
            if (IsExiting == false)
            {
                // One-shot flag: it is cleared before the box is added, so each raise shows one
                // message.
                if (Sts.showErrorBox == true)
                {
                    Sts.showErrorBox = false;
                    ScreenManager.AddScreen(new MessageBoxScreen("a networking error occured", false), null);
                }

                // Tested first, so a session that is already playing loads its screen before the
                // start or disconnect branches are tried. Sts.reallyZombieMode picks which of two
                // play screens gets the same session.
                if (networkSession.SessionState ==
                        NetworkSessionState.Playing)
                {
                    if (Sts.reallyZombieMode == true)
                    {
                        LoadingScreen.Load(ScreenManager, false, null, new OnlineMassageZombieScreen(networkSession));
                    }
                    else
                    {
                        LoadingScreen.Load(ScreenManager, false, null, new OnlineMassageScreen(networkSession));
                    }
                }
                else if (networkSession.IsHost &&
                              networkSession.IsEveryoneReady &&
                              networkSession.AllGamers.Count > 1)
                {
                    // Only the host starts, and only when at least two gamers are all ready; a
                    // lone ready gamer keeps waiting. The Playing branch picks up the change on a
                    // later frame.
                    networkSession.StartGame();
                }
                else if ( (networkSession.IsHost == false && networkSession == null || networkSession.IsDisposed == true) || networkSession.SessionState == NetworkSessionState.Ended)
                {
                    // Also taken when the session reports Ended, so any end of session brings this
                    // screen back to the main menu with a message.
                    NetworkSessionComponent.EndSessionImmediately(ScreenManager);
                    Functions.GoToMainMenu(new MessageBoxScreen("you have been disconnected"), null);
                }
                // Called every non-exiting frame after the checks, whichever branch ran; state,
                // readiness and join changes it brings in are read on the next frame.
                networkSession.Update();
            }
        }


        public override void HandleInput(InputState input)
        {
            // TransitionPosition falls toward 0 as the screen comes on, so input is accepted only
            // once it is at or below 0.3.
            if (TransitionPosition <= .3)
            {
                PlayerIndex playerIndex;
                // Select from any controller opens sign-in for that pad, once per press, but only
                // when session property 0 is 1.
                if (input.IsMenuSelect(null, out playerIndex))
                {
                    if (networkSession.SessionProperties[0] == 1)
                    {
                        checkForSignin(playerIndex);
                    }
                }

                // Each local gamer is read only from their own pad, so one controller can't ready
                // or cancel for another; select wins over cancel in the same frame.
                foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                {
                    PlayerIndex controllingPlayer = gamer.SignedInGamer.PlayerIndex;

                    if (input.IsMenuSelect(controllingPlayer, out playerIndex))
                    {
                        HandleMenuSelect(gamer);
                    }
                    else if (input.IsMenuCancel(controllingPlayer, out playerIndex))
                    {
                        HandleMenuCancel(gamer);
                    }
                }
            }
        }

        /// <summary>
        /// The gamer is added only from the ProfileSignedIn callback, never directly here.
        /// </summary>
        void checkForSignin(PlayerIndex playerIndex)
        {
            ProfileSignInScreen profileSignInScreen = new
     ProfileSignInScreen(networkSession.SessionType);

            profileSignInScreen.ProfileSignedIn += (s, a) =>
            {
                // The lambda keeps the pad that pressed select and looks up its profile only after
                // the sign-in screen reports success; a null result, or a full session, adds nobody.
                SignedInGamer signedinGamer = Functions.GetSignedInGamer(playerIndex);

                if (signedinGamer != null)
                {
                    bool alreadyAdded = false;
                    // Matches by gamertag rather than by object, and a match only sets the flag
                    // while the loop runs to the end.
                    foreach (LocalNetworkGamer g in networkSession.LocalGamers)
                    {
                        if (g.SignedInGamer.Gamertag == signedinGamer.Gamertag)
                        {
                            alreadyAdded = true;
                        }
                    }
                    // For example, with MaxGamers 2 and two gamers already in, nobody is added
                    // even if the profile is new.
                    if (alreadyAdded == false && networkSession.AllGamers.Count < networkSession.MaxGamers)
                    {
                        networkSession.AddLocalGamer(signedinGamer);
                    }
                }
            };

            // The sign-in screen is tied to the pad that pressed select, so only that controller
            // drives it.
            ScreenManager.AddScreen(profileSignInScreen, playerIndex);
        }


        /// <summary>
        /// Select only ever sets readiness; clearing it belongs to HandleMenuCancel. The transition
        /// test repeats the gate in HandleInput.
        /// </summary>
        void HandleMenuSelect(LocalNetworkGamer gamer)
        {
            if (TransitionPosition <= .3 && gamer.IsReady == false)
            {
                gamer.IsReady = true;
            }
        }


        /// <summary>
        /// Matches a message box's accept signature and starts only while the session is still in
        /// Lobby, so a second accept after the start doesn't call StartGame again.
        /// </summary>
        void ConfirmStartGameMessageBoxAccepted(object sender,
                                                PlayerIndexEventArgs e)
        {
            if (networkSession.SessionState == NetworkSessionState.Lobby)
            {
                networkSession.StartGame();
            }
        }


        /// <summary>
        /// Cancel works in two steps: the first press un-readies a ready gamer, and a press while
        /// not ready leaves the session for that pad.
        /// </summary>
        void HandleMenuCancel(LocalNetworkGamer gamer)
        {
            if (gamer.IsReady)
            {
                gamer.IsReady = false;
            }
            else
            {

                NetworkSessionComponent.LeaveSession(ScreenManager, gamer.SignedInGamer.PlayerIndex);

            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Draws nothing when property 0 is 0, the case in which the constructor already
            // started the game; a null value is still drawn.
            if (networkSession.SessionProperties[0] != 0 || networkSession.SessionProperties[0] == null)
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                SpriteFont font = ScreenManager.Font;
                Vector2 messagePosition = new Vector2(Sts.ScreenBoundsSafe.Center.X - 320, Sts.ScreenBoundsSafe.Center.Y - 10);
                Color color = Color.Black;
                Color color2 = Color.White;
                // Both text colors take TransitionAlpha so text fades with the screen; the
                // A-button textures are drawn in opaque white and don't fade.
                color.A = TransitionAlpha;
                color2.A = TransitionAlpha;

                spriteBatch.Begin();

                // The "press A when ready" line appears only once a second gamer is present,
                // matching the host's start rule of more than one gamer.
                if (networkSession.AllGamers.Count > 1)
                {
                    Vector2 pos = messagePosition;
                    Tools.drawOutlineText(font, spriteBatch, "press", pos, 3, 16, color2, color, 1);
                    // Each piece moves x by the measured width of the piece before it; for
                    // example, if "Press" measures W, the button sits at the message x plus W plus
                    // 5.
                    pos.X += Assets.font_large.MeasureString("Press").X + 5;
                    spriteBatch.Draw(Assets.button_A, pos - new Vector2(0, 5), Color.White);
                    pos.X += Assets.button_A.Width + 10;
                    Tools.drawOutlineText(font, spriteBatch, "when", pos, 3, 16, color2, color, 1);
                    pos.X += Assets.font_large.MeasureString("when ").X;
                    Tools.drawOutlineText(font, spriteBatch, "ready", pos, 3, 16, color2, Color.Black, 1);
                }
                
                for (int i = 0; i < networkSession.AllGamers.Count; i++)
                {
                    DrawGamer(networkSession.AllGamers[i], i);
                }


                // if the client  waits for the host, or the host waits for a client
                if (networkSession.AllGamers.Count < 2)
                {
                    Vector2 pos = messageCenter;
                    string s = "";

                    // Value 1 shows a "press A to join" stack, with each part centered on
                    // messageCenter.X by subtracting half its own width.
                    if (networkSession.SessionProperties[0] == 1)
                    {
                        s = "press";
                        pos.X -= Assets.font_large.MeasureString(s).X / 2;
                        Tools.drawOutlineText(Assets.font_large, spriteBatch, s, pos, 3, 16, color2, color, 1);
                        pos.Y += Assets.font_large.MeasureString(s).Y;
                        pos.X = messageCenter.X - Assets.button_A.Width / 2;
                        spriteBatch.Draw(Assets.button_A, pos, Color.White);
                        pos.Y += Assets.button_A.Height;
                        s = "to join";
                        pos.X = messageCenter.X - Assets.font_large.MeasureString(s).X / 2;
                        Tools.drawOutlineText(Assets.font_large, spriteBatch, s, pos, 3, 16, color2, color, 1);
                    }

                    // Value 2 shows "awaiting partner", starting half a line lower than
                    // messageCenter.
                    if (networkSession.SessionProperties[0] == 2)
                    {
                        s = "awaiting";
                        pos.Y += Assets.font_large.MeasureString(s).Y / 2;
                        pos.X -= Assets.font_large.MeasureString(s).X / 2;

                        Tools.drawOutlineText(Assets.font_large, spriteBatch, s, pos, 3, 16, color2, color, 1);
                        pos.Y += Assets.font_large.MeasureString(s).Y;
                        s = "partner";
                        pos.X = messageCenter.X - Assets.font_large.MeasureString(s).X / 2;
                        Tools.drawOutlineText(Assets.font_large, spriteBatch, s, pos, 3, 16, color2, color, 1);
                    } 
                }
                spriteBatch.End();
            }
        }

        /// <summary>
        /// Centers the gamertag by its width in ScreenManager.Font, then shifts it left by the
        /// checkmark width so the mark and name sit together; the name itself is drawn in
        /// font_large.
        /// </summary>
        void DrawGamer(NetworkGamer gamer, int index)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;


            Vector2 position = new Vector2(0, Sts.ScreenBoundsSafe.Center.Y - 30);

            string s = gamer.Gamertag;

            position.X = Sts.ScreenBoundsSafe.Center.X - font.MeasureString(s).X/ 2;
            position.X -= Assets.tx_checkmark.Width;

            // Index 0 goes 100 pixels below the safe top, and every other index goes 100 pixels
            // above the safe bottom.
            if (index == 0)
            {
                position.Y = Sts.ScreenBoundsSafe.Top + 100;
            }
            else
            {
                position.Y = Sts.ScreenBoundsSafe.Bottom - 100;
            }

            // Draw the gamer's name, tinted gray while they are
            // talking using voice chat, and with a checkmark next
            // to the name if they are ready.
            Color color = gamer.IsTalking ? Color.Gray : Color.White;
            Color color2 = Color.Black;
            color.A = TransitionAlpha;
            color2.A = TransitionAlpha;

            if (gamer.IsReady)
                spriteBatch.Draw(Assets.tx_checkmark, position,
                                 null, color);
            // The x advance happens whether or not the checkmark is drawn, so the name stays put
            // when readiness changes.
            position.X += Assets.tx_checkmark.Width;


            Tools.drawOutlineText(Assets.font_large, spriteBatch, s, position, 3, 16, color, color2, 1);
        }

        /// <summary>
        /// Returns the color with alpha replaced by TransitionAlpha, the same result Draw gets
        /// inline by setting color.A.
        /// </summary>
        Color FadeAlphaDuringTransition(Color color)
        {
            return new Color(color.R, color.G, color.B, TransitionAlpha);
        }

    }
}

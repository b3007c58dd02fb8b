/*
 * Runs the networked showdown. The constructor gives up to two local gamers an OnlinePlayer tag;
 * each update while the session is playing fills every local tag from its gamer's avatar,
 * broadcasts it, and reads remote packets into the senders' tags. Once two distinct signed-in
 * gamers have been seen, a Showdown is built from them and then gets input, updates and drawing
 * from this screen. If the session drops back to the lobby, the lobby is loaded instead.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Avatar_Showdown
{
    /// <summary>
    /// A screen showing the players' avatars in a networked showdown.
    /// </summary>
    class ShowdownScreen : GameScreen
    {
        /// <summary>
        /// May be null; without a session the screen keeps the base activity rules and does no
        /// packet work.
        /// </summary>
        NetworkSession networkSession;

        /// <summary>
        /// One reader and one writer are reused for every packet rather than made per frame.
        /// </summary>
        PacketReader packetReader = new PacketReader();
        PacketWriter packetWriter = new PacketWriter();

        private ContentManager content;
        private Texture2D backgroundTexture;
        private Showdown showdown;
        private AvatarManager avatarManager;
        private bool bothHaveInitialized;
        /// <summary>
        /// Tags of the first two local gamers, set only in the constructor.
        /// </summary>
        private OnlinePlayer Player1;
        private OnlinePlayer Player2;
        /// <summary>
        /// The two gamers handed to Showdown, gathered one at a time during updates.
        /// </summary>
        private Microsoft.Xna.Framework.GamerServices.SignedInGamer sig1;
        private Microsoft.Xna.Framework.GamerServices.SignedInGamer sig2;

        private bool IsActive
        {
            // With a session the screen counts as active even when covered or unfocused, so the
            // timer and showdown keep updating under a pause menu; only exiting stops them.
            get { return (networkSession == null) ? base.IsActive : !IsExiting; }
        }

        /// <summary>
        /// Construct the screen.
        /// </summary>
        public ShowdownScreen(NetworkSession networkSession)
        {
            this.networkSession = networkSession;

            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            avatarManager = new AvatarManager();
            Player1 = null;
            Player2 = null;
            sig1 = null;
            sig2 = null;
            // Players
            if (networkSession != null)
            {
                // Only the first two local gamers are tagged; a third local gamer gets no
                // OnlinePlayer here.
                foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                {
                    if (Player1 == null)
                    {
                        Player1 = new OnlinePlayer();
                        gamer.Tag = Player1;
                    }
                    else if (Player2 == null)
                    {
                        Player2 = new OnlinePlayer();
                        gamer.Tag = Player2;
                    }
                }
            }
        }

        /// <summary>
        /// Load content.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            backgroundTexture = Assets.tx_space;
            // Showdown is built in Update, so on a first load it is still null and nothing is
            // loaded for it here.
            if (showdown != null) { showdown.LoadContent(); }
            // Resets the game clock so the time spent loading does not arrive as one long first
            // frame.
            ScreenManager.Game.ResetElapsedTime();
        }

        /// <summary>
        /// Unload content.
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();

            if (showdown != null) { showdown.UnloadContent(); }

            // The background is the shared Assets.tx_space, so it is let go, not disposed.
            backgroundTexture = null;
        }

        /// <summary>
        /// Handle input.  Give main priority to the controlling player, otherwise check each Player.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // The showdown sees input every frame it exists, before any pause check.
            if (showdown != null)
            {
                showdown.HandleInput(input);
            }

            // A controlling player is the only one checked; otherwise each local gamer is checked
            // in turn.
            if (ControllingPlayer.HasValue)
            {
                // Move to the controlling player.
                HandlePlayerInput(input, ControllingPlayer.Value);
            }
            else if (networkSession != null)
            {
                // Move to each player.
                foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                {
                    if (HandlePlayerInput(input, gamer.SignedInGamer.PlayerIndex) == false)
                    {
                        // Stops at the first gamer that opened a pause menu, so one press adds
                        // only one menu.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Handle input given an index.  Returns false if the pause menu was opened.
        /// </summary>
        private bool HandlePlayerInput(InputState input, PlayerIndex playerIndex)
        {
            KeyboardState keyboardState = input.CurrentKeyboardStates[(int)playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[(int)playerIndex];

            // True when this player's pad was connected before but is not now, so pulling a
            // controller acts like pressing pause.
            bool gamePadDisconnected = !gamePadState.IsConnected && input.GamePadWasConnected[(int)playerIndex];

            if (input.IsPauseGame(playerIndex) || gamePadDisconnected)
            {
                // The menu is added for the pausing player and handed the session.
                ScreenManager.AddScreen(new PauseMenuScreen(networkSession), playerIndex);
                return false;
            }
            else
            {
                // default case for any non-controlling player.
                return true;
            }
        }

        /// <summary>
        /// Update the screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The timer and showdown advance only while active; the session work below runs
            // whenever the screen is not exiting.
            if (IsActive)
            {
                // Update the shared theme timer.
                Timer.Update(gameTime);
                if (showdown != null)
                {
                    showdown.Update(gameTime);
                }
            }

            if (networkSession != null)
            {
                if (!IsExiting)
                {
                    // A session back in the lobby replaces the screens with a background and the
                    // lobby through the loading screen.
                    if (networkSession.SessionState == NetworkSessionState.Lobby)
                    {
                        LoadingScreen.Load(ScreenManager, false, null, new GameScreen[] { new BackgroundScreen(), new LobbyScreen(networkSession) });
                    }
                    else if (networkSession.SessionState == NetworkSessionState.Playing)
                    {
                        foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                        {
                            // Only gamers tagged in the constructor take part; others are skipped.
                            if (gamer.Tag as OnlinePlayer != null)
                            {
                                OnlinePlayer tag = gamer.Tag as OnlinePlayer;
                                
                                // Set up avatar.
                                if (!tag.HasInitialized)
                                {
                                    // The description is copied from the gamer's own avatar once,
                                    // on the first playing frame, before SetUpAvatar runs on it.
                                    tag.AvatarDescription = gamer.SignedInGamer.Avatar.Description;
                                    tag.SetUpAvatar();
                                    tag.HasInitialized = true;
                                }
                                tag.Update(gameTime);

                                // And finally, sending.
                                packetWriter.Write(tag.HasInitialized);
                                packetWriter.Write(tag.AvatarDescription);
                                gamer.SendData(packetWriter, SendDataOptions.InOrder);

                                // Create showdown.
                                if (showdown == null)
                                {
                                    // sig1 is filled on the first visit and sig2 by another gamer,
                                    // which may fall in a later frame; once both are set the
                                    // showdown is built and never rebuilt.
                                    if (sig1 == null)
                                    {
                                        sig1 = gamer.SignedInGamer;
                                    }
                                    else if (sig2 == null && gamer.SignedInGamer != sig1)
                                    {
                                        sig2 = gamer.SignedInGamer;
                                    }
                                    if (sig1 != null && sig2 != null)
                                    {
                                        // Arguments follow the order the gamers were first seen;
                                        // only local gamers reach this loop, so with one local
                                        // gamer sig2 never fills and no showdown is built.
                                        showdown = new Showdown(sig1, sig2);
                                    }
                                }
                            }
                        }
                    }

                    // Pump the underlying session object.
                    networkSession.Update();

                    // Read any packets telling us what the other players are doing.
                    if (networkSession != null)
                    {
                        foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                        {
                            // Drains every queued packet for each local gamer so none pile up for
                            // the next frame.
                            while (gamer.IsDataAvailable)
                            {
                                NetworkGamer sender;
                                gamer.ReceiveData(packetReader, out sender);
                                // Packets from local gamers are skipped because their tags already
                                // hold that data.
                                if (!sender.IsLocal)
                                {
                                    // The data is the sender's, kept in its own tag.
                                    OnlinePlayer tag = sender.Tag as OnlinePlayer ?? new OnlinePlayer();
                                    // A remote gamer seen for the first time gets a fresh
                                    // OnlinePlayer here.
                                    sender.Tag = tag;
                                    tag.HasInitialized = packetReader.ReadBoolean();
                                    // The byte count is the receiving gamer's own description
                                    // length, so this read expects the sender's description to be
                                    // that long.
                                    tag.AvatarDescription = packetReader.ReadBytes(gamer.SignedInGamer.Avatar.Description.Length);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draw the screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Clears only the colour target, leaving depth and stencil as they were.
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.CornflowerBlue, 0, 0);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();
            // Centres the texture on the screen.
            spriteBatch.Draw(backgroundTexture,
                new Vector2(Sts.ScreenBounds.Center.X, Sts.ScreenBounds.Center.Y) - new Vector2(backgroundTexture.Width, backgroundTexture.Height) / 2,
                Color.White);
            // The text's left edge, not its centre, is placed at the screen's horizontal centre on
            // the top edge.
            spriteBatch.DrawString(Assets.font_large, "FIGHT!", new Vector2(Sts.ScreenBounds.Center.X, Sts.ScreenBounds.Top), Color.Maroon);

            // Draw network stuff.
            if (networkSession != null)
            {
                // Number of players.
                string message = "Players: " + networkSession.AllGamers.Count;
                // The player count is drawn at a fixed point of 100, 480 pixels.
                Vector2 textPosition = new Vector2(100f, 480f);
                spriteBatch.DrawString(Assets.font_large, message, textPosition, Color.White);

                // Every gamer, local or remote, holding an OnlinePlayer tag draws itself while
                // this sprite batch is still open.
                foreach (NetworkGamer gamer in networkSession.AllGamers)
                {
                    if (gamer.Tag as OnlinePlayer != null)
                    {
                        // Draw player.
                        OnlinePlayer tag = gamer.Tag as OnlinePlayer;
                        tag.Draw(gameTime);
                    }
                }
            }

            spriteBatch.End();

            // The showdown draws after the batch ends, over the background and labels.
            if (showdown != null) { showdown.Draw(gameTime); }

            // If the game is transitioning between screens, draw a fade.
            if (TransitionPosition > 0)
            {
                // The fade darkens by 255 minus the transition alpha: fully shown (255) gives no
                // fade, and alpha 128 gives 127.
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
            }
        }
    }
}

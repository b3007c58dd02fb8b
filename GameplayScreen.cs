using System;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;


namespace Avatar_Showdown
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    class GameplayScreen : GameScreen
    {

        #region fields

        /// <summary>
        /// Null for a match on one console with no network session.
        /// </summary>
        NetworkSession networkSession;
        /// <summary>
        /// Hides the base member rather than overriding it, so code holding a GameScreen still sees
        /// base.IsActive. With a session the match keeps running under a pause menu unless exiting;
        /// without one the base rule applies.
        /// </summary>
        bool IsActive
        {
            get
            {
                if (networkSession != null)
                {
                    return !IsExiting;
                }
                return base.IsActive;
            }
        }

        PacketReader packetReader = new PacketReader();
        PacketWriter packetWriter = new PacketWriter();

        ContentManager content;
        SpriteFont gameFont;
        Texture2D backgroundTexture;
        Showdown showdown;

        #endregion

        #region Initialization



        public GameplayScreen(NetworkSession networkSession)
        {
            this.networkSession = networkSession;
            
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(.5);
            if (networkSession != null)
            {
                
                SignedInGamer opponent = null;
                // The opponent is the last local gamer who is not GamerOne; if none is found the
                // showdown gets a null second gamer. Offline matches use GamerTwo instead.
                foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                {
                    if (GamerManager.GamerOne != gamer.SignedInGamer)
                    {
                        opponent = gamer.SignedInGamer;
                    }
                }
                if (opponent != null)
                {
                    showdown = new Showdown(GamerManager.GamerOne, opponent);
                }
                else
                {
                    showdown = new Showdown(GamerManager.GamerOne, null);
                }
              
            }
            else
            {
                showdown = new Showdown(GamerManager.GamerOne, GamerManager.GamerTwo);
            }
            
        }


        public override void LoadContent()
        {
            if (content == null)
                content = new Microsoft.Xna.Framework.Content.ContentManager(ScreenManager.Game.Services, "Content");

            gameFont = Assets.font_large;
            backgroundTexture = Assets.tx_space;
            if (showdown != null)
            {
                showdown.LoadContent();
            }
            
            // once the load has finished, we use ResetElapsedTime to tell the game's
            // timing mechanism that we have just finished a very long frame, and that
            // it should not try to catch up.
            ScreenManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent()
        {
            content.Unload();

            if (showdown != null)
            {
                showdown.UnloadContent();
            }

            // The background is the shared Assets.tx_space, so it is let go, not disposed.
            backgroundTexture = null;
        }

        #endregion
        

        #region Update and Draw

        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active,
        /// or if you tab away to a different application.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Update Funcitons
            if (IsActive)
            {
                // Timer and showdown advance only while active, so an offline pause freezes them
                // while an online one does not.
                Timer.Update(gameTime);
                if (showdown != null)
                {
                    showdown.Update(gameTime);
                }
            }
            

            // If the session has returned to the lobby, go back to the lobby screen.
            if (networkSession != null && !IsExiting)
            {
                // When the session returns to Lobby, the lobby is loaded. The IsExiting check
                // above stops this from repeating every frame while the screen transitions off.
                if (networkSession.SessionState == NetworkSessionState.Lobby)
                {

                    // Create the lobby screen.
                    LoadingScreen.Load(ScreenManager, false, null,
                                        new BackgroundScreen(),
                                       new LobbyScreen(networkSession));
                   

                } 
            }
           
        }


        /// <summary>
        /// Lets the game respond to player input. Unlike the Update method,
        /// this will only be called when the gameplay screen is active.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            if(showdown != null)
            {
                showdown.HandleInput(input);
            }
           
            // Look up inputs for the active player profile.
            if (ControllingPlayer.HasValue)
            {
                HandlePlayerInput(input, (PlayerIndex)ControllingPlayer);
            }
            else
            {
                // Otherwise someone pressed start, so this screen becomes the active player.

                if (networkSession != null)
                {
                    // Handle local players.
                    foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                    {
                        // HandlePlayerInput returns false once it has opened a pause menu.
                        if (!HandlePlayerInput(input, gamer.SignedInGamer.PlayerIndex))
                            break;
                    }

                }
            }
        }

        private bool HandlePlayerInput(InputState input, PlayerIndex playerIndex)
        {
            // PlayerIndex values index the per-player state arrays directly.
            KeyboardState keyboardState = input.CurrentKeyboardStates[(int)playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[(int)playerIndex];

            // The game pauses either if the user presses the pause button, or if
            // they unplug the active gamepad. This requires us to keep track of
            // whether a gamepad was ever plugged in, because we don't want to pause
            // on PC if they are playing with a keyboard and have no gamepad at all!
            bool gamePadDisconnected = !gamePadState.IsConnected &&
                                       input.GamePadWasConnected[(int)playerIndex];

            if (input.IsPauseGame(playerIndex)|| gamePadDisconnected)
            {
                // The pause menu receives the session, which is null offline.
                ScreenManager.AddScreen(new PauseMenuScreen(networkSession),playerIndex);               
                return false;
            }

            return true;

        }

        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target,Color.CornflowerBlue, 0, 0);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            // draw background
            spriteBatch.Draw(backgroundTexture,
                new Vector2(Sts.ScreenBounds.Center.X, Sts.ScreenBounds.Center.Y) - new Vector2(backgroundTexture.Width, backgroundTexture.Height) / 2,
                Color.White);
           
            // Draw text.
             spriteBatch.DrawString(gameFont, "FIGHT!",
                                   new Vector2(Sts.ScreenBounds.Center.X, Sts.ScreenBounds.Top),
                                   Color.Maroon);
           
            // Draw stats about the current network session.
            if (networkSession != null)
            {
                // The count includes both local and remote gamers.
                string message = "Players: " + networkSession.AllGamers.Count;

                Vector2 messagePosition = new Vector2(100, 480);

               
               

                spriteBatch.DrawString(gameFont, message,
                                       messagePosition, Color.White);

                
            }

            spriteBatch.End();


            // draw game
            if (showdown != null)
            {
                showdown.Draw(gameTime);
            }

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
            {
                // The fade is the inverse of TransitionAlpha.
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
            }
        }


        #endregion


    }
}

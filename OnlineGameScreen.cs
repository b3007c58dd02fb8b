/*
 * Base screen for networked play that runs a NetworkSession each frame and offers empty virtual
 * hooks for subclasses. In Update, while the session is Creating it loads the lobby. While it is
 * Playing it tags every gamer, has each local gamer fill the shared packetWriter and send it,
 * pumps the session, then reads the incoming packets into the shared packetReader and passes only
 * remote senders to ReadGamer. Draw wraps the DrawGamer calls for all gamers in a single
 * SpriteBatch Begin/End pair. With no session, input handling asks for sign-in when no one is
 * signed in.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Input;


namespace Avatar_Showdown
{
    /// <summary>
    /// Base for networked screens. While the session is in the playing state it sends local gamer
    /// data and reads remote data each frame through the overridable hooks.
    /// </summary>
    class OnlineGameScreen : GameScreen
    {
        
        protected NetworkSession networkSession;



        /// <summary>
        /// With a session, this is true whenever the screen is not exiting, whatever its focus or
        /// cover state; otherwise it returns the base value.
        /// </summary>
        private new bool IsActive
        {
            get
            {
                if (networkSession != null)
                    return !IsExiting;
                else
                    return base.IsActive;
            }
        }


        protected ContentManager content;
        protected SpriteBatch spriteBatch;

        /// <summary>
        /// One writer is shared by all local gamers, so WriteGamer must fill it with that gamer's
        /// data before each send.
        /// </summary>
        protected PacketWriter packetWriter = new PacketWriter();
        
        protected PacketReader packetReader = new PacketReader();

        public OnlineGameScreen(NetworkSession networkSession)
        {
            this.networkSession = networkSession;
            
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();


            // A ContentManager is created only when none is set, so a subclass can set its own
            // first.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            spriteBatch = ScreenManager.SpriteBatch;

        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (networkSession != null && !IsExiting)
            {
                if (networkSession.SessionState == NetworkSessionState.Creating)
                {
                    LoadingScreen.Load(ScreenManager, false, null,
                        new BackgroundScreen(),
                        new LobbyScreen(networkSession));
                        
                }
                else if (networkSession.SessionState == NetworkSessionState.Playing)
                {
                    // Every gamer, local and remote, is tagged before any data is written.
                    foreach (NetworkGamer gamer in networkSession.AllGamers)
                        TagGamer(gamer);

                    foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                    {
                        WriteGamer(gamer, gameTime);
                        // ReliableInOrder makes each packet arrive, and arrive in the order it was
                        // sent.
                        gamer.SendData(packetWriter, SendDataOptions.ReliableInOrder);
                    }
                    networkSession.Update();

                    // be careful this one time cause something might change after we updated the session.
                    if (networkSession == null) return;



                    // Each local gamer's queue is read until empty, so no packet waits for the
                    // next frame.
                    foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                    {
                        while (gamer.IsDataAvailable)
                        {
                            NetworkGamer sender;
                            gamer.ReceiveData(packetReader, out sender);

                            // Packets whose sender is local are skipped, so a local gamer's own
                            // data is never applied as remote state.
                            if (!sender.IsLocal)
                                ReadGamer(sender);
                        }
                    }
                }

                
            }
        }



        /// <summary>
        /// The hooks below do nothing by default, so subclasses override only the ones they need.
        /// </summary>
        protected virtual void TagGamer(NetworkGamer gamer)
        {

        }

        protected virtual void HandleGamerInput(LocalNetworkGamer gamer, InputState input)
        {

        }

        protected virtual void WriteGamer(LocalNetworkGamer gamer, GameTime gameTime)
        {
            
        }

        protected virtual void ReadGamer(NetworkGamer sender)
        {
            
        }


        protected virtual void DrawGamer(NetworkGamer gamer)
        {
            
        }

        public override void Draw(GameTime gameTime)
        {


            if (networkSession != null)
            {
                
                DrawNetworkSession();
            }



            base.Draw(gameTime);
        }

        private void DrawNetworkSession()
        {
            SpriteBatch sb = ScreenManager.SpriteBatch;
            sb.Begin();

            foreach (NetworkGamer gamer in networkSession.AllGamers)
                DrawGamer(gamer);

            sb.End();
        }




        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            if (networkSession == null)
            {
                if (IsActive && SignedInGamer.SignedInGamers.Count == 0)
                {
                    // Opens the sign-in guide with two panes, without requiring online profiles.
                    Guide.ShowSignIn(2, false);
                }
            }
            else
                foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                {
                    // Every local gamer receives the same InputState.
                    HandleGamerInput(gamer, input);
                }
        }

    }
}

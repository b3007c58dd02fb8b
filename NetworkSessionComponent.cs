using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

namespace Avatar_Showdown
{
    /// <summary>
    /// Owns the current network session: updates it every frame, shares it as the NetworkSession
    /// service, and tells the players when gamers join or leave. The static helpers create, leave
    /// and end the session, and pick the gamers that take part.
    /// </summary>
    internal class NetworkSessionComponent : GameComponent
    {
        #region Fields

        NetworkSession networkSession;
        IMessageDisplay messageDisplay;

        /// <summary>
        /// Set by EndSession. The session is disposed by the next Update, after whatever session
        /// update raised the event that ended it has returned.
        /// </summary>
        bool hasEnded;

        #endregion

        #region Initialization

        NetworkSessionComponent(ScreenManager screenManager, NetworkSession networkSession)
            : base(screenManager.Game)
        {
            this.networkSession = networkSession;

            messageDisplay = (IMessageDisplay)Game.Services.GetService(typeof(IMessageDisplay));

            networkSession.GamerJoined += GamerJoined;
            networkSession.GamerLeft += GamerLeft;
        }

        /// <summary>
        /// Shares the session as the NetworkSession service and adds a component to update it.
        /// </summary>
        public static void Create(ScreenManager screenManager, NetworkSession networkSession)
        {
            Game game = screenManager.Game;

            game.Services.AddService(typeof(NetworkSession), networkSession);
            game.Components.Add(new NetworkSessionComponent(screenManager, networkSession));
        }

        #endregion

        #region Update

        /// <summary>
        /// Pumps the session. A network error raises the error box in the lobby.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (!hasEnded)
            {
                try
                {
                    networkSession.Update();
                }
                catch (NetworkException)
                {
                    Sts.showErrorBox = true;
                }
            }

            // Also reached when a handler raised by the update above ended the session.
            if (hasEnded)
            {
                networkSession.Dispose();
                Game.Components.Remove(this);
            }
        }

        #endregion

        #region Event Handlers

        void GamerJoined(object sender, GamerJoinedEventArgs e)
        {
            messageDisplay.ShowMessage(Resources.MessageGamerJoined, e.Gamer.Gamertag);
        }

        void GamerLeft(object sender, GamerLeftEventArgs e)
        {
            messageDisplay.ShowMessage(Resources.MessageGamerLeft, e.Gamer.Gamertag);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Takes the session out of the game at once: no more notices, no service, and the
        /// helpers no longer find this component. The session itself is disposed in Update, so
        /// this is safe inside an event raised while the session updates.
        /// </summary>
        void EndSession()
        {
            hasEnded = true;

            networkSession.GamerJoined -= GamerJoined;
            networkSession.GamerLeft -= GamerLeft;

            Game.Services.RemoveService(typeof(NetworkSession));
        }

        /// <summary>
        /// Finds the component of the session still in play, or null when there is none.
        /// </summary>
        static NetworkSessionComponent FindSessionComponent(Game game)
        {
            foreach (IGameComponent component in game.Components)
            {
                NetworkSessionComponent self = component as NetworkSessionComponent;

                if (self != null && !self.hasEnded)
                    return self;
            }

            return null;
        }

        /// <summary>
        /// Ends the current session with no questions asked. Does nothing when no session is left,
        /// so calling it twice is harmless.
        /// </summary>
        public static void EndSessionImmediately(ScreenManager screenManager)
        {
            NetworkSessionComponent self = FindSessionComponent(screenManager.Game);

            if (self != null)
                self.EndSession();
        }

        /// <summary>
        /// Asks to end the session (host) or leave it (others); on yes, ends it and goes back to
        /// the main menu.
        /// </summary>
        public static void LeaveSession(ScreenManager screenManager, PlayerIndex playerIndex)
        {
            NetworkSessionComponent self = FindSessionComponent(screenManager.Game);

            if (self != null)
            {
                string message;

                if (self.networkSession.IsHost)
                    message = Resources.ConfirmEndSession;
                else
                    message = Resources.ConfirmLeaveSession;

                MessageBoxScreen confirmMessageBox = new MessageBoxScreen(message);

                confirmMessageBox.Accepted += delegate
                {
                    EndSessionImmediately(screenManager);
                    Functions.GoToMainMenu(null, null);
                };

                screenManager.AddScreen(confirmMessageBox, playerIndex);
            }
        }

        /// <summary>
        /// Returns the gamer signed in on the pad. Throws GamerPrivilegeException when there is
        /// none or, for a player match, when the gamer is not on LIVE or may not play online.
        /// </summary>
        public static IEnumerable<SignedInGamer> ChooseGamers(NetworkSessionType sessionType, PlayMode playMode, PlayerIndex playerIndex)
        {
            SignedInGamer gamer = Functions.GetSignedInGamer(playerIndex);

            if (gamer == null)
                throw new GamerPrivilegeException();

            if (sessionType == NetworkSessionType.PlayerMatch &&
                (!gamer.IsSignedInToLive || !gamer.Privileges.AllowOnlineSessions))
                throw new GamerPrivilegeException();

            List<SignedInGamer> gamers = new List<SignedInGamer>();
            gamers.Add(gamer);

            return gamers;
        }

        /// <summary>
        /// Leaves any session in play and joins the one the gamer was invited to, behind a busy
        /// screen; the lobby follows once it is joined.
        /// </summary>
        public static void InviteAccepted(ScreenManager screenManager, InviteAcceptedEventArgs e)
        {
            EndSessionImmediately(screenManager);

            try
            {
                IEnumerable<SignedInGamer> gamers =
                    ChooseGamers(NetworkSessionType.PlayerMatch, PlayMode.Live, e.Gamer.PlayerIndex);

                IAsyncResult asyncResult = NetworkSession.BeginJoinInvited(gamers, null, null);

                NetworkBusyScreen busyScreen = new NetworkBusyScreen(asyncResult);
                busyScreen.OperationCompleted += JoinInvitedOperationCompleted;

                LoadingScreen.Load(screenManager, false, null, new BackgroundScreen(), busyScreen);
            }
            catch (Exception exception)
            {
                Functions.GoToMainMenu(new NetworkErrorScreen(exception), null);
            }
        }

        /// <summary>
        /// Event handler for when the join from an invite completes.
        /// </summary>
        static void JoinInvitedOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            ScreenManager screenManager = ((GameScreen)sender).ScreenManager;

            try
            {
                NetworkSession networkSession = NetworkSession.EndJoinInvited(e.AsyncResult);

                Create(screenManager, networkSession);

                screenManager.AddScreen(new LobbyScreen(networkSession), null);
            }
            catch (Exception exception)
            {
                Functions.GoToMainMenu(new NetworkErrorScreen(exception), null);
            }
        }

        #endregion
    }
}

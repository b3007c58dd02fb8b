using System;
using Microsoft.Xna.Framework.Net;

namespace Avatar_Showdown
{
    /// <summary>
    /// Lists the sessions a search found, by their host's gamertag, and joins the one chosen. The
    /// screen owns the found sessions and disposes them when it leaves.
    /// </summary>
    class JoinSessionScreen : MenuScreen
    {
        #region Fields

        AvailableNetworkSessionCollection availableSessions;

        #endregion

        #region Initialization

        /// <summary>
        /// One entry per session, in the order found, then Back.
        /// </summary>
        public JoinSessionScreen(AvailableNetworkSessionCollection availableSessions)
            : base(Resources.JoinSession)
        {
            this.availableSessions = availableSessions;

            foreach (AvailableNetworkSession availableSession in availableSessions)
            {
                MenuEntry sessionMenuEntry = new MenuEntry(availableSession.HostGamertag);
                sessionMenuEntry.Selected += AvailableSessionMenuEntrySelected;
                MenuEntries.Add(sessionMenuEntry);
            }

            MenuEntry backMenuEntry = new MenuEntry(Resources.Back);
            backMenuEntry.Selected += OnCancel;
            MenuEntries.Add(backMenuEntry);
        }

        public override void UnloadContent()
        {
            availableSessions.Dispose();

            base.UnloadContent();
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when a session entry is selected. The sessions' entries come first,
        /// so the selected entry is the session's place in the collection.
        /// </summary>
        void AvailableSessionMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            try
            {
                // Begin an asynchronous join.
                IAsyncResult asyncResult = NetworkSession.BeginJoin(availableSessions[selectedEntry],
                                                                    null, null);

                // Make the busy screen.
                NetworkBusyScreen busyScreen = new NetworkBusyScreen(asyncResult);

                // Hook up an event to trigger when the join completes.
                busyScreen.OperationCompleted += JoinSessionOperationCompleted;

                // Activate the screen.
                ScreenManager.AddScreen(busyScreen, ControllingPlayer);
            }
            catch (Exception exception)
            {
                NetworkErrorScreen errorScreen = new NetworkErrorScreen(exception);
                ScreenManager.AddScreen(errorScreen, ControllingPlayer);
            }
        }

        /// <summary>
        /// Event handler for when the join completes.
        /// </summary>
        void JoinSessionOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            try
            {
                // End the async call which was performing the join.
                NetworkSession networkSession = NetworkSession.EndJoin(e.AsyncResult);

                // Create a component to manage the session.
                NetworkSessionComponent.Create(ScreenManager, networkSession);

                // Make the lobby screen.
                ScreenManager.AddScreen(new LobbyScreen(networkSession), null);
            }
            catch (Exception exception)
            {
                NetworkErrorScreen errorScreen = new NetworkErrorScreen(exception);
                ScreenManager.AddScreen(errorScreen, ControllingPlayer);
            }
        }

        #endregion
    }
}

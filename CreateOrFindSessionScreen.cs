using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

namespace Avatar_Showdown
{
    /// <summary>
    /// The create or find session screen lets the player create a new
    /// network session, or search for existing sessions to join.
    /// </summary>
    internal class CreateOrFindSessionScreen : MenuScreen
    {
        /// <summary>
        /// Session type passed unchanged to ChooseGamers, BeginCreate and BeginFind.
        /// </summary>
        private NetworkSessionType sessionType;
        private MenuEntry createSessionMenuEntry;
        private MenuEntry backMenuEntry;
        private PlayMode playMode;
        private string text;

        public CreateOrFindSessionScreen(NetworkSessionType sessionType, PlayMode playMode) :
            base(GetMenuTitle(playMode))
        {
            this.sessionType = sessionType;
            this.playMode = playMode;
            // Only a solo match keeps the zombie flags, and always has its star-and-bed scene; local
            // and Live play always start with both cleared.
            if (playMode != PlayMode.Solo)
            {
                Sts.zombieMode = false;
                Sts.reallyZombieMode = false;
            }
            else
            {
                Sts.zombieMode = true;
            }
            // Create our menu entries.
            createSessionMenuEntry = new MenuEntry(Resources.CreateSession);
            MenuEntry findSessionsMenuEntry = new MenuEntry(Resources.FindSessions);
            backMenuEntry = new MenuEntry(Resources.Back);

            // Hook up menu event handlers.
            createSessionMenuEntry.Selected += CreateSessionMenuEntrySelected;
            findSessionsMenuEntry.Selected += FindSessionsMenuEntrySelected;
            backMenuEntry.Selected += OnCancel;

            // Outside Live mode the menu stays empty, since LoadContent selects Create Session
            // automatically and Draw skips the base menu.
            if (playMode == PlayMode.Live)
            {
                // Add entries to the menu.
                MenuEntries.Add(createSessionMenuEntry);
                MenuEntries.Add(findSessionsMenuEntry);
                MenuEntries.Add(backMenuEntry);
            }
        }

        public override void LoadContent()
        {
            // Non-Live modes skip the menu and create the session straight away. Without a
            // controlling player, player one is used as the selecting pad.
            if (playMode != PlayMode.Live)
            {
                if (ControllingPlayer != null)
                {
                    createSessionMenuEntry.OnSelectEntry(ControllingPlayer.Value);
                }
                else
                {
                    createSessionMenuEntry.OnSelectEntry(PlayerIndex.One);
                }
            }

            // Set after the automatic create, so it is assigned before base.LoadContent runs.
            text = "Did you know?\n\nYour online scores won't\nbe effected by lag or\nwhether or not you are host.\n\nIt's magic!";
            base.LoadContent();
        }

        /// <summary>
        /// Gets the title to display for the menu, which depends on
        /// whether this is a games for Windows or offline session.
        /// </summary>
        private static string GetMenuTitle(PlayMode playMode)
        {
            // Any PlayMode other than Solo, Local or Live throws here, inside the constructor
            // call, before any state is set.
            switch (playMode)
            {
                case PlayMode.Solo: return Resources.SinglePlayer;
                case PlayMode.Local: return Resources.LocalMatch;
                case PlayMode.Live: return Resources.PlayerMatch;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Event handler for when the Create Session menu entry is selected.
        /// </summary>
        private void CreateSessionMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Any exception from gamer checks or starting the create shows the error screen
            // instead of a busy screen.
            try
            {
                // Make sure the right gamers are signed in.
                NetworkSessionComponent.ChooseGamers(sessionType, playMode, e.PlayerIndex);

                // Add ourselves to the session.
                List<SignedInGamer> gamersToAdd = new List<SignedInGamer>();
                // The selecting pad's gamer is the only one in the creation list.
                gamersToAdd.Add(Functions.GetSignedInGamer(e.PlayerIndex));

                // Set the networking mode.
                NetworkSessionProperties properties = new NetworkSessionProperties();
                // Slot 0 of the session properties carries the play mode as an int, so it can be
                // read back from the session.
                properties[(int)SessionProperties.PlayMode] = (int)playMode;

                // Create the new session.
                IAsyncResult asyncResult = NetworkSession.BeginCreate(sessionType, gamersToAdd,
                                                                      Sts.MaxPlayers, 0,
                                                                      properties, null, null);

                // Make the busy screen.
                NetworkBusyScreen busyScreen = new NetworkBusyScreen(asyncResult);

                // Hook up an event to trigger when this succeeds.
                busyScreen.OperationCompleted += CreateSessionOperationCompleted;

                // Activate the screen.
                ScreenManager.AddScreen(busyScreen, ControllingPlayer);
            }
            catch (Exception ex)
            {
                NetworkErrorScreen errorScreen = new NetworkErrorScreen(ex);
                ScreenManager.AddScreen(errorScreen, ControllingPlayer);
            }
        }

        /// <summary>
        /// Event handler for when the operation to create a session completes.
        /// </summary>
        private void CreateSessionOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            try
            {
                // End the async call which was performing the session creation.
                NetworkSession networkSession = NetworkSession.EndCreate(e.AsyncResult);

                // The three checks are independent; a mode matching none of them leaves the
                // session's simulated latency and loss unchanged. Packet loss is a fraction, so
                // 0.10 drops one packet in ten.
                if (Sts.LatencyMode == LatencyMode.None)
                {
                    networkSession.SimulatedLatency = TimeSpan.FromMilliseconds(0);
                    networkSession.SimulatedPacketLoss = 0;
                }

                if (Sts.LatencyMode == LatencyMode.Low)
                {
                    networkSession.SimulatedLatency = TimeSpan.FromMilliseconds(50);
                    networkSession.SimulatedPacketLoss = 0.10f;
                }

                if (Sts.LatencyMode == LatencyMode.High)
                {
                    networkSession.SimulatedLatency = TimeSpan.FromMilliseconds(200);
                    networkSession.SimulatedPacketLoss = 0.50f;
                }

                // Create a component to manage the session.
                NetworkSessionComponent.Create(ScreenManager, networkSession);

                // Make the lobby screen.
                ScreenManager.AddScreen(new LobbyScreen(networkSession), null);
            }
            catch (Exception ex)
            {
                // Create the error screen.

                NetworkErrorScreen errorScreen = new NetworkErrorScreen(ex);
                ScreenManager.AddScreen(errorScreen, ControllingPlayer);
            }
        }

        /// <summary>
        /// Event handler for when the user selects the Find Sessions menu entry.
        /// </summary>
        private void FindSessionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            try
            {
                // Make sure the right gamers are signed in.
                IEnumerable<SignedInGamer> gamersToUse =
                            NetworkSessionComponent.ChooseGamers(sessionType, playMode,
                                                                 ControllingPlayer.Value);

                IAsyncResult asyncResult =
                    NetworkSession.BeginFind(sessionType, gamersToUse, null, null, null);

                // Make the busy screen.
                NetworkBusyScreen busyScreen = new NetworkBusyScreen(asyncResult);

                // Hook up an event to trigger when the async operation completes.
                busyScreen.OperationCompleted += FindSessionsOperationCompleted;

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
        /// Event handler for when the find session operation completes.
        /// </summary>
        private void FindSessionsOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            // Each branch assigns the screen, so exactly one screen is added after the try.
            GameScreen screen;

            try
            {
                AvailableNetworkSessionCollection availableSessions =
                    NetworkSession.EndFind(e.AsyncResult);

                // An empty result is disposed here because nothing else takes it. A non-empty one
                // is passed on undisposed, so the join screen owns it.
                if (availableSessions.Count == 0)
                {
                    availableSessions.Dispose();
                    screen = new MessageBoxScreen(Resources.NoSessionsFound, false);
                }
                else
                {
                    screen = new JoinSessionScreen(availableSessions);
                }
            }
            catch (Exception exception)
            {
                screen = new NetworkErrorScreen(exception);
            }

            ScreenManager.AddScreen(screen, ControllingPlayer);
        }

        public override void Draw(GameTime gameTime)
        {
            // Non-Live modes draw nothing, which hides the empty menu while the automatic create
            // runs.
            if (playMode == PlayMode.Live)
            {
                base.Draw(gameTime);
            }
        }
    }
}

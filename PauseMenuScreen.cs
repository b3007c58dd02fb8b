using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace Avatar_Showdown
{
    /// <summary>
    /// The pause menu comes up over the top of the game,
    /// giving the player options to resume or quit.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {
        #region Fields

        NetworkSession networkSession;

        #endregion

        #region Initialization


        /// <summary>
        /// A null session means single player or a local game, which shows Quit Game. With a
        /// session, the host sees End Session and others Leave Session, and both go to the same
        /// handler.
        /// </summary>
        public PauseMenuScreen(NetworkSession networkSession)
            : base(Resources.Paused)
        {
            this.networkSession = networkSession;

            // Flag that there is no need for the game to transition
            // off when the pause menu is on top of it.
            IsPopup = true;

            // Create our menu entries.
            MenuEntry resumeGameMenuEntry = new MenuEntry(Resources.ResumeGame);

            // Resume reuses the cancel handler, which closes the popup.
            resumeGameMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);

            // single player or system link menu
            if (networkSession == null)
            {
                MenuEntry quitGameMenuEntry = new MenuEntry(Resources.QuitGame);
                quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;
                MenuEntries.Add(quitGameMenuEntry);
            }
            else
            {
                string hostOption =
                   networkSession.IsHost ? Resources.EndSession : Resources.LeaveSession;

                MenuEntry quitGameMenuEntry = new MenuEntry(hostOption);
                quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;
                MenuEntries.Add(quitGameMenuEntry);
            }
        }


        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // No confirmation box is shown; selecting quit goes straight to the accepted handler.
            ConfirmQuitMessageBoxAccepted(sender, e);
        }


        /// <summary>
        /// Ends the session, resets the level progress and
        /// returns to the main menu.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {

            // The session is ended first. Level progress is then reset to 1 so the next run starts
            // from the first level.
            NetworkSessionComponent.EndSessionImmediately(ScreenManager);
            Sts.justQuitMatch = true;
            Sts.CurrentLevel = 1;
            Sts.LowestLevel = 1;
            Functions.GoToMainMenu(null, ControllingPlayer);
        }

        void ReturnToLobbyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // EndGame is called only while the session is Playing.
            if (networkSession.SessionState == NetworkSessionState.Playing)
                networkSession.EndGame();
        }

        void LeaveSessionMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            NetworkSessionComponent.LeaveSession(ScreenManager, e.PlayerIndex);
        }

        public override void Draw(GameTime gameTime)
        {
            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Draw the menu with the base class.
            base.Draw(gameTime);
        }

        #endregion
    }
}

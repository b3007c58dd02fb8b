using System;
using Microsoft.Xna.Framework.Net;

namespace Avatar_Showdown
{
    /// <summary>
    /// Lets a single player pick the star to face before a solo match starts. Cancel goes back to
    /// the main menu.
    /// </summary>
    class DifficultyScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public DifficultyScreen()
            : base(Resources.SinglePlayer)
        {
            // Create our menu entries.
            MenuEntry easyMenuEntry = new MenuEntry(Resources.EasyMode);
            MenuEntry hardMenuEntry = new MenuEntry(Resources.HardMode);

            // Hook up menu event handlers.
            easyMenuEntry.Selected += DifficultyMenuEntrySelected;
            hardMenuEntry.Selected += DifficultyMenuEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(easyMenuEntry);
            MenuEntries.Add(hardMenuEntry);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// The entry's place is the star level: 0 for easy, 1 for hard. The pad that chose signs in
        /// first; the solo session is then created for it.
        /// </summary>
        void DifficultyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Sts.StarLevel = selectedEntry;

            ProfileSignInScreen signIn = new ProfileSignInScreen(NetworkSessionType.Local);
            signIn.ProfileSignedIn += (object s, EventArgs a) =>
                ScreenManager.AddScreen(new CreateOrFindSessionScreen(NetworkSessionType.Local, PlayMode.Solo), e.PlayerIndex);
            ScreenManager.AddScreen(signIn, e.PlayerIndex);
        }

        #endregion
    }
}

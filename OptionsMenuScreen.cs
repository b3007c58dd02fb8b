using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;

namespace Avatar_Showdown
{
    /// <summary>
    /// The options screen is brought up over the top of the main menu
    /// screen, and gives the user a chance to configure the game
    /// in various hopefully useful ways.
    /// </summary>
    internal class OptionsMenuScreen : MenuScreen
    {
        #region Fields

        MenuEntry volumeMenuEntry;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public OptionsMenuScreen()
            : base("Options")
        {
            // Create our menu entries.
            volumeMenuEntry = new MenuEntry(string.Empty);

            // The volume text is filled in even though only Back is added to the menu.
            SetMenuEntryText();

            MenuEntry backMenuEntry = new MenuEntry("back");

            // Hook up menu event handlers.
            volumeMenuEntry.Selected += VolumeMenuEntrySelected;

            backMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(backMenuEntry);
        }

        /// <summary>
        /// Fills in the latest values for the options screen menu text.
        /// </summary>
        void SetMenuEntryText()
        {
            volumeMenuEntry.Text = "Volume: " + SoundEffect.MasterVolume;
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when the music volume entry is selected.
        /// </summary>
        void VolumeMenuEntrySelected(object sender, EventArgs e)
        {
            // Adds 0.1 per press with no wrap or clamp at 1.
            SoundEffect.MasterVolume = SoundEffect.MasterVolume + .1f;
            SetMenuEntryText();
        }


        /// <summary>
        /// Event handler for when the Back button is selected.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            base.OnCancel(playerIndex);
        }


        #endregion
    }
}

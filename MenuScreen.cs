using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using System.Linq;

namespace Avatar_Showdown
{
    /// <summary>
    /// Base for vertical menus. Up and down wrap around, the triggers jump to either end, and
    /// Cancel exits the screen unless overridden.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        /// <summary>
        /// Gets the list of menu entries, so derived classes can add
        /// or change the menu contents.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        /// <summary>
        /// When false, moving and selecting are ignored and no entry is drawn highlighted. Cancel
        /// still works.
        /// </summary>
        protected bool cursorEnabled = true;
        protected bool drawScroll = true;
        protected List<MenuEntry> menuEntries = new List<MenuEntry>();
        protected Rectangle scrollRectangle;
        protected int selectedEntry = 0;
        string menuTitle;
        protected Vector2 menuEntriesCorner;

        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;
            menuEntriesCorner = new Vector2(Sts.ScreenBoundsSafe.Left + 20, 150);

            TransitionOnTime = TimeSpan.FromSeconds(0.25);
            TransitionOffTime = TimeSpan.FromSeconds(0.15);

        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;
            if (cursorEnabled)
            {
                // Move to the previous menu entry?
                if (input.IsMenuUp(ControllingPlayer))
                {
                    // Moving up from the first entry wraps to the last. On an empty menu this
                    // leaves -1, which the range checks below ignore.
                    selectedEntry--;
                    Assets.sfx_menu_move.Play(1, -0.02f, 0);
                    if (selectedEntry < 0)
                        selectedEntry = menuEntries.Count - 1;
                }
                // Move to the next menu entry?
                if (input.IsMenuDown(ControllingPlayer))
                {
                   Assets.sfx_menu_move.Play(1, 0, 0);
                    selectedEntry++;

                    if (selectedEntry >= menuEntries.Count)
                        selectedEntry = 0;
                }
                // Accept or cancel the menu?
                if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
                {
                    Assets.sfx_menu_accept.Play();
                    OnSelectEntry(selectedEntry, playerIndex);
                }
                // The triggers listen to any controller, not just ControllingPlayer. If both are
                // pressed in the same frame, the left one wins.
                if (input.IsNewButtonPress(Buttons.LeftTrigger, null, out playerIndex))
                {
                    Assets.sfx_menu_move.Play();
                    selectedEntry = 0;
                }
                else
                    if (input.IsNewButtonPress(Buttons.RightTrigger, null, out playerIndex))
                    {
                        Assets.sfx_menu_move.Play();
                        selectedEntry = menuEntries.Count - 1;
                    }
            }

            // Checked outside the cursorEnabled block so the player can always back out.
            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                Assets.sfx_menu_move.Play();
                OnCancel(playerIndex);
            }
        }

        /// <summary>
        /// Raised when a menu entry is selected.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            // Does nothing while the cursor is disabled or the index is out of range, such as -1
            // on an empty menu.
            if (cursorEnabled)
                if ((entryIndex >= 0) && (entryIndex < menuEntries.Count))
                    menuEntries[selectedEntry].OnSelectEntry(playerIndex);
        }

        /// <summary>
        /// Raised when the menu is moved right.
        /// </summary>
        protected virtual void OnMenuRight(int entryIndex, PlayerIndex playerIndex)
        {
            if ((entryIndex >= 0) && (entryIndex < menuEntries.Count))
                menuEntries[selectedEntry].OnEntryRight(playerIndex);
        }

        /// <summary>
        /// Raised when the menu is moved left.
        /// </summary>
        protected virtual void OnMenuLeft(int entryIndex, PlayerIndex playerIndex)
        {
            if ((entryIndex >= 0) && (entryIndex < menuEntries.Count))
                menuEntries[selectedEntry].OnEntryLeft(playerIndex);
        }

        /// <summary>
        /// Raised when the user cancels the menu.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        /// <summary>
        /// Raised when the user cancels the menu.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            // Matches EventHandler<PlayerIndexEventArgs>, so it can be attached directly to events
            // such as a message box's Accepted or Cancelled.
            OnCancel(e.PlayerIndex);
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Update each nested MenuEntry object.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                // Only the active screen marks an entry as selected. Unlike Draw, this does not
                // also require cursorEnabled.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }


        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;
            SpriteFont font = this.ScreenManager.Font;

            // The scroll area is grown by 50 on the left and right and 75 on the top and bottom.
            int scrollBorder = 50;

            // set up the Rectangle which houses the menu entries and
            // calculates the position of the first one
            Rectangle rectangle = new Rectangle(0, 0, 1, 1);
            Vector2 position = menuEntriesCorner;
            position.X = Sts.ScreenBounds.Center.X;

            // update each menu entry's location in turn
            float totalHeight = 0;
            float maxWidth = 0;


            // First pass: sum the entry heights and find the widest entry, so the block can be
            // centred vertically before anything is drawn.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                Vector2 size = menuEntries[i].GetSize(this);
                totalHeight += size.Y;
                if (size.X > maxWidth)
                    maxWidth = size.X;
            }

            // Calculate the position of the rectangle based off of the position Vector2 value
            rectangle.X = (int)(position.X - Assets.font_large.MeasureString("X").X / 2f);
            // Centres the block vertically, 40 below the safe centre.
            position.Y = Sts.ScreenBoundsSafe.Center.Y - totalHeight / 2 + 40;
            rectangle.Y = (int)(position.Y - Assets.font_large.MeasureString("X").Y / 2f);

            // Set up the parameters of the rectangle
            rectangle.Height = (int)totalHeight;
            rectangle.Width = (int)(maxWidth);

            // Calculate the ratio of the transition (0=finished, 1=not started)
            double transitionAmount = Math.Pow(TransitionPosition, 2);

            rectangle.X =(int)( position.X );

            rectangle.Inflate(scrollBorder, (int)(scrollBorder * 1.5f));

            // Stored for other code to use; this method never draws it.
            scrollRectangle = rectangle;

            // Begin and End are skipped entirely when there are no entries.
            if (menuEntries.Count > 0)
            {
                spriteBatch.Begin();

                for (int i = 0; i < menuEntries.Count; i++)
                {
                    MenuEntry menuEntry = menuEntries[i];

                    bool isSelected = IsActive && (i == selectedEntry) && cursorEnabled;

                    menuEntry.Draw(this, position, isSelected, gameTime);

                    // move down for the next entry the size of this entry
                    position.Y += menuEntry.GetSize(this).Y;

                }

                 spriteBatch.End();

            }

        }
    }
}

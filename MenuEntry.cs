using System;

#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Avatar_Showdown
{
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen.
    /// </summary>
    class MenuEntry
    {
        #region Fields

        // The text to be displayed for this entry.
        string text;
        /// <summary>
        /// Ranges from 0 (deselected look) to 1 (selected look) and is moved by Update.
        /// </summary>
        float selectionFade;
        /// <summary>
        /// Holds the selection state from the last Draw, so a fresh colour is picked only on the
        /// frame an entry becomes selected.
        /// </summary>
        bool wasSelected = false;

        public Color randomColor = Color.White;
        #endregion

        #region Properties


        /// <summary>
        /// Gets or sets the text of this menu entry.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        #endregion

        #region Events


        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;



        /// <summary>
        /// Event raised when the menu entry is moved right.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> MenuRight;


        /// <summary>
        /// Event raised when the menu entry is moved left
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> MenuLeft;


        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            // With no subscribers nothing is raised.
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }


        /// <summary>
        /// Method for raising the MenuRight event.
        /// </summary>
        protected internal virtual void OnEntryRight(PlayerIndex playerIndex)
        {
            if (MenuRight != null)
                MenuRight(this, new PlayerIndexEventArgs(playerIndex));
        }

        /// <summary>
        /// Method for raising the MenuLeft event.
        /// </summary>
        protected internal virtual void OnEntryLeft(PlayerIndex playerIndex)
        {
            if (MenuLeft != null)
                MenuLeft(this, new PlayerIndexEventArgs(playerIndex));
        }

        #endregion


        #region Constructor

        
        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>
        public MenuEntry(string text)
        {
            this.text = text;

            // Gives the entry a colour before it is first selected, since Draw only re-rolls it on
            // a selection change.
            randomColor = Tools.GetRandomNormalColor();
        }

        #endregion

        

        /// <summary>
        /// Updates the menu entry.
        /// </summary>
        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            // When the menu selection changes, entries gradually fade between
            // their selected and deselected appearance, rather than instantly
            // popping to the new state.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 8;

            // A full fade takes 1/8 second. The clamp keeps the value within 0 to 1.
            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }


        /// <summary>
        /// Draws the menu entry. This can be overridden to customize the appearance.
        /// </summary>
        public virtual void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
        {
            // Only a change from unselected to selected picks a new colour. An entry that stays
            // selected keeps the same colour instead of flickering each frame.
            if (!wasSelected)
            {
                if (isSelected)
                    randomColor = Tools.GetRandomNormalColor();
            }
            wasSelected = isSelected;


            // Unselected entries are always black. Only the selected one shows its random colour.
            Color color = isSelected ? randomColor : Color.Black;

            bool animateWhenSelected = false;


            if (animateWhenSelected)
            {
                color = isSelected ? new Color(100, 100, 210) : Color.Black;
            }

            // Pulsate the size of the selected menu entry.
            double time = gameTime.TotalGameTime.TotalSeconds;

            // Ranges 0 to 2, so the animated scale ranges from 0.8 to 0.88.
            float pulsate = (float)Math.Sin(time * 6) + 1;

            float scale = animateWhenSelected ? (1 + 0.05f * pulsate) * 0.8f : 1;

            // Modify the alpha to fade text out during transitions.
            color.A = screen.TransitionAlpha;

            ScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont font = screenManager.Font;

            string t;
            // These three resource strings keep their case. Every other entry is drawn
            // upper-cased.
            if (text == Resources.SellBuy || text == Resources.SellBuy2 || text == Resources.SellNo)
                t = text;
            else
                t = text.ToUpper();

            // The origin is half the scaled line height and half the scaled width of the drawn
            // string, so the position passed in marks the text's centre.
            Vector2 origin = new Vector2(0, font.LineSpacing / 2) * scale;
            origin.X = font.MeasureString(t).X / 2f * scale;

            // Draw text, centered on the origin.
            Color sColor = animateWhenSelected ? Color.LightGray : Tools.ColorInverse(randomColor);
            sColor.A = screen.TransitionAlpha;

            Tools.drawOutlineText(font, spriteBatch, t, position - origin,
                2, 16, color, sColor, scale);
        }


        /// <summary>
        /// Queries how much space this menu entry requires.
        /// </summary>
        public virtual Vector2 GetSize(MenuScreen screen)
        {
            // Height is one line spacing whatever the text.
            return new Vector2(screen.ScreenManager.Font.MeasureString(text).X,
                screen.ScreenManager.Font.LineSpacing);
        }
    }
}

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Avatar_Showdown
{
    /// <summary>
    /// Pop-up yes/no box drawn over the screens beneath it. Accepted and Cancelled report which
    /// controller answered, which matters when ControllingPlayer is null and any pad may respond.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        string message;
        private Texture2D gradientTexture;
        Color borderColor;
        Color backgroundColor;
        Color textForeColor;
        Color textBackColor;
        Color white;

        public event System.EventHandler<PlayerIndexEventArgs> Accepted;
        public event System.EventHandler<PlayerIndexEventArgs> Cancelled;
        bool includeUsageText;

        /// <summary>
        /// Shows the A "yes" and B "no" hints by default.
        /// </summary>
        public MessageBoxScreen(string message)
            : this(message, true) { }

        public MessageBoxScreen(string message, bool includeUsageText)
        {
            this.message = message;
            this.includeUsageText = includeUsageText;

            // Marked as a popup so the screens underneath keep drawing and can be dimmed behind
            // the box.
            IsPopup = true;

            TransitionOnTime = System.TimeSpan.FromSeconds(0.2);
            TransitionOffTime = System.TimeSpan.FromSeconds(0.2);
            // GetRandomNormalColor never returns the same colour twice in a row, so the border and
            // the text outline always differ.
            borderColor = Tools.GetRandomNormalColor();
            backgroundColor = Color.Black;
            textForeColor = Color.Black;
            textBackColor = Tools.GetRandomNormalColor();
            white = Color.White;
        }


        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;           
            gradientTexture = Assets.tx_gradient;
            
        }



        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // We pass in our ControllingPlayer, which may either be null (to
            // accept input from any player) or a specific index. If we pass a null
            // controlling player, the InputState helper returns to us which player
            // actually provided the input. We pass that through to our Accepted and
            // Cancelled events, so they can tell which player triggered them.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // Raise the accepted event, then exit the message box.
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));
                Assets.sfx_menu_accept.Play();
                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));
                Assets.sfx_menu_accept.Play();
                ExitScreen();
            }
        }


        public override void Draw(GameTime gameTime)
        {
            // Darken down any other screens that were drawn beneath the popup.

            // Center the message text in the viewport.

            borderColor.A = TransitionAlpha;
            // Fill alpha runs from 0 when fully off to 180 when fully on, so the box stays partly
            // see-through.
            backgroundColor.A = (byte)((1f-TransitionPosition) * 180);
            textBackColor.A = TransitionAlpha;
            textForeColor.A = TransitionAlpha;
            white.A = TransitionAlpha;

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont spriteFont = ScreenManager.Font;

            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = spriteFont.MeasureString(message);
            Vector2 textPosition = (viewportSize - textSize) / 2;
            // Text is centred, then moved 10 pixels down.
            textPosition.Y += 10;
            // Pads the text by 64 on each side and 36 above and below.
            Rectangle boxRectangle = new Rectangle((int)textPosition.X - 64, (int)textPosition.Y - 36, (int)textSize.X + 128, (int)textSize.Y + 72);
            // Extra height makes room for the button row drawn below the message.
            boxRectangle.Height += 80;
            // The button row starts 60 to the right of the text and directly under it.
            Vector2 usageOffset = textPosition;
            usageOffset.X += 60;
            usageOffset.Y += spriteFont.MeasureString(message).Y;
            // Labels sit 5 pixels lower than the button icons so they line up beside them.
            Vector2 shadowOffset = new Vector2(0f, 5f);
            spriteBatch.Begin();
            Tools.DrawBorder(spriteBatch, boxRectangle, 0, borderColor, 4);
            spriteBatch.Draw(Assets.tx_gradient, boxRectangle, backgroundColor);
            Tools.drawOutlineText(spriteFont, spriteBatch, message, textPosition, 2, 16, textForeColor, textBackColor, 1);
            if (includeUsageText)
            {
                spriteBatch.Draw(Assets.button_A, usageOffset, white);
                usageOffset.X += (Assets.button_A.Width + 5);
                Tools.drawOutlineText(spriteFont, spriteBatch, " yes", usageOffset+shadowOffset, 2, 16, textForeColor, textBackColor, 1);
                usageOffset.X += spriteFont.MeasureString(" yes").X + 100;
                spriteBatch.Draw(Assets.button_B, usageOffset, white);
                usageOffset.X += (Assets.button_A.Width + 5);
                Tools.drawOutlineText(spriteFont, spriteBatch, " no", usageOffset + shadowOffset, 2, 16, textForeColor, textBackColor, 1);
            }
            else
            {
                // Without usage text, only the A icon is drawn, centred across the safe area on
                // the same row.
                usageOffset.X = Sts.ScreenBoundsSafe.Center.X - Assets.button_A.Width / 2f;
                spriteBatch.Draw(Assets.button_A, usageOffset, white);
            }
            spriteBatch.End();
        }
    }
}

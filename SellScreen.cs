/*
 * Shows a purchase pitch with two buy entries and a decline entry. A buy opens the marketplace if
 * the selecting gamer is on Live with purchase privileges; otherwise it shows a message box.
 * HandleInput checks the trial state on each pass: once the game is no longer a trial it sets
 * hasBought, then exits on the next pass. Declining resets the current and lowest level to 1 and
 * exits, and cancel does nothing, so the player has to choose an entry. Draw lays its own bordered
 * panel and menu under an outlined title and pitch text.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Avatar_Showdown
{
    /// <summary>
    /// The sell screen tells trial players why they should buy the full game.
    /// </summary>
    internal class SellScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Turns true on the first input pass after trial mode ends; the pass after that exits the
        /// screen.
        /// </summary>
        bool hasBought;

        string text = "";
        string titleText = "";

        Vector2 textSize;

        /// <summary>
        /// Shared by the measurement at construction and by the draw call for the pitch text, so
        /// both use the same scale.
        /// </summary>
        float scale = 1;

        PlayMode playMode;

        /// <summary>
        /// Player index of the most recent Buy selection.
        /// </summary>
        PlayerIndex outIndex;

        /// <summary>
        /// Chosen at random once per screen; its alpha is reset from TransitionAlpha every Draw.
        /// </summary>
        Color borderColor;
        Color backgroundColor;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SellScreen(PlayMode playMode)
            : base("")
        {
            hasBought = false;
            this.playMode = playMode;
            borderColor = Tools.GetRandomNormalColor();
            backgroundColor = Color.Black;

            titleText = "WHY SHOULD YOU BUY?";

            text += "-Unlock the most intense vibrations you'll ever feel!\n\n";

            text += "-Co-op massage online with friends or strangers!\n\n";

            text += "-Get massaged by a lovely duo of fancy ladies!\n\n";

            text += "-Help us fund our next game, \"CalleVo: Unstoppable\"";

            // Measured once with the small font, because the pitch text does not change after
            // construction.
            textSize = Assets.font_small.MeasureString(text) * scale;

            // Create our menu entries.

            MenuEntry buyMenuEntry = new MenuEntry(Resources.SellBuy);
            MenuEntry buyMenuEntry2 = new MenuEntry(Resources.SellBuy2);
            MenuEntry noMenuEntry = new MenuEntry(Resources.SellNo);
            
            // Both buy entries share this handler, so they behave the same.
            buyMenuEntry.Selected += buySelected;
            buyMenuEntry2.Selected += buySelected;
            noMenuEntry.Selected += noSelected;

            MenuEntries.Add(buyMenuEntry);
            MenuEntries.Add(buyMenuEntry2);
            MenuEntries.Add(noMenuEntry);
        }

        /// <summary>
        /// Event handler for when a Buy menu entry is selected.
        /// </summary>

        void buySelected(object sender, PlayerIndexEventArgs e)
        {
            outIndex = e.PlayerIndex;

            // Check that the right gamers are signed in.
            SignedInGamer gamer = Functions.GetSignedInGamer(e.PlayerIndex);

            // A null gamer, a gamer not on Live, or one without purchase privileges all fall
            // through to the sign-in message.
            if ((gamer != null) && gamer.IsSignedInToLive &&
                gamer.Privileges.AllowPurchaseContent)
            {
                // We might not have content privileges if we are signed
                // in to LIVE with a Silver account.
                Guide.ShowMarketplace(e.PlayerIndex);
            }
            else
            {
                // Tell the user to sign in with one of their LIVE Gold cards.
                string message = "You must sign in with a LIVE\n" +
                                 "enabled gamertag with purchasing\n" +
                                 "privileges to buy the game.";

                ScreenManager.AddScreen(new MessageBoxScreen(message, false), null);
            }
        }

        /// <summary>
        /// Declining puts progress back at level 1 before leaving the screen.
        /// </summary>
        void noSelected(object sender, PlayerIndexEventArgs e)
        {
            Sts.CurrentLevel = 1;
            Sts.LowestLevel = 1;
            ExitScreen();
        }

        /// <summary>
        /// Left empty so the cancel button can't dismiss the screen; the player has to pick an
        /// entry.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            // The trial check only runs while hasBought is false. After it flips, each later pass
            // calls ExitScreen.
            if (!hasBought)
            {
                if (!Guide.IsTrialMode)
                {
                    this.hasBought = true;
                }
            }
            else
            {
                this.ExitScreen();
            }
        }

        /// <summary>
        /// A helper method shared between the Host and Join menu handlers.
        /// Either creates or joins a network session.
        /// </summary>
        void CreateOrFindSession(NetworkSessionType sessionType, PlayMode playmode,
                                 PlayerIndex playerIndex)
        {
            // Split-screen sessions need two sets of signed-in gamer input.
            ProfileSignInScreen profileSignIn = new ProfileSignInScreen(sessionType);

            // The handler captures sessionType, playmode and playerIndex, so the session screen is
            // built with these values, and only once the sign-in screen raises ProfileSignedIn.
            profileSignIn.ProfileSignedIn += delegate
            {
                GameScreen screen = new CreateOrFindSessionScreen(sessionType, playmode);

                ScreenManager.AddScreen(screen, playerIndex);
            };
            ScreenManager.AddScreen(profileSignIn, playerIndex);
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws the sales pitch.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Border alpha follows the screen's transition, so the frame fades in and out with it.
            borderColor.A = TransitionAlpha;
            // The background alpha runs from 180 when the screen is fully on (TransitionPosition
            // 0) down to 0 when it is fully off; halfway gives 90.
            backgroundColor.A = (byte)((1f - TransitionPosition) * 180f);
            // baseDraw opens and closes its own sprite batch, so it has to finish before the Begin
            // below. It puts the panel and menu under the title and text.
            baseDraw(gameTime);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();
            Microsoft.Xna.Framework.Graphics.Color outlineColor = Microsoft.Xna.Framework.Graphics.Color.White;
            outlineColor.A = TransitionAlpha;
            Microsoft.Xna.Framework.Graphics.Color textColor = Microsoft.Xna.Framework.Graphics.Color.Black;
            textColor.A = TransitionAlpha;

            float titleScale = 1.0f;
            // Centres the title on the safe area: a 300-pixel-wide title starts 150 pixels left of
            // the centre, 25 below the safe top.
            Vector2 size = Assets.font_large.MeasureString(titleText) * titleScale;
            Vector2 pos = new Vector2(Sts.ScreenBoundsSafe.Center.X, Sts.ScreenBoundsSafe.Top + 25);
            pos.X -= size.X/2;

            // Title outline: 16 white copies on a circle of radius 5 under black text.
            Tools.drawOutlineText(Assets.font_large, spriteBatch, titleText, pos, 5, 16, textColor, outlineColor, titleScale);

            Vector2 textPosition = new Vector2(Sts.ScreenBoundsSafe.Left, Sts.ScreenBoundsSafe.Top);

            textPosition += new Vector2(25, 70);


            // The pitch text starts 25 right and 70 down from the safe top-left, plus the title
            // height minus 25. A 50-pixel title puts it 95 below the top.
            textPosition.Y += (size.Y - 25);
            // Same outline pattern as the title, with a radius of 1.5 and the small font.
            drawOutlineText(Assets.font_small, spriteBatch, text, textPosition, 1.5f, 16, textColor, outlineColor, scale);
            spriteBatch.End();
        }

        /// <summary>
        /// Draws count copies of the text in backColor, spread at angles TwoPi/count·(i+1) and
        /// pushed offset units along Tools.RadiansToVector's direction, then the foreColor copy
        /// last so it sits on top.
        /// </summary>
        public static void drawOutlineText(SpriteFont font, SpriteBatch spriteBatch, string text, Vector2 position, float offset, int count, Color foreColor, Color backColor, float scale)
        {

            

            for (int i = 0; i < count; ++i)
            {
                Vector2 realPos = position + Tools.RadiansToVector((MathHelper.TwoPi / count) * (i + 1)) * offset;
                spriteBatch.DrawString(font, text, realPos, backColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            }

            spriteBatch.DrawString(font, text, position, foreColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Draws the screen's panel and menu entries in place of the base menu drawing. The shared
        /// ScreenManager.Font is left set to the large font when it returns.
        /// </summary>
        private void baseDraw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // A panel three-fifths of the safe width and 20 pixels taller than the safe height,
            // centred on the safe area. A 1000-pixel safe width gives a 600-pixel panel starting
            // 200 right of the safe left edge.
            Rectangle rectangle = new Rectangle(0, 0, Sts.ScreenBoundsSafe.Width * 3/5, Sts.ScreenBoundsSafe.Height + 20);
            rectangle.X = Sts.ScreenBoundsSafe.Center.X - rectangle.Width/2;
            rectangle.Y = Sts.ScreenBoundsSafe.Center.Y - rectangle.Height / 2;

            Vector2 pos = menuEntriesCorner;

            // calculate the total height of all the menu entries
            float totalHeight = 0;
            float widestWidth = 0;
            for (int i = 0; i < menuEntries.Count; i++)
            {
                Vector2 size = menuEntries[i].GetSize(this);
                totalHeight += size.Y;

                if (size.X > widestWidth)
                {
                    widestWidth = size.X;
                }
            }

            pos.X = rectangle.Left + 20;
            // Menu entries start 150 pixels below the safe area's vertical centre and stack
            // downward.
            pos.Y = (Sts.ScreenBoundsSafe.Center.Y + 150);

            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
                pos.X -= transitionOffset * 256;
            else
                pos.X += transitionOffset * 512;

            // Draw each menu entry in turn.
            if (menuEntries.Count > 0)
            {
                spriteBatch.Begin();

                Microsoft.Xna.Framework.Graphics.Color color = Microsoft.Xna.Framework.Graphics.Color.White;
                color.A = TransitionAlpha;

                // Outlines the safe area in borderColor with Tools.DrawBorder, then tints the same
                // area with the fading black background.
                Tools.DrawBorder(spriteBatch, Sts.ScreenBoundsSafe, 0, borderColor, 3);
                spriteBatch.Draw(Assets.tx_blank, Sts.ScreenBoundsSafe, backgroundColor);

                for (int i = 0; i < menuEntries.Count; i++)
                {
                    MenuEntry menuEntry = menuEntries[i];

                    // An entry is highlighted only while this screen is active, the cursor is
                    // enabled and the entry's index matches selectedEntry.
                    bool isSelected = IsActive && (i == selectedEntry) && cursorEnabled;
                    pos.X = Sts.ScreenBoundsSafe.Center.X;
                    // Each entry is drawn and measured with the small font; the large font is put
                    // back after each entry.
                    ScreenManager.Font = Assets.font_small;

                    menuEntry.Draw(this, pos, isSelected, gameTime);

                    // Advances by the entry's own height, measured while the small font is still
                    // set.
                    pos.Y += menuEntry.GetSize(this).Y;
                    ScreenManager.Font = Assets.font_large;
                }

                spriteBatch.End();
            }
        }
        #endregion
    }
}

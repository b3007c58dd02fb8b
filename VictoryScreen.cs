/*
 * Shows the end of a match: a space backdrop, the winner's name (or a game over title when the
 * name is "NONAME"), a parchment menu panel and the two avatars posed with random winning or
 * losing animations. The avatars go into a private AvatarManager in LoadContent, are updated and
 * drawn each frame, and are released in UnloadContent, which also detaches the session-ended
 * handler attached in the constructor. When cpLevel is above zero the first entry reads Continue
 * and moves the CPU ladder level before returning to the lobby; otherwise it reads Rematch. When
 * the network session ends, that first entry is removed once.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
namespace Avatar_Showdown
{
    class VictoryScreen : MenuScreen
    {
        #region Fields

        /// <summary>
        /// Kept as a field so the session-ended handler can remove this exact entry later.
        /// </summary>
        MenuEntry MErematch;

        /// <summary>
        /// Avatar placement: each stands offset units left or right of the safe-area centre, and
        /// rotation turns the two by opposite amounts about Y.
        /// </summary>
        float zoom = -100;
        float offset = 300;
        /// <summary>
        /// down is the Y coordinate and zoom the Z coordinate given to both avatars.
        /// </summary>
        float down = 40;
        float rotation = (float)Math.PI/6;
        NetworkSession networkSession;
        AvatarManager avatarManager;
        Avatar winnerAvatar;
        Avatar loserAvatar;
        string winner;
        /// <summary>
        /// Above zero means a CPU ladder match, which picks the Continue label and the level change
        /// on selection.
        /// </summary>
        int cpLevel;
        /// <summary>
        /// Guards the removal so it happens at most once.
        /// </summary>
        bool hasRemovedRematch;

        /// <summary>
        /// Created on the first LoadContent and reused if content is loaded again.
        /// </summary>
        ContentManager content;
        #endregion

        public VictoryScreen(NetworkSession networkSession, Avatar winnerAvatar, Avatar loserAvatar, string name, int cplevel): base("")
        {
            // Turns off the dojo backdrop on the shared screen manager, since this screen paints
            // its own background.
            Assets.ScreenManager.DrawDojo = false;
            this.networkSession = networkSession;
            this.winnerAvatar = winnerAvatar;
            this.loserAvatar = loserAvatar;
            winner = name;
            avatarManager = new AvatarManager();
            cpLevel = cplevel;
            if (cpLevel > 0)
                MErematch = new MenuEntry(Resources.Continue);
            else
                MErematch = new MenuEntry(Resources.Rematch);
            MenuEntry MEEnd = new MenuEntry(Resources.EndMatch);

            MErematch.Selected += rematchEntrySelected;  
            MEEnd.Selected += quitEntrySelected;

            MenuEntries.Add(MErematch);
            MenuEntries.Add(MEEnd);

            hasRemovedRematch = false;

            // The session is dereferenced here, so a non-null session must be passed in.
            networkSession.SessionEnded += networkSession_SessionEnded;
        }

        
        void networkSession_SessionEnded(object sender, NetworkSessionEndedEventArgs e)
        {
            if (!hasRemovedRematch)
            {
                hasRemovedRematch = true;
                MenuEntries.Remove(MErematch);
            }
        }
        

        #region Load Content

        public override void LoadContent()
        {
            base.LoadContent();

            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            // The manager's content is loaded before the avatars are added, and setupAvatars runs
            // last so it can start animations on avatars already registered.
            avatarManager.LoadContent(content);
            avatarManager.AddAvatar(winnerAvatar);
            avatarManager.AddAvatar(loserAvatar);

            setupAvatars();
        }

        /// <summary>
        /// With a safe-area centre X of 640, the winner stands at X 940 and the loser at X 340,
        /// both at Y 40 and Z -100, turned by -π/6 and +π/6 about Y.
        /// </summary>
        void setupAvatars()
        {
            winnerAvatar.Position = new Vector3(Sts.ScreenBoundsSafe.Center.X + offset, down, zoom);
            winnerAvatar.Rotation = new Vector3(0, -rotation, 0);

            // Two independent coin flips: whichWay true (about half the time) gives Celebrate with
            // a Happy face, otherwise whichFace picks Laugh or Idle4, about a quarter each.
            bool whichWay = Tools.GetRandomBool(0.5f),   // 50% ==> bool is true
                whichFace = Tools.GetRandomBool(0.5f);   // 50% ==> bool is true

            winnerAvatar.PlayAnimation(whichWay ? AnimationType.Celebrate : (whichFace ? AnimationType.Laugh : AnimationType.Idle4));
            winnerAvatar.SetExpression(whichWay ? ExpressionType.Happy : (whichFace ? ExpressionType.Tired : ExpressionType.Tired));
            
            loserAvatar.Position = new Vector3(Sts.ScreenBoundsSafe.Center.X - offset, down, zoom);
            loserAvatar.Rotation = new Vector3(0, rotation, 0);

            // Fresh flips for the loser: Sad about half the time, otherwise Confused or Crying
            // about a quarter each.
            whichWay = Tools.GetRandomBool(0.5f);   // 50% ==> bool is true
            whichFace = Tools.GetRandomBool(0.5f);   // 50% ==> bool is true

            loserAvatar.PlayAnimation(whichWay ? AnimationType.Sad : (whichFace ? AnimationType.Confused : AnimationType.Crying));
            loserAvatar.SetExpression(whichWay ? ExpressionType.Dazed : (whichFace ? ExpressionType.Sad : ExpressionType.Happy));
        }

        public override void UnloadContent()
        {
            base.UnloadContent();

            avatarManager.UnloadContent();
            // Detaching here stops the session from calling into this screen after it is unloaded.
            networkSession.SessionEnded -= networkSession_SessionEnded;
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            avatarManager.Update(gameTime);
        }

        /// <summary>
        /// Order matters: backdrop first, then the menu panel, then the title text, then the
        /// avatars on top, and the transition fade last over everything.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch s = ScreenManager.SpriteBatch;

            s.Begin();
            s.Draw(Assets.tx_space, Sts.ScreenBounds, Color.White);
            s.End();

            baseDraw(gameTime);

            s.Begin();

            string winnerText = "";
            if (winner == "NONAME")
            {
                winnerText = Resources.GameOver;
            }
            else
            {
                winnerText = winner;
            }

            // Measured size is scaled by 1.3 to match the scale given to drawOutlineText; a 200
            // pixel wide string becomes 260, so its left edge sits 130 left of centre, at the safe
            // top plus 70.
            Vector2 textSize = Assets.font_large.MeasureString(winnerText) * 1.3f;
            Vector2 position = new Vector2(Sts.ScreenBoundsSafe.Center.X, Sts.ScreenBoundsSafe.Top + 40);
                           
            position.X -= textSize.X / 2f;
            position.Y += 30;
            Tools.drawOutlineText(Assets.font_large, s, winnerText, position, 3, 16, Color.Red, Color.Black, 1.3f);


            // The "wins!" line sits one scaled line height below the name line.
            if (winner != "NONAME")
            {
                winnerText = "wins!";
                textSize = Assets.font_large.MeasureString(winnerText) * 1.3f;
                position = new Vector2(Sts.ScreenBoundsSafe.Center.X, Sts.ScreenBoundsSafe.Top + 30 + textSize.Y);

                position.X -= textSize.X / 2f;
                position.Y += 30;
                Tools.drawOutlineText(Assets.font_large, s, winnerText, position, 3, 16, Color.Red, Color.Black, 1.3f);
            }

            s.End();

            avatarManager.Draw(gameTime);

            // Fade the screen to black as it transitions on or off.
            ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }


        /// <summary>
        /// Menu drawing for this screen: a parchment panel 3/5 of the safe width and 20 pixels
        /// taller than the safe height, centred, with entries centred horizontally.
        /// </summary>
        void baseDraw(GameTime gameTime)
        {
            // Make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // With a safe area of 1152 by 648 the panel is 691 by 668, centred on the safe area.
            Rectangle screenRect = new Rectangle(0, 0, Sts.ScreenBoundsSafe.Width * 3 / 5, Sts.ScreenBoundsSafe.Height + 20);
            screenRect.X = Sts.ScreenBoundsSafe.Center.X - screenRect.Width / 2;
            screenRect.Y = Sts.ScreenBoundsSafe.Center.Y - screenRect.Height / 2;

            Vector2 position = menuEntriesCorner;

            // compute full menu "size"
            float menuHeight = 0, menuWidth = 0;
            for (int i = 0; i < menuEntries.Count; i++)
            {
                Vector2 size = menuEntries[i].GetSize(this);
                menuHeight += size.Y;
                if (size.X > menuWidth)
                    menuWidth = size.X;
            }

            position.X = screenRect.Left + 30;
            // Entries are centred vertically around the safe centre, then pushed 20 down; a total
            // height of 90 with centre Y 360 starts the first entry at 335.
            position.Y = ((float)Sts.ScreenBoundsSafe.Center.Y - menuHeight / 2f);
            position.Y += 20;

            
            

            // transition offset
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            if (ScreenState == ScreenState.TransitionOn) position.X -= transitionOffset * 256;
            else position.X += transitionOffset * 512;
            
            if (menuEntries.Count > 0)
            {
                // Draw each menu entry in turn.
                spriteBatch.Begin();
                // The panel is drawn only when there are entries, inside the same batch as them.
                spriteBatch.Draw(Assets.tx_gradient, screenRect, Sts.ColorParchment); 

                for (int i = 0; i < menuEntries.Count; i++)
                {
                    MenuEntry menuEntry = menuEntries[i];

                    // An entry shows as selected only while this screen is active, its index
                    // matches and the cursor is enabled; the selected entry is nudged 20 pixels
                    // right.
                    bool isSelected = IsActive && (i == selectedEntry) && cursorEnabled;

                    // Measure how much space the text will take up.
                    position.X = (((float)Sts.ScreenBoundsSafe.Center.X - font.MeasureString(menuEntry.Text).X / 2f) - 10) + (isSelected?20:0);

                    menuEntry.Draw(this, position, isSelected, gameTime);

                    // Advances by each entry's own height, so entries of different sizes stack
                    // without gaps.
                    position.Y += menuEntry.GetSize(this).Y;

                }

                spriteBatch.End();
            }
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Cancelling is ignored on this screen.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {


        }
        

        /// <summary>
        /// Event handler for when the Rematch or Continue menu entry is selected.
        /// </summary>
        void rematchEntrySelected(object sender, PlayerIndexEventArgs e)
        {

            // Dojo drawing is switched off again before leaving for the lobby.
            Assets.ScreenManager.DrawDojo = false;

            // CPU ladder: a CPU win drops the level by one but never below LowestLevel; a player
            // win raises it, with no upper limit here.
            if (cpLevel > 0)
            {
                if (winner == "NONAME")  // cpu win
                {
                    // Example: CurrentLevel 3 with LowestLevel 3 drops to 2 and is clamped back to
                    // 3.
                    Sts.CurrentLevel--;
                    if (Sts.CurrentLevel < Sts.LowestLevel)
                        Sts.CurrentLevel = Sts.LowestLevel;
                }
                else
                {
                    Sts.CurrentLevel++;
                }

                // The ladder path loads only the lobby, while the rematch path below also loads a
                // BackgroundScreen beneath it.
                LoadingScreen.Load(ScreenManager, false, null, new LobbyScreen(networkSession));
                
            }
            else
            {
                // Actually start a rematch
                LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new LobbyScreen(networkSession));
            }
        }
        

        void quitEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Ending the match leaves the session for the player who made the selection.
            NetworkSessionComponent.LeaveSession(ScreenManager, e.PlayerIndex);
        }
        
        #endregion
    }
}

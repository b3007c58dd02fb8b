using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Content;

namespace Avatar_Showdown
{
    /// <summary>
    /// Screen that appears when a network game ends.
    /// </summary>
    class VictoryScreen : MenuScreen
    {
        /// <summary>
        /// Both avatars share zoom and down for z and y. Offset pushes the winner 300 units right
        /// of the safe-area centre and the loser 300 units left.
        /// </summary>
        float zoom = -100;
        float offset = 300;
        float down = 40;
        MenuEntry MErematch;
        
        /// <summary>
        /// PiOver4 / 1.5 is 30 degrees. The winner turns by -30 degrees and the loser by +30, so
        /// they face each other.
        /// </summary>
        float rotation = MathHelper.PiOver4 / 1.5f;
        private AvatarManager avatarManager;
        private Avatar winnerAvatar;
        private Avatar loserAvatar;
        
        string winner;
        int cpLevel;
        bool hasRemovedRematch;
        
        NetworkSession networkSession;
        ContentManager content;
        
        /// <summary>
        /// Constructs the victory screen.
        /// </summary>
        public VictoryScreen(
                             NetworkSession networkSession,
                             Avatar winnerAvatar,
                             Avatar loserAvatar,
                             string name,
                             int cplevel)
                             : base("")
        {
            // Switches off the dojo background while this screen and the screens after it are
            // showing. It is set again when a rematch is chosen.
            Assets.ScreenManager.DrawDojo = false;
            this.networkSession = networkSession;
            this.winnerAvatar = winnerAvatar;
            this.loserAvatar = loserAvatar;
            winner = name;
            
            avatarManager = new AvatarManager();
            
            cpLevel = cplevel;

            // Flesh out the menu.
            if(cpLevel > 0) MErematch = new MenuEntry(Resources.Continue);
            else MErematch = new MenuEntry(Resources.Rematch);
            
            MenuEntry quitEntry = new MenuEntry(Resources.EndMatch);
            
            MErematch.Selected += rematchEntrySelected;
            quitEntry.Selected += quitEntrySelected;
            MenuEntries.Add(MErematch);
            MenuEntries.Add(quitEntry);
            
            hasRemovedRematch = false;
            // Once the session ends a rematch can no longer happen, so that entry is taken out.
            // The handler stays attached to the session for as long as the session lives.
            networkSession.SessionEnded += networkSession_SessionEnded;
        }
        
        void networkSession_SessionEnded(object sender, NetworkSessionEndedEventArgs e)
        {
            // The flag makes sure the entry is removed only once, even if the event fires again.
            if(!hasRemovedRematch)
            {
                hasRemovedRematch = true;
                MenuEntries.Remove(MErematch);
            }
        }
        
        public override void LoadContent()
        {
            base.LoadContent();
            // The ContentManager is created only once, so calling LoadContent again reuses it.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            avatarManager.LoadContent(content);
            // The avatars are added after avatarManager has loaded its content, and setupAvatars
            // then places them.
            avatarManager.AddAvatar(winnerAvatar);
            avatarManager.AddAvatar(loserAvatar);
            
            setupAvatars();
        }
        
        void setupAvatars()
        {
            winnerAvatar.Position = new Vector3(Sts.ScreenBoundsSafe.Center.X + offset, down, zoom);
            winnerAvatar.Rotation = new Vector3(0, -rotation, 0);
            
            // Two fair coin flips choose among three outcomes. The first option comes up half the
            // time and each of the others a quarter of the time. The same flips also choose the
            // expression, so pose and face stay matched.
            bool rand1 = Tools.GetRandomBool(0.5f);
            bool rand2 = Tools.GetRandomBool(0.5f);
            winnerAvatar.PlayAnimation(rand1 ? AnimationType.WinningA :
                                       rand2 ? AnimationType.WinningC :
                                       AnimationType.WiningD);
            
            // The second and third branches both give Win3.
            winnerAvatar.SetExpression(rand1 ? ExpressionType.Win1 :
                                       rand2 ? ExpressionType.Win3 :
                                       ExpressionType.Win3);
            
            loserAvatar.Position = new Vector3(Sts.ScreenBoundsSafe.Center.X - offset, down, zoom);
            loserAvatar.Rotation = new Vector3(0, rotation, 0);
            
            // The flips are drawn again, so the loser's pose does not depend on the winner's.
            rand1 = Tools.GetRandomBool(0.5f);
            rand2 = Tools.GetRandomBool(0.5f);
            loserAvatar.PlayAnimation(rand1 ? AnimationType.LoserA :
                                      rand2 ? AnimationType.Stunned0 :
                                      AnimationType.Stunned1);

            loserAvatar.SetExpression(rand1 ? ExpressionType.Loser0 :
                                      rand2 ? ExpressionType.Throw0 :
                                      ExpressionType.Pain0);
        }
        
        public override void UnloadContent()
        {
            base.UnloadContent();
            avatarManager.UnloadContent();
        }
        
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            avatarManager.Update(gameTime);
        }

        /// <summary>
        /// Draws the victory screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch sb = ScreenManager.SpriteBatch;
            sb.Begin();
            // The starfield is drawn first in its own batch, so the menu, the text and the avatars
            // all appear on top of it.
            sb.Draw(Assets.tx_space, Sts.ScreenBounds, Color.White);
            sb.End();
            
            baseDraw(gameTime);
            
            sb.Begin();
            
            string text = "";
            // "NONAME" is the marker for a match with no named winner. It shows the game-over text
            // and leaves out the "wins!" line.
            if(winner == "NONAME") text = Resources.GameOver;
            else text = winner;   
            
            // MeasureString is multiplied by 1.3 to match the scale passed to drawOutlineText,
            // which keeps the text centred at the size it is drawn.
            Vector2 size = Assets.font_large.MeasureString(text) * 1.3f;   
            Vector2 pos = new Vector2((float)Sts.ScreenBoundsSafe.Center.X, (float)(Sts.ScreenBoundsSafe.Top + 40));
            pos.X -= size.X / 2;
            pos.Y += 30;
            Tools.drawOutlineText(Assets.font_large, sb, text, pos, 3f, 16,
                                  Color.Red, Color.Black, 1.3f);
            if(winner != "NONAME")
            {
                text = "wins!";
                size = Assets.font_large.MeasureString(text) * 1.3f; 
                pos = new Vector2((float)Sts.ScreenBoundsSafe.Center.X,
                                                  Sts.ScreenBoundsSafe.Top + 30 + size.Y);
                pos.X -= size.X / 2;
                pos.Y += 30;
                Tools.drawOutlineText(Assets.font_large, sb, text, pos, 3f, 16,
                                    Color.Red, Color.Black, 1.3f);
            }
            sb.End();
            
            // The avatars are drawn after the sprite batch ends, so they render over the 2D
            // layers.
            avatarManager.Draw(gameTime, new int[0]);
            
            // At full TransitionAlpha the fade is 0, so nothing is darkened. At 0 the whole buffer
            // goes black.
            ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }

        /// <summary>
        /// Replaces the base menu drawing so the entries are centred over a parchment panel, while
        /// still using the base transition offsets.
        /// </summary>
        private void baseDraw(GameTime gameTime)
        {
            SpriteBatch sb = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Background panel behind the menu entries.
            Rectangle menuBG = new Rectangle(0, 0, Sts.ScreenBoundsSafe.Width * 3 / 5, Sts.ScreenBoundsSafe.Height + 20);
            // The panel is 3/5 of the safe width and 20 taller than the safe height, centred on
            // the safe area.
            menuBG.X = Sts.ScreenBoundsSafe.Center.X - menuBG.Width / 2;
            menuBG.Y = Sts.ScreenBoundsSafe.Center.Y - menuBG.Height / 2;
            
            // Start at the position the menu entries should be.
            Vector2 position = menuEntriesCorner;
            
            // Find the tallest row and widest column of all menu entries so we can
            // reposition them properly.
            float height = 0, width = 0;
            for (int i = 0; i < menuEntries.Count; i++)
            {
                Vector2 entrySize = menuEntries[i].GetSize(this);
                
                height += entrySize.Y;
                if (entrySize.X > width)
                    width = entrySize.X;
            }
            
            position.X = menuBG.Left + 30;
            
            // Mega awesome transition code... adjusted slightly.
            position.Y = Sts.ScreenBoundsSafe.Center.Y -  height / 2f + 20;
            // Squaring the transition position eases the slide. Entries come in from the left by
            // up to 256 and leave to the right by up to 512.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            if (ScreenState == ScreenState.TransitionOn)
                position.X -= transitionOffset * 256;
            else
                position.X += transitionOffset * 512;
            
            // Make sure we have something to draw before continuing.
            if(menuEntries.Count == 0)
                return;
            
            sb.Begin();
            
            sb.Draw(Assets.tx_gradient, menuBG, Sts.ColorParchment);
            
            // Draw each menu entry in turn.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                bool isSelected = IsActive && (i == selectedEntry) && cursorEnabled;
                
                // Each entry is centred on its own width, which overrides the X set above. The
                // selected entry moves 20 to the right.
                position.X = Sts.ScreenBoundsSafe.Center.X - font.MeasureString(menuEntry.Text).X / 2 - 10;
                position.X += isSelected ? 20 : 0;

                menuEntry.Draw(this, position, isSelected, gameTime);

                position.Y += menuEntry.GetSize(this).Y;
            }
            
            sb.End();
        }
        
        
        #region Handle Input


        /// <summary>
        /// Left empty so Back cannot close this screen. Leaving goes only through the end-match
        /// entry.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
        }

        /// <summary>
        /// Requests a rematch.
        /// </summary>
        private void rematchEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Assets.ScreenManager.DrawDojo = false;
            // Against the computer, a loss drops one level, clamped at LowestLevel, and a win
            // moves up one level. The lobby is reloaded without a new background screen.
            if (cpLevel > 0)
            {
                if(winner == "NONAME")
                {
                    Sts.CurrentLevel--;
                    if(Sts.CurrentLevel < Sts.LowestLevel) Sts.CurrentLevel = Sts.LowestLevel;
                }
                else Sts.CurrentLevel++;
                
                LoadingScreen.Load(ScreenManager, false, null, new LobbyScreen(networkSession));
            }
            else LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new LobbyScreen(networkSession));
        }

        /// <summary>
        /// Ends the match and returns to the main menu.
        /// </summary>
        private void quitEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Leaving the session is what takes the player away from this screen. No screen is
            // pushed from here.
            NetworkSessionComponent.LeaveSession(ScreenManager, e.PlayerIndex);
        }
        #endregion
    }
}

/*
 * Runs repeated reaction duels between two players. A player is a gamer when a signed-in gamer is
 * given and the computer otherwise. Three timers chain the rounds. getReady places the avatars and
 * starts a one-second wait. decideFlashTime picks a random wait, tells both players and starts the
 * flash timer. flash sets hasFlashed. While hasFlashed is set, Update counts time and checks
 * whether both players have reacted. checkPlayers then compares the players' own reaction times,
 * declares the result and starts a three-second timer that calls getReady again. LoadContent
 * starts the first round.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace Avatar_Showdown
{
    class Showdown
    {
        Player player1 = null;
        Player player2 = null;

        /// <summary>
        /// Updated after both players and drawn after them, and unloaded together with them in
        /// UnloadContent.
        /// </summary>
        public AvatarManager AvatarManager;

        /// <summary>
        /// Determines whether gamer1 is a computer or true gamer
        /// </summary>
        public Showdown(SignedInGamer gamer1, SignedInGamer gamer2)
        {
            AvatarManager = new AvatarManager();
            // A null gamer makes that side a computer player.
            if (gamer1!=null) {
                this.player1 = new Player(this, PlayerType.Gamer);
                player1.AttachGamer(gamer1);
            } else {
                this.player1 = new Player(this, PlayerType.Computer);
            }

            if (gamer2!=null) {
                this.player2 = new Player(this, PlayerType.Gamer);
                player2.AttachGamer(gamer2);
            } else {
                this.player2 = new Player(this, PlayerType.Computer);
            }

            // The constructor wires each timer's handler but starts none of them. Each handler
            // begins by stopping its own timer.
            resetTimer = new Timer();
            resetTimer.Fire += getReady;

            decideTimer = new Timer();
            decideTimer.Fire += decideFlashTime;

            flashTimer = new Timer();
            flashTimer.Fire += flash;
        }

        /// <summary>
        /// Loads content
        /// </summary>
        public void LoadContent()
        {
            player1.LoadContent();
            player2.LoadContent();

            // Starts the first round after both players have loaded content, because getReady sets
            // their avatars' position, velocity and rotation.
            getReady();
        }

        /// <summary>
        /// Unloads content
        /// </summary>
        public void UnloadContent()
        {
            player1.UnloadContent();
            player2.UnloadContent();
            AvatarManager.UnloadContent();
        }

        /// <summary>
        /// Handles input
        /// </summary>
        /// <param name="input">Our input state</param>
        public void HandleInput(InputState input)
        {
            player1.HandleInput(input);
            player2.HandleInput(input);
        }

        #region Showdown Logic

        void getReady()
        {
            resetTimer.Stop();
            hasDecided = false;

            // Places each avatar a quarter of the safe width in from its side, at rest and turned
            // 45 degrees toward the middle. For example, with a safe left of 64 and a width of
            // 1152, player1 sits at x=352 and player2 at x=928.
            player2.Avatar.Position = new Vector3(
                Sts.ScreenBoundsSafe.Right - Sts.ScreenBoundsSafe.Width / 4f,
                0,
                0);
            player2.Avatar.Velocity = new Vector3(0, 0, 0);
            player2.Avatar.Rotation = new Vector3(0, -MathHelper.PiOver4, 0);


            player1.Avatar.Position = new Vector3(
                Sts.ScreenBoundsSafe.Left + Sts.ScreenBoundsSafe.Width / 4f,
                0,
                0);
            player1.Avatar.Velocity = new Vector3(0, 0, 0);
            player1.Avatar.Rotation = new Vector3(0, MathHelper.PiOver4, 0);

            player1.GetReady();
            player2.GetReady();

            decideTimer.Start(1); // Delay before choosing the next flashtime
        }

        void decideFlashTime()
        {
            decideTimer.Stop();
            // Random wait in seconds.
            flashTime = Tools.GetRandomFloat(1, 5);
            hasDecided = true;
            player1.TellFlashTime(flashTime);
            player2.TellFlashTime(flashTime);
            // Both players learn the wait before the flash fires.
            flashTimer.Start(flashTime);
        }
        void flash()
        {
            flashTimer.Stop();
            hasFlashed = true;
            // Restarts the count so that it measures only time since the flash.
            reactionTime = 0;
        }

        void checkPlayers()
        {

            // Nothing is decided until both players have reacted. Until then each update counts
            // more time and checks again.
            if (player1.hasReacted && player2.hasReacted)
            {
                // Whoever reacted faster has a lower reaction time and will win
                if (player1.reactionTime < player2.reactionTime)
                {
                    victory(player1);
                    defeat(player2);
                }
                else if (player2.reactionTime < player1.reactionTime)
                {
                    victory(player2);
                    defeat(player1);
                }
                else
                { // reactionTime == reactionTime
                    tie();
                }

                // Start a timer, wait till end to getReady again
                resetTimer.Start(3);

                // Winner and loser, showdown is done; reset
                hasReacted = true;
                // Clearing the flag stops Update from counting and from calling checkPlayers. A
                // finished round is therefore judged only once before the reset timer fires.
                hasFlashed = false;
            }
        }
        void victory(Player player)
        {
            player.Victory();
        }

        void defeat(Player player)
        {
            player.Defeat();
        }

        void tie()
        {
            player1.Tie();
            player2.Tie();
        }
        #endregion


        public void Update(GameTime gameTime)
        {
            player1.Update(gameTime);
            player2.Update(gameTime);

            // Uses real elapsed time rather than game time.
            if (hasFlashed)
            {
                // if it hasn't reacted yet, collect the reaction time
                reactionTime += gameTime.ElapsedRealTime.TotalSeconds;
                checkPlayers();
            }

            AvatarManager.Update(gameTime);
        }

        public void Draw(GameTime gameTime)
        {

            player1.Draw(gameTime);
            player2.Draw(gameTime);
            AvatarManager.Draw(gameTime);

            SpriteBatch spriteBatch = Assets.ScreenManager.SpriteBatch;
            spriteBatch.Begin();

            if (hasFlashed)
            {
                // draw red border around the screen with some thiccness
                Rectangle borders = Sts.ScreenBoundsSafe;
                // Negative inflation shrinks each side by a quarter of the safe size. For example,
                // a 1152x648 safe area gives a centered 576x324 rectangle that is tinted red while
                // the flash is active.
                borders.Inflate(-Sts.ScreenBoundsSafe.Width / 4, -Sts.ScreenBoundsSafe.Height / 4);

                spriteBatch.Draw(Assets.tx_gradient, borders, Color.Red);
            }
            spriteBatch.End();
        }

        #region Private Members

        bool hasDecided = false;
        Timer resetTimer;
        Timer decideTimer;
        Timer flashTimer;

        bool hasFlashed = false;
        double flashTime; // duration till flash takes place
        double reactionTime; // time that takes place after the flash

        bool hasReacted = false;

        #endregion

    }
}

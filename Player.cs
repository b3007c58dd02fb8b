using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace Avatar_Showdown
{
    /// <summary>
    /// This player object is what the Match class uses to identify players
    /// and will be used for all main-game logic.
    /// </summary>
    class Player
    {
        Showdown showdown;

        PlayerType playerType;

        SignedInGamer gamer;

        // used to control when the player can react to the flash in the short-term
        public bool hasReacted;
        
        // the reaction of this player at a particular time in the game
        public double reactionTime;

        bool timerStarted;          // has the flash happened, so can start counting?
        double flashTime;           // when did the flash happen

        public Avatar Avatar;

        public Player(Showdown showdown, PlayerType playerType)
        {
            this.showdown = showdown;
            this.playerType = playerType;
        }

        /// <summary>
        /// called once at the start of the game.
        /// </summary>
        public void LoadContent()
        {
            // AttachGamer must run first so the avatar is built from that gamer.
            Avatar = new Avatar(gamer);
            showdown.AvatarManager.AddAvatar(Avatar);
        }

        /// <summary>
        /// called by showdown at the start of the game.
        /// </summary>
        public void AttachGamer(SignedInGamer gamer)
        {
            this.gamer = gamer;
        }

        /// <summary>
        /// we call this method so the player knows the flash time and can get going on
        /// the clock. technically the game has started from this point
        /// </summary>
        public void TellFlashTime(double flashTime)
        {
            // Each flash starts a fresh measurement: the timer runs from 0 until the player
            // reacts.
            this.flashTime = flashTime;
            
            timerStarted = true;
            hasReacted = false;
            reactionTime = 0;
        }

        /// <summary>
        /// we call this method to put the avatar back in its angry, waiting state
        /// and reset it ready for the next round.
        /// </summary>
        public void GetReady()
        {
            // The timer stops, so reactionTime stays 0 until the next TellFlashTime. Avatar must
            // already exist, so LoadContent comes first.
            flashTime = 0;
            timerStarted = false;
            hasReacted = false;
            reactionTime = 0;

            Avatar.SetExpression(ExpressionType.Angry);
        }

        /// <summary>
        /// called on the player after the match has ended, if the player won
        /// </summary>
        public void Victory()
        {
            Avatar.SetExpression(ExpressionType.Happy);
        }
        
        /// <summary>
        /// called on the player after the match has ended, if the player lost
        /// </summary>
        public void Defeat()
        {
            Avatar.SetExpression(ExpressionType.Dead);
            // A quarter turn about Z lays the avatar on its side.
            Avatar.Rotation = new Vector3(0, 0, MathHelper.PiOver2);
        }
        
        /// <summary>
        /// when the match ended and the player tied with the other player
        /// </summary>
        public void Tie()
        {
            Avatar.SetExpression(ExpressionType.Dazed);
        }
        
        /// <summary>
        /// called when the host leaves the session and the game ends
        /// </summary>
        public void UnloadContent()
        {
        }

        /// <summary>
        /// input is handled from the showdown
        /// </summary>
        public void HandleInput(InputState input)
        {
            // CPU players and players with no attached gamer get no pad input here.
            if (playerType == PlayerType.Gamer && gamer != null)
            {                
                PlayerIndex playerIndexVictim;

                // Any button press latches hasReacted until GetReady or TellFlashTime. A press
                // before the flash also latches it, and then reactionTime stays 0.
                if (!hasReacted  && Tools.GetAnyButtonPress(input, gamer.PlayerIndex, out playerIndexVictim))
                {
                    hasReacted = true;
                }

                Vector2 movement = input.CurrentGamePadStates[(int)gamer.PlayerIndex].ThumbSticks.Left;
                // Full stick deflection gives 500 on each axis. Y is negated so pushing up moves
                // toward -Z.
                movement *= 500;

                Avatar.Velocity = new Vector3(movement.X, 0, -movement.Y);
            }

        }
        
        /// <summary>
        /// called once per update
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Velocity is damped by 0.9 every update.
            Avatar.Velocity *= 0.9f;

            if (timerStarted && !hasReacted)
            {
                // Adds real elapsed time each update between the flash and the reaction.
                reactionTime += gameTime.ElapsedRealTime.TotalSeconds;
            }
        }
        
        /// <summary>
        /// draw is currently not used
        /// </summary>
        public void Draw(GameTime gameTime)
        {
        }
    }
}

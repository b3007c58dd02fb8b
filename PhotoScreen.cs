/*
 * Shows one player's avatar on a black screen for posing: the thumbsticks and triggers move and
 * turn it, face buttons switch expression or play an animation, and Start freezes it. Input only
 * writes the position and rotation fields; Update copies them onto the avatar, and the avatar
 * manager does the loading, animating and drawing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;

namespace Avatar_Showdown
{
    class PhotoScreen : GameScreen
    {
        private AvatarManager manager;
        private Avatar avatar;
        private PlayerIndex playerIndex;
        private bool isPaused;
        private Vector3 position;
        private Vector3 rotation;

        public PhotoScreen(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
            manager = new AvatarManager();
            // With no gamer signed in at this index the avatar stays null, and the load, input and
            // update steps below skip it.
            SignedInGamer gamer = Functions.GetSignedInGamer(playerIndex);
            if (gamer != null)
            {
                avatar = new Avatar(gamer);
                position = new Vector3(Sts.ScreenBoundsSafe.Center.X + 130f, 0f, 0f);
                // Starts turned by -π/8 radians (about -22.5 degrees) about Y, placed 130 units
                // right of the safe-area centre.
                rotation = new Vector3(0f, -MathHelper.PiOver4 / 2f, 0f);
                avatar.SetExpression(ExpressionType.Angry);
            }
        }

        public override void LoadContent()
        {
            base.LoadContent();
            manager.LoadContent(ScreenManager.Game.Content);
            if (avatar != null)
            {
                manager.AddAvatar(avatar);
            }
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
            manager.UnloadContent();
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            // Pause toggle.
            PlayerIndex _playerIndex;
            // Start is checked with no player index and before the paused return, so the same
            // press can also unpause.
            if (input.IsNewButtonPress(Buttons.Start, null, out _playerIndex))
            {
                isPaused = !isPaused;
            }

            if (isPaused || avatar == null) { return; }

            // Exit button
            if (input.IsMenuCancel(null, out _playerIndex))
            {
                ExitScreen();
            }
            // Animations
            else if (input.IsNewButtonPress(Buttons.Y, null, out _playerIndex))
            {
                avatar.PlayAnimation(AnimationType.Angry);
            }
            // Expressions
            else if (input.IsNewButtonPress(Buttons.X, null, out _playerIndex))
            {
                avatar.SetExpression(ExpressionType.Angry);
            }
            // A Button:  Normal
            else if (input.IsNewButtonPress(Buttons.A, null, out _playerIndex))
            {
                avatar.SetExpression(ExpressionType.Normal);
            }
            // Movement
            Vector2 movement = input.CurrentGamePadStates[(int)playerIndex].ThumbSticks.Left;
            // Both sticks are read from this screen's player only.
            Vector2 rightStick = input.CurrentGamePadStates[(int)playerIndex].ThumbSticks.Right;

            // Full stick deflection moves one unit per input call, so speed follows frame rate;
            // pushing the stick up lowers Y.
            position.X += movement.X;
            position.Y -= movement.Y;
            position.Z -= rightStick.Y;
            // Right stick X turns the avatar by up to 0.1 radian per call.
            this.rotation.Y += rightStick.X * 0.10f;
            // Left trigger minus right trigger tilts about X, up to one radian per call with one
            // trigger fully held.
            this.rotation.X += input.CurrentGamePadStates[(int)playerIndex].Triggers.Left - input.CurrentGamePadStates[(int)playerIndex].Triggers.Right;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (avatar != null)
            {
                avatar.Position = position;
                avatar.Rotation = rotation;
            }

            // While paused the pose is still copied onto the avatar, but the manager's update, and
            // with it animation, stops.
            if (!isPaused) { manager.Update(gameTime); }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();
            spriteBatch.Draw(Assets.tx_blank, Sts.ScreenBounds, Color.Black);
            spriteBatch.End();
            // The manager draws after the sprite batch has ended, over the black fill.
            manager.Draw(gameTime);
        }
    }
}

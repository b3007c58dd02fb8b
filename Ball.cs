/*
 * Models one player's square token in a networked test. It takes a color and a random start spot
 * from a signed-in gamer, is steered by the left stick, is pushed toward every other gamer's
 * token, and clamps itself inside the safe area. Its state fields are public so a network screen
 * can copy them into and out of packets.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;

namespace Avatar_Showdown
{
    class Ball
    {
        // Vectors
        public Vector2 Position;
        public float Rotation;
        public Vector2 Velocity;
        // Color
        public Color Color;

        // Bool whether or not this ball has initialized.  For network purposes,
        // we need this so that the position, color, etc are all accounted for 
        // before any drawing occurs.
        public bool hasInitialized = false;

        public PlayerIndex PlayerIndex;
        public Avatar Avatar;

        public Ball()
        {
        }

        public void Initialize(SignedInGamer gamer)
        {
            // Adds this ball to the static list on every call, so calling Initialize twice lists
            // it twice.
            balls.Add(this);
            PlayerIndex = gamer.PlayerIndex;
            Color = gamer.GameDefaults.PrimaryColor ?? Tools.GetRandomColor();
            Position = new Vector2(
                Tools.GetRandomFloat(Sts.ScreenBoundsSafe.Left, Sts.ScreenBoundsSafe.Right),
                Tools.GetRandomFloat(Sts.ScreenBoundsSafe.Top, Sts.ScreenBoundsSafe.Bottom)
                );

            Avatar = new Avatar(gamer);
        }

        public void CheckCollisions(GamerCollection<NetworkGamer> gamers)
        {
            foreach (NetworkGamer gamer in gamers)
            {
                // Only gamers whose tag holds another ball take part; untagged gamers and this
                // ball itself are skipped.
                Ball b = gamer.Tag as Ball;
                if (b == null || b == this) { continue; }

                Vector2 difference = b.Position - Position;
                if (difference != Vector2.Zero) { difference.Normalize(); }
                // Adds 100 units of velocity along the unit direction toward the other ball; balls
                // at the same spot give a zero direction and add nothing.
                Velocity += difference * 100f;
            }
        }

        public void Update(GameTime gameTime)
        {
            Position += Velocity * (float)gameTime.ElapsedGameTime.TotalSeconds;
            // The factor scales with frame time: at 1/60 s it is about 0.00015, so nearly all
            // velocity is gone after one frame.
            Velocity *= (0.009f * (float)gameTime.ElapsedGameTime.TotalSeconds);
            // The 50-pixel inset equals half of the 100-pixel square drawn in Draw, so the whole
            // square stays within the safe area.
            Position = Vector2.Clamp(Position,
                new Vector2(Sts.ScreenBoundsSafe.Left, Sts.ScreenBoundsSafe.Top) + new Vector2(50),
                new Vector2(Sts.ScreenBoundsSafe.Right, Sts.ScreenBoundsSafe.Bottom) - new Vector2(50));
        }

        public void HandleInput(InputState input)
        {
            Vector2 playerMove = input.LastGamePadStates[(int)PlayerIndex].ThumbSticks.Left;
            // Stick Y is positive upward while screen Y grows downward, so it is flipped; full
            // deflection then gives 500 pixels per second.
            playerMove.Y *= -1;
            playerMove *= 500f;
            // A stick at rest leaves the current velocity as it is instead of zeroing it.
            if (playerMove.Length() > 0.001)
            {
                Velocity = playerMove;
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            Rectangle rectangle = new Rectangle((int)Position.X, (int)Position.Y, 100, 100);
            rectangle.X -= 50; rectangle.Y -= 50;
            spriteBatch.Draw(Assets.tx_blank, rectangle, null, Color, Rotation, Vector2.Zero, SpriteEffects.None, 0);
        }

        // List of all balls
        public static List<Ball> balls = new List<Ball>();
    }
}

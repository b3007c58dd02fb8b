/*
 * Shows a centered ad image with a looping weapon animation and opens image popups for the A, Y
 * and X buttons. Update counts down three seconds per animation and then cycles the shown sprite
 * through indices 1 to 3. Index 0 is never the main sprite. It only appears as the thrown blade
 * while sprite 2 plays. Draw pauses sprite 2 on its frames 4 and 0 and moves the blade up and back
 * down once sprite 2 reaches frame 3. The hasDelayed, hasThrown and timeSinceThrow flags carry
 * that throw state from frame to frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Avatar_Showdown
{

    /// <summary>
    /// The list page
    /// </summary>
    class PointsScreen : MenuScreen
    {
        Texture2D texture;
        Vector2 position;
        Color white;
        Sprite[] sprites;
        Color spriteColor;
        /// <summary>
        /// Starts at 1 and wraps back to 1, so index 0 is never shown here.
        /// </summary>
        int spriteIndex = 1;
        double loopTimer = 3;
        /// <summary>
        /// Set once the pause has been applied on frame 4 or 0, so DelayFrame is not called again
        /// on every draw while that frame lasts.
        /// </summary>
        bool hasDelayed = false;
        bool hasThrown = false;
        double timeSinceThrow = 0;

        public PointsScreen()
            : base("")
        {
            texture = Assets.tx_ad_main;
            position = new Vector2(Sts.ScreenBounds.Center.X, Sts.ScreenBounds.Center.Y) - new Vector2(texture.Width, texture.Height) / 2;
            white = Color.White;
            sprites = new Sprite[4];

            sprites[0] = new Sprite(Assets.tx_sprite_bladeSpin, 3, 1, 20);
            sprites[1] = new Sprite(Assets.tx_sprite_rifle, 3, 1, 20);
            sprites[2] = new Sprite(Assets.tx_sprite_bladerang, 4, 2, 12);
            sprites[3] = new Sprite(Assets.tx_sprite_ballnchain, 3, 2, 12);

            spriteColor = Color.White;

        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            PlayerIndex playerIndex;

            // Each button returns after adding its popup, so only one popup opens per update.
            // Unlike Y and X, A plays no sound.
            if (input.IsNewButtonPress(Buttons.A, this.ControllingPlayer, out playerIndex))
            {
                ScreenManager.AddScreen(new ImagePopupScreen(Assets.tx_ad_phone), ControllingPlayer);
                return;
            }

            if (input.IsNewButtonPress(Buttons.Y, this.ControllingPlayer, out playerIndex))
            {
                ScreenManager.AddScreen(new ImagePopupScreen(Assets.tx_ad_twitter), ControllingPlayer);
                Assets.sfx_menu_accept.Play();
                return;
            }

            if (input.IsNewButtonPress(Buttons.X, this.ControllingPlayer, out playerIndex))
            {
                ScreenManager.AddScreen(new ImagePopupScreen(Assets.tx_ad_gamertag), ControllingPlayer);
                Assets.sfx_menu_accept.Play();
            }
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Loop loop 3 secs
            if (loopTimer > 0)
            {
                // The switch happens on the first update after the timer drops to zero or below,
                // so each sprite shows for about three seconds plus one frame.
                loopTimer -= gameTime.ElapsedGameTime.TotalSeconds;
            }
            else
            {
                loopTimer = 3;
                spriteIndex++;
                // Wraps from 4 back to 1, so the order is 1, 2, 3, 1.
                if (spriteIndex >= sprites.Length)
                    spriteIndex = 1;
                // Restarts the newly shown animation and clears the throw state so the new loop
                // starts fresh.
                sprites[spriteIndex].Reset();
                hasDelayed = false;
                hasThrown = false;
            }

             // Every sprite advances each frame, even when hidden, so sprite 0 keeps animating
             // while it is drawn as the blade.
             for (int i=0;i<sprites.Length;i++) {
                sprites[i].Update(gameTime);
             }
        }


        public override void Draw(GameTime gameTime)
        {
            //Draws a black rectangle in the background to fade transitions and emphasize letters
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);


            // Shares the transition alpha with the background fade. That fade uses integer math,
            // so at full alpha it darkens at 255*2/3 = 170.
            white.A = TransitionAlpha;

            ScreenManager.SpriteBatch.Begin();
            ScreenManager.SpriteBatch.Draw(texture, position, white);
            sprites[spriteIndex].Draw(ScreenManager.SpriteBatch, new Vector2(1020,470), 0, spriteColor, 0);
            //throw blades etc...
            if (spriteIndex == 2)
            {
                // Once the animation has left frames 4 and 0, the flag is cleared so the next
                // visit to either frame pauses for 0.3 seconds again.
                if (sprites[2].Frame != 4 && sprites[2].Frame != 0)
                    hasDelayed = false;

                if (!hasDelayed)
                {
                    if (sprites[2].Frame == 4) {
                        hasDelayed = true;
                        sprites[2].DelayFrame(0.3);
                    }
                    if (sprites[2].Frame == 0) {
                        hasDelayed = true;
                        sprites[2].DelayFrame(0.3);
                    }
                }
                // Flight time is two frames at FrameRate/60 plus the pause.
                double throwDuration = ((2) * sprites[2].FrameRate)/60 + 0.3;

                // A throw begins on frame 3. The flag keeps it from restarting while frame 3 is
                // still showing.
                if( !hasThrown && sprites[2].Frame == 3)
                {
                    hasThrown = true;
                    timeSinceThrow = 0;
                }

                if( hasThrown )
                {
                    timeSinceThrow += gameTime.ElapsedGameTime.TotalSeconds;
                    // After the flight time runs out the blade stops drawing, and the next frame 3
                    // can start a new throw.
                    if( timeSinceThrow >= throwDuration ) {
                        timeSinceThrow = 0;
                        hasThrown = false;
                    }
                }

                
                // Progress rises from 0 to 1 over the first half of the flight and falls back to 0
                // over the second. Taking the square root makes the blade rise fast and linger
                // near the top.
                float y = (float)(timeSinceThrow/throwDuration);

                // The peak comes at half the flight. At a quarter of the flight y is 0.5, and its
                // square root 0.707 lifts the blade about 177 pixels. At three quarters y is again
                // 0.5, which gives the same height.
                const float setAt = 0.5f;

                if( y <= setAt ){
                    y = y/setAt;
                }
                else{
                    y = (1-y)/(1- setAt);
                }

                y = (float)Math.Sqrt(y);

                Vector2 bladeOrigin;
                if (hasThrown)
                {
                    // The blade rises from y=400 to y=150 at the peak, in the same column as the
                    // main sprite.
                    bladeOrigin = new Vector2(1020, 400);
                    bladeOrigin.Y-=(y*250);
                    sprites[0].Draw(ScreenManager.SpriteBatch, bladeOrigin, 0, spriteColor, 0.7f, 0);
                }
            }
            ScreenManager.SpriteBatch.End();

            base.Draw(gameTime);
        }
    }
}

/*
 * Shows one texture as a popup over other screens, either centered and fixed or, in scroll mode,
 * pinned to the top and moved up and down with the gamepad. The constructor sets the scroll range
 * once. HandleInput changes a vertical offset on each update and clamps it to that range. Draw
 * subtracts the offset from the stored position and fades the image with the screen's transition
 * alpha.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Avatar_Showdown
{
    class ImagePopupScreen: MenuScreen
    {
        Texture2D texture;
        Vector2 position;
        Color white;
        float min;
        float max;
        bool scroll;
        float adjust;

        /// <summary>
        /// Uses no scrolling, so the image stays centered and input never moves it.
        /// </summary>
        public ImagePopupScreen(Texture2D image):this(image,false) {
        }

        public ImagePopupScreen(Texture2D image,bool scroll)
            : base("")
        {
            
            this.scroll = scroll;

            cursorEnabled = false;
            texture = image;
            // Centers the texture, for example a 400x200 image with the screen center at (640,360)
            // is placed at (440,260).
            position = new Vector2(Sts.ScreenBounds.Center.X, Sts.ScreenBounds.Center.Y) - new Vector2(texture.Width, texture.Height) / 2;
            // The scroll range runs from twice the safe-area top above the image down to where the
            // image bottom meets the safe-area bottom.
            min = -2*(Sts.ScreenBoundsSafe.Top);
            max = texture.Height - Sts.ScreenBoundsSafe.Height;
            // Scroll mode puts the image top at y=0 and starts the offset at min, so with a
            // safe-area top of 36 the image first appears at y=72.
            if (scroll) {
                position.Y = 0;
                adjust = min;
            }
            white=Color.White;
            IsPopup = true;

        }

        public override void HandleInput(InputState input) {
            base.HandleInput(input);
            if (scroll) {
                // Input from all four pads adds up. Each held D-pad direction moves the offset one
                // pixel per update, and stick Y in -1..1 moves it by a fraction. Pushing up lowers
                // the offset, which moves the image down.
                for (int i = 0; i < InputState.MaxInputs; i++) {
                    if (input.CurrentGamePadStates[i].IsButtonDown(Buttons.DPadDown))
                    {
                        adjust++;
                    }
                    if (input.CurrentGamePadStates[i].IsButtonDown(Buttons.DPadUp))
                    {
                        adjust--;
                    }
                    adjust -= input.CurrentGamePadStates[i].ThumbSticks.Left.Y;
                    adjust -= input.CurrentGamePadStates[i].ThumbSticks.Right.Y;
                }
                adjust = MathHelper.Clamp(adjust, min, max);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Drawing uses this alpha so the image fades in and out with the screen.
            white.A = TransitionAlpha;
            ScreenManager.SpriteBatch.Begin();
            ScreenManager.SpriteBatch.Draw(texture,position - Vector2.UnitY * adjust , white);
            ScreenManager.SpriteBatch.End();
            base.Draw(gameTime);
        }
    }
}

/*
 * Shows a fixed list of credit lines, upper-cased once when the screen is built, each drawn
 * horizontally centered with an outline, and then a B button icon near the bottom of the safe
 * area. Text and icon alpha follow the screen's transition, so they fade in and out with it. Input
 * and exit handling come from the MenuScreen base, whose Draw runs after the credits.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Avatar_Showdown
{
    class CreditsScreen : MenuScreen
    {

        List<string> messages;
        
        /// <summary>
        /// The base gets an empty title, so the credit lines are the only text drawn.
        /// </summary>
        public CreditsScreen()
            : base("")
        {
            messages = new List<string>();
            messages.Add("Game developed by\n");
            messages.Add("Alex Morrow, Sam Keller, and others\n");
            messages.Add("Cover Art & Ad by Robin Hale\n");
            messages.Add("Massage chair by 3DRivers\n");
            messages.Add("Massage bed by 3D Molier\n");
            messages.Add("Zombie model by Smith Micro\n");
            messages.Add("Music - \"Love\" by c418.org");

            // Upper-casing here, once, means Draw never has to redo it each frame.
            for (int i = 0; i < messages.Count; i++)
                messages[i] = messages[i].ToUpper();

            // Only X (the screen center) lasts, because Draw resets Y every frame.
            position = new Vector2(Sts.ScreenBounds.Center.X, 250);
        }

        Vector2 position;

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch sb = ScreenManager.SpriteBatch;

            Color color = Color.White, textColor = Color.Black;
            color.A = TransitionAlpha;
            textColor.A = TransitionAlpha;

            sb.Begin();
            
            // Y must be reset each frame because the loop below moves the shared position field
            // down; without this, the text would drift further down every frame.
            position.Y = Sts.ScreenBoundsSafe.Top;

            for (int i = 0; i < messages.Count; i++)
            {
                Vector2 pos = position;
                // Subtracting half the measured width centers the line, so a 300-pixel line with
                // center 640 starts at X 490.
                pos.X -= Assets.font_small.MeasureString(messages[i]).X / 2f;

                Tools.drawOutlineText(Assets.font_small, sb,
                    messages[i], pos, 1f, 12, textColor, color, 1f);

                position.Y += Assets.font_small.LineSpacing * 2;
            }

            // Subtracting half the texture size centers the button icon 70 pixels above the bottom
            // of the safe area.
            sb.Draw(Assets.button_B,
                new Vector2(Sts.ScreenBounds.Center.X,
                    Sts.ScreenBoundsSafe.Bottom - 70) - new Vector2(Assets.button_B.Width,
                    Assets.button_B.Height) / 2, color);

            sb.End();

            base.Draw(gameTime);
        }
    }
}

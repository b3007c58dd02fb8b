using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Avatar_Showdown
{
    class Tools
    {
        /// <summary>
        /// One generator shared by every helper here. System.Random is not thread-safe, so call
        /// these only from the game thread.
        /// </summary>
        public static Random Random = new Random();
        /// <summary>
        /// Starts at 0, so the first GetRandomNormalColor call can never return Red.
        /// </summary>
        static int lastRandomColorIndex=0;
        /// <summary>
        /// Angle swept from zeroAngle to angle, wrapping through 2π. For inputs in [0, 2π) the
        /// result is in [0, 2π). For example, zeroAngle 1 and angle 0.5 give 2π - 0.5 ≈ 5.78.
        /// </summary>
        public static float MeasureAngle(float zeroAngle, float angle)
        {
            if (zeroAngle < angle)
                return angle - zeroAngle;
            else if (zeroAngle > angle)
                return MathHelper.TwoPi - (zeroAngle - angle);
            else
                return 0.0f;
        }

        /// <summary>
        /// Pulls vector back inside the box along the line from start, keeping its direction
        /// instead of clamping each axis separately. A vector already inside is returned unchanged,
        /// and a start outside the box is returned as is.
        /// </summary>
        public static Vector2 ClampVectorStraight(Vector2 start, Vector2 vector, Vector2 lower, Vector2 upper)
        {
            // Calculate the initial X and Y positions based on the target's vector
            Vector2 b, c;
            // b gets its Y fixed for an X overflow and c gets its X fixed for a Y overflow. An
            // axis that doesn't overflow keeps the per-axis clamp.
            b = c = Vector2.Clamp(vector, lower, upper);

            // Conver the start to target vector into a radian representation
            // (being careful to offset the vector to eliminate trig magic numbers)
            float vectorAngle = Tools.VectorToRadians(vector - start);

            // If the starting Vector is off the margin, then snap back to it for accuracy
            if (start.X > upper.X || start.X < lower.X || start.Y > upper.Y || start.Y < lower.Y)
                return start;

            // Confine the line first in the X axis, which will result in the O coordinate
            // something like this:
            /*
             *      ------------O------------            
             *   |             / /               |
             *   |            / /                |
             *   |           / /                 |
             *   |          / /                  |
             *   |         / /                   |
             *   |        O /                    |
             *   |         /                     |
             *   |        /                      |
             *   |       /                       |
             *   |      /                        |
             *   |     /                         |
             *   |    /                          |
             *   |   O                           |
             *  
             *  
             *  Now we apply the same procedure to the Y axis which will provide us with an alternate
             *  future outcome like this:
             *   --|-----------------------------|--        
             *   O |                             | O
             *   | |                             | |
             *   | |                             | |
             *   | |                             | |
             *   | |                             | |
             *   | |                             | |
             *   | |                             | |
             *   | |                             | |
             *   | |                             | |
             *   | |                             | |
             *   | |                             | |
             *   | |                             | |
             *   | O                             | O
             *  
             *   The Next step is to examine the shortest changes, and to put the freshly made
             *   target in its place
             */

            // If the X value of the vector is greater or less than the upper/lower limits...
            if (vector.X > upper.X)
            {
                // vectorAngle is the standard angle plus π/2, so tan(vectorAngle + π/2) equals the
                // slope dy/dx. This gives the line's Y where it meets x = upper.X.
                b.Y = start.Y + (upper.X - start.X) * (float)Math.Tan(vectorAngle + MathHelper.PiOver2);

            }
            else if (vector.X < lower.X)
            {
                /* Using a theorhm that the suppositious lines will always reflect their angle mathematically,
                 * this equation will be true.*/  
                b.Y = start.Y - (start.X-lower.X) * (float)Math.Tan(vectorAngle + MathHelper.PiOver2);
            }
            // Now find the Y value which clamps it in the Y axis, starting with the upper border
            if (vector.Y > upper.Y)
            {
                // Here tan(vectorAngle) equals -dx/dy, so this gives the line's X where it meets y
                // = upper.Y. The lower-edge case mirrors it.
                c.X = start.X - (upper.Y - start.Y) * (float)Math.Tan(vectorAngle);

            }
            else if (vector.Y < lower.Y)
            {
                c.X = start.X + (start.Y - lower.Y) * (float)Math.Tan(vectorAngle);
            }

            // Then apply whichever makes the most sense depending on where the target is:
            if (Vector2.Distance(start, b) < Vector2.Distance(start, c))
                return b;
            else
                return c;

        }



        /// <summary>
        /// Converts a Vector2 back into radians.
        /// </summary>
        /// <param name="vector">The Vector in question.</param>
        /// <returns>The equivalent value in radians.</returns>
        public static float VectorToRadians(Vector2 vector)
        {
            // The reasoning behind these wonky trig-o-nazi's is that I wanted to get
            // 0 degrees to point straight up on the X axis.
            float thetaRadians;            

            // Standard angle of the vector, from atan, shifted by π/2 into the range (0, 2π].
            // (1,0) gives π/2, (0,1) gives π, and (0,-1) gives exactly 2π rather than 0. The zero
            // vector gives π/2, the same as (1,0).
            if (vector.X > 0)
                if (vector.Y > 0)
                    thetaRadians = (float)Math.Atan(vector.Y / vector.X);
                else
                    thetaRadians = (float)Math.Atan(vector.Y / vector.X) + MathHelper.TwoPi;
            else if (vector.X == 0)
                if (vector.Y > 0)
                    thetaRadians = MathHelper.PiOver2;
                else if (vector.Y == 0)
                    thetaRadians = 0;
                else
                    thetaRadians = MathHelper.TwoPi - MathHelper.PiOver2;
            else
                thetaRadians = (float)Math.Atan(vector.Y / vector.X) + MathHelper.Pi;

            thetaRadians += MathHelper.PiOver2;
            // Uses > rather than >=, so 2π itself is kept and not wrapped to 0.
            if (thetaRadians > MathHelper.TwoPi) thetaRadians -= MathHelper.TwoPi;

            return thetaRadians;
        }


        /// <summary>
        /// Stretches (or shrinks) a Vector2 by a specified amount.
        /// </summary>
        /// <param name="vector">The vector to extend.</param>
        /// <param name="amount">The distance to travel.</param>
        /// <returns>The new extended vector.</returns>
        public static Vector2 ExtendVector(Vector2 vector, float amount)
        {
            // Returns the zero vector unchanged, since normalizing it would give NaN.
            if (vector == Vector2.Zero || amount == 0) return vector;

            float initialLength = vector.Length();
            vector.Normalize();
            // A negative amount shrinks the vector and flips it once it passes zero. (3,4) with
            // amount 2 gives (4.2,5.6); with amount -7 it gives (-1.2,-1.6).
            return vector *(initialLength+ amount);
        }

        /// <summary>
        /// Converts radians into a Vector2.
        /// </summary>
        /// <param name="radians">The angle to convert.</param>
        /// <returns>An equivalent Vector2.</returns>
        public static Vector2 RadiansToVector(float radians)
        {
            // Uses the standard convention where 0 points along +X, not VectorToRadians'
            // convention. A round trip through both therefore comes back rotated by π/2.
            return new Vector2((float)Math.Cos(radians), (float)Math.Sin(radians));
        }

        public static float Map(float value, float minSource, float maxSource, float minDest, float maxDest)
        {
            // Not clamped: values outside the source range extrapolate. Map(5, 0, 10, 100, 200)
            // gives 150. Equal minSource and maxSource divide by zero.
            return MathHelper.Lerp(minDest, maxDest, (value - minSource) / (maxSource - minSource));
        }

        public static bool GetRandomBool(float probability)
        {
            // A probability of 1 or more always returns true. A probability of 0 returns true only
            // when NextDouble gives exactly 0.
            if (GetRandomFloat(0, 1) <= probability)
                return true;
            return false;
        }

        public static float GetRandomFloat()
        {
            return GetRandomFloat(0f, 1f);
        }
        public static float GetRandomFloat(float minValue, float maxValue)
        {
            // Result lies in [minValue, maxValue). Reversed bounds still work, mirrored.
            return (float)Random.NextDouble() * (maxValue - minValue) + minValue;
        }

        public static Color GetRandomColor(byte min, byte max)
        {
            // A shared floor min2 is picked first, then each channel lands between it and max,
            // which pulls the channels toward similar values. With min 100, max 200 and min2 150,
            // every channel falls in 150 to 199.
            float min2 = GetRandomFloat(min, max);
            return new Color((byte)(min2 + GetRandomFloat(0f, max - min2)),
            (byte)(min2 + GetRandomFloat(0f, max - min2)),
            (byte)(min2 + GetRandomFloat(0f, max - min2)));
        }

        public static Color GetRandomColor() {
            // Next(256) yields 0 to 255, which always fits in a byte. The three-argument Color is
            // fully opaque.
            return new Color((byte)Random.Next(256),(byte)Random.Next(256), (byte)Random.Next(256));
        }

        public static Color GetRandomNormalColor()
        {
            int rnd = lastRandomColorIndex;
            // Retries until the index differs from the previous call's, so consecutive colours
            // never repeat. Each try succeeds with probability 5/6.
            while (rnd == lastRandomColorIndex)
            {
                rnd = Random.Next(6);
            }
            lastRandomColorIndex = rnd;
            if (rnd == 0) return Color.Red;
            if (rnd == 1) return Color.Green;
            if (rnd == 2) return Color.Blue;
            if (rnd == 3) return Color.Yellow;
            if (rnd == 4) return Color.Maroon;
            return Color.Orange;

        }

        public static Vector2 GetRandomVector()
        {
            // Always unit length, with the angle spread uniformly.
            return RadiansToVector(GetRandomFloat(0, MathHelper.TwoPi));
        }
        public static Vector3 GetRandomVector3()
        {
            // Each component lies in [-1, 1), so the result falls inside a cube and is not unit
            // length.
            return new Vector3(GetRandomFloat(-1, 1), GetRandomFloat(-1, 1), GetRandomFloat(-1, 1));
        }

        public static Color ColorLerp(Color colorA, Color colorB, float amount)
        {
            // Byte casts truncate, so halfway from 0 to 255 gives 127. Keep amount within 0 to 1,
            // or the values fall outside the byte range.
            return new Color(
                (byte)MathHelper.Lerp(colorA.R, colorB.R, amount),
                (byte)MathHelper.Lerp(colorA.G, colorB.G, amount),
                (byte)MathHelper.Lerp(colorA.B, colorB.B, amount),
                (byte)MathHelper.Lerp(colorA.A, colorB.A, amount));
        }

        public static Color ColorInverse(Color color)
        {
            int r = 255 - color.R;
            int g = 255 - color.G;
            int b = 255 - color.B;
            // Only RGB is inverted, and the result is opaque whatever the input alpha was.
            return new Color((byte)r, (byte)g, (byte)b);
        }

        public static Texture2D FlipTexture(Texture2D texture, bool horizontal)
        {
            Color[] data = new Color[texture.Width * texture.Height];
            texture.GetData<Color>(data);
            return texture;
        }
        public static float Pitch(float range)
        {
            return GetRandomFloat(-range, range);
        }
        /// <summary>
        /// Buttons are tested in a fixed order and the first new press wins, setting playerIndex.
        /// Start, Back and the D-pad are not included.
        /// </summary>
        public static bool GetAnyButtonPress(InputState input,PlayerIndex? ControllingPlayer, out PlayerIndex playerIndex)
        {

            if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex))
            {
                return true;
            }
            else if (input.IsNewButtonPress(Buttons.B, ControllingPlayer, out playerIndex))
            {
                return true;
            }
            else if (input.IsNewButtonPress(Buttons.X, ControllingPlayer, out playerIndex))
            {
                return true;
            }
            else if (input.IsNewButtonPress(Buttons.Y, ControllingPlayer, out playerIndex))
            {
                return true;
            }
            else if (input.IsNewButtonPress(Buttons.LeftShoulder, ControllingPlayer, out playerIndex))
            {
                return true;
            }
            else if (input.IsNewButtonPress(Buttons.RightShoulder, ControllingPlayer, out playerIndex))
            {
                return true;
            }
            else if (input.IsNewButtonPress(Buttons.LeftTrigger, ControllingPlayer, out playerIndex))
            {
                return true;
            }
            else if (input.IsNewButtonPress(Buttons.RightTrigger, ControllingPlayer, out playerIndex))
            {
                return true;
            }
            else if (input.IsNewButtonPress(Buttons.LeftStick, ControllingPlayer, out playerIndex))
            {
                return true;
            }
            else if (input.IsNewButtonPress(Buttons.RightStick, ControllingPlayer, out playerIndex))
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Draws the text count times in backColor around a circle of radius offset, then once in
        /// foreColor on top. With count 16 and offset 2, copies sit every 22.5°. A count of 0 draws
        /// plain text. Must be called between Begin and End.
        /// </summary>
        public static void drawOutlineText(SpriteFont font, SpriteBatch spriteBatch, String text, Vector2 position, float offset, int count, Color foreColor, Color backColor, float scale)
        {
            Vector2 origin = Vector2.Zero;
            for (int i = 0; i < count; i++)
            {
                // Using i + 1 makes the steps run from one step up to a full 2π.
                Vector2 position2 = position + RadiansToVector((MathHelper.TwoPi / count) * (i + 1)) * (offset);
                spriteBatch.DrawString(font, text, position2, backColor, 0f, origin, scale, SpriteEffects.None, 0f);
            }
            spriteBatch.DrawString(font, text, position, foreColor, 0f, origin, scale, SpriteEffects.None, 0f);
        }


        /// <summary>
        /// Draws a bordered rectangle.
        /// </summary>
        /// <param name="spriteBatch">SpriteBatch object to draw with.</param>
        /// <param name="rectangle">Rectangle to draw.</param>
        /// <param name="color">Color of the lines.</param>
        /// <param name="thickness">Width of said lines.</param>
        public static void DrawBorder(SpriteBatch spriteBatch, Rectangle rectangle, float rotation, Color color, int thickness)
        {
            // Adjust the scale of the rectangle to reflect that SpriteBatch transforms from the 
            // middle of a drawn object
            rectangle.X += rectangle.Width / 2;
            rectangle.Y += rectangle.Height / 2;

            // All four edges pivot on the rectangle's centre with per-edge origin offsets, so a
            // non-zero rotation turns the whole border as one piece. Must be called between Begin
            // and End.
            Vector2 rotationStart = new Vector2(rectangle.Width, rectangle.Height) / 2f;
            Texture2D pixel = Assets.tx_blank;

            Rectangle r = rectangle;
            r.Width = thickness;
            r.Height += thickness;

            rotationStart.X += thickness;
            spriteBatch.Draw(pixel, r, r, color, rotation, rotationStart, SpriteEffects.None, 0f);
            rotationStart.X = -rectangle.Width / 2f;
            rotationStart.Y += thickness;
            spriteBatch.Draw(pixel, r, r, color, rotation, rotationStart, SpriteEffects.None, 0f);

            rotationStart = new Vector2(rectangle.Width, rectangle.Height) / 2;
            r = rectangle;
            r.Height = thickness;
            r.Width += thickness;
            rotationStart.Y += thickness;
            rotationStart.X += thickness;

            spriteBatch.Draw(pixel, r, r, color, rotation, rotationStart, SpriteEffects.None, 0f);
            rotationStart.X -= thickness;
            rotationStart.Y = -rectangle.Height / 2f;
            spriteBatch.Draw(pixel, r, r, color, rotation, rotationStart, SpriteEffects.None, 0f);
        }

        
            
    }
}

// Stands in for XNA 3.1 (Microsoft.Xna.Framework.Graphics.Color); no part of the game.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public struct Color : IEquatable<Color>
    {
        private byte r;
        private byte g;
        private byte b;
        private byte a;

        public Color(byte r, byte g, byte b)
            : this(r, g, b, 255)
        {
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public byte R { get { return r; } }
        public byte G { get { return g; } }
        public byte B { get { return b; } }
        public byte A { get { return a; } set { a = value; } }

        /// <summary>
        /// Only these fourteen of XNA's named colours exist here.
        /// </summary>
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color Blue { get { return new Color(0, 0, 255); } }
        public static Color CornflowerBlue { get { return new Color(100, 149, 237); } }
        public static Color DarkGray { get { return new Color(169, 169, 169); } }
        public static Color DarkRed { get { return new Color(139, 0, 0); } }
        public static Color Gray { get { return new Color(128, 128, 128); } }
        public static Color Green { get { return new Color(0, 128, 0); } }
        public static Color LightGray { get { return new Color(211, 211, 211); } }
        public static Color Maroon { get { return new Color(128, 0, 0); } }
        public static Color Orange { get { return new Color(255, 165, 0); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color RoyalBlue { get { return new Color(65, 105, 225); } }
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Yellow { get { return new Color(255, 255, 0); } }

        // The names the text screen shows for the colours above.
        private static readonly string[] names =
        {
            "Black", "Blue", "CornflowerBlue", "DarkGray", "DarkRed", "Gray", "Green",
            "LightGray", "Maroon", "Orange", "Red", "RoyalBlue", "White", "Yellow"
        };
        private static readonly Color[] namedColors =
        {
            Black, Blue, CornflowerBlue, DarkGray, DarkRed, Gray, Green,
            LightGray, Maroon, Orange, Red, RoyalBlue, White, Yellow
        };

        /// <summary>The colour's name when it is a named colour, else #RRGGBB.</summary>
        internal string ScreenName
        {
            // The name ignores alpha, so new Color(255, 0, 0, 128) shows as Red, and an unnamed
            // colour such as (1, 2, 3) shows as #010203.
            get
            {
                string name = "#" + r.ToString("X2") + g.ToString("X2") + b.ToString("X2");
                for (int i = 0; i < namedColors.Length; i++)
                {
                    if (namedColors[i].r == r && namedColors[i].g == g && namedColors[i].b == b)
                    {
                        name = names[i];
                        break;
                    }
                }
                return name;
            }
        }

        public static bool operator ==(Color a, Color b) { return a.Equals(b); }
        public static bool operator !=(Color a, Color b) { return !a.Equals(b); }

        public bool Equals(Color other) { return r == other.r && g == other.g && b == other.b && a == other.a; }
        public override bool Equals(object obj) { return obj is Color && Equals((Color)obj); }
        public override int GetHashCode() { return (r << 24) | (g << 16) | (b << 8) | a; }
    }
}

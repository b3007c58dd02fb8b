using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Avatar_Showdown
{
    /// <summary>
    /// Global settings and shared state read across the game; most fields are mutable and changed
    /// at run time.
    /// </summary>
    static class Sts
    {
        public static Color ColorFrozen
        {
            get { return Color.RoyalBlue; }
        }
        public static Color ColorBurnt
        {
            get { return Color.DarkRed; }
        }
        public static Color ColorParchment
        {
            get { return Color.White; }
        }
        //Screen Dimensions
        public static Rectangle ScreenBounds = new Rectangle(0, 0, 1280, 720);
        /// <summary>
        /// Set by Game1.Initialize from the viewport's title-safe area.
        /// </summary>
        public static Rectangle ScreenBoundsSafe;
        public static float GetDepth(DepthCat depthCategory)
        {
            // Maps a depth category to a layer depth by dividing by 26;
            // values above 26 fall outside 0 to 1.
            return (int)depthCategory / 26f;
        }
        //How Many Players per Game
        public static int MaxPlayers = 2;
        //How Rounds to play...always...
        public static int WinsToWin = 2;
        public static int CurrentLevel = 1;
        public static int LowestLevel = 1;
        public static int LastLevel = 100;
        public static int MaxLowestLevels = 1;
        public static int TrialMaxLevel = 11;
        public static int TrialNumStars = 2;
        //Game Star Levels are stored in a bitfield, each bit represent a star...
        public static int StarLevel = 0;
        //Time between preview and game-play
        public static double DblVSTime = 3;
        // for controlling the splash screen duration
        public static double SplashScreenMaxTime = 4.5;
        //Pitch Difference to play a softer version of Dissolve...
        public static float PitchVariance = 0.5f;
        //Delay for the flashing, used in both the timed challenge level and the Avatar Selection Screen
        public static float FlashMin = 2f;
        public static float FlashMax = 6.5f;
        //Max Meter Level before you have to use it...
        public static float MaxTrialMeter = 0.605f;
        /// <summary>
        /// Converts game position units to world units: 255 units make one world unit.
        /// </summary>
        public static float unitScale = 1 / (255f);
        public static bool save = true;
        public static bool zombieMode = true;
        public static bool reallyZombieMode = false;
        public static bool justQuitMatch = false;
        public static bool showErrorBox = false;
        public static bool debug = true;
        public static LatencyMode LatencyMode = LatencyMode.None;
        /// <summary>
        /// Only used together with LatencyMode; with None this delay does nothing.
        /// </summary>
        public static int LatencyMiliSeconds = 150;
        public static int FoulsToLose = 2;
        /// <summary>
        /// Delay in seconds before a held menu input starts repeating, then one repeat every
        /// MenuRepeatSpeed seconds.
        /// </summary>
        public static double MenuRepeatDelay = 0.35;
        public static double MenuRepeatSpeed = 0.087;
    }
}

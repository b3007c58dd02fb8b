//XNA Frameork
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Avatar_Showdown
{
    /// <summary>
    /// Static helpers shared by the screens for navigation, controller rumble, signed-in gamer
    /// lookup, level reset, safe-area refresh and exit.
    /// </summary>
    static class Functions
    {
        /// <summary>
        /// Starts false, and nothing in this class reads or changes it.
        /// </summary>
        public static bool FirstStartPressed = false;

        /// <summary>
        /// One slot per input, indexed by (int)PlayerIndex; X holds the left motor level and Y the
        /// right.
        /// </summary>
        public static Vector2[] vibrationLevels = new Vector2[InputState.MaxInputs];

        /// <summary>
        /// Loads the main menu with the popup specified,
        /// or no popup if none is specified
        /// </summary>
        public static void GoToMainMenu(GameScreen popupToAdd, PlayerIndex? ControllingPlayer)
        {
            Assets.ScreenManager.DrawDojo = true;

            // Screens are passed bottom to top: background, main menu, then the optional popup.
            LoadingScreen.Load(Assets.ScreenManager, false, null,
                               new BackgroundScreen(),
                               new MainMenuScreen(),
                               popupToAdd);
        }
       

        public static void SetRumble(PlayerIndex playerIndex, float leftAmount, float rightAmount)
        {
            // Records the levels; Game1 sends them to the pads each frame.
            vibrationLevels[(int)playerIndex] = new Vector2(leftAmount, rightAmount);
        }

        /// <summary>
        /// Returns the first signed-in gamer on the given pad, or null when no one is signed in
        /// there.
        /// </summary>
        public static SignedInGamer GetSignedInGamer(PlayerIndex playerIndex)
        {
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                if (gamer.PlayerIndex == playerIndex)
                    return gamer;

            return null;
        }
        public static void CompleteGame()
        {
            // Resets progress before the ending popup: LastLevel becomes 100, and CurrentLevel and
            // LowestLevel become 1.
            Sts.LastLevel = 100;
            Sts.CurrentLevel = 1;
            Sts.LowestLevel = 1;
            Functions.GoToMainMenu(new EndingScreen(), null);
        }
        public static void GoToStartScreen()
        {
            LoadingScreen.Load(Assets.ScreenManager, false, null,
                              new BackgroundScreen(),
                              new PressStartScreen());
        }
        /// <summary>
        /// Call this after the viewport changes, because MenuScreen and MessageBoxScreen lay
        /// themselves out from Sts.ScreenBoundsSafe.
        /// </summary>
        public static void ResetSafeArea()
        {
            Sts.ScreenBoundsSafe = Assets.GraphicsDevice.Viewport.TitleSafeArea;
        }
        public static void ExitGame()
        {
            Assets.ScreenManager.Game.Exit();
        }
    }
}

using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Avatar_Showdown
{
    /// <summary>
    /// Simple helper that will update all the input states for us
    /// </summary>
    public class InputState
    {
        /// <summary>
        /// One slot per PlayerIndex One to Four, since every array below is indexed by
        /// (int)PlayerIndex.
        /// </summary>
        public const int MaxInputs = 4;

        public readonly KeyboardState[] CurrentKeyboardStates;
        public readonly GamePadState[] CurrentGamePadStates;

        public readonly KeyboardState[] LastKeyboardStates;
        public readonly GamePadState[] LastGamePadStates;

        public readonly bool[] GamePadWasConnected;
        public PlayerIndex JunkPI;

        /// <summary>
        /// Repeat counter shared by all four direction checks and all players. A fresh press sets
        /// it negative, so a held direction waits through MenuRepeatDelay before it counts towards
        /// MenuRepeatSpeed.
        /// </summary>
        double currentdelay = 0;

        public InputState()
        {
            CurrentKeyboardStates = new KeyboardState[MaxInputs];
            CurrentGamePadStates = new GamePadState[MaxInputs];

            LastKeyboardStates = new KeyboardState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];

            GamePadWasConnected = new bool[MaxInputs];
        }

        /// <summary>
        /// Reads the latest state of the keyboard and gamepad.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                // Copy current into last before reading new state, so the edge checks below
                // compare this update against the previous one. Reversing the order would make
                // every press look old.
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                CurrentKeyboardStates[i] = Keyboard.GetState((PlayerIndex)i);
                GamePadCapabilities cap=GamePad.GetCapabilities((PlayerIndex)i);

                // Only these pad types, and an unplugged pad, are read. For any other type the
                // slot keeps the state copied into Last above, so Current equals Last and no new
                // press registers from it.
                switch (cap.GamePadType) 
                {
                    case GamePadType.GamePad:
                    case GamePadType.ArcadeStick:
                    case GamePadType.BigButtonPad:
                        CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
                        break;
                    default:
                        // An unplugged pad reads as disconnected with nothing held.
                        if (!cap.IsConnected)
                            CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
                        break;
                }

                // Keep track of whether a gamepad has ever been
                // connected, so we can detect if it is unplugged.
                if (CurrentGamePadStates[i].IsConnected)
                {
                    // This flag is only ever set here, never cleared.
                    GamePadWasConnected[i] = true;
                }
            }
        }


        /// <summary>
        /// Helper for checking if a key was newly pressed during this update. The
        /// controllingPlayer parameter specifies which player to read input for.
        /// If this is null, it will accept input from any player. When a keypress
        /// is detected, the output playerIndex reports which player pressed it.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer,
                                            out PlayerIndex playerIndex)
        {
            // A new press is down now and up on the previous update, so it is true for exactly one
            // Update call per press.
            if (controllingPlayer.HasValue)
            {
                // Read input from the specified player.
                playerIndex = controllingPlayer.Value;

                // Assumes the PlayerIndex values map to slots 0 to 3.
                int i = (int)playerIndex;

                return (CurrentKeyboardStates[i].IsKeyDown(key) &&
                        LastKeyboardStates[i].IsKeyUp(key));
            }
            else
            {
                // Accept input from any player.
                return (IsNewKeyPress(key, PlayerIndex.One, out playerIndex) ||
                        IsNewKeyPress(key, PlayerIndex.Two, out playerIndex) ||
                        IsNewKeyPress(key, PlayerIndex.Three, out playerIndex) ||
                        IsNewKeyPress(key, PlayerIndex.Four, out playerIndex));
            }
        }

        /// <summary>
        /// Helper for checking if a key is currently being pressed during this update. The
        /// controllingPlayer parameter specifies which player to read input for.
        /// If this is null, it will accept input from any player. When a keypress
        /// is detected, the output playerIndex reports which player pressed it.
        /// </summary>
        public bool IsOldKeyPress(Keys key, PlayerIndex? controllingPlayer,
                                            out PlayerIndex playerIndex)
        {
            // True only when the key was down on both updates, so it is false on the frame of the
            // initial press and never overlaps IsNewKeyPress for the same player.
            if (controllingPlayer.HasValue)
            {
                // Read input from the specified player.
                playerIndex = controllingPlayer.Value;

                int i = (int)playerIndex;

                return (CurrentKeyboardStates[i].IsKeyDown(key) &&
                        LastKeyboardStates[i].IsKeyDown(key));
            }
            else
            {
                // Accept input from any player.
                return (IsOldKeyPress(key, PlayerIndex.One, out playerIndex) ||
                        IsOldKeyPress(key, PlayerIndex.Two, out playerIndex) ||
                        IsOldKeyPress(key, PlayerIndex.Three, out playerIndex) ||
                        IsOldKeyPress(key, PlayerIndex.Four, out playerIndex));
            }
        }




        /// <summary>
        /// Helper for checking if a button was newly pressed during this update.
        /// The controllingPlayer parameter specifies which player to read input for.
        /// If this is null, it will accept input from any player. When a button press
        /// is detected, the output playerIndex reports which player pressed it.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer,
                                                out PlayerIndex playerIndex)
        {
            // Same edge rule as IsNewKeyPress, applied to gamepad buttons.
            if (controllingPlayer.HasValue)
            {
                // Read input from the specified player.
                playerIndex = controllingPlayer.Value;

                int i = (int)playerIndex;

                return (CurrentGamePadStates[i].IsButtonDown(button) &&
                        LastGamePadStates[i].IsButtonUp(button));
            }
            else
            {
                // Accept input from any player.
                return (IsNewButtonPress(button, PlayerIndex.One, out playerIndex) ||
                        IsNewButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                        IsNewButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                        IsNewButtonPress(button, PlayerIndex.Four, out playerIndex));
            }
        }


        /// <summary>
        /// Helper for checking if a button is still being pressed. The
        /// controllingPlayer parameter specifies which player to read input for.
        /// If this is null, it will accept input from any player.
        /// </summary>
        public bool IsOldButtonPress(Buttons button, PlayerIndex? controllingPlayer,
                                                out PlayerIndex playerIndex)
        {
            // Held on both the previous and the current update, so it is false on the first frame
            // of a press.
            if (controllingPlayer.HasValue)
            {
                // Read input from the specified player.
                playerIndex = controllingPlayer.Value;

                int i = (int)playerIndex;

                return (LastGamePadStates[i].IsButtonDown(button) &&
                        CurrentGamePadStates[i].IsButtonDown(button));
            }
            else
            {
                // Accept input from any player.
                return (IsOldButtonPress(button, PlayerIndex.One, out playerIndex) ||
                        IsOldButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                        IsOldButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                        IsOldButtonPress(button, PlayerIndex.Four, out playerIndex));
            }
        }


        /// <summary>
        /// Helper for checking if an input key was newly pressed, translated to a menu selection
        /// </summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer,
                                                out PlayerIndex playerIndex)
        {
            // The first matching source sets playerIndex. Shoulders and Start also count as
            // select.
            return IsNewKeyPress(Keys.Space, controllingPlayer, out playerIndex) ||
                    IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.LeftShoulder, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.RightShoulder, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }


        /// <summary>
        /// Helper for checking if an input key was newly pressed
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer,
                                                out PlayerIndex playerIndex)
        {
            // Escape is also the pause key in IsPauseGame.
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
        }


        /// <summary>
        /// Helper for checking if an input key was newly pressed, translated to a menu selection
        /// </summary>
        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            // A fresh press fires at once and arms the initial repeat delay. For example, with a
            // delay of 0.5 and a speed of 0.1, the first repeat comes 36 held calls later, then
            // one every 6 calls.
            if (IsNewKeyPress(Keys.Up, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.DPadUp, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.RightThumbstickUp, controllingPlayer, out playerIndex)) 
            {
                currentdelay = -Sts.MenuRepeatDelay;
                return true;
            }

            // The counter advances a fixed 1/60 per call rather than by elapsed time. It assumes
            // one call per frame at 60 updates a second.
            if (IsOldKeyPress(Keys.Up, controllingPlayer, out playerIndex) ||
                IsOldButtonPress(Buttons.DPadUp, controllingPlayer, out playerIndex) ||
                IsOldButtonPress(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex) ||
                IsOldButtonPress(Buttons.RightThumbstickUp, controllingPlayer, out playerIndex)) 
            {
                //Increase repeat delay
                currentdelay += 1.0 / 60.0;
                // Resetting to 0 rather than to the negative delay makes later repeats come every
                // MenuRepeatSpeed.
                if (currentdelay >= Sts.MenuRepeatSpeed) 
                {
                    currentdelay = 0;
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Helper for checking if an input key was newly pressed, translated to a menu selection
        /// </summary>
        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            // Same press and repeat scheme as IsMenuUp, sharing the same counter.
            if (IsNewKeyPress(Keys.Down, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.RightThumbstickDown, controllingPlayer, out playerIndex)) 
            {
                currentdelay = -Sts.MenuRepeatDelay;
                return true;
                
            }
            if (IsOldKeyPress(Keys.Down, controllingPlayer, out playerIndex) ||
                IsOldButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex) ||
                IsOldButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex) ||
                IsOldButtonPress(Buttons.RightThumbstickDown, controllingPlayer, out playerIndex)) 
            {
                //Increase repeat delay
                currentdelay += 1.0 / 60.0;
                if (currentdelay >= Sts.MenuRepeatSpeed) 
                {
                    currentdelay = 0;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same press and repeat scheme as IsMenuUp, sharing the same counter.
        /// </summary>
        public bool IsMenuLeft(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            if (IsNewKeyPress(Keys.Left, controllingPlayer, out playerIndex) ||
                IsNewButtonPress(Buttons.DPadLeft, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.LeftThumbstickLeft, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.RightThumbstickLeft, controllingPlayer, out playerIndex)) 
            {
                currentdelay = -Sts.MenuRepeatDelay;
                return true;
            }
            if (IsOldKeyPress(Keys.Left, controllingPlayer, out playerIndex) ||
                IsOldButtonPress(Buttons.DPadLeft, controllingPlayer, out playerIndex) ||
                IsOldButtonPress(Buttons.LeftThumbstickLeft, controllingPlayer, out playerIndex) ||
                IsOldButtonPress(Buttons.RightThumbstickLeft, controllingPlayer, out playerIndex)) 
            {
                //Increase repeat delay
                currentdelay += 1.0 / 60.0;
                if (currentdelay >= Sts.MenuRepeatSpeed) 
                {
                    currentdelay = 0;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same press and repeat scheme as IsMenuUp, sharing the same counter.
        /// </summary>
        public bool IsMenuRight(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            if (IsNewKeyPress(Keys.Right, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.DPadRight, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.LeftThumbstickRight, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.RightThumbstickRight, controllingPlayer, out playerIndex)) 
            {
                currentdelay = -Sts.MenuRepeatDelay;
                return true;
            }
            if (IsOldKeyPress(Keys.Right, controllingPlayer, out playerIndex) ||
                IsOldButtonPress(Buttons.DPadRight, controllingPlayer, out playerIndex) ||
                IsOldButtonPress(Buttons.LeftThumbstickRight, controllingPlayer, out playerIndex) ||
                IsOldButtonPress(Buttons.RightThumbstickRight, controllingPlayer, out playerIndex)) 
            {
                //Increase repeat delay
                currentdelay += 1.0 / 60.0;
                if (currentdelay >= Sts.MenuRepeatSpeed) 
                {
                    currentdelay = 0;
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Helper for checking if an input key was newly pressed, translated to a game pause
        /// </summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

    }

}

// Stands in for XNA 3.1 (Microsoft.Xna.Framework.Input); no part of the game. Four game pads are
// connected, driven by command lines (standard input, or GamePad.Feed); the chat-pad keyboard
// reads nothing.
using System;
using System.Collections.Concurrent;
using System.Globalization;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// This stub has no BigButton member, which XNA's Buttons has for the Big Button Pad, so code
    /// that asks for it will not compile against the stub.
    /// </summary>
    [Flags]
    public enum Buttons
    {
        DPadUp = 1,
        DPadDown = 2,
        DPadLeft = 4,
        DPadRight = 8,
        Start = 16,
        Back = 32,
        LeftStick = 64,
        RightStick = 128,
        LeftShoulder = 256,
        RightShoulder = 512,
        A = 4096,
        B = 8192,
        X = 16384,
        Y = 32768,
        LeftThumbstickLeft = 2097152,
        RightTrigger = 4194304,
        LeftTrigger = 8388608,
        RightThumbstickUp = 16777216,
        RightThumbstickDown = 33554432,
        RightThumbstickRight = 67108864,
        RightThumbstickLeft = 134217728,
        LeftThumbstickUp = 268435456,
        LeftThumbstickDown = 536870912,
        LeftThumbstickRight = 1073741824
    }

    public enum GamePadType
    {
        GamePad = 1,
        ArcadeStick = 3,
        BigButtonPad = 768
    }

    /// <summary>
    /// Only seven keys are declared here, while XNA's Keys lists the whole keyboard; a name outside
    /// these seven will not compile against the stub.
    /// </summary>
    public enum Keys
    {
        Enter = 13,
        Escape = 27,
        Space = 32,
        Left = 37,
        Up = 38,
        Right = 39,
        Down = 40
    }

    public struct GamePadThumbSticks
    {
        private Vector2 left;
        private Vector2 right;

        public GamePadThumbSticks(Vector2 leftThumbstick, Vector2 rightThumbstick)
        {
            left = leftThumbstick;
            right = rightThumbstick;
        }

        public Vector2 Left { get { return left; } }
        public Vector2 Right { get { return right; } }
    }

    public struct GamePadTriggers
    {
        private float left;
        private float right;

        public GamePadTriggers(float leftTrigger, float rightTrigger)
        {
            left = leftTrigger;
            right = rightTrigger;
        }

        public float Left { get { return left; } }
        public float Right { get { return right; } }
    }

    public struct GamePadState
    {
        private Buttons buttons;
        private GamePadThumbSticks thumbSticks;
        private GamePadTriggers triggers;
        private bool isConnected;

        internal GamePadState(Buttons pressed, GamePadThumbSticks thumbSticks, GamePadTriggers triggers)
        {
            // The thumbstick and trigger buttons follow the sticks and triggers.
            const float threshold = 0.5f;
            buttons = pressed;
            if (thumbSticks.Left.Y >= threshold) buttons |= Buttons.LeftThumbstickUp;
            if (thumbSticks.Left.Y <= -threshold) buttons |= Buttons.LeftThumbstickDown;
            if (thumbSticks.Left.X <= -threshold) buttons |= Buttons.LeftThumbstickLeft;
            if (thumbSticks.Left.X >= threshold) buttons |= Buttons.LeftThumbstickRight;
            if (thumbSticks.Right.Y >= threshold) buttons |= Buttons.RightThumbstickUp;
            if (thumbSticks.Right.Y <= -threshold) buttons |= Buttons.RightThumbstickDown;
            if (thumbSticks.Right.X <= -threshold) buttons |= Buttons.RightThumbstickLeft;
            if (thumbSticks.Right.X >= threshold) buttons |= Buttons.RightThumbstickRight;
            if (triggers.Left >= threshold) buttons |= Buttons.LeftTrigger;
            if (triggers.Right >= threshold) buttons |= Buttons.RightTrigger;
            this.thumbSticks = thumbSticks;
            this.triggers = triggers;
            isConnected = true;
        }

        public bool IsConnected { get { return isConnected; } }
        public GamePadThumbSticks ThumbSticks { get { return thumbSticks; } }
        public GamePadTriggers Triggers { get { return triggers; } }

        public bool IsButtonDown(Buttons button)
        {
            return (buttons & button) == button;
        }

        public bool IsButtonUp(Buttons button)
        {
            return (buttons & button) != button;
        }
    }

    public struct GamePadCapabilities
    {
        private GamePadType gamePadType;

        internal GamePadCapabilities(GamePadType gamePadType)
        {
            this.gamePadType = gamePadType;
        }

        public GamePadType GamePadType { get { return gamePadType; } }

        // The four pads are always plugged in.
        public bool IsConnected { get { return true; } }
    }

    public static class GamePad
    {
        // How many frames a command line is apart from the next one at least.
        private const int FramesPerLine = 6;

        private static ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        private static Buttons[] pressed = new Buttons[4];
        private static Vector2[] leftSticks = new Vector2[4];
        private static Vector2[] rightSticks = new Vector2[4];
        private static float[] leftTriggers = new float[4];
        private static float[] rightTriggers = new float[4];
        private static Vector2[] vibration = new Vector2[4];
        private static int frame;
        private static int nextLineFrame;
        private static TimeSpan waitUntil;
        private static PlayerIndex lastPressed;

        /// <summary>The pad that last pressed a button.</summary>
        internal static PlayerIndex LastPressed { get { return lastPressed; } }

        /// <summary>Queues one command line, exactly as a line of standard input.</summary>
        public static void Feed(string line)
        {
            lines.Enqueue(line);
        }

        internal static void ResetStandIn()
        {
            lines = new ConcurrentQueue<string>();
            for (int i = 0; i < 4; i++)
            {
                pressed[i] = 0;
                leftSticks[i] = Vector2.Zero;
                rightSticks[i] = Vector2.Zero;
                leftTriggers[i] = 0f;
                rightTriggers[i] = 0f;
                vibration[i] = Vector2.Zero;
            }
            frame = 0;
            nextLineFrame = 0;
            waitUntil = TimeSpan.Zero;
            lastPressed = PlayerIndex.One;
        }

        /// <summary>Called once a frame before Update: releases last frame's presses, applies the next line when due.</summary>
        internal static void Tick(Game game)
        {
            frame++;
            // Buttons and triggers are cleared at the start of every frame, so a fed press is down
            // for one frame only. Stick positions stay until a later ls or rs word moves them. XNA
            // instead reports each button for as long as the controller holds it.
            for (int i = 0; i < 4; i++)
            {
                pressed[i] = 0;
                leftTriggers[i] = 0f;
                rightTriggers[i] = 0f;
            }
            if (frame < nextLineFrame || Game.Clock < waitUntil)
                return;
            string line;
            while (lines.TryDequeue(out line))
            {
                if (line.Trim().Length == 0)
                    continue;
                Apply(line, game);
                nextLineFrame = frame + FramesPerLine;
                break;
            }
        }

        private static void Apply(string line, Game game)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            for (int w = 0; w < words.Length; w++)
            {
                string word = words[w].ToLowerInvariant();
                int pad = 0;
                if (word.Length > 2 && word[1] == ':' && word[0] >= '1' && word[0] <= '4')
                {
                    pad = word[0] - '1';
                    word = word.Substring(2);
                }
                Buttons button;
                float x, y, seconds;
                switch (word)
                {
                    case "a": button = Buttons.A; break;
                    case "b": button = Buttons.B; break;
                    case "x": button = Buttons.X; break;
                    case "y": button = Buttons.Y; break;
                    case "start": button = Buttons.Start; break;
                    case "back": button = Buttons.Back; break;
                    case "lb": button = Buttons.LeftShoulder; break;
                    case "rb": button = Buttons.RightShoulder; break;
                    case "up": button = Buttons.DPadUp; break;
                    case "down": button = Buttons.DPadDown; break;
                    case "left": button = Buttons.DPadLeft; break;
                    case "right": button = Buttons.DPadRight; break;
                    case "lstick": button = Buttons.LeftStick; break;
                    case "rstick": button = Buttons.RightStick; break;
                    case "lt":
                        leftTriggers[pad] = 1f;
                        lastPressed = (PlayerIndex)pad;
                        continue;
                    case "rt":
                        rightTriggers[pad] = 1f;
                        lastPressed = (PlayerIndex)pad;
                        continue;
                    case "ls":
                    case "rs":
                        if (w + 2 < words.Length && ParseNumber(words[w + 1], out x) && ParseNumber(words[w + 2], out y))
                        {
                            Vector2 stick = new Vector2(MathHelper.Clamp(x, -1f, 1f), MathHelper.Clamp(y, -1f, 1f));
                            if (word == "ls")
                                leftSticks[pad] = stick;
                            else
                                rightSticks[pad] = stick;
                            w += 2;
                        }
                        else
                            Console.WriteLine("input: " + word + " needs X and Y (-1..1)");
                        continue;
                    case "wait":
                        if (w + 1 < words.Length && ParseNumber(words[w + 1], out seconds))
                        {
                            waitUntil = Game.Clock + TimeSpan.FromSeconds(seconds);
                            w += 1;
                        }
                        else
                            Console.WriteLine("input: wait needs seconds");
                        continue;
                    case "quit":
                        game.Exit();
                        continue;
                    default:
                        Console.WriteLine("input: unknown word '" + words[w] + "'");
                        continue;
                }
                pressed[pad] |= button;
                lastPressed = (PlayerIndex)pad;
            }
        }

        private static bool ParseNumber(string text, out float value)
        {
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            int i = (int)playerIndex;
            return new GamePadState(pressed[i],
                new GamePadThumbSticks(leftSticks[i], rightSticks[i]),
                new GamePadTriggers(leftTriggers[i], rightTriggers[i]));
        }

        /// <summary>
        /// The argument is ignored and every index reports a standard game pad. XNA reports the
        /// type of the controller actually plugged into that index.
        /// </summary>
        public static GamePadCapabilities GetCapabilities(PlayerIndex playerIndex)
        {
            return new GamePadCapabilities(GamePadType.GamePad);
        }

        /// <summary>Prints a pad's motor levels when they change.</summary>
        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            // The motor levels are only printed and the call always returns true. XNA drives the
            // motors and returns false when the pad cannot be reached.
            Vector2 levels = new Vector2(MathHelper.Clamp(leftMotor, 0f, 1f), MathHelper.Clamp(rightMotor, 0f, 1f));
            int i = (int)playerIndex;
            if (levels != vibration[i])
            {
                vibration[i] = levels;
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "pad {0} rumble {1:0.00} {2:0.00}", playerIndex, levels.X, levels.Y));
            }
            return true;
        }
    }

    public struct KeyboardState
    {
        // The chat pad reads nothing: no key is ever down.
        private Keys[] pressedKeys;

        internal KeyboardState(Keys[] keys)
        {
            pressedKeys = keys;
        }

        public bool IsKeyDown(Keys key)
        {
            return pressedKeys != null && Array.IndexOf(pressedKeys, key) >= 0;
        }

        public bool IsKeyUp(Keys key)
        {
            return !IsKeyDown(key);
        }
    }

    public static class Keyboard
    {
        public static KeyboardState GetState(PlayerIndex playerIndex)
        {
            return new KeyboardState(new Keys[0]);
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Avatar_Showdown.Tests
{
    /// <summary>
    /// Builds the real Game1, steps it frame by frame and presses the stand-in pads, as a player
    /// at the console would.
    /// </summary>
    internal sealed class GameDriver : IDisposable
    {
        public readonly Game1 Game;
        readonly StringWriter output = new StringWriter();
        readonly TextWriter oldOut = Console.Out;

        public GameDriver()
        {
            ResetStatics();
            Console.SetOut(output);
            Game = new Game1();
        }

        /// <summary>
        /// Puts every static field of the game back to its first value, so each test starts as
        /// a fresh run of the program.
        /// </summary>
        static void ResetStatics()
        {
            foreach (Type type in typeof(Game1).Assembly.GetTypes())
            {
                if (type.Name.Contains("<") || type.IsGenericTypeDefinition)
                    continue;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsLiteral && !field.IsInitOnly)
                        field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
                if (type.TypeInitializer != null)
                {
                    // Reflection runs a class constructor only once, so call it through IL.
                    DynamicMethod rerun = new DynamicMethod("rerun", null, Type.EmptyTypes, type.Module, true);
                    ILGenerator il = rerun.GetILGenerator();
                    il.Emit(OpCodes.Call, type.TypeInitializer);
                    il.Emit(OpCodes.Ret);
                    rerun.Invoke(null, null);
                }
            }
        }

        /// <summary>What the stand-in printed so far: screens, rumble, guide messages.</summary>
        public string Output { get { return output.ToString(); } }

        public string Text { get { return Game.GraphicsDevice.ScreenText; } }

        public GameScreen[] Screens
        {
            get { return Assets.ScreenManager == null ? new GameScreen[0] : Assets.ScreenManager.GetScreens(); }
        }

        /// <summary>The session the game registered as its NetworkSession service, or null.</summary>
        public NetworkSession Session
        {
            get { return (NetworkSession)Game.Services.GetService(typeof(NetworkSession)); }
        }

        /// <summary>Reads a field of the game's own, declared on the object's type or a base.</summary>
        public static T Field<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(name);
        }

        public T Top<T>() where T : GameScreen
        {
            return Screens.OfType<T>().LastOrDefault();
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Game.RunOneFrame();
        }

        public void Seconds(double seconds)
        {
            Frames((int)Math.Ceiling(seconds * 60));
        }

        /// <summary>Steps frames until the condition holds, failing after the given seconds.</summary>
        public void Until(Func<bool> condition, double seconds = 20)
        {
            for (int i = 0; i < seconds * 60; i++)
            {
                if (condition())
                    return;
                Game.RunOneFrame();
            }
            Assert.True(condition(), "timed out; screens: " + string.Join(", ", Screens.Select(s => s.GetType().Name)) + "\n" + Text);
        }

        /// <summary>Types one pad command line and lets the game take it in.</summary>
        public void Press(string line)
        {
            GamePad.Feed(line);
            Frames(12);
        }

        /// <summary>From the splash to the main menu, as a player pressing start on pad One.</summary>
        public void ToMainMenu()
        {
            Until(() => Top<PressStartScreen>() != null && Text.Contains(Resources.PressStart.ToLower()));
            Press("start");
            Until(() => Top<MainMenuScreen>() != null && Top<MainMenuScreen>().ScreenState == ScreenState.Active);
        }

        public void Dispose()
        {
            Console.SetOut(oldOut);
            Game.Dispose();
        }
    }
}

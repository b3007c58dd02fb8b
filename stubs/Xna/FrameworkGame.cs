// Stands in for XNA 3.1 (Microsoft.Xna.Framework game loop and components); no part of the game.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework
{
    public class GameTime
    {
        private TimeSpan totalRealTime;
        private TimeSpan elapsedRealTime;
        private TimeSpan totalGameTime;
        private TimeSpan elapsedGameTime;

        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            this.totalRealTime = totalRealTime;
            this.elapsedRealTime = elapsedRealTime;
            this.totalGameTime = totalGameTime;
            this.elapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalRealTime { get { return totalRealTime; } }
        public TimeSpan ElapsedRealTime { get { return elapsedRealTime; } }
        public TimeSpan TotalGameTime { get { return totalGameTime; } }
        public TimeSpan ElapsedGameTime { get { return elapsedGameTime; } }
    }

    public interface IGameComponent
    {
        void Initialize();
    }

    public interface IUpdateable
    {
        bool Enabled { get; }
        void Update(GameTime gameTime);
    }

    public interface IDrawable
    {
        bool Visible { get; }
        void Draw(GameTime gameTime);
    }

    public class GameComponent : IGameComponent, IUpdateable, IDisposable
    {
        private Game game;
        private bool enabled = true;

        public GameComponent(Game game)
        {
            this.game = game;
        }

        public Game Game { get { return game; } }

        /// <summary>
        /// Enabled has no setter and no EnabledChanged event in this stub, so every component stays
        /// enabled; XNA's GameComponent lets Enabled be set and raises that event.
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
        }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && game != null)
                game.Components.Remove(this);
        }
    }

    public class DrawableGameComponent : GameComponent, IDrawable
    {
        private bool initialized;
        private bool visible = true;

        public DrawableGameComponent(Game game)
            : base(game)
        {
        }

        public GraphicsDevice GraphicsDevice { get { return Game.GraphicsDevice; } }

        /// <summary>
        /// Visible is read-only and always true here, whereas XNA's DrawableGameComponent lets it
        /// be set.
        /// </summary>
        public bool Visible
        {
            get { return visible; }
        }

        public override void Initialize()
        {
            base.Initialize();
            if (!initialized && GraphicsDevice != null)
                LoadContent();
            initialized = true;
        }

        public virtual void Draw(GameTime gameTime)
        {
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && initialized)
            {
                UnloadContent();
                initialized = false;
            }
            base.Dispose(disposing);
        }
    }

    public sealed class GameComponentCollection : Collection<IGameComponent>
    {
        private Game game;

        internal GameComponentCollection(Game game)
        {
            this.game = game;
        }

        /// <summary>
        /// Only insertion reaches the game here; XNA's collection also raises ComponentAdded and
        /// ComponentRemoved events, which this stub does not have.
        /// </summary>
        protected override void InsertItem(int index, IGameComponent item)
        {
            base.InsertItem(index, item);
            game.ComponentAdded(item);
        }
    }

    public class GameServiceContainer : IServiceProvider
    {
        private Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService(Type type, object provider)
        {
            services.Add(type, provider);
        }

        public void RemoveService(Type type)
        {
            services.Remove(type);
        }

        public object GetService(Type type)
        {
            object provider;
            services.TryGetValue(type, out provider);
            return provider;
        }
    }

    public class GraphicsDeviceManager : IDisposable
    {
        private Game game;
        private GraphicsDevice device;
        private int preferredBackBufferWidth = 800;
        private int preferredBackBufferHeight = 600;
        /// <summary>
        /// Only stored: CreateDevice passes just the back-buffer size, while XNA uses this flag to
        /// ask for a multisampled back buffer.
        /// </summary>
        private bool preferMultiSampling;

        public GraphicsDeviceManager(Game game)
        {
            this.game = game;
            game.graphicsDeviceManager = this;
        }

        public int PreferredBackBufferWidth
        {
            get { return preferredBackBufferWidth; }
            set { preferredBackBufferWidth = value; }
        }

        public int PreferredBackBufferHeight
        {
            get { return preferredBackBufferHeight; }
            set { preferredBackBufferHeight = value; }
        }

        public bool PreferMultiSampling
        {
            get { return preferMultiSampling; }
            set { preferMultiSampling = value; }
        }

        internal GraphicsDevice GraphicsDevice { get { return device; } }

        // The game's Run (or first RunOneFrame) creates the device, after the game's constructor
        // has set the preferred sizes.
        internal void CreateDevice()
        {
            if (device == null)
                device = new GraphicsDevice(preferredBackBufferWidth, preferredBackBufferHeight);
        }

        public void Dispose()
        {
            if (device != null)
                device.Dispose();
        }
    }

    public class Game : IDisposable
    {
        private const int FramesPerSecond = 60;
        private static TimeSpan clock;
        private long frameCount;

        internal GraphicsDeviceManager graphicsDeviceManager;
        private GameComponentCollection components;
        private GameServiceContainer services = new GameServiceContainer();
        private ContentManager content;
        private bool initialized;
        private bool started;
        private bool exitRequested;
        private bool resetElapsedTime;
        private TimeSpan totalRealTime;
        private List<IGameComponent> notYetInitialized = new List<IGameComponent>();

        public Game()
        {
            Microsoft.Xna.Framework.GamerServices.Guide.ResetStandIn();
            Microsoft.Xna.Framework.Net.NetworkSession.ResetStandIn();
            GamePad.ResetStandIn();
            MediaPlayer.ResetStandIn();
            Microsoft.Xna.Framework.Audio.SoundEffect.ResetStandIn();
            clock = TimeSpan.Zero;

            components = new GameComponentCollection(this);
            content = new ContentManager(services, "");
        }

        /// <summary>Total game time of the running game.</summary>
        internal static TimeSpan Clock { get { return clock; } }

        public GameComponentCollection Components { get { return components; } }

        public GameServiceContainer Services { get { return services; } }

        public ContentManager Content
        {
            get { return content; }
        }

        public GraphicsDevice GraphicsDevice
        {
            get { return graphicsDeviceManager == null ? null : graphicsDeviceManager.GraphicsDevice; }
        }

        /// <summary>
        /// Always true in this stub; XNA reports whether the game window is active.
        /// </summary>
        public bool IsActive { get { return true; } }

        public bool ExitRequested { get { return exitRequested; } }

        internal void ComponentAdded(IGameComponent component)
        {
            if (initialized)
                component.Initialize();
            else
                notYetInitialized.Add(component);
        }

        protected virtual void Initialize()
        {
            // Components added while these initialize are initialized here as well.
            while (notYetInitialized.Count > 0)
            {
                IGameComponent component = notYetInitialized[0];
                notYetInitialized.RemoveAt(0);
                if (components.Contains(component))
                    component.Initialize();
            }
            initialized = true;
            if (GraphicsDevice != null)
                LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
            // Components are updated in collection order here, and drawn in that order below; XNA
            // sorts them by UpdateOrder and DrawOrder.
            foreach (IGameComponent component in new List<IGameComponent>(components))
            {
                IUpdateable updateable = component as IUpdateable;
                if (updateable != null && updateable.Enabled)
                    updateable.Update(gameTime);
            }
        }

        protected virtual void Draw(GameTime gameTime)
        {
            foreach (IGameComponent component in new List<IGameComponent>(components))
            {
                IDrawable drawable = component as IDrawable;
                if (drawable != null && drawable.Visible)
                    drawable.Draw(gameTime);
            }
        }

        public void Exit()
        {
            exitRequested = true;
        }

        public void ResetElapsedTime()
        {
            resetElapsedTime = true;
        }

        /// <summary>Runs one fixed 1/60 s frame; the first call initializes the game.</summary>
        public void RunOneFrame()
        {
            Step(FrameTime);
        }

        private TimeSpan FrameTime
        {
            get { return TimeSpan.FromTicks((frameCount + 1) * TimeSpan.TicksPerSecond / FramesPerSecond - frameCount * TimeSpan.TicksPerSecond / FramesPerSecond); }
        }

        private void Step(TimeSpan elapsedRealTime)
        {
            if (!started)
            {
                started = true;
                if (graphicsDeviceManager != null)
                    graphicsDeviceManager.CreateDevice();
                Initialize();
            }
            resetElapsedTime = false;
            // The clock counts whole frames, so 60 frames make exactly one second.
            frameCount++;
            TimeSpan previous = clock;
            clock = TimeSpan.FromTicks(frameCount * TimeSpan.TicksPerSecond / FramesPerSecond);
            totalRealTime += elapsedRealTime;
            GamePad.Tick(this);
            GameTime gameTime = new GameTime(totalRealTime, elapsedRealTime, clock, clock - previous);
            Update(gameTime);
            Draw(gameTime);
            if (GraphicsDevice != null)
                GraphicsDevice.Present();
        }

        public void Run()
        {
            Thread reader = new Thread(ReadInput);
            reader.IsBackground = true;
            reader.Start();

            // Frames are paced to real time; a long frame (or ResetElapsedTime) is not caught up.
            Stopwatch realTime = Stopwatch.StartNew();
            TimeSpan last = TimeSpan.Zero;
            TimeSpan due = TimeSpan.Zero;
            while (!exitRequested)
            {
                TimeSpan now = realTime.Elapsed;
                if (now < due)
                {
                    Thread.Sleep(due - now);
                    continue;
                }
                if (now - due > TimeSpan.FromMilliseconds(500))
                    due = now;
                // Each pass runs exactly one Update and one Draw, where XNA's default fixed time
                // step may call Update several times before a Draw.
                Step(frameCount == 0 ? FrameTime : now - last);
                last = now;
                due += FrameTime;
                if (resetElapsedTime)
                {
                    due = realTime.Elapsed;
                    last = due;
                }
            }
        }

        private static void ReadInput()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
                GamePad.Feed(line);
            GamePad.Feed("quit");
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;
            foreach (IGameComponent component in new List<IGameComponent>(components))
            {
                IDisposable disposable = component as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
            if (initialized)
                UnloadContent();
            if (content != null)
                content.Unload();
            if (graphicsDeviceManager != null)
                graphicsDeviceManager.Dispose();
        }
    }
}

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Avatar_Showdown;


namespace Avatar_Showdown
{
    /// <summary>
    /// Sets up the 1280×720 back buffer, shared assets, the screen manager and the splash screen.
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        bool shouldRestartMusic;
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        ScreenManager screenManager;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.PreferMultiSampling = true;
            

            // Must match the preferred back buffer size above; screens lay out full-screen quads
            // from this rectangle.
            Sts.ScreenBounds = new Rectangle(0, 0, 1280, 720);
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Assets load before the ScreenManager and SplashScreen exist.
            // ScreenManager.LoadContent reads Assets.font_large and tx_blank, and the SplashScreen
            // constructor reads Assets.tx_logo.
            Assets.Initialize(Content, GraphicsDevice, graphics);
            Assets.LoadGamePlayAssets(Content);

            screenManager = new ScreenManager(this);
            Assets.ScreenManager = screenManager;
            // Must be set before the SplashScreen is constructed, because its logo position is
            // computed from the safe area.
            Sts.ScreenBoundsSafe = GraphicsDevice.Viewport.TitleSafeArea;

            Components.Add(screenManager);
            Components.Add(new MessageDisplayComponent(this));
            Components.Add(new GamerServicesComponent(this));

            //add the first screen
            screenManager.AddScreen(new SplashScreen(), null);
            // Applies to every song played through MediaPlayer from here on.
            MediaPlayer.IsRepeating = true;

            base.Initialize(); 
        }

       

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.         
            
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Every pad is zeroed through SetRumble before the screens update. vibrationLevels is
            // pushed to the pads only afterwards, so the pads get whatever was set during this
            // frame.
            for (int i = 0; i < 4; i++)
            {
                Functions.SetRumble((PlayerIndex)i, 0, 0);
            }          

            base.Update(gameTime);

            for (int i = 0; i < 4; i++)
            {
                // X drives the left motor and Y the right motor of pads One to Four.
                GamePad.SetVibration((PlayerIndex)i, Functions.vibrationLevels[i].X, Functions.vibrationLevels[i].Y);
            }

        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);                        

            base.Draw(gameTime);
        }
    }
}

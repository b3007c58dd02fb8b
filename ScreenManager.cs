/*
 * Keeps an ordered stack of GameScreen objects, with later-added screens on top, and drives them
 * as a game component. Each Update refreshes input and walks a copy of the list from top to
 * bottom, telling each screen whether another has focus or covers it. Only the topmost screen that
 * is transitioning on or active receives input, and a non-popup screen marks all screens below it
 * as covered. Draw paints an optional full-screen backdrop, then every non-hidden screen from
 * bottom to top. Screens added before Initialize get their content in LoadContent instead of in
 * AddScreen.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Diagnostics;
#endregion

namespace Avatar_Showdown
{
	public class ScreenManager : DrawableGameComponent
	{        
        #region Fields

        /// <summary>
        /// List order is draw order: index 0 is the bottom screen, and the last entry is the top.
        /// </summary>
        List<GameScreen> screens = new List<GameScreen>();
		/// <summary>
		/// Rebuilt from screens at the start of each Update, so screens added during the pass are
		/// not updated until the next frame.
		/// </summary>
		List<GameScreen> screensToUpdate = new List<GameScreen>();

		InputState input = new InputState();

		SpriteBatch spriteBatch;
		SpriteFont font;
		Texture2D blankTexture;
        public bool DrawDojo;
        
		/// <summary>
		/// Set only after base.Initialize, which runs LoadContent. Until then AddScreen and
		/// RemoveScreen skip loading and unloading, and LoadContent covers screens already in the
		/// list.
		/// </summary>
		bool isInitialized;

		bool traceEnabled;
        
        #endregion
		#region Properties

		public SpriteBatch SpriteBatch
		{
			get { return spriteBatch; }
		}

		public SpriteFont Font
		{
			get { return font; }
            set { font = value; }
		}

		public bool TraceEnabled
		{
			get { return traceEnabled; }
			set { traceEnabled = value; }
		}

        public int ScreenCount
        {
            get { return screens.Count; }
        }

        #endregion

        
        #region Initialization

        public ScreenManager(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            isInitialized = true;
        }


        protected override void LoadContent()
        {

            spriteBatch = new SpriteBatch(GraphicsDevice);
            // Taken from Assets, so those assets must be loaded before this component's
            // LoadContent runs.
            font = Assets.font_large;
            blankTexture = Assets.tx_blank;

            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }


        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime)
		{
			input.Update();

			screensToUpdate.Clear();

			foreach (GameScreen screen in screens)
				screensToUpdate.Add(screen);

			// When the game window is inactive, focus counts as taken from the start, so no screen
			// handles input that frame.
			bool otherScreenHasFocus = !Game.IsActive;
			bool coveredByOtherScreen = false;

			while (screensToUpdate.Count > 0)
			{
				// Taking from the end processes the top screen first.
				GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

				screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

				screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
				{
					if (!otherScreenHasFocus)
					{
                        screen.HandleInput(input);
						// Once the first eligible screen has had input, every screen below it is
						// told another screen has focus.
						otherScreenHasFocus = true;
					}

					// A popup leaves the flag unchanged, so the screens below a popup are updated
					// with coveredByOtherScreen still false.
					if (!screen.IsPopup)
						coveredByOtherScreen = true;
				}
			}

			if (traceEnabled)
				TraceScreens();
		}

		void TraceScreens()
		{
			List<string> screenNames = new List<string>();
            foreach (GameScreen screen in screens)
                screenNames.Add(screen.GetType().Name);

            Trace.WriteLine(String.Join(", ", screenNames.ToArray()));
		}

		public override void Draw(GameTime gameTime)
		{
            // The backdrop is drawn before every screen. The null check covers Draw calls before
            // LoadContent has created the sprite batch.
            if (DrawDojo && spriteBatch != null)
            {
                spriteBatch.Begin();
                spriteBatch.Draw(Assets.tx_space, Sts.ScreenBounds, Color.White);
                spriteBatch.End();
            }
			foreach (GameScreen screen in screens)
			{
                if (screen.ScreenState != ScreenState.Hidden)
					screen.Draw(gameTime);
			}
		}

        #endregion

		#region Public Methods

		public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
		{
            screen.ControllingPlayer = controllingPlayer;
			screen.ScreenManager = this;
			screen.IsExiting = false;

			// If we have a graphics device, tell the screen to load content.
			if (isInitialized)
			{
				screen.LoadContent();
			}

			screens.Add(screen);
		}


		public void RemoveScreen(GameScreen screen)
		{
			// If we have a graphics device, tell the screen to unload content.
			if (isInitialized)
			{
				screen.UnloadContent();
			}

			screens.Remove(screen);
			// Also removing it from the scratch list stops a screen removed in the middle of an
			// Update pass from being updated later in that pass.
			screensToUpdate.Remove(screen);
		}


		public GameScreen[] GetScreens()
		{
			// Returns a copy, so callers can add or remove screens while iterating over it.
			return screens.ToArray();
		}


		/// <summary>
		/// Helper draws a translucent black fullscreen sprite, used for
		/// fading screens in and out, and for darkening the background
		/// behind popups.
		/// </summary>
		public void FadeBackBufferToBlack(int alpha)
		{
			// Covers the full viewport, not just the title-safe area.
			Viewport viewport = GraphicsDevice.Viewport;

			spriteBatch.Begin();

            // alpha is expected in 0–255; the byte cast wraps larger values.
            spriteBatch.Draw(blankTexture, new Rectangle(0, 0, viewport.Width, viewport.Height),
                  new Color(0, 0, 0, (byte)alpha));

			spriteBatch.End();
		}

        
        #endregion

        public void DrawSideText(SpriteBatch spriteBatch, String text, Vector2 position, float scale)
        {
            // Offset and copy count scale together: at scale 1 it draws 18 copies 4 pixels out,
            // and at 0.5 it draws 9 copies 2 pixels out.
            drawOutlineText(Assets.font_small, spriteBatch, text, position,  4 * scale, (int)(18 * scale), Color.White, Color.Black, scale);   
        }


        /// <summary>
        /// Draws count copies in backColor on a circle of radius offset, spaced 2π/count apart,
        /// then foreColor on top.
        /// </summary>
        public static void drawOutlineText(SpriteFont font, SpriteBatch spriteBatch, String text, Vector2 position, float offset, int count, Color foreColor, Color backColor, float scale)
        {

            Vector2 origin = Vector2.Zero;

            for (int i = 0; i < count; i++)
            {
                // Copy i is placed at angle 2π(i+1)/count, scaled by offset; with count 16 the
                // copies are 22.5° apart and the last lands at 2π.
                Vector2 pos = position + Tools.RadiansToVector((float)(2 * Math.PI / count) * (i + 1)) * offset;
                spriteBatch.DrawString(font, text, pos, backColor, 0, origin, scale, SpriteEffects.None, 0);
            }

            // The foreground is drawn last so it sits on top of the outline copies.
            spriteBatch.DrawString(font, text, position, foreColor, 0, origin, scale, SpriteEffects.None, 0);
        }
	}
}

/*
 * Swaps one set of screens for another through a screen that waits until the old ones are gone.
 * Load tells every current screen to exit and adds a LoadingScreen. Draw notices when that screen
 * is active and alone, and the next Update removes it and adds the target screens. For a slow
 * load, a worker thread runs while the screens are added. About every 33 ms it clears the device,
 * draws the loading text and message display, presents the frame and updates the network session.
 * Update then signals the exit event and joins the thread.
 */
using System;

#pragma warning disable 109



namespace Avatar_Showdown {
	internal class LoadingScreen : GameScreen {
		/// <summary>
		/// Decides whether the constructor prepares the worker thread and captures the device,
		/// network session and message display.
		/// </summary>
		bool loadingIsSlow;
		/// <summary>
		/// Set by Draw and read by the next Update.
		/// </summary>
		bool otherScreensAreGone;
		
		GameScreen[] screensToLoad;
		
		System.Threading.Thread backgroundThread;
		
		/// <summary>
		/// Manual-reset, so once Update sets it, every later wait by the worker returns at once.
		/// </summary>
		System.Threading.EventWaitHandle backgroundThreadExit;
		
		Microsoft.Xna.Framework.Graphics.GraphicsDevice graphicsDevice;
		
		Microsoft.Xna.Framework.Net.NetworkSession networkSession;
		
		IMessageDisplay messageDisplay;
		
		/// <summary>
		/// Stays null until Update starts the worker. It gates Draw and is the base for the totals
		/// built by GetGameTime.
		/// </summary>
		Microsoft.Xna.Framework.GameTime loadStartTime;
		
		System.TimeSpan loadAnimationTimer;
		
		float rotation;
		
		long oldTime;
		
		/// <summary>
		/// Fast loads leave the thread and services null, so Update skips every worker step.
		/// </summary>
		private LoadingScreen(ScreenManager screenManager, bool loadingIsSlow, GameScreen[] screensToLoad) {
			this.loadingIsSlow = loadingIsSlow;
			this.screensToLoad = screensToLoad;
			TransitionOnTime = System.TimeSpan.FromSeconds(0.5);
			if (loadingIsSlow) {
				backgroundThread = new System.Threading.Thread(BackgroundWorkerThread);
				backgroundThreadExit = new System.Threading.ManualResetEvent(false);
				graphicsDevice = screenManager.GraphicsDevice;
				System.IServiceProvider serviceProvider = screenManager.Game.Services;
				// GetService returns null when nothing is registered, and UpdateNetworkSession
				// then returns early.
				networkSession = ((Microsoft.Xna.Framework.Net.NetworkSession) (serviceProvider.GetService(typeof(Microsoft.Xna.Framework.Net.NetworkSession))));
				messageDisplay = ((IMessageDisplay) (serviceProvider.GetService(typeof(IMessageDisplay))));
			}
		}
		
		/// <summary>
		/// The old screens are told to exit before the loading screen is added, so Draw only sees
		/// it alone once they have left.
		/// </summary>
		public static void Load(ScreenManager screenManager, bool loadingIsSlow, Microsoft.Xna.Framework.PlayerIndex? controllingPlayer, params GameScreen[] screensToLoad) {
			{
				foreach (var screen in screenManager.GetScreens()) {
					screen.ExitScreen();
				}
			}
			var loadingScreen = new LoadingScreen(screenManager, loadingIsSlow, screensToLoad);
			screenManager.AddScreen(loadingScreen, controllingPlayer);
		}
		
		public override void Update(Microsoft.Xna.Framework.GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
			if (otherScreensAreGone) {
				if (backgroundThread != null) {
					// Recorded before Start so the worker's first GetGameTime has a base time.
					this.loadStartTime = gameTime;
					backgroundThread.Start();
				}
				ScreenManager.RemoveScreen(this);
				{
					foreach (var screen in screensToLoad) {
						if ((screen != null)) {
							// Null entries are skipped, and each screen keeps the loading screen's
							// controlling player.
							ScreenManager.AddScreen(screen, this.ControllingPlayer);
						}
					}
				}
				if (backgroundThread != null) {
					// The worker ends after its current loop pass, and Join waits for that, so the
					// device is not drawn to from two threads.
					backgroundThreadExit.Set();
					backgroundThread.Join();
				}
				// Stops the time spent loading from counting as one huge elapsed step in the next
				// frame.
				ScreenManager.Game.ResetElapsedTime();
			}
		}
		
		public override void Draw(Microsoft.Xna.Framework.GameTime gameTime) {
			// Being active while the manager holds only this screen shows that the exited screens
			// have been removed.
			if (((this.ScreenState == Avatar_Showdown.ScreenState.Active) 
						&& (this.ScreenManager.GetScreens().Length == 1))) {
				this.otherScreensAreGone = true;
			}
			// On the main thread the time is still null, so in practice the text is only drawn
			// from the worker once it has started.
			if ((loadingIsSlow && (loadStartTime != default(Microsoft.Xna.Framework.GameTime)))) {
				Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;
				Microsoft.Xna.Framework.Graphics.SpriteFont spriteFont = Assets.font_xl;
				float scale = 1;
				string msg = Resources.Loading.ToLower();
				Microsoft.Xna.Framework.Vector2 textSize = (spriteFont.MeasureString(msg) * scale);
				// Centers the text in the safe area: a center of (640,360) and a 200×50 text give
				// (540,335).
				Microsoft.Xna.Framework.Vector2 pos = new Microsoft.Xna.Framework.Vector2(Sts.ScreenBoundsSafe.Center.X, Sts.ScreenBoundsSafe.Center.Y) - textSize / 2;
				Microsoft.Xna.Framework.Rectangle rect = Sts.ScreenBounds;
				Microsoft.Xna.Framework.Graphics.Color color = new Microsoft.Xna.Framework.Graphics.Color(0, 0, 0, this.TransitionAlpha);
				
				loadAnimationTimer = (loadAnimationTimer + gameTime.ElapsedGameTime);
				// Cycles 0 to 3 at five steps per second.
				int frame = ((int) ((loadAnimationTimer.TotalSeconds * 5))) % 4;
				
				spriteBatch.Begin();
				spriteBatch.Draw(Assets.tx_space, Sts.ScreenBounds, Microsoft.Xna.Framework.Graphics.Color.White);
				Tools.drawOutlineText(spriteFont, spriteBatch, msg, pos, 5, 16, Microsoft.Xna.Framework.Graphics.Color.Black, Microsoft.Xna.Framework.Graphics.Color.White, scale);
				spriteBatch.End();
			}
		}
		
		void BackgroundWorkerThread() {
			long lastTime = System.Diagnostics.Stopwatch.GetTimestamp();
			// WaitOne returns false on its 33 ms timeout, which keeps the loop going. It returns
			// true once the event is set.
			while ((backgroundThreadExit.WaitOne(33, false) == false)) {
				Microsoft.Xna.Framework.GameTime gameTime = GetGameTime(ref lastTime);
				DrawLoadAnimation(gameTime);
				UpdateNetworkSession();
			}
		}
		
		/// <summary>
		/// Converts Stopwatch ticks to TimeSpan ticks. The totals are the load start plus only this frame's
		/// elapsed time.
		/// </summary>
		Microsoft.Xna.Framework.GameTime GetGameTime(ref long lastTime) {
			// With a Frequency of 3,000,000, 100,000 elapsed ticks become 100,000 × 10,000,000 /
			// 3,000,000 = 333,333 TimeSpan ticks, about 33 ms.
			long currentTime = System.Diagnostics.Stopwatch.GetTimestamp();
			long elapsedTicks = (currentTime - lastTime);
			lastTime = currentTime;
			System.TimeSpan elapsedTime = System.TimeSpan.FromTicks(((elapsedTicks * System.TimeSpan.TicksPerSecond) 
							/ System.Diagnostics.Stopwatch.Frequency));
			return new Microsoft.Xna.Framework.GameTime(loadStartTime.TotalRealTime + elapsedTime, elapsedTime, loadStartTime.TotalGameTime + elapsedTime, elapsedTime);
		}
		
		void DrawLoadAnimation(Microsoft.Xna.Framework.GameTime gameTime) {
			if (((graphicsDevice != default(Microsoft.Xna.Framework.Graphics.GraphicsDevice)) 
						&& (graphicsDevice.IsDisposed == false))) {
				try {
					graphicsDevice.Clear(Microsoft.Xna.Framework.Graphics.Color.Black);
					// The worker draws outside the game's own Draw call, so it clears and presents
					// the frame itself.
					if ((loadStartTime != default(Microsoft.Xna.Framework.GameTime))) {
						Draw(gameTime);
					}
					if ((messageDisplay != default(IMessageDisplay))) {
						messageDisplay.Update(gameTime);
						messageDisplay.Draw(gameTime);
					}
					graphicsDevice.Present();
				}
				catch (System.Exception ) {
					// Any failure drops the device, so later passes skip drawing instead of
					// throwing again.
					graphicsDevice = default(Microsoft.Xna.Framework.Graphics.GraphicsDevice);
				}
			}
		}
		
		void UpdateNetworkSession() {
			if (((networkSession == default(Microsoft.Xna.Framework.Net.NetworkSession)) 
						|| (networkSession.SessionState == Microsoft.Xna.Framework.Net.NetworkSessionState.Ended))) {
				return;
			}
			try {
				networkSession.Update();
			}
			catch (System.Exception ) {
				networkSession = default(Microsoft.Xna.Framework.Net.NetworkSession);
			}
		}
	}
}

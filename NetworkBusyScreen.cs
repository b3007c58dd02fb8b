using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Avatar_Showdown
{
    internal class NetworkBusyScreen : GameScreen
    {
        #region Fields

        IAsyncResult asyncResult;

        Texture2D catTexture;

        #endregion

        #region Properties

        /// <summary>
        /// Event raised when the operation has completed.
        /// </summary>
        public event EventHandler<OperationCompletedEventArgs> OperationCompleted;

        #endregion

        #region Initialization

        /// <summary>
        /// Creates a popup that waits for the given asynchronous operation.
        /// </summary>
        public NetworkBusyScreen(IAsyncResult asyncResult)
        {
            this.asyncResult = asyncResult;
            // As a popup, the screens beneath stay drawn behind the spinner.
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.1);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        /// <summary>
        /// Activate the screen. Called when the screen is added
        /// to the screen manager or if the game resumes
        /// after having been suspended.
        /// </summary>
        public override void LoadContent()
        {
            catTexture = Assets.tx_spinner;
        }

        #endregion

        #region Update

        /// <summary>
        /// Update the busy screen.
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="otherScreenHasFocus"></param>
        /// <param name="coveredByOtherScreen"></param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Each update polls the operation, so completion is seen at most one frame late. A
            // null result never completes, so the popup stays until something else removes it.
            if (asyncResult != null && asyncResult.IsCompleted)
            {
                // Notify anyone who is listening for this event that the operation
                // has completed.
                if (OperationCompleted != null)
                {
                    // Listeners run before the popup starts to exit, so they may add screens of
                    // their own in response.
                    OperationCompleted(this, new OperationCompletedEventArgs(asyncResult));
                }

                // exit screen...
                ExitScreen();
                // Clearing the result stops the next update from raising the event again while the
                // screen transitions off.
                asyncResult = null;
            }
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draw the busy spinner.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Center the spinner in the safe area.
            Vector2 textSize = new Vector2(catTexture.Width);
            Vector2 textPosition = new Vector2(Sts.ScreenBoundsSafe.Center.X, Sts.ScreenBoundsSafe.Center.Y);

            // Fade the popup alpha during transitions.
            Color color = Color.White;
            color.A = TransitionAlpha;

            spriteBatch.Begin();

            // Pulse the size of the spinner.
            float scale = (float)Math.Abs(Math.Cos(10 * gameTime.TotalGameTime.TotalSeconds)) / 2;

            // The origin is half the texture width on both axes.
            spriteBatch.Draw(catTexture, textPosition, null, color,
                                0, textSize / 2f, scale, SpriteEffects.None, 0);

            spriteBatch.End();
        }

        #endregion
    }
}

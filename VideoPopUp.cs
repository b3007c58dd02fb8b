/*
 * Plays a video in a popup over the screens beneath; subclasses choose which video Assets loads
 * and whether a text message follows. Update sets hasStarted once the screen first becomes active.
 * After the player later reports Stopped, Update either shows the message or exits the screen.
 * Draw dims the background and, while playing, draws the current video frame at a fixed size
 * centred on the safe area, plus the message and a button icon once they are due. UnloadContent
 * stops and disposes the player and releases the video through Assets.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;

namespace Avatar_Showdown
{
    #region VideoPopUp Screen

    class VideoPopUp : MessageBoxScreen
    {
        /// <summary>
        /// Created in the constructor and disposed in UnloadContent; Update checks IsDisposed
        /// before reading its state.
        /// </summary>
        VideoPlayer player;
        Texture2D videoTexture;
        Rectangle box;
        /// <summary>
        /// Fixed size in pixels used both for the box and for the video's draw rectangle.
        /// </summary>
        int width = 1024, height = 768;
        /// <summary>
        /// Set by subclasses. When true, the screen stays open after the video stops and Draw shows
        /// Message.
        /// </summary>
        protected bool ShowMessage;
        bool gotTime;
        bool hasStarted;
        double startTime;
        protected Video Video;
        protected String Message;
        bool showText;

        public VideoPopUp()
            : base("")
        {
            IsPopup = true;
            gotTime = false;
            hasStarted = false;
            box = new Rectangle(0, 0, width, height);
            
            //center the box in the screen and inflate it a bit
            box.X = Sts.ScreenBoundsSafe.Center.X - box.Width / 2;
            box.Y = Sts.ScreenBoundsSafe.Center.Y - box.Height / 2;
            float inflateAmount = 1.2f;
            // Inflate grows the rectangle by the given amounts on each side. For example, a centre
            // at (640, 360) gives X 128 and Y −24, so the amounts become 25 and −4.
            box.Inflate((int)((inflateAmount - 1) * box.X), (int)((inflateAmount - 1) * box.Y));

            player = new VideoPlayer();
        }

        public override void UnloadContent()
        {
            base.UnloadContent();

            player.Stop();
            player.Dispose();
            Assets.UnloadVideo();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            if (player != null)
            {
                // The first update while Active only sets hasStarted; because of the else-if, the
                // stopped check is reached on a later update.
                if (this.ScreenState == ScreenState.Active && !hasStarted)
                {
                    hasStarted = true;
                }
                else if (!player.IsDisposed && player.State == MediaState.Stopped && hasStarted)
                {
                    // With a message, showText makes Draw show it. Without one, the screen exits
                    // as soon as the video has stopped.
                    if (this.ShowMessage)
                    {
                        showText = true;
                    }
                    else
                    {
                        ExitScreen();
                    }

                }
            }

        }

        public override void Draw(GameTime gameTime)
        {
            // The total game time is captured once, on the first Draw.
            if (!gotTime)
            {
                startTime = gameTime.TotalGameTime.TotalSeconds;
                gotTime = true;
            }
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Integer arithmetic: a TransitionAlpha of 255 dims at 170, and 0 gives no dimming.
            ScreenManager.FadeBackBufferToBlack(this.TransitionAlpha * 2 / 3);

            Color fadeColor = Color.Black;
            fadeColor.A = TransitionAlpha;
            
            spriteBatch.Begin();
            // A black overlay at the transition alpha, drawn under the video frame.
            spriteBatch.Draw(Assets.tx_blank, Sts.ScreenBounds, fadeColor);

            //fetch the latest video frame
            if (player.State == MediaState.Playing)
            {
                
                // A new frame is fetched on every Draw while playing; the null check skips frames
                // with no texture yet.
                videoTexture = player.GetTexture();

                if (videoTexture != null)
                {
                    // The size is always width × height, centred on the safe area.
                    Rectangle drawRectangle = new Rectangle(Sts.ScreenBoundsSafe.Center.X - width / 2,
                                                            Sts.ScreenBoundsSafe.Center.Y - height / 2, width, height);
                    spriteBatch.Draw(videoTexture, drawRectangle, Color.White);
                }
            }

            // The message is centred by subtracting half its measured size. The A icon sits 30
            // pixels above the bottom of the safe area.
            if (ShowMessage && showText)
            {
                string str = Message;
                spriteBatch.DrawString(Assets.font_small, str, new Vector2(Sts.ScreenBoundsSafe.Center.X, Sts.ScreenBoundsSafe.Center.Y) - Assets.font_small.MeasureString(str)/2f,Color.White); 
                spriteBatch.Draw(Assets.button_A, new Vector2(Sts.ScreenBoundsSafe.Center.X - Assets.button_A.Width / 2f, 
                    Sts.ScreenBoundsSafe.Bottom - Assets.button_A.Height - 30), Color.White);
            }
            spriteBatch.End();
        }
    }

    #endregion

    #region PromoVideoScreen

    class PromoVideoScreen : VideoPopUp
    {
        public override void LoadContent()
        {
            base.LoadContent();
            // Loads this subclass's video after the base content; no message is set, so the screen
            // exits when the video stops.
            Assets.LoadShowdownVideo();
        }
    }
    #endregion

    #region UnstoppableVideoScreen

    class UnstoppableVideoScreen : VideoPopUp
    {
        public override void LoadContent()
        {
            base.LoadContent();
            // Set during LoadContent, before any update can turn showText on.
            Message = "If you'd like to follow the development of\n" +
                      "CalleVo: UNSTOPPABLE, be sure to check out\n" +
                      "our video documentaries at youtube.com/studiodocs\n" +
                      "or go to our blog at studio-blog.example\n\n" +
                      "And don't forget this is a work in progress. We have\n" +
                      "some very big, very exciting announcements coming\n" +
                      "soon. In other words, you ain't seen nothin' yet.";
            // With this flag set, the screen stays open after the video ends and shows the
            // message.
            ShowMessage = true;
            Assets.LoadUnstoppableVideo();
        }
    }
    #endregion

}

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Avatar_Showdown
{
    /// <summary>
    /// Shows short notices, such as gamers joining or leaving, in the top right corner of the safe
    /// area over every screen. Each notice fades in, stays, then fades out. The loading thread
    /// calls Update and Draw too, so the list is only touched inside the lock.
    /// </summary>
    class MessageDisplayComponent : DrawableGameComponent, IMessageDisplay
    {
        #region Fields

        SpriteBatch spriteBatch;
        SpriteFont font;

        List<NotificationMessage> messages = new List<NotificationMessage>();

        object syncObject = new object();

        static readonly TimeSpan fadeInTime = TimeSpan.FromSeconds(0.25);
        static readonly TimeSpan showTime = TimeSpan.FromSeconds(5);
        static readonly TimeSpan fadeOutTime = TimeSpan.FromSeconds(0.5);

        #endregion

        #region Initialization

        /// <summary>
        /// Registers itself as the IMessageDisplay service, so screens and the loading screen can
        /// find it.
        /// </summary>
        public MessageDisplayComponent(Game game)
            : base(game)
        {
            game.Services.AddService(typeof(IMessageDisplay), this);
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Assets.font_small;
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Ages the notices and drops those that have faded out.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            lock (syncObject)
            {
                int index = 0;

                while (index < messages.Count)
                {
                    NotificationMessage message = messages[index];

                    message.Age += gameTime.ElapsedGameTime;

                    if (message.Age < showTime + fadeOutTime)
                    {
                        index++;
                    }
                    else
                    {
                        messages.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the notices one under another, the oldest on top, each right-aligned to the safe
        /// area.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            lock (syncObject)
            {
                // Nothing to draw, so the sprite batch is not even begun.
                if (messages.Count == 0)
                    return;

                Vector2 position = new Vector2(Sts.ScreenBoundsSafe.Right, Sts.ScreenBoundsSafe.Top);

                spriteBatch.Begin();

                foreach (NotificationMessage message in messages)
                {
                    // Fade in over fadeInTime, then out over fadeOutTime once showTime is up.
                    float alpha = 1;

                    if (message.Age < fadeInTime)
                    {
                        alpha = (float)(message.Age.TotalSeconds / fadeInTime.TotalSeconds);
                    }
                    else if (message.Age > showTime)
                    {
                        TimeSpan fadeOut = showTime + fadeOutTime - message.Age;

                        alpha = (float)(fadeOut.TotalSeconds / fadeOutTime.TotalSeconds);
                    }

                    Color foreColor = Color.White;
                    Color backColor = Color.Black;
                    foreColor.A = (byte)(alpha * 255);
                    backColor.A = (byte)(alpha * 255);

                    Vector2 size = font.MeasureString(message.Text);

                    Tools.drawOutlineText(font, spriteBatch, message.Text,
                                          new Vector2(position.X - size.X, position.Y),
                                          2, 16, foreColor, backColor, 1);

                    position.Y += size.Y;
                }

                spriteBatch.End();
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Queues a notice, formatted as string.Format does. Safe to call from any thread.
        /// </summary>
        public void ShowMessage(string message, params object[] parameters)
        {
            string formattedMessage = string.Format(message, parameters);

            lock (syncObject)
            {
                messages.Add(new NotificationMessage(formattedMessage));
            }
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// One notice and how long it has been shown.
        /// </summary>
        class NotificationMessage
        {
            public string Text;
            public TimeSpan Age;

            public NotificationMessage(string text)
            {
                Text = text;
                Age = TimeSpan.Zero;
            }
        }

        #endregion
    }
}

using System;
using Microsoft.Xna.Framework;

namespace Avatar_Showdown
{
    /// <summary>
    /// A layer of the screen stack. Each screen fades on when added, fades off when covered or
    /// exiting, and is removed from its manager once it has faded off while exiting.
    /// </summary>
    public abstract class GameScreen
    {
        #region Fields

        TimeSpan transitionOnTime = TimeSpan.Zero;
        TimeSpan transitionOffTime = TimeSpan.Zero;
        float transitionPosition = 1;
        ScreenState screenState = ScreenState.TransitionOn;
        bool isPopup = false;
        bool isExiting = false;
        bool otherScreenHasFocus;
        PlayerIndex? controllingPlayer;
        ScreenManager screenManager;

        #endregion

        #region Properties

        /// <summary>
        /// Popups leave the screens beneath them drawn and uncovered.
        /// </summary>
        public bool IsPopup
        {
            get { return isPopup; }
            protected set { isPopup = value; }
        }

        /// <summary>
        /// How long the screen takes to fade on when it is added.
        /// </summary>
        public TimeSpan TransitionOnTime
        {
            get { return transitionOnTime; }
            protected set { transitionOnTime = value; }
        }

        /// <summary>
        /// How long the screen takes to fade off when it is covered or exits.
        /// </summary>
        public TimeSpan TransitionOffTime
        {
            get { return transitionOffTime; }
            protected set { transitionOffTime = value; }
        }

        /// <summary>
        /// 0 when fully on, 1 when fully off. It stops at exactly 0 and 1.
        /// </summary>
        public float TransitionPosition
        {
            get { return transitionPosition; }
        }

        /// <summary>
        /// 255 when fully on, 0 when fully off.
        /// </summary>
        public byte TransitionAlpha
        {
            get { return (byte)(255 - TransitionPosition * 255); }
        }

        public ScreenState ScreenState
        {
            get { return screenState; }
        }

        /// <summary>
        /// Set once the screen has been asked to exit. It keeps updating while it fades off, then
        /// removes itself.
        /// </summary>
        public bool IsExiting
        {
            get { return isExiting; }
            internal set { isExiting = value; }
        }

        /// <summary>
        /// True while the screen has the focus and is fading on or fully on.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                       (screenState == ScreenState.TransitionOn ||
                        screenState == ScreenState.Active);
            }
        }

        /// <summary>
        /// The pad that controls this screen, or null to accept input from any pad.
        /// </summary>
        public PlayerIndex? ControllingPlayer
        {
            get { return controllingPlayer; }
            internal set { controllingPlayer = value; }
        }

        public ScreenManager ScreenManager
        {
            get { return screenManager; }
            internal set { screenManager = value; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Called when the screen is added to an initialized manager, or by the manager's own
        /// LoadContent.
        /// </summary>
        public virtual void LoadContent() { }

        /// <summary>
        /// Called when the screen is removed from its manager.
        /// </summary>
        public virtual void UnloadContent() { }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Runs every frame, covered or not, and moves the transition.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                      bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (isExiting)
            {
                // Fade off, then leave the manager.
                screenState = ScreenState.TransitionOff;

                if (!UpdateTransition(gameTime, transitionOffTime, 1))
                {
                    ScreenManager.RemoveScreen(this);
                }
            }
            else if (coveredByOtherScreen)
            {
                // Fade off while another screen covers this one.
                if (UpdateTransition(gameTime, transitionOffTime, 1))
                {
                    screenState = ScreenState.TransitionOff;
                }
                else
                {
                    screenState = ScreenState.Hidden;
                }
            }
            else
            {
                // Fade on and become active.
                if (UpdateTransition(gameTime, transitionOnTime, -1))
                {
                    screenState = ScreenState.TransitionOn;
                }
                else
                {
                    screenState = ScreenState.Active;
                }
            }
        }

        /// <summary>
        /// Moves the position towards 0 (direction -1) or 1 (direction 1). A zero time finishes at
        /// once. Returns false once the end has been reached.
        /// </summary>
        bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float transitionDelta;

            if (time == TimeSpan.Zero)
                transitionDelta = 1;
            else
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds /
                                          time.TotalMilliseconds);

            transitionPosition += transitionDelta * direction;

            if ((direction < 0 && transitionPosition <= 0) ||
                (direction > 0 && transitionPosition >= 1))
            {
                transitionPosition = MathHelper.Clamp(transitionPosition, 0, 1);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only called for the topmost screen that is fading on or active.
        /// </summary>
        public virtual void HandleInput(InputState input) { }

        public virtual void Draw(GameTime gameTime) { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Removes the screen at once when it has no off transition, else lets it fade off first.
        /// </summary>
        public void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
            {
                ScreenManager.RemoveScreen(this);
            }
            else
            {
                isExiting = true;
            }
        }

        #endregion
    }
}

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

namespace Avatar_Showdown
{
    /// <summary>
    /// An invisible popup that makes sure the controlling pad has a signed-in profile, on LIVE for
    /// a player match. It raises ProfileSignedIn once there is one, or opens the sign-in guide
    /// once and leaves quietly if the guide closes without one. It only raises from Update, never
    /// while being added.
    /// </summary>
    class ProfileSignInScreen : GameScreen
    {
        #region Fields

        NetworkSessionType sessionType;

        /// <summary>
        /// Set when the guide has been opened, so it is opened at most once.
        /// </summary>
        bool haveShownGuide;

        #endregion

        #region Events

        public event EventHandler ProfileSignedIn;

        #endregion

        #region Initialization

        public ProfileSignInScreen(NetworkSessionType sessionType)
        {
            this.sessionType = sessionType;

            IsPopup = true;
        }

        #endregion

        #region Update

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Nothing is checked while the guide is up.
            if (Guide.IsVisible)
                return;

            if (ValidProfileSignedIn())
            {
                if (ProfileSignedIn != null)
                    ProfileSignedIn(this, EventArgs.Empty);

                ExitScreen();
            }
            else if (!haveShownGuide)
            {
                // Only a player match needs a profile that is signed in to LIVE.
                Guide.ShowSignIn(1, sessionType == NetworkSessionType.PlayerMatch);

                haveShownGuide = true;
            }
            else
            {
                // The guide was closed without signing in a suitable profile.
                ExitScreen();
            }
        }

        /// <summary>
        /// True when the controlling pad has a signed-in gamer, signed in to LIVE for a player
        /// match.
        /// </summary>
        bool ValidProfileSignedIn()
        {
            SignedInGamer gamer = Functions.GetSignedInGamer(ControllingPlayer.Value);

            if (gamer == null)
                return false;

            if (sessionType == NetworkSessionType.PlayerMatch && !gamer.IsSignedInToLive)
                return false;

            return true;
        }

        #endregion
    }
}

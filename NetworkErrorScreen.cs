/*
 * Turns a network exception into a message for the player. The exception is traced, then matched
 * by type against localized resource strings, with a generic message when nothing matches.
 */
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

namespace Avatar_Showdown
{
    /// <summary>
    /// A message box to show if there is a network error.
    /// </summary>
    class NetworkErrorScreen : MessageBoxScreen
    {
        /// <summary>
        /// Construct the message box.
        /// </summary>
        public NetworkErrorScreen(Exception exception) : base(GetErrorMessage(exception), false)
        {
        }

        /// <summary>
        /// Shows a different message than that of the exception.
        /// </summary>
        static string GetErrorMessage(Exception exception)
        {
            Trace.WriteLine("Network operation threw " + exception);

            // A privilege failure in trial mode gets the trial message instead of the privilege
            // one.
            if (exception is GamerPrivilegeException)
            {
                if (Guide.IsTrialMode)
                {
                    return Resources.ErrorTrialMode;
                }
                else
                {
                    return Resources.ErrorGamerPrivilege;
                }
            }
            if (exception is NetworkSessionJoinException)
            {
                // Only these three join errors have their own text; any other join error falls
                // through to the later type checks.
                switch (((NetworkSessionJoinException)exception).JoinError)
                {
                    case NetworkSessionJoinError.SessionFull: return Resources.ErrorSessionFull;
                    case NetworkSessionJoinError.SessionNotFound: return Resources.ErrorSessionNotFound;
                    case NetworkSessionJoinError.SessionNotJoinable: return Resources.ErrorSessionNotJoinable;
                }
            }
            // The more specific not-available type is tested before the general NetworkException
            // so its own message is chosen.
            if (exception is NetworkNotAvailableException)
            {
                return Resources.ErrorNetworkNotAvailable;
            }
            if (exception is NetworkException)
            {
                return Resources.ErrorNetwork;
            }

            return Resources.ErrorUnknown;
        }
    }
}

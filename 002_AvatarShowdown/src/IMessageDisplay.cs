using Microsoft.Xna.Framework;

namespace Avatar_Showdown
{
    /// <summary>
    /// Provides a way for more than one component to request status
    /// messages be shown. This can be used for errors or information.
    /// </summary>
    interface IMessageDisplay : IDrawable, IUpdateable
    {
        // For showing simple string messages only
        void ShowMessage(string message, params object[] parameters);
    }
}

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Avatar_Showdown
{
    /// <summary>
    /// A menu screen with an empty title and no menu entries.
    /// </summary>
    class helpScreen : MenuScreen
    {
        public helpScreen()
            : base("")
        {
        }
    }
}

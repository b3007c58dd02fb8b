using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Avatar_Showdown
{
        /// <summary>
        /// The help screen.
        /// </summary>
        class helpScreen : MenuScreen
        {
            #region Initialization

            /// <summary>
            /// Constructor.
            /// </summary>
            public helpScreen() : base("") {    }

            #endregion
        }
}

// Stands in for XNA 3.1 (Microsoft.Xna.Framework.Storage); no part of the game.
using System;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageContainer
    {
        /// <summary>The folder the program runs from.</summary>
        public static string TitleLocation
        {
            get { return AppContext.BaseDirectory; }
        }
    }
}

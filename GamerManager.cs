/*
 * Records which signed-in gamer pressed Start and which other signed-in gamer, if any, is the
 * second player. These are kept in static fields that the rest of the game reads.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;

namespace Avatar_Showdown
{
    internal static class GamerManager
    {
        public static SignedInGamer GamerOne;
        public static SignedInGamer GamerTwo;
        public static PlayerIndex CurrentPlayerIndex;

        public static void PressStart(PlayerIndex playerIndex)
        {
            // Both slots are cleared first, so a gamer from an earlier press can't linger when
            // fewer gamers are signed in now.
            GamerOne = null;
            GamerTwo = null;
            CurrentPlayerIndex = playerIndex;

            // Every gamer not at the pressing index is written to GamerTwo, so with three or more
            // signed in, the last one enumerated is kept.
            foreach (SignedInGamer g in Gamer.SignedInGamers)
            {
                if (g.PlayerIndex == playerIndex)
                {
                    GamerOne = g;
                }
                else
                {
                    GamerTwo = g;
                }
            }
        }
    }
}

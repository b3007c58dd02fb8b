/*
 * Steps the game from its splash screen to the main menu, then checks that one gamer signed in on
 * pad One and that the menu draws its nine entries in order with one highlighted.
 */
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace Avatar_Showdown.Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashTitleStartSignsInAndOpensTheMainMenu()
        {
            using (GameDriver game = new GameDriver())
            {
                game.Frames(1);
                Assert.IsType<SplashScreen>(game.Screens.Last());
                // Drawn text is read as lines made of a label, two spaces and a bracketed colour.
                Assert.Contains("<textures/logo>  [White]", game.Text);

                game.ToMainMenu();

                Assert.Single(Gamer.SignedInGamers);
                Assert.Equal("Gamer1", Gamer.SignedInGamers[0].Gamertag);
                Assert.Contains("sign-in (pad One): Gamer1 signed in", game.Output);
                Assert.Same(Gamer.SignedInGamers[0], GamerManager.GamerOne);
                string[] lines = game.Text.Split('\n');
                string[] entries = { "SINGLE PLAYER", "LOCAL MATCH", "PLAYER MATCH", "CALLEVO: UNSTOPPABLE",
                    "TELL FRIENDS", "CREDITS", "CALLEVO", "UNLOCK GAME", "EXIT" };
                // Strips the colour suffix from each matching line, so the check fails if any
                // entry is missing, repeated or out of order.
                Assert.Equal(entries, lines.Where(l => entries.Any(e => l.StartsWith(e + "  ["))).Select(l => l.Substring(0, l.IndexOf("  ["))).ToArray());
                // Only the highlighted entry leaves black for a colour of its own.
                Assert.DoesNotContain("SINGLE PLAYER  [Black]", lines);
                // With nine entries, eight in black leaves exactly one drawn in another colour.
                Assert.Equal(8, lines.Count(l => l.EndsWith("  [Black]") && entries.Any(e => l.StartsWith(e + "  ["))));
            }
        }
    }
}

/*
 * Checks the main menu's entries other than the play modes by pressing pads on the real game. The
 * selection is read from the drawn text and the open screens from the stack. Each test reaches an
 * active menu through AtMainMenu, moves with up and down from SINGLE PLAYER in the order of
 * Entries (wrapping at both ends), chooses with A and backs out with B. It then waits for the menu
 * to be active again before it ends. Presses on pad Two meet sign-in prompts, since that pad has
 * no profile signed in here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Avatar_Showdown.Tests
{
    /// <summary>The main menu's entries other than the three play modes, chosen with the pads.</summary>
    public class MainMenuTests
    {
        /// <summary>
        /// Every label the menu can draw, top to bottom; UNLOCK GAME is drawn only in trial, as the
        /// unlock test shows.
        /// </summary>
        static readonly string[] Entries = { "SINGLE PLAYER", "LOCAL MATCH", "PLAYER MATCH", "CALLEVO: UNSTOPPABLE",
            "TELL FRIENDS", "CREDITS", "CALLEVO", "UNLOCK GAME", "EXIT" };

        /// <summary>The menu entry drawn in a colour of its own rather than black.</summary>
        static string Highlighted(GameDriver game)
        {
            // A drawn line reads as label, two spaces and its colour in brackets, for example
            // "CREDITS  [Black]". The one line not in black is the selection, and Single throws if
            // none or more than one is.
            return game.Text.Split('\n').Where(l => Entries.Any(e => l.StartsWith(e + "  [")) && !l.EndsWith("  [Black]"))
                .Select(l => l.Substring(0, l.IndexOf("  ["))).Single();
        }

        static GameDriver AtMainMenu(Random random = null)
        {
            GameDriver game = new GameDriver();
            // Setting the game's Random before the menu appears makes every colour it later picks
            // follow the seed.
            if (random != null)
                Tools.Random = random;
            try { game.Frames(1); game.ToMainMenu(); }
            catch { game.Dispose(); throw; }
            return game;
        }

        static void Press(GameDriver game, params string[] lines)
        {
            foreach (string line in lines)
                game.Press(line);
        }

        static bool MenuActive(GameDriver game)
        {
            // Active and last on the stack means no popup or box covers the menu.
            return game.Screens.Last() is MainMenuScreen && game.Screens.Last().ScreenState == ScreenState.Active;
        }

        [Fact]
        public void UpAndDownWrapAndBReturnsToTheTitle()
        {
            using (GameDriver game = AtMainMenu())
            {
                Assert.Equal("SINGLE PLAYER", Highlighted(game));
                game.Press("down");
                Assert.Equal("LOCAL MATCH", Highlighted(game));
                // Two ups from LOCAL MATCH pass SINGLE PLAYER and wrap to EXIT; one down then
                // wraps back.
                Press(game, "up", "up");
                Assert.Equal("EXIT", Highlighted(game));
                game.Press("down");
                Assert.Equal("SINGLE PLAYER", Highlighted(game));

                game.Press("b");
                // The title takes start once it is fully on.
                game.Until(() => game.Top<PressStartScreen>() != null && game.Top<MainMenuScreen>() == null
                    && game.Top<PressStartScreen>().ScreenState == ScreenState.Active);
                game.Press("start");
                game.Until(() => MenuActive(game));
            }
        }

        [Fact]
        public void YOpensThePromoPopupAndBClosesIt()
        {
            using (GameDriver game = AtMainMenu())
            {
                game.Press("y");
                // The popup's non-public texture field shows which image Y opened.
                Assert.Same(Assets.tx_showdown_ad, GameDriver.Field<Texture2D>(game.Top<ImagePopupScreen>(), "texture"));
                game.Press("b");
                Assert.Null(game.Top<ImagePopupScreen>());
                game.Until(() => MenuActive(game), 1);
            }
        }

        [Fact]
        public void AdvertCyclesItsSpritesAndOpensPhoneGamertagAndTwitterPopups()
        {
            using (GameDriver game = AtMainMenu())
            {
                // Three downs from SINGLE PLAYER select CALLEVO: UNSTOPPABLE, which opens the
                // advert screen on top.
                Press(game, "down", "down", "down", "a");
                PointsScreen advert = game.Top<PointsScreen>();
                Assert.Same(advert, game.Screens.Last());

                // A new sprite every 3 seconds: 1, 2, 3, then back to 1.
                Assert.Equal(1, GameDriver.Field<int>(advert, "spriteIndex"));
                // Seconds(3) runs 180 frames; after each such wait the sprite index has moved on
                // once, wrapping from 3 to 1.
                foreach (int index in new[] { 2, 3, 1 })
                {
                    game.Seconds(3);
                    Assert.Equal(index, GameDriver.Field<int>(advert, "spriteIndex"));
                }

                // A, X and Y each open their own image popup over the advert, and B returns to the
                // advert itself.
                var popups = new[] { Tuple.Create("a", Assets.tx_ad_phone), Tuple.Create("x", Assets.tx_ad_gamertag), Tuple.Create("y", Assets.tx_ad_twitter) };
                foreach (var popup in popups)
                {
                    game.Press(popup.Item1);
                    Assert.Same(popup.Item2, GameDriver.Field<Texture2D>(game.Screens.Last(), "texture"));
                    game.Press("b");
                    Assert.Same(advert, game.Screens.Last());
                }
                game.Press("b");
                Assert.Null(game.Top<PointsScreen>());
                game.Until(() => MenuActive(game), 1);
            }
        }

        [Fact]
        public void TellFriendsSendsToAllOrToTheGuidesChoiceAndAsksAPadWithNoProfileToSignIn()
        {
            using (GameDriver game = AtMainMenu())
            {
                // Four downs from SINGLE PLAYER select TELL FRIENDS.
                Press(game, "down", "down", "down", "down", "a");
                Assert.Same(game.Top<TellScreen>(), game.Screens.Last());
                string message = "OMG! Look at Avatar Massage Online on the Indie Games channel! No way!";
                // The expected recipients are pad One's friends' gamertags joined with a comma and
                // a space, as the output prints them.
                string friends = string.Join(", ", Gamer.SignedInGamers[0].GetFriends().Select<FriendGamer, string>(f => f.Gamertag));

                game.Press("a");
                Assert.Contains("message (pad One) to " + friends + ": " + message, game.Output);
                // The second entry leaves the choice of recipients to the guide.
                Press(game, "down", "a");
                Assert.Contains("message (pad One) to recipients chosen in the guide: " + message, game.Output);

                // Pad Two's press sends nothing and opens a sign-in message instead.
                game.Press("2:a");
                Assert.DoesNotContain("(pad Two)", game.Output);
                Assert.IsType<MessageBoxScreen>(game.Screens.Last());
                Assert.Contains("you must sign in with a LIVE\\nenabled gamertag to do this", game.Text);

                // The first B closes the message box and the second leaves the tell screen.
                Press(game, "b", "b");
                Assert.Null(game.Top<TellScreen>());
                game.Until(() => MenuActive(game), 1);
            }
        }

        [Fact]
        public void CreditsAndCalleVoShowTheirScreensAndBReturnsToTheMenu()
        {
            using (GameDriver game = AtMainMenu())
            {
                // Four ups from SINGLE PLAYER wrap through EXIT, UNLOCK GAME and CALLEVO to
                // CREDITS.
                Press(game, "up", "up", "up", "up", "a");
                Assert.IsType<CreditsScreen>(game.Screens.Last());
                Assert.Contains("MUSIC - \"LOVE\" BY C418.ORG", game.Text);
                game.Press("b");
                Assert.Null(game.Top<CreditsScreen>());
                game.Until(() => MenuActive(game), 1);
                // The menu keeps its selection across the credits screen.
                Assert.Equal("CREDITS", Highlighted(game));

                // One down from CREDITS selects CALLEVO.
                Press(game, "down", "a");
                Assert.IsType<CalleVoScreen>(game.Screens.Last());
                game.Press("b");
                Assert.Null(game.Top<CalleVoScreen>());
                game.Until(() => MenuActive(game), 1);
            }
        }

        [Fact]
        public void UnlockSellsNothingAsksAPadWithNoProfileToSignInAndGoesWhenTheTrialEnds()
        {
            using (GameDriver game = AtMainMenu())
            {
                // Two ups from SINGLE PLAYER wrap through EXIT to UNLOCK GAME; the purchase buys
                // nothing, so trial and the entry both stay.
                Press(game, "up", "up", "a");
                Assert.Contains("marketplace (pad One): nothing bought", game.Output);
                game.Seconds(1);
                Assert.True(Guide.IsTrialMode);
                Assert.Equal("UNLOCK GAME", Highlighted(game));

                game.Press("2:a");
                Assert.DoesNotContain("marketplace (pad Two)", game.Output);
                Assert.IsType<MessageBoxScreen>(game.Screens.Last());
                Assert.Contains("You must sign in with a LIVE\\nenabled gamertag with purchasing\\nprivileges to buy the game.", game.Text);
                game.Press("b");
                game.Until(() => MenuActive(game), 1);

                // Only a full licence takes the entry out of the menu.
                Guide.SimulateTrialMode = false;
                // Two frames let the menu rebuild without the entry.
                game.Frames(2);
                Assert.DoesNotContain("UNLOCK GAME", game.Text);
                Assert.Contains("EXIT  [", game.Text);
            }
        }

        [Fact]
        public void ExitAsksFirstBKeepsTheGameAndAFadesOutAndEnds()
        {
            using (GameDriver game = AtMainMenu())
            {
                // One up wraps to EXIT, and A asks for confirmation in a message box.
                Press(game, "up", "a");
                Assert.IsType<MessageBoxScreen>(game.Screens.Last());
                Assert.Contains(Resources.ConfirmExitSample, game.Text);
                game.Press("b");
                game.Seconds(2);
                Assert.True(MenuActive(game));
                // Declining leaves the menu active and no exit asked of the game.
                Assert.False(game.Game.ExitRequested);

                // The first A reopens the box and the second confirms, which starts the exit
                // screen's fade rather than exiting at once.
                Press(game, "a", "a");
                ExitScreen exit = game.Top<ExitScreen>();
                Assert.NotNull(exit);
                Assert.False(game.Game.ExitRequested);
                game.Until(() => game.Game.ExitRequested, 1);
                // Exit is asked only once the fade reaches full alpha, 255.
                Assert.Equal(255, exit.TransitionAlpha);
            }
        }

        [Fact]
        public void ColourChallengeShowsGreatJobOnceWhenAllButTheSelectedEntryAreYellowsInverse()
        {
            // A fixed seed makes the colours each selection picks the same on every run.
            using (GameDriver game = AtMainMenu(new Random(5)))
            {
                MainMenuScreen menu = game.Top<MainMenuScreen>();
                // menuEntries and selectedEntry are non-public, so they are read by reflection.
                List<MenuEntry> entries = GameDriver.Field<List<MenuEntry>>(menu, "menuEntries");
                Color inverse = Tools.ColorInverse(Color.Yellow);
                // In this test any message box is taken as the GREAT JOB box; the text check below
                // confirms it.
                Func<bool> greatJob = () => game.Top<MessageBoxScreen>() != null;

                // Each entry in turn is selected again (down, up) until its colour is the inverse
                // of yellow, then left for the next one.
                for (int i = 0; i < entries.Count - 1 && !greatJob(); i++)
                {
                    // The loop index stays in step with the menu's selection, because each pass
                    // ends with one down.
                    Assert.Equal(i, GameDriver.Field<int>(menu, "selectedEntry"));
                    // Down then up leaves and reselects entry i, which gives it a new random
                    // colour, until that colour is yellow's inverse.
                    while (entries[i].randomColor != inverse && !greatJob())
                        Press(game, "down", "up");
                    // Once the box is up no more presses are made, so the selected entry stays the
                    // one that completed the challenge.
                    if (!greatJob())
                        game.Press("down");
                }
                Assert.True(greatJob());
                Assert.Contains("GREAT JOB!", game.Text);
                int selected = GameDriver.Field<int>(menu, "selectedEntry");
                // When the box appears, every entry but the selected one must hold the inverse.
                Assert.All(entries.Where((e, i) => i != selected), e => Assert.Equal(inverse, e.randomColor));

                // Still solved after the box closes, and no second box.
                game.Press("a");
                // A closes the box; the selected entry's own colour is not the inverse.
                Assert.NotEqual(inverse, entries[selected].randomColor);
                game.Seconds(1);
                // A second after the box closes none has reopened, so GREAT JOB shows only once.
                Assert.Null(game.Top<MessageBoxScreen>());
                game.Until(() => MenuActive(game), 1);
            }
        }
    }
}

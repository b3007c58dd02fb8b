/*
 * Single-player tests walk from the main menu into a match over a Local session and check the
 * meters, rumble, face expressions, HUD toggle, sell screen and pause menu. ToSoloMatch presses
 * through the difficulty menu until the match screen is active. Choose presses down until an entry
 * is highlighted, and Star reads the first avatar of the match's avatar manager. Most tests read
 * the local gamer's Tag as MasNetData, which holds the rumble factors and face state. Sts supplies
 * the trial cap and star level. Trial mode is in force unless a test switches it off.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Xunit;

namespace Avatar_Showdown.Tests
{
    public class SoloMatchTests
    {
        /// <summary>From the main menu: SINGLE PLAYER, then the difficulty entry the presses pick.</summary>
        static OnlineMassageScreen ToSoloMatch(GameDriver game, params string[] difficultyPresses)
        {
            game.Frames(1);
            game.ToMainMenu();
            game.Press("a");
            game.Until(() => game.Top<DifficultyScreen>() != null && game.Top<DifficultyScreen>().ScreenState == ScreenState.Active);
            foreach (string press in difficultyPresses)
                game.Press(press);
            game.Until(() => game.Top<OnlineMassageScreen>() != null && game.Top<OnlineMassageScreen>().ScreenState == ScreenState.Active);
            return game.Top<OnlineMassageScreen>();
        }

        /// <summary>Moves down a menu until the entry is highlighted (not black), then picks it.</summary>
        static void Choose(GameDriver game, string entry)
        {
            // An entry counts as not highlighted while its line reads exactly the entry, two
            // spaces and "[Black]". The match ignores case because menus draw entries upper-cased.
            Func<bool> black = () => game.Text.Split('\n').Any(l => l.Equals(entry + "  [Black]", StringComparison.OrdinalIgnoreCase));
            // At most four presses are made. If the entry is still black, the assert fails and
            // prints the screen text.
            for (int i = 0; i < 4 && black(); i++)
                game.Press("down");
            Assert.False(black(), entry + " is not highlighted:\n" + game.Text);
            game.Press("a");
        }

        static Avatar Star(OnlineMassageScreen match)
        {
            // GameDriver.Field reads the match screen's non-public "AvatarManager" member by name.
            return GameDriver.Field<AvatarManager>(match, "AvatarManager").avatars[0];
        }

        [Fact]
        public void SinglePlayerEasyModeClimbsToTheCapOpensTheSellScreenAndQuitsToTheMainMenu()
        {
            using (GameDriver game = new GameDriver())
            {
                // A single "a" picks the first difficulty, which leaves StarLevel at 0.
                OnlineMassageScreen match = ToSoloMatch(game, "a");
                Assert.Equal(0, Sts.StarLevel);
                Assert.Equal(NetworkSessionType.Local, game.Session.SessionType);
                Assert.Equal(NetworkSessionState.Playing, game.Session.SessionState);
                Assert.Equal(514.3146f, Star(match).Position.X);
                Assert.Contains(Resources.UnlockInGame + "  [", game.Text);
                // The output length is saved so only rumble lines printed after the stick press
                // are parsed.
                int printed = game.Output.Length;
                game.Press("ls 0 1 rs 0 1");
                game.Until(() => game.Top<SellScreen>() != null);
                // Each "pad One rumble L R" line loses its 15-character prefix, and L and R are
                // parsed as invariant-culture floats.
                List<float[]> rumble = game.Output.Substring(printed).Split('\n').Where(l => l.StartsWith("pad One rumble "))
                    .Select(l => l.Substring(15).Split(' ').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray()).ToList();
                // top is the first line where both values reach the trial cap of 0.61. It must
                // come after more than 20 lines, which shows the climb was gradual.
                int top = rumble.FindIndex(r => r[0] == 0.61f && r[1] == 0.61f);
                Assert.True(top > 20, "no climb to the cap: " + rumble.Count);
                // Both values must be non-decreasing up to the cap. The next assert checks that
                // neither ever passes it.
                for (int i = 1; i <= top; i++)
                    Assert.True(rumble[i][0] >= rumble[i - 1][0] && rumble[i][1] >= rumble[i - 1][1]);
                Assert.DoesNotContain(rumble, r => r[0] > 0.61f || r[1] > 0.61f);

                game.Press("ls 0 0 rs 0 0");
                Choose(game, Resources.SellNo);
                game.Until(() => game.Top<SellScreen>() == null && match.ScreenState == ScreenState.Active);

                game.Press("start");
                game.Until(() => game.Top<PauseMenuScreen>() != null && game.Top<PauseMenuScreen>().ScreenState == ScreenState.Active);
                // Ending the session returns to the main menu and removes the session.
                Choose(game, Resources.EndSession);
                game.Until(() => game.Top<MainMenuScreen>() != null && game.Top<MainMenuScreen>().ScreenState == ScreenState.Active);
                Assert.Null(game.Top<OnlineMassageScreen>());
                Assert.Null(game.Session);
            }
        }

        [Fact]
        public void APadWithNoProfileSignsInFirstAndTheSoloMatchIsItsOwn()
        {
            using (GameDriver game = new GameDriver())
            {
                game.Frames(1);
                game.ToMainMenu();
                // The "2:" prefix sends the press from pad Two, which has no profile yet.
                game.Press("2:a");
                game.Until(() => game.Top<DifficultyScreen>() != null && game.Top<DifficultyScreen>().ScreenState == ScreenState.Active);
                game.Press("2:a");
                game.Until(() => game.Top<OnlineMassageScreen>() != null && game.Top<OnlineMassageScreen>().ScreenState == ScreenState.Active);
                // The match starts only after the sign-in prompt signs Gamer2 in on pad Two.
                Assert.Contains("sign-in (pad Two): Gamer2 signed in", game.Output);
                Assert.Equal("Gamer2", game.Session.LocalGamers[0].Gamertag);
                Assert.Contains("'Gamer2' has joined the session.", game.Output);

                int printed = game.Output.Length;
                game.Press("2:ls 0 1");
                // Rumble goes to pad Two alone, because the match belongs to that pad.
                Assert.Contains("pad Two rumble ", game.Output.Substring(printed));
                Assert.DoesNotContain("pad One rumble ", game.Output.Substring(printed));
            }
        }

        [Fact]
        public void MeterGrowsSlowerNearTheTopHoldsAtTheTrialCapFallsOnlyWithTheStickDownAndOpensToOneInTheFullGame()
        {
            using (GameDriver game = new GameDriver())
            {
                ToSoloMatch(game, "a");
                MasNetData data = (MasNetData)game.Session.LocalGamers[0].Tag;

                game.Press("ls 0 1");
                // step starts at MaxValue so the first comparison passes. Each later 0.2 s gain
                // must then be smaller than the one before.
                double last = data.rumbleFactorLeft, step = double.MaxValue;
                // The loop stops at the cap or after 40 samples, which is 8 s.
                for (int i = 0; i < 40 && data.rumbleFactorLeft < Sts.MaxTrialMeter; i++)
                {
                    game.Seconds(0.2);
                    Assert.True(data.rumbleFactorLeft - last < step, "the meter does not slow near the top");
                    step = data.rumbleFactorLeft - last;
                    last = data.rumbleFactorLeft;
                }
                // One more second lets the meter settle exactly on the cap.
                game.Seconds(1);
                Assert.Equal((double)Sts.MaxTrialMeter, data.rumbleFactorLeft);
                Assert.Equal(0, data.rumbleFactorRight);
                // The vibration levels for pad One carry the capped left meter and a right meter
                // of 0.
                Assert.Equal(new Vector2(Sts.MaxTrialMeter, 0), Functions.vibrationLevels[0]);
                // With only the left meter at the cap, the sell screen stays closed. The other
                // tests reach it with both sticks up.
                Assert.Null(game.Top<SellScreen>());

                // Released, the meter keeps its level; only the stick held down lowers it.
                game.Press("ls 0 0");
                game.Seconds(1);
                Assert.Equal((double)Sts.MaxTrialMeter, data.rumbleFactorLeft);
                game.Press("ls 0 -1");
                // 1.5 s with the stick down drains the meter from the cap to 0.
                game.Seconds(1.5);
                Assert.Equal(0, data.rumbleFactorLeft);

                // With trial mode off the cap no longer holds, so 8 s up brings the meter to
                // between 0.95 and 1.0.
                Guide.SimulateTrialMode = false;
                game.Press("ls 0 1");
                game.Seconds(8);
                Assert.InRange(data.rumbleFactorLeft, 0.95, 1.0);
            }
        }

        [Fact]
        public void FaceButtonsSetTheFaceBackTogglesTheHudAndResumeReturnsToTheMatch()
        {
            using (GameDriver game = new GameDriver())
            {
                OnlineMassageScreen match = ToSoloMatch(game, "a");
                Avatar avatar = GameDriver.Field<Avatar>(match, "avatar1");
                // The probe avatar, built from a null description, only supplies the expected
                // custom expression for each ExpressionType.
                Avatar probe = new Avatar((byte[])null);

                string[] buttons = { "a", "b", "x", "y" };
                // Buttons a, b, x and y map to expressions 0 to 3 in that order, so the last press
                // leaves a faceState of 3.
                for (int face = 0; face < buttons.Length; face++)
                {
                    game.Press(buttons[face]);
                    probe.SetExpression((ExpressionType)face);
                    Assert.Equal(probe.customExpression, avatar.customExpression);
                }
                Assert.Equal(3, ((MasNetData)game.Session.LocalGamers[0].Tag).faceState);

                // The first Back hides the HUD text, and the second shows it again.
                game.Press("back");
                Assert.DoesNotContain(Resources.Make + "  [", game.Text);
                game.Press("back");
                Assert.Contains(Resources.Make + "  [", game.Text);

                game.Press("start");
                game.Until(() => game.Top<PauseMenuScreen>() != null && game.Top<PauseMenuScreen>().ScreenState == ScreenState.Active);
                Choose(game, Resources.ResumeGame);
                game.Until(() => game.Top<PauseMenuScreen>() == null && match.ScreenState == ScreenState.Active);
                Assert.Equal(NetworkSessionState.Playing, game.Session.SessionState);
            }
        }

        [Fact]
        public void SellScreenOpensOnceAtTheCapBuySellsNothingAndItOpensAgainOnlyAfterAMeterDrops()
        {
            using (GameDriver game = new GameDriver())
            {
                OnlineMassageScreen match = ToSoloMatch(game, "a");
                MasNetData data = (MasNetData)game.Session.LocalGamers[0].Tag;
                // Both sticks up drive both meters to the cap, which opens the sell screen.
                game.Press("ls 0 1 rs 0 1");
                game.Until(() => game.Top<SellScreen>() != null);
                game.Press("ls 0 0 rs 0 0");
                game.Until(() => game.Top<SellScreen>().ScreenState == ScreenState.Active);
                // Although the meters stay at the cap for many frames, only one sell screen is
                // pushed.
                Assert.Single(game.Screens.OfType<SellScreen>());

                Choose(game, Resources.SellBuy);
                // The simulated marketplace buys nothing. Trial mode stays on and the offer stays
                // open.
                Assert.Contains("marketplace (pad One): nothing bought", game.Output);
                Assert.True(Guide.IsTrialMode);
                Assert.NotNull(game.Top<SellScreen>());

                Choose(game, Resources.SellNo);
                game.Until(() => game.Top<SellScreen>() == null && match.ScreenState == ScreenState.Active);
                // Two more seconds at the cap do not reopen the offer.
                game.Seconds(2);
                Assert.Null(game.Top<SellScreen>());
                Assert.Equal((double)Sts.MaxTrialMeter, data.rumbleFactorLeft);

                // A meter dropped below the cap and raised back to it brings the offer once more.
                game.Press("ls 0 -1");
                // One frame with the stick down drops the meter more than 0.01 below the cap.
                Assert.True(data.rumbleFactorLeft < Sts.MaxTrialMeter - 0.01f);
                game.Press("ls 0 1");
                // Raising the meter back to the cap reopens the sell screen.
                game.Until(() => game.Top<SellScreen>() != null, 3);
            }
        }

        [Fact]
        public void HardModeBringsTheSecondStarAndOnlySoloKeepsTheZombieFlags()
        {
            using (GameDriver game = new GameDriver())
            {
                // Down then A picks the second difficulty, which sets StarLevel to 1 and turns
                // zombie mode on.
                OnlineMassageScreen match = ToSoloMatch(game, "down", "a");
                Assert.Equal(1, Sts.StarLevel);
                Assert.True(Sts.zombieMode);
                Assert.Equal(new Vector3(501.0011f, -117.34883f, 1.783204f), Star(match).Position);

                // Solo after another mode gets its scene back.
                foreach (PlayMode mode in new[] { PlayMode.Solo, PlayMode.Local, PlayMode.Live, PlayMode.Solo })
                {
                    // reallyZombieMode is set before each construction. A Solo screen keeps both
                    // flags, and any other mode clears both. The last Solo proves the flags come
                    // back after other modes.
                    Sts.reallyZombieMode = true;
                    new CreateOrFindSessionScreen(NetworkSessionType.Local, mode);
                    Assert.Equal(mode == PlayMode.Solo, Sts.zombieMode);
                    Assert.Equal(mode == PlayMode.Solo, Sts.reallyZombieMode);
                }
            }
        }

        [Fact]
        public void GamersAreExchangedOnlyOnceTheSessionIsPlaying()
        {
            using (GameDriver game = new GameDriver())
            {
                game.Frames(1);
                game.ToMainMenu();
                NetworkSessionProperties properties = new NetworkSessionProperties();
                properties[0] = (int)PlayMode.Live;
                // The host uses the game's signed-in gamer, and the partner joins with a separate
                // profile.
                NetworkSession host = NetworkSession.Create(NetworkSessionType.PlayerMatch, new[] { Gamer.SignedInGamers[0] }, 2, 0, properties);
                NetworkSession partner = NetworkSession.Join(NetworkSession.Find(NetworkSessionType.PlayerMatch,
                    new[] { new SignedInGamer("Partner", PlayerIndex.One) }, null)[0]);
                host.Update();
                // The match screen is pushed over a session that is still in the lobby.
                Assets.ScreenManager.AddScreen(new OnlineMassageScreen(host), PlayerIndex.One);
                game.Seconds(0.5);
                partner.Update();
                // No Tag is set and no packet reaches the partner before the game starts.
                Assert.Null(host.LocalGamers[0].Tag);
                Assert.False(partner.LocalGamers[0].IsDataAvailable);

                host.StartGame();
                PacketWriter writer = new PacketWriter();
                writer.Write(true);
                // The partner's packet follows RemoteConsole's layout: a flag, 1021 description
                // bytes, index 1, factors 0.25 and 0.5, face 2, and a flag.
                writer.Write(new byte[1021]);
                writer.Write((short)1);
                writer.Write(0.25);
                writer.Write(0.5);
                writer.Write((byte)2);
                writer.Write(true);
                partner.LocalGamers[0].SendData(writer, SendDataOptions.ReliableInOrder);
                game.Seconds(0.5);
                partner.Update();

                // After the start, the host's local gamer holds initialised MasNetData, and its
                // packets reach the partner.
                Assert.True(((MasNetData)host.LocalGamers[0].Tag).hasInitialized);
                Assert.True(partner.LocalGamers[0].IsDataAvailable);
                MasNetData theirs = (MasNetData)Enumerable.Single<NetworkGamer>(host.AllGamers, g => !g.IsLocal).Tag;
                Assert.Equal(0.5, theirs.rumbleFactorRight);
                Assert.Equal(2, theirs.faceState);
                // The partner's factors drive pad One's vibration: 0.25 left and 0.5 right.
                Assert.Equal(new Vector2(0.25f, 0.5f), Functions.vibrationLevels[0]);
            }
        }
    }
}

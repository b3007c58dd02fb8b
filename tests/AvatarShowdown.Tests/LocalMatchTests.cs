/*
 * Plays two-pad local matches through the real game, as players at one console would. Each test
 * takes a fresh GameDriver, usually clears trial mode and walks the main menu into the lobby. It
 * then feeds pad lines, where a bare command is pad One and a "2:" or "3:" prefix names another
 * pad. It checks the screen stack, the session's state and gamers, the per-gamer data in each
 * gamer's Tag, the vibration levels and the printed output. Order matters: pads are signed in and
 * joined before readiness is set, and the match screen comes only once both gamers are ready.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Xunit;

namespace Avatar_Showdown.Tests
{
    public class LocalMatchTests
    {
        /// <summary>From the main menu (trial off) through LOCAL MATCH to the lobby of pad One.</summary>
        static NetworkSession ToLobby(GameDriver game)
        {
            game.Frames(1);
            // With the trial flag cleared, LOCAL MATCH leads to sign-in and the lobby; left in
            // trial, the same choice opens the sell screen instead, as the last test shows.
            Guide.SimulateTrialMode = false;
            game.ToMainMenu();
            // From SINGLE PLAYER, one down selects LOCAL MATCH and A chooses it; the sign-in and
            // create-or-find screens then come and go with no further press.
            game.Press("down");
            game.Press("a");
            // Waits for the lobby to finish its transition, not just to be on the stack, before
            // any further press is fed.
            game.Until(() => game.Top<LobbyScreen>() != null && game.Top<LobbyScreen>().ScreenState == ScreenState.Active);
            // The session is read from the game's services, so tests can check its gamers and
            // state directly.
            return game.Session;
        }

        /// <summary>To the lobby, where pad Two signs in and joins.</summary>
        static NetworkSession ToLobbyWithTwo(GameDriver game)
        {
            NetworkSession session = ToLobby(game);
            // "2:a" signs pad Two in and joins it to the same session; once it is counted, twelve
            // more frames let the lobby redraw its prompt for both gamers.
            game.Press("2:a");
            game.Until(() => session.AllGamers.Count == 2);
            game.Frames(12);
            return session;
        }

        static MasNetData Data(NetworkSession session, int gamer)
        {
            // Index 0 is pad One's gamer and 1 is pad Two's, the order they joined in; each Tag
            // holds the game's MasNetData for that gamer, with its rumble factors and face state.
            return (MasNetData)session.AllGamers[gamer].Tag;
        }

        /// <summary>The avatars seated in the match, in the order the screen added them.</summary>
        static List<Avatar> Avatars(OnlineMassageScreen screen)
        {
            // AvatarManager is a non-public field of the screen, so it is read by reflection
            // through GameDriver.Field.
            return GameDriver.Field<AvatarManager>(screen, "AvatarManager").avatars;
        }

        [Fact]
        public void SecondPadJoinsBothReadyTheHostStartsAndEachPadRumblesThePartner()
        {
            using (GameDriver game = new GameDriver())
            {
                game.Frames(1);
                Guide.SimulateTrialMode = false;
                game.ToMainMenu();
                game.Press("down");
                // Feed, unlike Press, steps no frames, so the wait below can catch the sign-in
                // check while it is still on the stack.
                GamePad.Feed("a");
                game.Until(() => game.Top<ProfileSignInScreen>() != null);
                Assert.Equal(PlayerIndex.One, game.Top<ProfileSignInScreen>().ControllingPlayer);
                game.Until(() => game.Top<CreateOrFindSessionScreen>() != null);
                game.Until(() => game.Top<LobbyScreen>() != null && game.Top<LobbyScreen>().ScreenState == ScreenState.Active);
                NetworkSession session = game.Session;
                Assert.Equal(NetworkSessionType.Local, session.SessionType);
                // The first session property carries the play mode as its int value.
                Assert.Equal((int)PlayMode.Local, session.SessionProperties[0]);
                // The driver shows each drawn line as its text, two spaces and the colour in
                // brackets, so this finds the join prompt drawn in white.
                Assert.Contains("to join  [White]", game.Text);

                GamePad.Feed("2:a");
                game.Until(() => game.Top<ProfileSignInScreen>() != null);
                Assert.Equal(PlayerIndex.Two, game.Top<ProfileSignInScreen>().ControllingPlayer);
                game.Until(() => session.AllGamers.Count == 2);
                Assert.Equal(new[] { "Gamer1", "Gamer2" }, session.LocalGamers.Cast<LocalNetworkGamer>().Select(g => g.Gamertag).ToArray());
                Assert.Equal(2, Gamer.SignedInGamers.Count);
                game.Frames(12);
                Assert.Contains("when  [White]", game.Text);

                // One ready gamer is not enough: the session stays in the lobby until pad Two is
                // ready too.
                game.Press("a");
                Assert.Equal(NetworkSessionState.Lobby, session.SessionState);
                GamePad.Feed("2:a");
                game.Until(() => game.Top<OnlineMassageScreen>() != null && game.Top<OnlineMassageScreen>().ScreenState == ScreenState.Active);
                Assert.Equal(NetworkSessionState.Playing, session.SessionState);
                Assert.Equal(2, Avatars(game.Top<OnlineMassageScreen>()).Count);
                Assert.Contains(Resources.ControlPartner + "  [", game.Text);

                // Each stick feeds the partner's motor, not its own: vibrationLevels is indexed by
                // pad, with X for the left motor and Y for the right. So pad One's left stick
                // shows in entry 1's X and pad Two's right stick in entry 0's Y.
                game.Press("ls 0 1");
                game.Press("2:rs 0 1");
                // The levels rise while the sticks are held, so the checks wait a second and ask
                // only for a lower bound.
                game.Seconds(1);
                Assert.True(Functions.vibrationLevels[1].X > 0.5f, "pad One's left stick drives pad Two's left motor");
                Assert.True(Functions.vibrationLevels[0].Y > 0.3f, "pad Two's right stick drives pad One's right motor");
                Assert.Contains("pad Two rumble", game.Output);
                Assert.Contains("pad One rumble", game.Output);
            }
        }

        [Fact]
        public void LobbyAMarksReadyBClearsItAndASecondBLeavesOnlyOnConfirmation()
        {
            using (GameDriver game = new GameDriver())
            {
                NetworkSession session = ToLobbyWithTwo(game);

                // One press opens one sign-in check, however many gamers are in the lobby.
                GamePad.Feed("a");
                game.Until(() => game.Top<ProfileSignInScreen>() != null);
                Assert.Single(game.Screens.OfType<ProfileSignInScreen>());
                game.Frames(12);
                // Only the pressing pad's gamer, index 0, becomes ready; pad Two's mark is left
                // alone.
                Assert.True(session.AllGamers[0].IsReady);
                Assert.False(session.AllGamers[1].IsReady);

                // A third pad finds the lobby full.
                game.Press("3:a");
                game.Frames(12);
                // The count staying at two is the sign that pad Three was turned away.
                Assert.Equal(2, session.AllGamers.Count);
                // B on a ready gamer only clears the mark; no leave box opens.
                game.Press("b");
                Assert.False(session.AllGamers[0].IsReady);
                Assert.Null(game.Top<MessageBoxScreen>());

                // Not ready: B asks to leave; the host console is asked to end the session.
                game.Press("b");
                Assert.NotNull(game.Top<MessageBoxScreen>());
                Assert.Contains(Resources.ConfirmEndSession + "  [", game.Text);
                // B on the box declines: the game keeps the very same session object with both
                // gamers in it.
                game.Press("b");
                game.Until(() => game.Top<MessageBoxScreen>() == null);
                Assert.Same(session, game.Session);
                Assert.Equal(2, session.AllGamers.Count);

                // Pad Two leaves the same way and says yes.
                game.Press("2:b");
                Assert.NotNull(game.Top<MessageBoxScreen>());
                // A on pad Two's box confirms. The game returns to the main menu, drops the
                // session from its services, disposes it and removes its session component.
                game.Press("2:a");
                game.Until(() => game.Top<MainMenuScreen>() != null && game.Top<LobbyScreen>() == null);
                Assert.Null(game.Session);
                Assert.True(session.IsDisposed);
                Assert.DoesNotContain(game.Game.Components, c => c is NetworkSessionComponent);
            }
        }

        [Fact]
        public void MatchMapsEachPadToItsPartnerPausesWithStartAndQuitEndsTheSession()
        {
            using (GameDriver game = new GameDriver())
            {
                NetworkSession session = ToLobbyWithTwo(game);
                game.Press("a");
                GamePad.Feed("2:a");
                game.Until(() => game.Top<OnlineMassageScreen>() != null && game.Top<OnlineMassageScreen>().ScreenState == ScreenState.Active);
                OnlineMassageScreen match = game.Top<OnlineMassageScreen>();
                List<Avatar> avatars = Avatars(match);
                // Two frames of play seat the avatars before their rest positions are taken for
                // comparison.
                game.Frames(2);
                Vector3 rest1 = avatars[0].Position, rest2 = avatars[1].Position;

                // Pad One's left stick: its own meter fills, pad Two's left motor and Gamer2's
                // avatar shake; pad One and Gamer1's avatar stay still.
                game.Press("ls 0 1");
                game.Seconds(1);
                Assert.True(Data(session, 0).rumbleFactorLeft > 0.3);
                Assert.Equal(0, Data(session, 0).rumbleFactorRight);
                Assert.Equal(0, Data(session, 1).rumbleFactorLeft);
                // Pad Two's vibration is exactly pad One's left factor on the left motor and zero
                // on the right, with no scaling between them.
                Assert.Equal(new Vector2((float)Data(session, 0).rumbleFactorLeft, 0), Functions.vibrationLevels[1]);
                Assert.Equal(Vector2.Zero, Functions.vibrationLevels[0]);
                // Only the partner's avatar moves: avatars[1] is Gamer2's, shaken by pad One's
                // stick.
                Assert.Equal(rest1, avatars[0].Position);
                Assert.NotEqual(rest2, avatars[1].Position);

                // Faces follow each pad's own buttons: X on pad One, Y on pad Two.
                game.Press("x");
                game.Press("2:y");
                // X sets face state 2 and Y face state 3. Each avatar's expression follows its own
                // gamer's state, compared here as enum values cast to int.
                Assert.Equal(2, Data(session, 0).faceState);
                Assert.Equal(3, Data(session, 1).faceState);
                Assert.Equal(5, (int)avatars[0].customExpression.Mouth);
                Assert.Equal(9, (int)avatars[0].customExpression.LeftEye);
                Assert.Equal(8, (int)avatars[1].customExpression.Mouth);
                Assert.Equal(6, (int)avatars[1].customExpression.LeftEye);

                // Start on pad Two pauses: the partner rumble stops under the pause menu.
                game.Press("2:start");
                PauseMenuScreen pause = game.Top<PauseMenuScreen>();
                Assert.NotNull(pause);
                Assert.Equal(PlayerIndex.Two, pause.ControllingPlayer);
                Assert.Contains(Resources.EndSession.ToUpper() + "  [", game.Text);
                // Entry 1 is pad Two's motors, which pad One's held stick was driving before the
                // pause.
                Assert.Equal(Vector2.Zero, Functions.vibrationLevels[1]);

                // Down moves to END SESSION and A picks it; the session is then dropped and
                // disposed as when leaving the lobby.
                game.Press("2:down");
                game.Press("2:a");
                game.Until(() => game.Top<MainMenuScreen>() != null && game.Top<OnlineMassageScreen>() == null);
                Assert.Null(game.Session);
                Assert.True(session.IsDisposed);
            }
        }

        [Fact]
        public void InTrialLocalMatchOpensTheSellScreenThatSellsNothingAndNoThankYouCloses()
        {
            using (GameDriver game = new GameDriver())
            {
                // Trial mode is not cleared in this run; the IsTrialMode check below shows the
                // game is still in trial.
                game.Frames(1);
                game.ToMainMenu();
                game.Press("down");
                game.Press("a");
                Assert.NotNull(game.Top<SellScreen>());
                Assert.Null(game.Top<ProfileSignInScreen>());
                foreach (string entry in new[] { Resources.SellBuy, Resources.SellBuy2, Resources.SellNo })
                    Assert.Contains(entry + "  [", game.Text);

                // A on the first entry goes to the marketplace for pad One, which buys nothing, so
                // the trial stays on.
                game.Press("a");
                Assert.Contains("marketplace (pad One): nothing bought", game.Output);
                Assert.True(Guide.IsTrialMode);
                // B after the marketplace leaves the sell screen open; only its third entry closes
                // it.
                game.Press("b");
                Assert.NotNull(game.Top<SellScreen>());

                // Two downs move from the first buy entry to the no-thanks entry. Choosing it
                // returns to an active main menu with no session made.
                game.Press("down");
                game.Press("down");
                game.Press("a");
                game.Seconds(1);
                Assert.Null(game.Top<SellScreen>());
                Assert.Equal(ScreenState.Active, game.Top<MainMenuScreen>().ScreenState);
                Assert.Null(game.Session);
            }
        }
    }
}

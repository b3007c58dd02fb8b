/*
 * Drives the game through its player-match menus against a second console simulated in the test,
 * which can host, find or join a session and trade one packet per frame with the game.
 * RemoteConsole keeps its own session and profile. It writes each packet in a fixed order: a flag,
 * the avatar description on the first packet only, the gamer index, the left and right factors,
 * the face, and a closing flag. It reads the game's packets back in that same order. Until steps
 * the remote console on every game frame, so both sessions move forward together. The tests cover
 * hosting, joining as a client, leaving, the trial-mode sell screen, and sessions that vanish
 * before or during a match.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Xunit;

namespace Avatar_Showdown.Tests
{
    public class PlayerMatchTests
    {
        /// <summary>
        /// The second console: its own session object, written and read in MasNetData's order, as
        /// OnlineMassageScreen.WriteGamer and ReadGamer do.
        /// </summary>
        sealed class RemoteConsole
        {
            /// <summary>
            /// The profile signs in on pad One as "Remote". The join list shows it upper-cased, and
            /// a host game shows it as typed.
            /// </summary>
            public readonly SignedInGamer Profile = new SignedInGamer("Remote", PlayerIndex.One);
            public NetworkSession Session;
            /// <summary>
            /// This index goes out in every packet. The tests give the joining console 1 and leave
            /// the hosting one at 0, then wait for the game to send the other value.
            /// </summary>
            public short GamerIndex;
            public double Left, Right;
            public byte Face = 100;
            /// <summary>
            /// This flag keeps the avatar description to the first packet sent while playing. The
            /// game's reader expects the same: it reads the description once and then only the
            /// index, meters and face.
            /// </summary>
            bool sentDescription;
            public byte[] ReadDescription;
            public double ReadLeft, ReadRight;
            public byte ReadFace;
            /// <summary>
            /// ReadIndex starts at -1, so a wait on 0 or 1 succeeds only once a packet from the
            /// game has been parsed.
            /// </summary>
            public short ReadIndex = -1;
            readonly PacketWriter writer = new PacketWriter();
            readonly PacketReader reader = new PacketReader();

            public void Create()
            {
                NetworkSessionProperties properties = new NetworkSessionProperties();
                // Session property 0 carries the play mode. Live is the value these tests set on
                // every player-match session they create themselves.
                properties[0] = (int)PlayMode.Live;
                // This allows at most 2 gamers and no private slots, so the game is the only
                // console that can join.
                Session = NetworkSession.Create(NetworkSessionType.PlayerMatch, new[] { Profile }, 2, 0, properties);
            }

            public AvailableNetworkSessionCollection Find()
            {
                // With null search properties, any player-match session that has room is found.
                return NetworkSession.Find(NetworkSessionType.PlayerMatch, new[] { Profile }, null);
            }

            /// <summary>One frame of the remote console: send while playing, update, read.</summary>
            public void Step()
            {
                // The console has exactly one local gamer, the Profile.
                LocalNetworkGamer gamer = Session.LocalGamers[0];
                // Nothing is sent in the lobby. Packets start only once the session state is
                // Playing, which is the same rule the game's exchange test checks from its side.
                if (Session.SessionState == NetworkSessionState.Playing)
                {
                    writer.Write(true);
                    // The description is written only the first time through. The flag is then
                    // set, so later packets are shorter by the description's bytes.
                    if (!sentDescription)
                        writer.Write(Profile.Avatar.Description);
                    sentDescription = true;
                    writer.Write(GamerIndex);
                    writer.Write(Left);
                    writer.Write(Right);
                    writer.Write(Face);
                    writer.Write(true);
                    // Reliable in-order delivery makes the packet that carries the description
                    // arrive first, even under simulated packet loss. The reader depends on that
                    // when it reads the 1021 bytes only once.
                    gamer.SendData(writer, SendDataOptions.ReliableInOrder);
                }
                // Update runs after sending so the packet goes out this frame and incoming packets
                // are queued before the read loop.
                Session.Update();
                while (gamer.IsDataAvailable)
                {
                    NetworkGamer sender;
                    gamer.ReceiveData(reader, out sender);
                    // Packets whose sender is local come from this console itself. They are
                    // dropped before any field is read.
                    if (sender.IsLocal)
                        continue;
                    reader.ReadBoolean();
                    // The first packet received from the game is taken to carry the 1021-byte
                    // description. Later packets are parsed without it.
                    if (ReadDescription == null)
                        ReadDescription = reader.ReadBytes(1021);
                    ReadIndex = reader.ReadInt16();
                    ReadLeft = reader.ReadDouble();
                    ReadRight = reader.ReadDouble();
                    ReadFace = reader.ReadByte();
                    reader.ReadBoolean();
                }
            }
        }

        /// <summary>
        /// Trial mode is switched off before the first frame. With it on, PLAYER MATCH opens the
        /// sell screen instead of the session menus, as the trial test shows.
        /// </summary>
        static GameDriver FullGame()
        {
            GameDriver game = new GameDriver();
            Guide.SimulateTrialMode = false;
            game.Frames(1);
            game.ToMainMenu();
            return game;
        }

        /// <summary>Steps both consoles until the condition holds.</summary>
        static void Until(GameDriver game, RemoteConsole remote, Func<bool> condition)
        {
            // Inside the game's predicate, the remote console steps once per game frame before the
            // condition is checked. Neither side can stall the other.
            game.Until(() => { remote.Step(); return condition(); });
        }

        /// <summary>Main menu, PLAYER MATCH, then the create or find menu's entry at the given place.</summary>
        static void ChoosePlayerMatch(GameDriver game, int entry)
        {
            // Two downs from the top of the main menu highlight PLAYER MATCH.
            game.Press("down");
            game.Press("down");
            game.Press("a");
            game.Until(() => game.Top<CreateOrFindSessionScreen>() != null && game.Top<CreateOrFindSessionScreen>().ScreenState == ScreenState.Active);
            // Menu entries are drawn upper-cased, followed by two spaces and a bracketed colour,
            // so this checks that all three entries are on screen.
            Assert.All(new[] { Resources.CreateSession, Resources.FindSessions, Resources.Back }, e => Assert.Contains(e.ToUpper() + "  [", game.Text));
            // Entry 0 is create and entry 1 is find.
            for (int i = 0; i < entry; i++)
                game.Press("down");
            game.Press("a");
        }

        [Fact]
        public void HostedMatchJoinedByAnotherConsoleExchangesRumbleUntilThePartnerLeaves()
        {
            using (GameDriver game = FullGame())
            {
                RemoteConsole remote = new RemoteConsole();
                // High latency mode is expected to give the hosted session 200 ms of simulated
                // latency and 50% packet loss, as asserted below. The reliable channel still gets
                // every packet through.
                Sts.LatencyMode = LatencyMode.High;
                ChoosePlayerMatch(game, 0);
                // The lobby lists a "partner" row and shows "awaiting" until a second gamer joins.
                game.Until(() => game.Top<LobbyScreen>() != null && game.Text.Contains("partner  ["));
                NetworkSession session = game.Session;
                Assert.True(session.IsHost);
                Assert.Equal(NetworkSessionType.PlayerMatch, session.SessionType);
                Assert.Equal(TimeSpan.FromMilliseconds(200), session.SimulatedLatency);
                Assert.Equal(0.5f, session.SimulatedPacketLoss);
                Assert.Contains("awaiting  [", game.Text);

                // The found collection is disposed as soon as the join has been made from its only
                // entry.
                using (AvailableNetworkSessionCollection found = remote.Find())
                {
                    Assert.Equal("Gamer1", found.Single().HostGamertag);
                    remote.Session = NetworkSession.Join(found[0]);
                }
                // The joiner sends index 1, so the game as host is expected to send index 0.
                remote.GamerIndex = 1;
                Until(game, remote, () => game.Text.Contains("Remote  [") && game.Top<LobbyScreen>().ScreenState == ScreenState.Active);
                Assert.DoesNotContain("awaiting  [", game.Text);

                // Both ready; the host starts and both consoles play.
                remote.Session.LocalGamers[0].IsReady = true;
                // The remote gamer is marked ready before the host presses A, so the start is not
                // blocked by an unready partner.
                game.Press("a");
                // ReadIndex equal to 0 shows that the game's first playing packet reached the
                // remote console.
                Until(game, remote, () => game.Top<OnlineMassageScreen>() != null && remote.ReadIndex == 0);
                Assert.Equal(NetworkSessionState.Playing, remote.Session.SessionState);
                // The description the game sent must be its signed-in gamer's avatar description,
                // byte for byte.
                Assert.Equal(Gamer.SignedInGamers[0].Avatar.Description, remote.ReadDescription);

                // The game's stick and face reach the partner; the partner's factors rumble pad
                // One and fill the partner's meters, its face sets the partner's expression.
                remote.Left = 0.5;
                remote.Right = 0.25;
                remote.Face = 1;
                // Left stick up raises the game's left factor. X is face 2 in the a, b, x, y
                // order.
                GamePad.Feed("ls 0 1");
                GamePad.Feed("x");
                Until(game, remote, () => remote.ReadLeft > 0.2 && remote.ReadFace == 2);
                // The right stick is untouched, so the game keeps sending a right factor of 0.
                Assert.Equal(0, remote.ReadRight);
                // The partner's 0.5 and 0.25 drive pad One's rumble, printed to two decimals.
                Assert.Contains("pad One rumble 0.50 0.25", game.Output);
                // The partner's latest packet is kept as MasNetData on that gamer's Tag.
                MasNetData partner = (MasNetData)session.AllGamers[1].Tag;
                Assert.Equal(1, partner.GamerIndex);
                Assert.Equal(0.25, partner.rumbleFactorRight);
                Assert.Equal(1, partner.lastFaceState);

                // The partner leaves: the match ends with the message over the main menu.
                remote.Session.Dispose();
                // Disposing the remote session ends the match. The game returns to the main menu
                // with the disconnect message.
                game.Until(() => game.Top<MainMenuScreen>() != null && game.Text.Contains("you have been disconnected"));
                Assert.Null(game.Session);
                // The game's own session is disposed as well, not just dropped.
                Assert.True(session.IsDisposed);
            }
        }

        [Fact]
        public void GameFindsAndJoinsAnotherConsolesSessionPlaysAsClientAndLeavesFromThePauseMenu()
        {
            using (GameDriver game = FullGame())
            {
                RemoteConsole remote = new RemoteConsole();
                // The remote console hosts before the game searches, so the join list has an
                // entry.
                remote.Create();
                ChoosePlayerMatch(game, 1);
                game.Until(() => game.Top<JoinSessionScreen>() != null && game.Top<JoinSessionScreen>().ScreenState == ScreenState.Active);
                Assert.Contains("REMOTE  [", game.Text);
                game.Press("a");
                // Two gamers in the remote session confirm that the game actually joined.
                Until(game, remote, () => game.Top<LobbyScreen>() != null && remote.Session.AllGamers.Count == 2);
                NetworkSession session = game.Session;
                Assert.False(session.IsHost);
                // The joining game's gamer is second in the host's list.
                Assert.Equal("Gamer1", remote.Session.AllGamers[1].Gamertag);

                // Ready on both sides; the other console hosts, so it starts.
                Until(game, remote, () => game.Top<LobbyScreen>().ScreenState == ScreenState.Active);
                // As a client, A in the lobby only marks the game ready.
                game.Press("a");
                remote.Session.LocalGamers[0].IsReady = true;
                Until(game, remote, () => remote.Session.IsEveryoneReady);
                // Everyone is ready, yet the client stays in the lobby until the host calls
                // StartGame.
                Assert.Equal(NetworkSessionState.Lobby, session.SessionState);
                remote.Session.StartGame();
                // Index 1 from the game shows it plays as the second gamer.
                Until(game, remote, () => game.Top<OnlineMassageScreen>() != null && remote.ReadIndex == 1);

                // As client the game rumbles pad One with the host's factors.
                remote.Left = 0.75;
                remote.Right = 0.1;
                GamePad.Feed("rs 0 1");
                Until(game, remote, () => remote.ReadRight > 0.2);
                Assert.Equal(0, remote.ReadLeft);
                // As a client, the game rumbles pad One with the host's 0.75 and 0.1.
                Assert.Contains("pad One rumble 0.75 0.10", game.Output);

                // Start, then the leave entry: back to the main menu, and the host sees the gamer go.
                GamePad.Feed("rs 0 0");
                GamePad.Feed("start");
                Until(game, remote, () => game.Top<PauseMenuScreen>() != null && game.Text.Contains(Resources.LeaveSession.ToUpper() + "  ["));
                // The leave entry is one down from the top of the pause menu.
                GamePad.Feed("down");
                GamePad.Feed("a");
                Until(game, remote, () => game.Top<MainMenuScreen>() != null && remote.Session.AllGamers.Count == 1);
                // Leaving by choice disposes the session, and no disconnect message appears.
                Assert.True(session.IsDisposed);
                Assert.DoesNotContain("you have been disconnected", game.Text);
            }
        }

        [Fact]
        public void TrialSellsAndFindingNoSessionOrAGoneOneShowsWhy()
        {
            // Trial mode is left on here, so PLAYER MATCH goes straight to the sell screen without
            // a sign-in or session menu.
            using (GameDriver game = new GameDriver())
            {
                game.Frames(1);
                game.ToMainMenu();
                game.Press("down");
                game.Press("down");
                game.Press("a");
                game.Until(() => game.Top<SellScreen>() != null);
                Assert.Null(game.Top<ProfileSignInScreen>());
                Assert.Null(game.Top<CreateOrFindSessionScreen>());
            }

            using (GameDriver game = FullGame())
            {
                ChoosePlayerMatch(game, 1);
                // No console hosts yet, so the search reports that no sessions were found.
                game.Until(() => game.Text.Contains(Resources.NoSessionsFound));
                Assert.Null(game.Top<JoinSessionScreen>());

                // A session that ends between the search and the choice cannot be joined.
                game.Press("a");
                RemoteConsole remote = new RemoteConsole();
                remote.Create();
                game.Press("a");
                game.Until(() => game.Top<JoinSessionScreen>() != null && game.Top<JoinSessionScreen>().ScreenState == ScreenState.Active);
                // The session ends after it was listed but before it is chosen.
                remote.Session.Dispose();
                game.Press("a");
                // Joining the stale entry fails with the not-found error. No lobby opens and no
                // session is kept.
                game.Until(() => game.Top<NetworkErrorScreen>() != null && game.Text.Contains(Resources.ErrorSessionNotFound));
                Assert.Null(game.Top<LobbyScreen>());
                Assert.Null(game.Session);

                // A host that leaves while the lobby is shown sends the game back to the main menu.
                game.Press("a");
                game.Press("b");
                // A fresh remote console hosts a new session for the next case.
                remote = new RemoteConsole();
                remote.Create();
                game.Until(() => game.Top<CreateOrFindSessionScreen>().ScreenState == ScreenState.Active);
                game.Press("a");
                game.Until(() => game.Top<JoinSessionScreen>() != null && game.Top<JoinSessionScreen>().ScreenState == ScreenState.Active);
                game.Press("a");
                Until(game, remote, () => game.Top<LobbyScreen>() != null && remote.Session.AllGamers.Count == 2);
                // The host leaves while the game is still in the lobby.
                remote.Session.Dispose();
                game.Until(() => game.Top<MainMenuScreen>() != null && game.Text.Contains("you have been disconnected"));
                Assert.Null(game.Session);
            }

            using (GameDriver game = FullGame())
            {
                // A partner who leaves while the match loads sends the host back to the main menu.
                RemoteConsole remote = new RemoteConsole();
                // Here the game hosts and the remote console joins.
                ChoosePlayerMatch(game, 0);
                game.Until(() => game.Top<LobbyScreen>() != null && game.Top<LobbyScreen>().ScreenState == ScreenState.Active);
                using (AvailableNetworkSessionCollection found = remote.Find())
                    remote.Session = NetworkSession.Join(found[0]);
                Until(game, remote, () => game.Session.AllGamers.Count == 2 && game.Top<LobbyScreen>().ScreenState == ScreenState.Active);
                remote.Session.LocalGamers[0].IsReady = true;
                GamePad.Feed("a");
                // The host's start shows the loading screen before the match screen.
                Until(game, remote, () => game.Top<LoadingScreen>() != null);
                // The partner leaves during loading, and the match screen is never pushed.
                remote.Session.Dispose();
                game.Until(() => game.Top<MainMenuScreen>() != null && game.Text.Contains("you have been disconnected"));
                Assert.Null(game.Top<OnlineMassageScreen>());
            }
        }
    }
}

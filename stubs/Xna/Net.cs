// Stands in for XNA 3.1 (Microsoft.Xna.Framework.Net.NetworkSession): an in-process LIVE and System Link; no part of the game.
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>
    /// A gamer in a session, shared by every console: the ready mark and the packets sent to
    /// that gamer that its console has not picked up yet.
    /// </summary>
    internal sealed class SessionMember
    {
        internal SignedInGamer SignedInGamer;
        internal NetworkSession Console;
        internal bool IsReady;
        internal Queue<KeyValuePair<SessionMember, byte[]>> Pending = new Queue<KeyValuePair<SessionMember, byte[]>>();

        internal SessionMember(SignedInGamer signedInGamer, NetworkSession console)
        {
            SignedInGamer = signedInGamer;
            Console = console;
        }
    }

    /// <summary>
    /// A session as the network holds it; each console joined to it is one NetworkSession.
    /// </summary>
    internal sealed class SharedSession
    {
        internal NetworkSessionType Type;
        internal int MaxGamers;
        internal int PrivateGamerSlots;
        internal NetworkSessionProperties Properties = new NetworkSessionProperties();
        internal NetworkSessionState State = NetworkSessionState.Lobby;
        internal bool AllowHostMigration;
        internal bool AllowJoinInProgress;
        internal List<SessionMember> Members = new List<SessionMember>();
        internal List<NetworkSession> Consoles = new List<NetworkSession>();
        internal NetworkSession HostConsole;
        internal SessionMember HostMember;

        internal int OpenPublicGamerSlots
        {
            get { return Math.Max(0, MaxGamers - PrivateGamerSlots - Members.Count); }
        }
    }

    /// <summary>
    /// One console's view of a session. Gamers, ready marks, the session state and data sent by
    /// others reach this view on its Update, which also raises the events.
    /// </summary>
    public sealed class NetworkSession : IDisposable
    {
        // Everything below that is shared between consoles is guarded by this lock.
        private static readonly object sync = new object();
        // The sessions open on the network (this process).
        private static List<SharedSession> sessions = new List<SharedSession>();

        private SharedSession shared;
        private List<NetworkGamer> allGamers = new List<NetworkGamer>();
        private List<LocalNetworkGamer> localGamers = new List<LocalNetworkGamer>();
        private GamerCollection<NetworkGamer> allGamerCollection;
        private GamerCollection<LocalNetworkGamer> localGamerCollection;
        private Dictionary<SessionMember, NetworkGamer> gamers = new Dictionary<SessionMember, NetworkGamer>();
        private List<NetworkGamer> unannounced = new List<NetworkGamer>();
        private NetworkSessionState sessionState;
        private bool isDisposed;
        private TimeSpan simulatedLatency;
        private float simulatedPacketLoss;

        public event EventHandler<GamerJoinedEventArgs> GamerJoined;
        public event EventHandler<GamerLeftEventArgs> GamerLeft;
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;

        /// <summary>
        /// Raised when a local gamer accepts an invitation; the stand-in has no way to send one,
        /// so it is never raised.
        /// </summary>
#pragma warning disable 0414
        public static event EventHandler<InviteAcceptedEventArgs> InviteAccepted;
#pragma warning restore 0414

        /// <summary>
        /// Stand-in hook (called by Game's constructor): no sessions, no invitation handlers.
        /// </summary>
        internal static void ResetStandIn()
        {
            lock (sync)
                sessions.Clear();
            InviteAccepted = null;
        }

        // Called with the lock held: joins the console to the session with its local gamers.
        private NetworkSession(SharedSession shared, IEnumerable<SignedInGamer> localSignedInGamers)
        {
            this.shared = shared;
            allGamerCollection = new GamerCollection<NetworkGamer>(allGamers);
            localGamerCollection = new GamerCollection<LocalNetworkGamer>(localGamers);

            shared.Consoles.Add(this);
            foreach (SignedInGamer signedInGamer in localSignedInGamers)
                shared.Members.Add(new SessionMember(signedInGamer, this));
            sessionState = shared.State;
            SyncGamers(new List<NetworkGamer>());
        }

        internal SharedSession Shared { get { return shared; } }

        public GamerCollection<NetworkGamer> AllGamers { get { return allGamerCollection; } }

        public GamerCollection<LocalNetworkGamer> LocalGamers { get { return localGamerCollection; } }

        public bool IsHost { get { return shared.HostConsole == this; } }

        public int MaxGamers { get { return shared.MaxGamers; } }

        public bool IsEveryoneReady
        {
            get
            {
                foreach (NetworkGamer gamer in allGamers)
                    if (!gamer.IsReady)
                        return false;
                return true;
            }
        }

        public bool IsDisposed { get { return isDisposed; } }

        public NetworkSessionState SessionState { get { return sessionState; } }

        public NetworkSessionType SessionType { get { return shared.Type; } }

        public NetworkSessionProperties SessionProperties { get { return shared.Properties; } }

        public bool AllowHostMigration
        {
            get { return shared.AllowHostMigration; }
            set { shared.AllowHostMigration = value; }
        }

        public bool AllowJoinInProgress
        {
            get { return shared.AllowJoinInProgress; }
            set { shared.AllowJoinInProgress = value; }
        }

        /// <summary>
        /// Kept, not applied: packets arrive on the next Update.
        /// </summary>
        public TimeSpan SimulatedLatency
        {
            get { return simulatedLatency; }
            set { simulatedLatency = value; }
        }

        /// <summary>
        /// Kept, not applied: no packet is lost.
        /// </summary>
        public float SimulatedPacketLoss
        {
            get { return simulatedPacketLoss; }
            set { simulatedPacketLoss = value; }
        }

        #region Create, find, join

        /// <summary>
        /// Opens a session hosted by this console, with the given local gamers (the first one
        /// is the host gamer).
        /// </summary>
        public static NetworkSession Create(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers,
                                            int maxGamers, int privateGamerSlots, NetworkSessionProperties sessionProperties)
        {
            lock (sync)
            {
                SharedSession shared = new SharedSession();
                shared.Type = sessionType;
                shared.MaxGamers = maxGamers;
                shared.PrivateGamerSlots = privateGamerSlots;
                if (sessionProperties != null)
                    for (int i = 0; i < NetworkSessionProperties.Count; i++)
                        shared.Properties[i] = sessionProperties[i];

                NetworkSession session = new NetworkSession(shared, localGamers);
                shared.HostConsole = session;
                if (shared.Members.Count > 0)
                    shared.HostMember = shared.Members[0];
                sessions.Add(shared);
                return session;
            }
        }

        /// <summary>
        /// Lists the open sessions of the given type that have room for the local gamers, can be
        /// joined now and match every property given in searchProperties.
        /// </summary>
        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers,
                                                             NetworkSessionProperties searchProperties)
        {
            List<SignedInGamer> joining = new List<SignedInGamer>(localGamers);
            List<AvailableNetworkSession> found = new List<AvailableNetworkSession>();
            lock (sync)
            {
                foreach (SharedSession shared in sessions)
                {
                    if (shared.Type != sessionType || shared.State == NetworkSessionState.Ended)
                        continue;
                    if (shared.State == NetworkSessionState.Playing && !shared.AllowJoinInProgress)
                        continue;
                    if (shared.OpenPublicGamerSlots < Math.Max(1, joining.Count))
                        continue;
                    if (!Matches(shared.Properties, searchProperties))
                        continue;
                    found.Add(new AvailableNetworkSession(shared, joining));
                }
            }
            return new AvailableNetworkSessionCollection(found);
        }

        private static bool Matches(NetworkSessionProperties properties, NetworkSessionProperties searchProperties)
        {
            if (searchProperties == null)
                return true;
            for (int i = 0; i < NetworkSessionProperties.Count; i++)
                if (searchProperties[i].HasValue && properties[i] != searchProperties[i])
                    return false;
            return true;
        }

        /// <summary>
        /// Joins this console, with the local gamers the search was made for, to a found session.
        /// </summary>
        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            if (availableSession.IsDisposed)
                throw new ObjectDisposedException("AvailableNetworkSession");
            lock (sync)
            {
                SharedSession shared = availableSession.Session;
                if (!sessions.Contains(shared) || shared.State == NetworkSessionState.Ended)
                    throw new NetworkSessionJoinException("The session no longer exists.", NetworkSessionJoinError.SessionNotFound);
                if (shared.State == NetworkSessionState.Playing && !shared.AllowJoinInProgress)
                    throw new NetworkSessionJoinException("The session is not joinable.", NetworkSessionJoinError.SessionNotJoinable);
                if (shared.OpenPublicGamerSlots < availableSession.LocalGamers.Count)
                    throw new NetworkSessionJoinException("The session is full.", NetworkSessionJoinError.SessionFull);
                return new NetworkSession(shared, availableSession.LocalGamers);
            }
        }

        /// <summary>
        /// Joins the session a local gamer was invited to. No invitation can reach this
        /// stand-in, so there is never such a session.
        /// </summary>
        private static NetworkSession JoinInvited(IEnumerable<SignedInGamer> localGamers)
        {
            throw new NetworkSessionJoinException("There is no invitation to join.", NetworkSessionJoinError.SessionNotFound);
        }

        public static IAsyncResult BeginCreate(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers,
                                               int maxGamers, int privateGamerSlots, NetworkSessionProperties sessionProperties,
                                               AsyncCallback callback, object asyncState)
        {
            return Run(delegate { return Create(sessionType, localGamers, maxGamers, privateGamerSlots, sessionProperties); },
                       callback, asyncState);
        }

        public static NetworkSession EndCreate(IAsyncResult result)
        {
            return (NetworkSession)End(result);
        }

        public static IAsyncResult BeginFind(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers,
                                             NetworkSessionProperties searchProperties, AsyncCallback callback, object asyncState)
        {
            return Run(delegate { return Find(sessionType, localGamers, searchProperties); }, callback, asyncState);
        }

        public static AvailableNetworkSessionCollection EndFind(IAsyncResult result)
        {
            return (AvailableNetworkSessionCollection)End(result);
        }

        public static IAsyncResult BeginJoin(AvailableNetworkSession availableSession, AsyncCallback callback, object asyncState)
        {
            return Run(delegate { return Join(availableSession); }, callback, asyncState);
        }

        public static NetworkSession EndJoin(IAsyncResult result)
        {
            return (NetworkSession)End(result);
        }

        public static IAsyncResult BeginJoinInvited(IEnumerable<SignedInGamer> localGamers, AsyncCallback callback, object asyncState)
        {
            return Run(delegate { return JoinInvited(localGamers); }, callback, asyncState);
        }

        public static NetworkSession EndJoinInvited(IAsyncResult result)
        {
            return (NetworkSession)End(result);
        }

        /// <summary>
        /// The network answers at once: the operation runs now, the callback follows, and End*
        /// hands back its result or throws its exception.
        /// </summary>
        private sealed class CompletedResult : IAsyncResult
        {
            internal object Result;
            internal Exception Error;
            private object asyncState;
            private ManualResetEvent waitHandle = new ManualResetEvent(true);

            internal CompletedResult(object asyncState)
            {
                this.asyncState = asyncState;
            }

            public object AsyncState { get { return asyncState; } }

            public WaitHandle AsyncWaitHandle { get { return waitHandle; } }

            public bool CompletedSynchronously { get { return true; } }

            public bool IsCompleted { get { return true; } }
        }

        private static IAsyncResult Run(Func<object> operation, AsyncCallback callback, object asyncState)
        {
            CompletedResult result = new CompletedResult(asyncState);
            try
            {
                result.Result = operation();
            }
            catch (Exception e)
            {
                result.Error = e;
            }
            if (callback != null)
                callback(result);
            return result;
        }

        private static object End(IAsyncResult result)
        {
            CompletedResult completed = (CompletedResult)result;
            if (completed.Error != null)
                throw completed.Error;
            return completed.Result;
        }

        #endregion

        #region Playing

        public void AddLocalGamer(SignedInGamer gamer)
        {
            if (isDisposed)
                throw new ObjectDisposedException("NetworkSession");
            lock (sync)
            {
                if (shared.Members.Count >= shared.MaxGamers)
                    throw new InvalidOperationException("The session is full.");
                shared.Members.Add(new SessionMember(gamer, this));
            }
        }

        /// <summary>
        /// Lobby to Playing, for every console. Only the host may start the game.
        /// </summary>
        public void StartGame()
        {
            if (isDisposed)
                throw new ObjectDisposedException("NetworkSession");
            lock (sync)
            {
                if (!IsHost || shared.State != NetworkSessionState.Lobby)
                    throw new InvalidOperationException("Only the host can start the game, from the lobby.");
                shared.State = NetworkSessionState.Playing;
                sessionState = shared.State;
            }
        }

        /// <summary>
        /// Playing back to Lobby, for every console; everybody's ready mark is cleared. Only the
        /// host may end the game.
        /// </summary>
        public void EndGame()
        {
            if (isDisposed)
                throw new ObjectDisposedException("NetworkSession");
            lock (sync)
            {
                if (!IsHost || shared.State != NetworkSessionState.Playing)
                    throw new InvalidOperationException("Only the host can end the game, while playing.");
                shared.State = NetworkSessionState.Lobby;
                sessionState = shared.State;
                foreach (SessionMember member in shared.Members)
                    member.IsReady = false;
                foreach (NetworkGamer gamer in allGamers)
                    gamer.ReadyMark = false;
            }
        }

        internal void SetReady(SessionMember member, bool isReady)
        {
            lock (sync)
                member.IsReady = isReady;
        }

        internal void Send(SessionMember sender, byte[] data)
        {
            if (isDisposed)
                throw new ObjectDisposedException("NetworkSession");
            lock (sync)
            {
                foreach (SessionMember member in shared.Members)
                    member.Pending.Enqueue(new KeyValuePair<SessionMember, byte[]>(sender, data));
            }
        }

        /// <summary>
        /// Brings this console up to date: gamers who joined or left, ready marks, the session
        /// state and the packets that reached its local gamers; then raises GamerJoined (on the
        /// first call also for the gamers already there, this console's own included), GamerLeft
        /// and SessionEnded.
        /// </summary>
        public void Update()
        {
            if (isDisposed)
                throw new ObjectDisposedException("NetworkSession");

            List<NetworkGamer> left = new List<NetworkGamer>();
            List<NetworkGamer> joined;
            bool ended = false;
            lock (sync)
            {
                SyncGamers(left);

                foreach (LocalNetworkGamer gamer in localGamers)
                {
                    while (gamer.Member.Pending.Count > 0)
                    {
                        KeyValuePair<SessionMember, byte[]> packet = gamer.Member.Pending.Dequeue();
                        NetworkGamer sender;
                        if (gamers.TryGetValue(packet.Key, out sender))
                            gamer.Deliver(sender, packet.Value);
                    }
                }

                foreach (NetworkGamer gamer in allGamers)
                    gamer.ReadyMark = gamer.Member.IsReady;

                if (sessionState != shared.State)
                {
                    sessionState = shared.State;
                    ended = sessionState == NetworkSessionState.Ended;
                }

                joined = new List<NetworkGamer>(unannounced);
                unannounced.Clear();
            }

            foreach (NetworkGamer gamer in joined)
            {
                if (GamerJoined != null)
                    GamerJoined(this, new GamerJoinedEventArgs(gamer));
                if (isDisposed)
                    return;
            }
            foreach (NetworkGamer gamer in left)
            {
                if (GamerLeft != null)
                    GamerLeft(this, new GamerLeftEventArgs(gamer));
                if (isDisposed)
                    return;
            }
            if (ended && SessionEnded != null)
                SessionEnded(this, new NetworkSessionEndedEventArgs());
        }

        // Called with the lock held: makes this console's gamer lists follow the session's
        // members, in joining order, and notes who is new and who has gone.
        private void SyncGamers(List<NetworkGamer> left)
        {
            List<NetworkGamer> current = new List<NetworkGamer>();
            foreach (SessionMember member in shared.Members)
            {
                NetworkGamer gamer;
                if (!gamers.TryGetValue(member, out gamer))
                {
                    if (member.Console == this)
                        gamer = new LocalNetworkGamer(this, member);
                    else
                        gamer = new NetworkGamer(this, member);
                    gamers.Add(member, gamer);
                    unannounced.Add(gamer);
                }
                current.Add(gamer);
            }

            foreach (NetworkGamer gamer in allGamers)
                if (!current.Contains(gamer))
                    left.Add(gamer);

            // The lists are only touched when someone came or went, so a loop over them
            // elsewhere is not disturbed by an Update that changed nothing.
            bool changed = current.Count != allGamers.Count;
            for (int i = 0; !changed && i < current.Count; i++)
                changed = current[i] != allGamers[i];
            if (changed)
            {
                allGamers.Clear();
                allGamers.AddRange(current);
                localGamers.Clear();
                foreach (NetworkGamer gamer in current)
                    if (gamer is LocalNetworkGamer)
                        localGamers.Add((LocalNetworkGamer)gamer);
            }
        }

        #endregion

        /// <summary>
        /// Leaves the session: this console's gamers go (the others see them leave on their next
        /// Update). When the host leaves, the session ends for everybody.
        /// </summary>
        public void Dispose()
        {
            if (isDisposed)
                return;
            lock (sync)
            {
                isDisposed = true;
                shared.Consoles.Remove(this);
                shared.Members.RemoveAll(delegate(SessionMember member) { return member.Console == this; });
                if (shared.HostConsole == this)
                    shared.State = NetworkSessionState.Ended;
                if (shared.HostConsole == this || shared.Consoles.Count == 0)
                    sessions.Remove(shared);
                foreach (LocalNetworkGamer gamer in localGamers)
                    gamer.ClearInbox();
            }
        }
    }
}

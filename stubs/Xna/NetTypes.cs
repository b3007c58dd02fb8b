// Stands in for XNA 3.1 (Microsoft.Xna.Framework.Net: enums, event arguments, properties, found sessions, errors); no part of the game.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>
    /// XNA's enum also has SystemLink and Ranked; this stub offers only Local and PlayerMatch.
    /// </summary>
    public enum NetworkSessionType
    {
        Local,
        PlayerMatch,
    }

    public enum NetworkSessionState
    {
        Creating,
        Lobby,
        Playing,
        Ended,
    }

    public enum NetworkSessionJoinError
    {
        SessionNotFound,
        SessionNotJoinable,
        SessionFull,
    }

    /// <summary>
    /// Every packet arrives, in order, so the options make no difference here.
    /// </summary>
    public enum SendDataOptions
    {
        /// <summary>
        /// XNA also defines None and Reliable, which this stub leaves out.
        /// </summary>
        InOrder = 2,
        ReliableInOrder = 3,
    }

    public class NetworkSessionProperties
    {
        internal const int Count = 8;

        private int?[] values = new int?[Count];

        public NetworkSessionProperties()
        {
        }

        public int? this[int index]
        {
            get { return values[index]; }
            set { values[index] = value; }
        }
    }

    public class GamerJoinedEventArgs : EventArgs
    {
        private NetworkGamer gamer;

        public GamerJoinedEventArgs(NetworkGamer gamer)
        {
            this.gamer = gamer;
        }

        public NetworkGamer Gamer { get { return gamer; } }
    }

    public class GamerLeftEventArgs : EventArgs
    {
        private NetworkGamer gamer;

        public GamerLeftEventArgs(NetworkGamer gamer)
        {
            this.gamer = gamer;
        }

        public NetworkGamer Gamer { get { return gamer; } }
    }

    /// <summary>
    /// Empty in this stub; XNA's version carries an EndReason.
    /// </summary>
    public class NetworkSessionEndedEventArgs : EventArgs
    {
    }

    public class InviteAcceptedEventArgs : EventArgs
    {
        private SignedInGamer gamer;

        public InviteAcceptedEventArgs(SignedInGamer gamer)
        {
            this.gamer = gamer;
        }

        public SignedInGamer Gamer { get { return gamer; } }
    }

    /// <summary>
    /// A session found by NetworkSession.Find, as it stood then; joining it brings along the
    /// local gamers the search was made for.
    /// </summary>
    public sealed class AvailableNetworkSession
    {
        private SharedSession session;
        private List<SignedInGamer> localGamers;
        private string hostGamertag;
        private bool isDisposed;

        internal AvailableNetworkSession(SharedSession session, List<SignedInGamer> localGamers)
        {
            this.session = session;
            this.localGamers = localGamers;
            hostGamertag = session.HostMember.SignedInGamer.Gamertag;
        }

        internal SharedSession Session { get { return session; } }

        internal List<SignedInGamer> LocalGamers { get { return localGamers; } }

        /// <summary>
        /// Set once the collection it came in is disposed; it can no longer be joined.
        /// </summary>
        internal bool IsDisposed
        {
            get { return isDisposed; }
            set { isDisposed = value; }
        }

        /// <summary>
        /// The only detail a found session shows in this stub; XNA's class also reports gamer
        /// counts, open slots and the session properties.
        /// </summary>
        public string HostGamertag { get { return hostGamertag; } }
    }

    public sealed class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>, IDisposable
    {
        internal AvailableNetworkSessionCollection(List<AvailableNetworkSession> sessions)
            : base(sessions)
        {
        }

        public void Dispose()
        {
            foreach (AvailableNetworkSession session in Items)
                session.IsDisposed = true;
        }
    }

    public class NetworkException : Exception
    {
        public NetworkException(string message)
            : base(message)
        {
        }
    }

    public class NetworkNotAvailableException : NetworkException
    {
        public NetworkNotAvailableException(string message)
            : base(message)
        {
        }
    }

    public class NetworkSessionJoinException : NetworkException
    {
        private NetworkSessionJoinError joinError;

        public NetworkSessionJoinException(string message, NetworkSessionJoinError joinError)
            : base(message)
        {
            this.joinError = joinError;
        }

        public NetworkSessionJoinError JoinError { get { return joinError; } }
    }
}

// Stands in for XNA 3.1 (Microsoft.Xna.Framework.Net gamers); no part of the game.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>
    /// One gamer as one console (NetworkSession object) sees it; each console has its own
    /// objects, so each has its own Tag.
    /// </summary>
    public class NetworkGamer : Gamer
    {
        private NetworkSession session;
        private SessionMember member;
        private bool isReady;

        internal NetworkGamer(NetworkSession session, SessionMember member)
            : base(member.SignedInGamer.Gamertag)
        {
            this.session = session;
            this.member = member;
            isReady = member.IsReady;
        }

        internal SessionMember Member { get { return member; } }

        internal NetworkSession Session { get { return session; } }

        public bool IsHost { get { return session.Shared.HostMember == member; } }

        public bool IsLocal { get { return member.Console == session; } }

        public bool IsReady { get { return isReady; } }

        /// <summary>
        /// The stand-in carries no voice, so nobody is ever heard talking.
        /// </summary>
        public bool IsTalking { get { return false; } }

        /// <summary>
        /// The ready mark as this console last saw it.
        /// </summary>
        internal bool ReadyMark
        {
            get { return isReady; }
            set { isReady = value; }
        }
    }

    public sealed class LocalNetworkGamer : NetworkGamer
    {
        private Queue<KeyValuePair<NetworkGamer, byte[]>> inbox = new Queue<KeyValuePair<NetworkGamer, byte[]>>();

        internal LocalNetworkGamer(NetworkSession session, SessionMember member)
            : base(session, member)
        {
        }

        public SignedInGamer SignedInGamer { get { return Member.SignedInGamer; } }

        public new bool IsReady
        {
            get { return ReadyMark; }
            set
            {
                ReadyMark = value;
                Session.SetReady(Member, value);
            }
        }

        public bool IsDataAvailable
        {
            get
            {
                lock (inbox)
                    return inbox.Count > 0;
            }
        }

        /// <summary>
        /// Sends a copy of what the writer holds to every gamer in the session, this one and the
        /// others on this console too, and empties the writer.
        /// </summary>
        public void SendData(PacketWriter data, SendDataOptions options)
        {
            Session.Send(Member, data.TakeData());
        }

        /// <summary>
        /// Loads the oldest packet that has arrived into the reader and returns its length.
        /// </summary>
        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            KeyValuePair<NetworkGamer, byte[]> packet;
            lock (inbox)
            {
                if (inbox.Count == 0)
                    throw new InvalidOperationException("No data is available.");
                packet = inbox.Dequeue();
            }
            data.Load(packet.Value);
            sender = packet.Key;
            return packet.Value.Length;
        }

        /// <summary>
        /// Called from the session's Update: a packet that has reached this gamer.
        /// </summary>
        internal void Deliver(NetworkGamer sender, byte[] data)
        {
            lock (inbox)
                inbox.Enqueue(new KeyValuePair<NetworkGamer, byte[]>(sender, data));
        }

        internal void ClearInbox()
        {
            lock (inbox)
                inbox.Clear();
        }
    }
}

// Stands in for XNA 3.1 (Microsoft.Xna.Framework.GamerServices: gamers, profiles, privileges); no part of the game.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        private string gamertag;
        private object tag;

        internal Gamer(string gamertag)
        {
            this.gamertag = gamertag;
        }

        public string Gamertag { get { return gamertag; } }

        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        /// <summary>
        /// The profiles signed in on this console, in pad order.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers { get { return Guide.signedInGamers; } }
    }

    public class GamerCollection<T> : ReadOnlyCollection<T>, IEnumerable<Gamer> where T : Gamer
    {
        internal GamerCollection(List<T> list)
            : base(list)
        {
        }

        IEnumerator<Gamer> IEnumerable<Gamer>.GetEnumerator()
        {
            foreach (T gamer in Items)
                yield return gamer;
        }
    }

    public class SignedInGamerCollection : GamerCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(List<SignedInGamer> list)
            : base(list)
        {
        }
    }

    public sealed class FriendGamer : Gamer
    {
        internal FriendGamer(string gamertag)
            : base(gamertag)
        {
        }
    }

    public sealed class FriendCollection : GamerCollection<FriendGamer>
    {
        internal FriendCollection(List<FriendGamer> list)
            : base(list)
        {
        }
    }

    public sealed class SignedInGamer : Gamer
    {
        /// <summary>
        /// Length of the avatar description blob.
        /// </summary>
        internal const int DescriptionLength = 1021;

        private PlayerIndex playerIndex;
        /// <summary>
        /// Every profile counts as signed in to LIVE, where XNA reports whether the profile is
        /// actually connected.
        /// </summary>
        private bool isSignedInToLive = true;
        /// <summary>
        /// Privileges are fixed as fully granted (online sessions, communication with everyone and
        /// purchases), where XNA takes them from the profile's settings.
        /// </summary>
        private GamerPrivileges privileges = new GamerPrivileges(true, GamerPrivilegeSetting.Everyone, true);
        private GamerPresence presence = new GamerPresence();
        private GameDefaults gameDefaults = new GameDefaults();
        private AvatarDescription avatar;
        private List<FriendGamer> friends = new List<FriendGamer>();

        /// <summary>
        /// A profile signed in to LIVE on the given pad, with online, communication and purchase
        /// privileges and its own fixed avatar. Local profiles are made by the guide; tests call
        /// this directly for the profiles of another console (these never appear in
        /// Gamer.SignedInGamers).
        /// </summary>
        public SignedInGamer(string gamertag, PlayerIndex index)
            : base(gamertag)
        {
            playerIndex = index;

            // The avatar bytes follow from the gamertag, so each profile keeps the same look.
            int seed = 0;
            foreach (char c in gamertag)
                seed = seed * 31 + c;
            byte[] bytes = new byte[DescriptionLength];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = (byte)(seed + i * 7);
            avatar = new AvatarDescription(bytes);

            // Each profile gets the same two made-up friends named from its gamertag, such as
            // "Gamer1 Pal" and "Gamer1 Buddy", where XNA's GetFriends returns the profile's LIVE
            // friends list.
            friends.Add(new FriendGamer(gamertag + " Pal"));
            friends.Add(new FriendGamer(gamertag + " Buddy"));
        }

        public PlayerIndex PlayerIndex { get { return playerIndex; } }

        public bool IsSignedInToLive { get { return isSignedInToLive; } }

        public GamerPrivileges Privileges { get { return privileges; } }

        public GamerPresence Presence { get { return presence; } }

        public GameDefaults GameDefaults { get { return gameDefaults; } }

        public AvatarDescription Avatar { get { return avatar; } }

        public FriendCollection GetFriends()
        {
            return new FriendCollection(new List<FriendGamer>(friends));
        }
    }

    public enum GamerPrivilegeSetting
    {
        Blocked,
        Everyone,
    }

    public sealed class GamerPrivileges
    {
        private bool allowOnlineSessions;
        private GamerPrivilegeSetting allowCommunication;
        private bool allowPurchaseContent;

        internal GamerPrivileges(bool allowOnlineSessions, GamerPrivilegeSetting allowCommunication, bool allowPurchaseContent)
        {
            this.allowOnlineSessions = allowOnlineSessions;
            this.allowCommunication = allowCommunication;
            this.allowPurchaseContent = allowPurchaseContent;
        }

        public bool AllowOnlineSessions { get { return allowOnlineSessions; } }

        public GamerPrivilegeSetting AllowCommunication { get { return allowCommunication; } }

        public bool AllowPurchaseContent { get { return allowPurchaseContent; } }
    }

    public enum GamerPresenceMode
    {
        ChallengeManeuvers,
    }

    public sealed class GamerPresence
    {
        private GamerPresenceMode presenceMode;

        internal GamerPresence()
        {
        }

        public GamerPresenceMode PresenceMode
        {
            get { return presenceMode; }
            set { presenceMode = value; }
        }
    }

    public sealed class GameDefaults
    {
        internal GameDefaults()
        {
        }

        /// <summary>
        /// The profile's preferred colour; null, as the player chose none.
        /// </summary>
        public Color? PrimaryColor { get { return null; } }
    }

    public class GamerPrivilegeException : Exception
    {
        public GamerPrivilegeException()
            : base("The gamer does not have the privilege for this operation.")
        {
        }
    }

    /// <summary>
    /// Adds nothing to GameComponent, where XNA's component starts gamer services and pumps them
    /// each frame.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }
}

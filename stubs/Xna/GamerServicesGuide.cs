// Stands in for XNA 3.1 (Microsoft.Xna.Framework.GamerServices.Guide: sign-in, trial, marketplace, messages); no part of the game.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>
        /// Stand-in hook: what IsTrialMode reports. True unless a test turns it off; the
        /// marketplace stand-in never sells the full game.
        /// </summary>
        public static bool SimulateTrialMode = true;

        // One local profile per pad, Gamer1..Gamer4.
        private static SignedInGamer[] profiles;
        private static List<SignedInGamer> signedIn = new List<SignedInGamer>();
        internal static SignedInGamerCollection signedInGamers = new SignedInGamerCollection(signedIn);

        static Guide()
        {
            ResetStandIn();
        }

        /// <summary>
        /// Stand-in hook (called by Game's constructor): fresh profiles, nobody signed in, trial on.
        /// </summary>
        internal static void ResetStandIn()
        {
            SimulateTrialMode = true;
            profiles = new SignedInGamer[4];
            for (int i = 0; i < profiles.Length; i++)
                profiles[i] = new SignedInGamer("Gamer" + (i + 1), (PlayerIndex)i);
            signedIn.Clear();
        }

        public static bool IsTrialMode { get { return SimulateTrialMode; } }

        /// <summary>
        /// The guide never stays open: every call below completes at once.
        /// </summary>
        public static bool IsVisible { get { return false; } }

        /// <summary>
        /// Signs in, at once, the profile of the pad that pressed a button last.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            SignedInGamer profile = profiles[(int)GamePad.LastPressed];
            if (signedIn.Contains(profile))
                return;

            int i = 0;
            while (i < signedIn.Count && signedIn[i].PlayerIndex < profile.PlayerIndex)
                i++;
            signedIn.Insert(i, profile);
            Console.WriteLine("sign-in (pad {0}): {1} signed in", profile.PlayerIndex, profile.Gamertag);
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("marketplace (pad {0}): nothing bought", player);
        }

        public static void ShowComposeMessage(PlayerIndex player, string text, IEnumerable<Gamer> recipients)
        {
            string to;
            if (recipients == null)
            {
                to = "recipients chosen in the guide";
            }
            else
            {
                List<string> gamertags = new List<string>();
                foreach (Gamer gamer in recipients)
                    gamertags.Add(gamer.Gamertag);
                to = string.Join(", ", gamertags.ToArray());
            }
            Console.WriteLine("message (pad {0}) to {1}: {2}", player, to, text);
        }
    }
}

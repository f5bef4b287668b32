// Stand-in for Facebook sign-in (a sign-in service, not rebuilt): it signs in the player named by
// the host's settings while the network is online, with the friends the host lists and the
// figures the game's server keeps for them.
using System;
using System.Collections.Generic;
using MelriLor.Core;

namespace Facebook
{
    public static class FacebookSignIn
    {
        public class Account
        {
            public long Id;
            public string Name;
            public double LifeTimeEarnings;
            public double LifeTimeMutants;
            public int DoomsDays;
        }

        public static readonly Account Player = new Account { Id = 1, Name = "Player" };
        public static readonly List<Account> Friends = new List<Account>();

        /// <summary>Calls back with whether it signed in, the player and the friends.</summary>
        public static void LogIn(Action<bool, Account, List<Account>> callback)
        {
            bool online = NetworkState.CurrentState == NetworkState.Status.Online;
            callback(online, online ? Player : null, online ? new List<Account>(Friends) : new List<Account>());
        }
    }
}

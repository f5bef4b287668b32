/*
 * Signs the player in, then rebuilds the player's record from this game's lifetime totals and the
 * friends' records from the figures the sign-in returns, before telling listeners whether this was
 * the first success. A failure only shows the connect error popup and keeps the earlier records
 * and flag.
 */
using System;
using System.Collections.Generic;
using Facebook;
using MelriLor.Core;
using UnityEngine.UI;

/// <summary>
/// Signs the player in with Facebook and keeps the friends, keyed by their ids.
/// </summary>
public class OddballSocialManager : SingletonInstance<OddballSocialManager>
{
    public class FacebookFriend
    {
        public long id;
        public string username;
        public double lifeTimeEarnings;
        public double lifeTimeMutants;
        public int doomsDays;
    }

    /// <summary>
    /// Tells whether this was the first login of the session.
    /// </summary>
    public event Action<bool> OnFBLoggedIn;

    public Dictionary<long, FacebookFriend> friendsData;
    public FacebookFriend UserData { get; private set; }

    /// <summary>
    /// Turns true on the first successful login only, so a failed attempt does not use up the
    /// first-login answer.
    /// </summary>
    private bool m_loggedInBefore;

    public void Login()
    {
        FacebookSignIn.LogIn(OnLogin);
    }

    private void OnLogin(bool success, FacebookSignIn.Account player, List<FacebookSignIn.Account> friends)
    {
        if (!success)
        {
            // Message key first, title key second, the order ShowErrorMessage takes.
            MessagePopup.ShowErrorMessage("Dialog_FB_CONNECT_ERROR_Message", "Dialog_FB_CONNECT_ERROR_Title");
            return;
        }

        UserData = new FacebookFriend
        {
            id = player.Id,
            username = player.Name,
            lifeTimeEarnings = InvestorManager.Instance.LifeTimeEarnings,
            lifeTimeMutants = InvestorManager.Instance.LifeTimeInvestorsEarned,
            doomsDays = ClickerGameController.Instance.LifeTimeResets
        };

        // Replaced on each success, so friends absent from this sign-in drop out.
        friendsData = new Dictionary<long, FacebookFriend>();
        foreach (FacebookSignIn.Account friend in friends)
        {
            // Indexer assignment, not Add, so a repeated friend id keeps its last entry instead of
            // throwing.
            friendsData[friend.Id] = new FacebookFriend
            {
                id = friend.Id,
                username = friend.Name,
                lifeTimeEarnings = friend.LifeTimeEarnings,
                lifeTimeMutants = friend.LifeTimeMutants,
                doomsDays = friend.DoomsDays
            };
        }

        bool firstLogin = !m_loggedInBefore;
        m_loggedInBefore = true;
        if (OnFBLoggedIn != null)
        {
            OnFBLoggedIn(firstLogin);
        }
    }

    /// <summary>
    /// No network reaches the pictures here, so the image keeps what it shows.
    /// </summary>
    public void DownloadFriendIconByID(long id, Image target)
    {
        Log.Debug("FB: no picture to download for " + id);
    }
}

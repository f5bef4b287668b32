/*
 * ShowPopup fills the player's and the friend's panels through the same Fill, writes the time left
 * until the friend's recharge, then opens the popup. The share button passes both panels to the
 * share manager.
 */
using System;
using UnityEngine.UI;

/// <summary>
/// The player's figures beside a friend's, with the time until the friend's capsule recharges.
/// </summary>
public class FriendComparePopup : SingletonInstance<FriendComparePopup>
{
    [Serializable]
    public class DataCompare
    {
        public Text Name;
        public Text lifeTimeEarnings;
        public Text lifeTimeMutants;
        public Text DoomsDay;
        public Image ProfileImage;
    }

    public Popup Popup;
    public DataCompare You;
    public DataCompare Friend;
    public Text RechargeText;

    public void ShowPopup(OddballSocialManager.FacebookFriend friend, OddballSocialManager.FacebookFriend user, DateTime rechargeTime)
    {
        Fill(You, user);
        Fill(Friend, friend);

        TimeSpan left = rechargeTime - DateTime.Now;
        // Time still ahead shows as hh:mm:ss, so 1 h 5 min 3 s gives 01:05:03; otherwise it shows
        // the localized ready text, falling back to Ready.
        RechargeText.text = left > TimeSpan.Zero ? left.ToString(@"hh\:mm\:ss") : LocalizationManager.Instance.GetLocalizedText("Social_Capsule_Ready", "Ready");

        Popup.OpenPopup();
    }

    public void OnShareClicked()
    {
        SocialShareManager.Instance.DoFriendComparerShare(You, Friend);
    }

    /// <summary>
    /// A missing player (no login, or a tank with no friend) shows empty texts.
    /// </summary>
    private static void Fill(DataCompare data, OddballSocialManager.FacebookFriend player)
    {
        if (player == null)
        {
            // All four texts are cleared; the profile image is left as it was.
            data.Name.text = data.lifeTimeEarnings.text = data.lifeTimeMutants.text = data.DoomsDay.text = string.Empty;
            return;
        }

        data.Name.text = player.username;
        // With zero decimals, 12345 shows as 12,345 and 2500000 as 2.5 Million.
        data.lifeTimeEarnings.text = ClickerHelpers.PrettyPrintDoubleWithLabelStrippingZeros(player.lifeTimeEarnings, 0);
        data.lifeTimeMutants.text = ClickerHelpers.PrettyPrintDoubleWithLabelStrippingZeros(player.lifeTimeMutants, 0);
        data.DoomsDay.text = player.doomsDays.ToString("N0");
    }
}

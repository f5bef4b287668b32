/*
 * Fills the friend-compare share card by copying both players' texts and profile sprites from
 * FriendComparePopup data. It then builds FinalShareText, which SocialShareManager reads straight
 * after Populate.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using MelriLor.Core;

public class SocialShareFriendComparePopulator : MonoBehaviour
{
	public string[] SocialTextID;

	public Text YourName;
	public Text FriendName;
	public Text YourMutants;
	public Text FriendMutants;
	public Text YourCoins;
	public Text FriendCoins;
	public Text YourDoomsDay;
	public Text FriendDoomsDay;
	public Image YourIcon;
	public Image FriendIcon;
	public string FinalShareText;


	public void Populate(FriendComparePopup.DataCompare you, FriendComparePopup.DataCompare friend)
	{
		YourName.text = you.Name.text;
		YourCoins.text = you.lifeTimeEarnings.text;
		YourMutants.text = you.lifeTimeMutants.text;
		YourDoomsDay.text =you.DoomsDay.text;
		// overrideSprite is copied, so the card shows whatever picture the popup currently
		// overrides with.
		YourIcon.overrideSprite = you.ProfileImage.overrideSprite;
		YourIcon.SetAllDirty();

		FriendName.text = friend.Name.text;
		FriendCoins.text = friend.lifeTimeEarnings.text;
		FriendMutants.text = friend.lifeTimeMutants.text;
		FriendDoomsDay.text = friend.DoomsDay.text;
		FriendIcon.overrideSprite = friend.ProfileImage.overrideSprite;
		FriendIcon.SetAllDirty();


		string shareString = SocialTextID.GetRandom();

		// The random id doubles as fallback text when no translation exists.
		FinalShareText = LocalizationManager.Instance.GetLocalizedText(shareString, shareString);

		string friendName = friend.Name.text;
		// Only the first name goes into the text: 'Jo Bloggs' becomes 'Jo', and a name without a
		// space stays whole.
		int spaceIndex = friendName.IndexOf(" ");
		if (spaceIndex >= 0)
		{
			friendName = friendName.Remove(spaceIndex);
		}

		// The first name fills {0} in the localized text, and the [APP_INVITE_URL] token is
		// appended after it.
		FinalShareText = string.Format(FinalShareText, friendName ) + " [APP_INVITE_URL]";


		gameObject.SetActive(true);

	}

	public void Clear()
	{
		gameObject.SetActive(false);
	}
}

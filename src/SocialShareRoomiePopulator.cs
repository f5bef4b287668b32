/*
 * Fills the new-roomie share card from an Oddball and builds the FinalShareText that
 * SocialShareManager reads straight after Populate. The room colours and image come from a
 * ShareRoomDefinition in Resources/RoomieShare, and the portrait comes from
 * Resources/OddballShareImages.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using MelriLor.Core;


public class SocialShareRoomiePopulator : MonoBehaviour
{
	public string[] SocialTextID;

	public Text RoomieName;
	public Text RoomieDescription;
	public Image NamePanel;
	public Image NamePanelGradient;
	public Image BackgroundColour;
	public Image RoomieIcon;
	public Image RoomImage;
	public Text RoomEnvironment;
	public string FinalShareText;

	public void Populate(Oddball oddball)
	{
		RoomieName.SetText(oddball.Data.Name);
		RoomieDescription.SetText(oddball.Data.Description);
		// Environment is zero-based: 0 gives Location1_Name here and RoomData_1 below.
		RoomEnvironment.SetText(string.Format("Location{0}_Name", (oddball.Data.Environment + 1)));

		string roomDataPath = "RoomieShare/RoomData_" + (oddball.Data.Environment + 1);
		ShareRoomDefinition roomData = Resources.Load<ShareRoomDefinition>(roomDataPath);

		NamePanel.color = roomData.NamePlateColour;
		NamePanelGradient.color = roomData.NamePlateGradient;
		NamePanel.SetAllDirty();
		NamePanelGradient.SetAllDirty();
		
		RoomImage.overrideSprite = roomData.RoomImage;
		RoomImage.SetAllDirty();

		BackgroundColour.color = roomData.BackgroundColour;
		
		string imagePath = "OddballShareImages/" + oddball.Data.ResourcesName;				

		RoomieIcon.overrideSprite = Resources.Load<Sprite>(imagePath);

		RoomieIcon.SetAllDirty();

		// The id doubles as its own fallback text, and the oddball's name fills {0}.
		string shareString = SocialTextID.GetRandom();

		FinalShareText = LocalizationManager.Instance.GetLocalizedText(shareString, shareString);

		string oddballName = OddballTextData.Name(oddball.Data);

		FinalShareText = string.Format(FinalShareText, oddballName) + " [APP_INVITE_URL]";


		gameObject.SetActive(true);

	}

	public void Clear()
	{
		// The portrait override is dropped so that the hidden card holds no sprite.
		RoomieIcon.overrideSprite = null;
		gameObject.SetActive(false);

	}
}

/*
 * Runs each social share from start to close. GetSocial is started once the device is online, and
 * a new try is made on every network change until it succeeds. The doomsday, friend-compare and
 * new-roomie flows fill their card, set the share text, block input and start DoScreenShot, which
 * captures ScreenShotZone, turns it a quarter and opens GetSocialPopup; the invite flow skips the
 * capture and uses a bundled image. A provider button then calls ShareWith, and closing the popup
 * calls Clear. shareType and textureToShare carry the share between these steps.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using MelriLor.Core;

using GetSocialSdk.Core;
using GetSocialSdk.Ui;


public class SocialShareManager : Singleton<SocialShareManager> 
{
	public Canvas Canvas;
	public RectTransform ScreenShotZone;
	public GameObject Darkenator;

	public GameObject Flash;

	/// <summary>
	/// Not read; DoScreenShot always rotates.
	/// </summary>
	public bool Rotate2Landscape;

	public GetSocialSdk.Core.GetSocial getSocial;

	public SocialShareDoomsdayPopulator DoomsdayPopulator;
	public SocialShareFriendComparePopulator FriendPopulator;
	public SocialShareRoomiePopulator RoomiePopulator;

	/// <summary>
	/// Raised by HideShareScreen after a share screen closes, if any listener is attached.
	/// </summary>
	public static Action OnShareComplete;

	public string[] InviteStringID;

	string m_facebookShareString;
	string m_twitterShareString;
	string m_imagePath;

	ShareOpportunityType shareType;

	int m_apocalypseIndex; 

	Texture2D textureToShare;
	/// <summary>
	/// Set only by the Init success callback; until then every share entry point shows the offline
	/// message.
	/// </summary>
	bool getSocialInitialised = false;

	private void Awake()
	{
		NetworkState.NetworkStateChanged += OnNetworkStateChanged;

		InitialiseGetSocial();
	}

	private void OnDestroy()
	{
		NetworkState.NetworkStateChanged -= OnNetworkStateChanged;
	}

	public bool IsInvite(){
		return (shareType == ShareOpportunityType.SPACE_INVITER);
	}

	private void OnNetworkStateChanged(NetworkState.Status status)
	{
		InitialiseGetSocial();
	}

	private void InitialiseGetSocial()
	{
		// A failed Init leaves the flag false, so the next network-state change tries again.
		if(NetworkState.CurrentState == NetworkState.Status.Online && !getSocialInitialised)
		{
			getSocial = GetSocialSdk.Core.GetSocial.Instance;
			getSocial.RegisterPlugin("facebook", new FacebookInvitePlugin());
			getSocial.Init(() => 
			{ 
				getSocialInitialised = true;
				// Provider buttons can only be built here, because the provider list comes from
				// the started SDK.
				Singleton<GetSocialPopup>.Instance.Initialise();
				Log.Debug("GetSocial successfully initialized." );
			}, () => { Log.Debug("GetSocial initialization FAILED" ); });
		}
	}

	public void DoNewRoomieShare(int oddballID)
	{
		if(!CheckGetSocialAvailable())
		{
			MessagePopup.ShowOfflineMessage();
			return;
		}
		shareType = ShareOpportunityType.NEW_ROOMIE;

		ClickerGameController.Instance._clickerUIController.BlockInput();

		// oddballID is used directly as an index into Oddballs.
		Oddball oddball = OddballManager.Instance.Oddballs[oddballID];

		RoomiePopulator.Populate(oddball);

		m_facebookShareString = RoomiePopulator.FinalShareText;

		Flash.SetActive(true);
		Darkenator.SetActive(true);

		StartCoroutine(DoScreenShot());
	}

	public void DoFriendComparerShare(FriendComparePopup.DataCompare user, FriendComparePopup.DataCompare friend)
	{
		if(!CheckGetSocialAvailable())
		{
			MessagePopup.ShowOfflineMessage();
			return;
		}
		Darkenator.SetActive(true);

		shareType = ShareOpportunityType.FRIEND_COMPARER;
		FriendPopulator.Populate(user, friend);
		m_facebookShareString = FriendPopulator.FinalShareText;
		Flash.SetActive(true);

		ClickerGameController.Instance._clickerUIController.BlockInput();
		StartCoroutine(DoScreenShot());
	}

	public void DoInviteShare()
	{
		if(!CheckGetSocialAvailable())
		{
			MessagePopup.ShowOfflineMessage();
			return;
		}
		
		// The bundled image is loaded only when the previous share was not an invite. Clear
		// destroys a captured screenshot but keeps the invite image, so back-to-back invites reuse
		// it.
		if(shareType != ShareOpportunityType.SPACE_INVITER)
		{
			textureToShare = Resources.Load<Texture2D>("GetSocialInviteImage");
		}

		// Set after the check above, which has to see the previous type.
		shareType = ShareOpportunityType.SPACE_INVITER;

		string selectedShare = InviteStringID.GetRandom();
		// The id doubles as the fallback text when no translation exists.
		m_facebookShareString = LocalizationManager.Instance.GetLocalizedText(selectedShare, selectedShare) + " [APP_INVITE_URL]";

		ClickerGameController.Instance._clickerUIController.BlockInput();

		DoGetSocialShare();
	}

	public void DoDoomsDayScreenshot(SocialShareData apocalypseData, SocialShareData environmentData, string doomsdayText, string mutantText)
    {
    	if(!CheckGetSocialAvailable())
		{
			MessagePopup.ShowOfflineMessage();
			return;
		} 
    	Darkenator.SetActive(true);

		// The English line is the fallback when the chosen id has no translation.
		string shareString = LocalizationManager.Instance.GetLocalizedText(apocalypseData.SocialText.GetRandom(), "I just caused an atomic meltdown in #DoomsdayClicker! I'm sure everyone's fine!");

    	shareType = ShareOpportunityType.DOOMSDAY;
		m_facebookShareString = shareString + " [APP_INVITE_URL]";
		m_twitterShareString = shareString + " [APP_INVITE_URL]";

    	DoomsdayPopulator.Populate(apocalypseData, environmentData, doomsdayText, mutantText);
		ClickerGameController.Instance._clickerUIController.BlockInput();

    	Flash.SetActive(true);

		StartCoroutine(DoScreenShot());
	}

	private bool CheckGetSocialAvailable()
	{
		// Also requires at least one invite provider, since the popup would otherwise have no
		// buttons.
		return NetworkState.CurrentState == NetworkState.Status.Online && getSocialInitialised && getSocial.GetSupportedInviteProviders().Length > 0;
	}

	IEnumerator DoScreenShot()
	{
		// One frame lets the card, flash and darkener activated by the caller be laid out and
		// drawn.
		yield return null;

		Vector3[] corners = new Vector3[4];

		// GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that order,
		// so [0] and [2] span the zone; the world coordinates are used as screen pixels.
		ScreenShotZone.GetWorldCorners(corners);

		Vector2 botLeft = corners[0];
		Vector2 topRight = corners[2];

		Rect rect =  new Rect(botLeft.x, botLeft.y, topRight.x - botLeft.x, topRight.y - botLeft.y);

        // Sizes are truncated: a zone 640.8 wide gives a texture 640 pixels wide.
        int w = (int)rect.width, h = (int)rect.height;

        textureToShare = new Texture2D(w, h, TextureFormat.RGB24, true);

		// ReadPixels must run after rendering finishes so that it reads the completed frame.
		yield return new WaitForEndOfFrame();

		// The zone is read into a texture of its own size.
		textureToShare.ReadPixels( rect, 0, 0);
		textureToShare.Apply();

        Color32[] original = textureToShare.GetPixels32();
        Color32[] rotated = new Color32[original.Length];
        int targetIndex = 0;
        // Each column, from the right, is read bottom to top and written as a row, so the zone's
        // w-by-h image is turned a quarter clockwise to h-by-w.
        for (int i = (w - 1); i >= 0; --i)
        {
            for (int j = 0; j < h; ++j)
            {

                // Pixel (column i, row j) sits at i + j*w. With w = 3 and h = 2, the first output
                // row takes original[2] and then original[5], which is the rightmost column.
                rotated[targetIndex] = original[i + (j * w)];
                targetIndex++;
            }
        }
        Destroy(textureToShare);
        // The rotated image is h wide and w tall, without mipmaps.
        textureToShare = new Texture2D(h, w, TextureFormat.RGB24, false);
        textureToShare.SetPixels32(rotated);
        textureToShare.Apply();

		DoGetSocialShare();

	}

	void DoGetSocialShare()
	{
		Singleton<GetSocialPopup>.Instance.LaunchPopup(textureToShare);
	}

	public void ShareWith(string destination)
	{
		// Non-invite Facebook shares first ask a native Android helper whether the Facebook app is
		// installed. If it is not, an error shows and nothing is reported or sent.
		if(shareType != ShareOpportunityType.SPACE_INVITER && destination == "facebook")
		{
			using( AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer") ){
			    using( AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity") ){
			        using( AndroidJavaClass utilities = new AndroidJavaClass("com.melrilor.Utilities") ){
			        	bool isFacebookInstalled = utilities.CallStatic<bool>("IsFacebookInstalled");

			        	if(!isFacebookInstalled)
			        	{
							MessagePopup.ShowErrorMessage ("Dialog_FB_SHARE_ERROR_Message", "Dialog_FB_CONNECT_ERROR_Title");
							return;
			        	}
			        }
			    }
			}
		}

		byte[] imageBytes = null;

		string category = string.Empty;
		 string subcategory = string.Empty;

		if(shareType == ShareOpportunityType.DOOMSDAY)
		{
			category ="DOOMSDAY";
			subcategory = "Share Doomsday";
		}
		else if(shareType == ShareOpportunityType.FRIEND_COMPARER)
		{
			category  = "FRIEND_COMPARE";
			subcategory= "Share Friend";
		}
		else if(shareType == ShareOpportunityType.NEW_ROOMIE)
		{
			category  = "NEW_ROOMIE";
			subcategory= "Share Roomie";
		}
		else if(shareType == ShareOpportunityType.SPACE_INVITER)
		{
			// Invites get a category but no subcategory, so no CTA event is reported for them.
			category  = "FRIEND_INVITE";
		}
		
		ClickerAnalytics.Instance.ReportSocialShare(destination, category);

		if(subcategory != string.Empty)
		{
			ClickerAnalytics.Instance.ReportCTAEvent(false, subcategory, "Social", "Share");
		}
		
		// A null texture sends the share without an image.
		if(textureToShare != null)
		{
			imageBytes = textureToShare.EncodeToPNG();
		}
		
		string inviteMessage = LocalizationManager.Instance.GetLocalizedText("Dialog_FB_INVITE_Message", "Come and join me!");

		// m_facebookShareString is the share text for every provider, not just Facebook.
		getSocial.InviteFriendsUsingProvider(destination, inviteMessage, m_facebookShareString, imageBytes);
	}

	void OnPermissionsReturned(bool allowed)
	{
		// Unsubscribes first so that one permission result is handled once.
		PermissionsManager.PermissionsRequestReturned -=  OnPermissionsReturned;

		if(allowed)
		{
			DoGetSocialShare();
		}
		else
		{
			PlayerPrefs.SetString("hasDeniedPermissionsBefore", "True");
		}

		 HideShareScreen();
	}
	

	public void OnPostFailed(string error)
	{
		Debug.Log("Social Share Error:" + error);
	}

	public void OnPostSent(string channel)
	{
		Debug.Log("Social Share Finished");
	}

	public void HideShareScreen()
	{
		Darkenator.SetActive(false);

		ClickerGameController.Instance._clickerUIController.UnblockInput();
		// All three cards are cleared, whichever one was used.
		DoomsdayPopulator.Clear();
		FriendPopulator.Clear();
		RoomiePopulator.Clear();

		if (OnShareComplete != null)
		{
			OnShareComplete();
		}
	}

	public void SetSharedApocalypseIndex(int index)
	{
		m_apocalypseIndex = index;
	}

	public void Clear()
	{
		HideShareScreen();

		// A screenshot is released once its popup closes; the invite image is a loaded resource.
		if (shareType != ShareOpportunityType.SPACE_INVITER)
		{
			Destroy(textureToShare);
		}
	}

	private enum ShareOpportunityType
	{
		DOOMSDAY = 0,
		NEW_ROOMIE = 1,
		SPACE_INVITER = 2,
		FRIEND_COMPARER = 3
	}
}

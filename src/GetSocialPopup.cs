/*
 * Builds and shows the share popup. SocialShareManager calls Initialise after GetSocial starts,
 * which adds one ShareDestinationButton per supported provider. It calls LaunchPopup each time a
 * share is ready. ClosePopup hands back to the manager to tidy up.
 */
using UnityEngine;
using GetSocialSdk.Core;
using MelriLor.Core;
using UnityEngine.UI;

public class GetSocialPopup : Singleton<GetSocialPopup>
{
	public GameObject Popup;
	public GameObject ButtonsTemplate;
	public GameObject ButtonsHolder;

	public Image ShareImage;

	// Use this for initialization
	private void Awake () 
	{
	}

	public void Initialise()
	{
		string[] providers = Singleton<SocialShareManager>.Instance.getSocial.GetSupportedInviteProviders();
		
		Log.Debug("GetSocialPopup: number of providers: " + providers.Length);

		// Facebook is held back and added after the loop, so its button comes last under
		// ButtonsHolder.
		bool hasFacebook = false;
		foreach (string provider in providers)
		{
			if(provider == "facebook")
			{
				hasFacebook = true;
			}
			else
			{
				InitialiseProvider(provider);
			}
		}
		if(hasFacebook)
		{
			InitialiseProvider("facebook");
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	private void InitialiseProvider(string provider)
	{
		Log.Debug("GetSocialPopup: provider: " + provider);
		
		
		GameObject newButton = Instantiate(ButtonsTemplate);
		
		// False keeps the template's local layout instead of its world position.
		newButton.transform.SetParent(ButtonsHolder.transform, false);
		newButton.transform.localScale = Vector3.one;
		
		ShareDestinationButton destinationButton = newButton.GetComponent<ShareDestinationButton>();
		destinationButton.Populate(provider);

		Debug.Log("Destination:" + provider);
		string spriteName = provider;

		// The match ignores case, so a provider named NativeShare maps to the nativeshare_android
		// icon.
		if(spriteName.ToLower() == "nativeshare")
		{
			spriteName = "nativeshare_android";
		}
		
		Sprite destinationSprite = Resources.Load<Sprite>("GetSocialIcon/" + spriteName);

		// With no icon under Resources/GetSocialIcon, the template's own sprite stays.
		if(destinationSprite != null)
		 {
			destinationButton.destinationImage.sprite = destinationSprite;
			destinationButton.destinationImage.SetAllDirty();

		 }
	}
	
	public void LaunchPopup(Texture2D image)
	{
		if(image != null)
		{
			// Only the previous Sprite object is destroyed, not its texture; a null image keeps
			// the previous picture.
			Destroy(ShareImage.sprite);
			ShareImage.sprite = Sprite.Create(image, new Rect(0,0,image.width,image.height), Vector2.zero);
		}

		Popup.SetActive(true);
	}
	
	public void ClosePopup()
	{
		Singleton<SocialShareManager>.Instance.Clear();

		Popup.SetActive(false);
	}
}

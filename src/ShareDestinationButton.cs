/*
 * One provider button in the share popup: Populate stores the lowercased provider id, and Share
 * hands that id to SocialShareManager.ShareWith.
 */
using UnityEngine;
using UnityEngine.UI;
using MelriLor.Core;

public class ShareDestinationButton : MonoBehaviour 
{

	public Text destinationText;
	public Image destinationImage;

	string shareDestination;

	public void Populate(string destination)
	{
		shareDestination = destination.ToLower();

		destinationText.text = destination;
	}

	public void Share()
	{
		Singleton<SocialShareManager>.Instance.ShareWith(shareDestination);
	}
}

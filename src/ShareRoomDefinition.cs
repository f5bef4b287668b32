/*
 * Per-room styling asset for the roomie share card: three colours and an image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareRoomDefinition : ScriptableObject
{
	public string RoomID;
	public Color BackgroundColour;
	public Color NamePlateColour;
	public Color NamePlateGradient;
	public Sprite RoomImage;
}

/*
 * Data asset pairing one roomie's text and image with a ShareRoomDefinition for its room.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class RoomieShareDefinition : ScriptableObject
{
	public string RoomieID;
	public string RoomieDescription;
	public string RoomieEnvironment;
	public Sprite RoomieImage;

	public ShareRoomDefinition RoomData;
}

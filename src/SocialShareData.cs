/*
 * Asset for one apocalypse or environment: candidate share text ids and four layered sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialShareData : ScriptableObject
{
	public string[] SocialText;
	public Sprite BackgroundLayer;
	public Sprite BehindApocalypseLayer;
	public Sprite EnvironmentLayer;
	public Sprite ApocalypseLayer;
}

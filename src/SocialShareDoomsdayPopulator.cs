/*
 * Fills the doomsday card that SocialShareManager screenshots. The background, behind-apocalypse
 * and apocalypse layers come from the apocalypse asset, and only the environment layer comes from
 * the environment asset. Clear hides the card and drops the sprites; the manager calls it when a
 * share screen closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SocialShareDoomsdayPopulator : MonoBehaviour
{
	public Text DoomsdayText;
	public Text MutantText;
	public Image Background;
	public Image ApocalypseBehind;
	public Image Environment;
	public Image Apocalypse;

	public void Populate(SocialShareData apocalypse, SocialShareData environment, string doomsdayText, string mutantText) {
		// Inform the user of the Apocalypse
        if (DoomsdayText != null)
        {
            DoomsdayText.text = doomsdayText;
        }
        if (MutantText != null)
        {
            MutantText.text = mutantText;
        }
		Background.sprite = apocalypse.BackgroundLayer;
		Environment.sprite = environment.EnvironmentLayer;
		ApocalypseBehind.sprite = apocalypse.BehindApocalypseLayer;
		Apocalypse.sprite = apocalypse.ApocalypseLayer;

		// A layer without a sprite is disabled instead of being drawn as a plain Image.
		Background.enabled = Background.sprite != null;
		Environment.enabled = Environment.sprite != null;
		ApocalypseBehind.enabled = ApocalypseBehind.sprite != null;
		Apocalypse.enabled = Apocalypse.sprite != null;
		gameObject.SetActive(true);
	}

	public void Clear() {
		gameObject.SetActive(false);
		Background.sprite = null;
		Environment.sprite = null;
		ApocalypseBehind.sprite = null;
		Apocalypse.sprite = null;
	}
}

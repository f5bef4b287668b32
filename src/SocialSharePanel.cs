/*
 * Shows the doomsday share-options panel. Populate keeps the apocalypse's share asset and picks a
 * random environment, then draws both as four layers along with the doomsday and mutant counts.
 * Share passes those same choices and texts to SocialShareManager.DoDoomsDayScreenshot, so the
 * captured card matches the panel, and then closes the panel through its parent
 * DoomsdayScreenController. The texts are rebuilt on each Populate and whenever localization
 * loads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using MelriLor.Core;

public class SocialSharePanel : MonoBehaviour
{

	public Text DoomsdayCountText;
	public Text MutantCountText;
	public Image BackgroundLayer;
	public Image ApocalypseBehindLayer;
	public Image EnvironmentLayer;
	public Image ApocalypseLayer;

	public List<SocialShareData> Environments;

	SocialShareData m_apocalypseData;
	SocialShareData m_environmentData;
	int m_apocalypseIndex;
	string m_doomsdayText;
	string m_mutantText;

    private void Awake()
    {
        // Subscribed in Awake so that a later localization load rewrites the visible texts.
        LocalizationManager.Instance.onLocalizationLoaded += RefreshText;
    }

    private void RefreshText()
    {
        // Counts this doomsday as one more than the past resets: 1233 resets give 'Doomsday
        // #1,234' with N0 grouping.
        m_doomsdayText = string.Format(LocalizationManager.Instance.GetLocalizedText("Social_Doomsdays", "Doomsday #{0}"), (ClickerGameController.Instance.LifeTimeResets + 1).ToString("N0"));
        m_mutantText = string.Format(LocalizationManager.Instance.GetLocalizedText("Social_Mutants", "{0} Mutants!"),
            ClickerHelpers.PrettyPrintDoubleWithLabelStrippingZeros(InvestorManager.Instance.LifeTimeInvestorsEarned, 0));
        DoomsdayCountText.text = m_doomsdayText;
        MutantCountText.text = m_mutantText;
    }
	/// <summary>
	/// Initial share options popup.
	/// </summary>
	public void Populate(ApocalypseDataManager.ApocalypseData data)
	{
		if (data != null)
		{
			m_apocalypseData = data.LoadedShareData;
			m_apocalypseIndex = data.Index;
			m_environmentData = Environments.GetRandom();

			RefreshText();


			// Inform the user of the Apocalypse
			BackgroundLayer.sprite = m_apocalypseData.BackgroundLayer;
			EnvironmentLayer.sprite = m_environmentData.EnvironmentLayer;
			ApocalypseBehindLayer.sprite = m_apocalypseData.BehindApocalypseLayer;
			ApocalypseLayer.sprite = m_apocalypseData.ApocalypseLayer;

			// Empty layers are hidden rather than drawn as blank Images.
			BackgroundLayer.enabled = BackgroundLayer.sprite != null;
            EnvironmentLayer.enabled = EnvironmentLayer.sprite != null;
            ApocalypseBehindLayer.enabled = ApocalypseBehindLayer.sprite != null;
            ApocalypseLayer.enabled = ApocalypseLayer.sprite != null;
		}
		else
		{
			// Null data clears the apocalypse and the sprites; the environment pick and the texts
			// stay as they were.
			m_apocalypseData = null;
			BackgroundLayer.sprite = null;
			EnvironmentLayer.sprite = null;
			ApocalypseBehindLayer.sprite = null;
			ApocalypseLayer.sprite = null;
		}
	}

	public void Share() 
	{
		Singleton<SocialShareManager>.Instance.DoDoomsDayScreenshot(m_apocalypseData, m_environmentData, m_doomsdayText, m_mutantText);
		GetComponentInParent<DoomsdayScreenController>().CloseSharePanel();
	}
}

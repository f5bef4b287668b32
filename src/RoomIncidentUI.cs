/*
 * Fills the incident's 2D panel from a CurrencyGenerator and an Incident: name, count, stars,
 * rarity images and XP progress, then the health text and bar. Every UI field may be left
 * unassigned and is skipped when null.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomIncidentUI : MonoBehaviour
{
    [Header("Room Data")]
    public Text RoomName;
    public Text Count;
    public GameObject[] Stars;
    public RarityImageSwap[] RarityTriggers;
    public Image ExpSlider;

    [Header("Health")]
    public Text HealthValue;
    public Image HealthSlider;

    public void Refresh(CurrencyGenerator generator)
    {
        if (RoomName != null)
        {
            RoomName.SetText(generator.ItemName);
        }
        if (Count != null)
        {
            Count.text = generator.CurrentCount.ToString();
        }
        if (Stars != null)
        {
            for (int i = 0; i < Stars.Length; i++)
            {
                if (Stars[i] != null)
                {
                    // Stars light from the left: a StarCount of 2 over five stars turns on indices
                    // 0 and 1.
                    bool on = i < generator.CurrentLevel.StarCount;
                    Stars[i].SetActive(on);
                }
            }
        }
        if (RarityTriggers != null)
        {
            for (int i = 0; i < RarityTriggers.Length; i++)
            {
                if (RarityTriggers[i] != null)
                {
                    RarityTriggers[i].RefreshRarity(generator.CurrentLevel);
                }
            }
        }
        if (ExpSlider != null)
        {
            // Progress within the current level: a count of 150 with XP 100 and NextXP 200 gives
            // (150 − 100) / (200 − 100) = 0.5.
            float amount = (float)(generator.CurrentCount - generator.CurrentLevel.XP) / (generator.CurrentLevel.NextXP - generator.CurrentLevel.XP);
            if (generator.CurrentLevel.Rarity == ClickerConstants.Rarity.Platinum)
            {
                // Platinum always shows a full bar, whatever the count.
                amount = 1f;
            }
            ExpSlider.fillAmount = amount;
        }
    }

    public void RefreshHealth(Incident incident)
    {
        if (HealthValue != null)
        {
            HealthValue.text = string.Format("{0}/{1}", incident.Health, incident.MaxHealth);
        }

        if (HealthSlider != null)
        {
            // 45 of 60 health gives a fill of 0.75, while the text above reads 45/60.
            float amount = (float)incident.Health / incident.MaxHealth;
            HealthSlider.fillAmount = amount;
        }
    }
}

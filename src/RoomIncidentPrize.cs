/*
 * Shows the reward for one incident. It subscribes to the manager's end event in Awake, and when
 * the ended incident is the one CreateIncident assigned, it reveals the matching container and
 * writes the amount text.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomIncidentPrize : MonoBehaviour
{
    public GameObject CashContainer;
    public Text CashText;
    public GameObject MutantContainer;
    public Text MutantText;
    public GameObject GoldContainer;
    public Text GoldText;

    public Incident Incident { get; set; }

    private void Awake()
    {
        SingletonInstance<IncidentsManager>.Instance.OnIncidentEnded += OnIncidentEnded;
    }

    private void OnDestroy()
    {
        if (SingletonInstance<IncidentsManager>.Instance != null)
        {
            SingletonInstance<IncidentsManager>.Instance.OnIncidentEnded -= OnIncidentEnded;
        }
    }

    private void OnIncidentEnded(Incident incident, ClickerConstants.Prize prize, string amount)
    {
        // Every prize component hears every ended incident, so reference equality picks out the
        // one for this room.
        if (Incident == incident)
        {
            switch (prize)
            {
                case ClickerConstants.Prize.Cash:
                    {
                        CashContainer.SetActive(true);
                        CashText.text = amount;
                    }
                    break;
                // A Shares prize is shown in the Mutant container and text.
                case ClickerConstants.Prize.Shares:
                    {
                        MutantContainer.SetActive(true);
                        MutantText.text = amount;
                    }
                    break;
                // Other prize values show nothing, and the containers are never hidden here.
                case ClickerConstants.Prize.Gold:
                    {
                        GoldContainer.SetActive(true);
                        GoldText.text = amount;
                    }
                    break;
            }
        }
    }
}

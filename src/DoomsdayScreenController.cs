using UnityEngine;

/// <summary>
/// Runs the doomsday screen: its animation swaps the world for the ruined one and, once complete,
/// opens the share panel with the current apocalypse.
/// </summary>
public class DoomsdayScreenController : MonoBehaviour
{
    public ApocalypseEffect Effect;
    public SocialSharePanel SharePanel;
    public GameObject BeforeEnvironment;
    public GameObject AfterEnvironment;

    /// <summary>
    /// The apocalypses in turn, one per doomsday.
    /// </summary>
    public SocialShareData[] Apocalypses;

    private void Awake()
    {
        // Set before the animation can fire its events.
        Effect.Controller = this;
    }

    public void SwapEnvironments()
    {
        BeforeEnvironment.SetActive(false);
        AfterEnvironment.SetActive(true);
    }

    public void OnDoomsdayAnimationComplete()
    {
        int index = ClickerGameController.Instance.LifeTimeResets % Apocalypses.Length;

        SharePanel.gameObject.SetActive(true);
        SharePanel.Populate(new ApocalypseDataManager.ApocalypseData { Index = index, LoadedShareData = Apocalypses[index] });
    }

    public void CloseSharePanel()
    {
        SharePanel.gameObject.SetActive(false);
    }
}

/*
 * Shows the link popup for a special enemy. LaunchPopup fills in the text and image, stores the
 * link and a prefixed analytics name, opens the popup and reports it. Confirming opens the stored
 * link, closes the popup and reports again with false as the first argument, while cancelling only
 * closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialEnemyPopup : SingletonInstance<SpecialEnemyPopup> 
{
    public Popup Popup;

    public Text Text;
    public Image Image;

    private string AnalyticsEventName { get; set; }
    private string URL { get; set; }

    public void OnCancelClicked()
    {
        Popup.ClosePopup();
    }

    public void OnConfirmClicked()
    {
        Application.OpenURL(URL);
        Popup.ClosePopup();

        ClickerAnalytics.Instance.ReportCTAEvent(false, AnalyticsEventName, "Brand", "Guest Monster Popup");
    }

    public void LaunchPopup(string text, Sprite sprite, string url, string analyticsEventName)
    {
        Text.SetText(text);
        Image.sprite = sprite;

        URL = url;
        AnalyticsEventName = string.Format("GuestMonster_{0}", analyticsEventName);

        Popup.OpenPopup();

        ClickerAnalytics.Instance.ReportCTAEvent(true, AnalyticsEventName, "Brand", "Guest Monster Popup");
    }
}

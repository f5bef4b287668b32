/*
 * Shows a message on the scene's one popup: each public helper calls Show, which sets both texts,
 * shows or hides the button row and then opens the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessagePopup : SingletonInstance<MessagePopup>
{
    public Popup Popup;
    public Text Title;
    public Text Message;
    public GameObject Buttons;

    public static void ShowOfflineMessage()
    {
        Show("Dialog_Offline_Title", "Dialog_Offline_Message", true);
    }

    public static void ShowMessageNoButtons(string title, string message)
    {
        Show(title, message, false);
    }

    /// <summary>
    /// Message comes before title here, the reverse of Show's order.
    /// </summary>
    public static void ShowErrorMessage(string message, string title)
    {
        Show(title, message, true);
    }

    private static void Show(string title, string message, bool buttons)
    {
        MessagePopup popup = Instance;
        popup.Title.SetText(title);
        popup.Message.SetText(message);
        popup.Buttons.SetActive(buttons);
        popup.Popup.OpenPopup();
    }
}

/*
 * Awake hooks the virtual exit handler to the Popup on the same object for subclasses to override;
 * OpenPopup sets both texts before opening.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one roomie: its location and perk.
/// </summary>
public class OddballUIIndividualPopup : MonoBehaviour
{
    public GameObject OddballRig;
    public Text Location;
    public Text Perk;

    public Popup Popup
    {
        get { return GetComponent<Popup>(); }
    }

    private void Awake()
    {
        AddEvents();
    }

    protected virtual void AddEvents()
    {
        Popup.OnExitAnimationEnd += OnExitAnimationEnd;
    }

    protected virtual void OnExitAnimationEnd()
    {
    }

    public void OpenPopup(Oddball oddball)
    {
        // Environment is zero-based, so environment 0 gives the key Location1_Name.
        Location.SetText(string.Format("Location{0}_Name", oddball.Data.Environment + 1));
        Perk.SetText(oddball.Data.Description);

        Popup.OpenPopup();
    }
}

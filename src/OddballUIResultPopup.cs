/*
 * Shows the result of catching an oddball, switching texts, buttons and effects between a new
 * catch and a duplicate, and lets callers wait on the player through coroutines. OpenPopup fills
 * the widgets, then hands off to the base class overload; the two waiting coroutines wrap it and
 * yield on Closed or Choice. Closed is reset on each open and set when the exit animation ends,
 * and the delayed oddball audio reads it too.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(Popup))]
public class OddballUIResultPopup : OddballUIIndividualPopup
{
    public enum ClickChoice
    {
        NONE,
        RECYCLE,
        SHARE,
        VIDEO,
    }

    [Header("Result Popup UI Widgets")]
    public Text Title;
    public Text Button;
    public Text ButtonPressed;
    public Text ButtonDisabled;
    public Text TryAgainButton;
    public Text TryAgainButtonPressed;
    public Text TryAgainButtonDisabled;
    public Text Duplicate;

    public GameObject NewParticles;
    public GameObject ShareButton;
    public GameObject VideoButton;
    public DCButton ActualVideoButton;
    public DCButton ActualRecycleButton;

    [Header("Text")]
    public string SuccessTitle;
    public string SuccessButton;

    public string FailureTitle;
    public string FailureButton;

    public string DuplicateText;
    public string DuplicateUnlockMoreLocations;
    public string DuplicateCaughtThemAll;

    public string TryAgainString;
    public string ChargingString;

    public string VideoFailedString;

    private bool Closed { get; set; }
    public ClickChoice Choice { get; set; }

    /// <summary>
    /// ID of the last oddball opened as a new catch; opening a duplicate leaves the previous value,
    /// and OnShareClicked sends whatever is stored.
    /// </summary>
    private int oddballIndex;

    protected override void AddEvents()
    {
        base.AddEvents();

        // The oddball audio starts once the enter animation finishes, not when the popup opens.
        Popup.OnEnterAnimationEnd += OnEnterAnimationEnd;
    }

    protected void OnEnterAnimationEnd()
    {
        StartCoroutine(PlayOddballAudio());
    }

    IEnumerator PlayOddballAudio()
    {
        yield return new WaitForSeconds(1.5f);

        // The popup may have closed during the 1.5 second wait, and Closed then stops the clip
        // from playing.
        if (!Closed && OddballRig != null)
        {
            var audio = OddballRig.GetComponent<CharacterAudio>();
            audio.PlayRandomClip();
        }
    }

    protected override void OnExitAnimationEnd()
    {
        // Set before the base call, so the flag is already true while base handling runs.
        Closed = true;

        base.OnExitAnimationEnd();
    }

    public void OnShareClicked()
    {
        SocialShareManager.Instance.DoNewRoomieShare(oddballIndex);
    }

    public void OnVideoClicked()
    {
        Choice = ClickChoice.VIDEO;
    }

    public void OpenPopup(Oddball oddball, bool isDuplicate, bool canRetry, bool videoAsDisabled = false)
    {
        Closed = false;
        Choice = ClickChoice.NONE;

        Title.SetText(isDuplicate ? FailureTitle : SuccessTitle);
        Button.SetText(isDuplicate ? FailureButton : SuccessButton);
        ButtonPressed.SetText(isDuplicate ? FailureButton : SuccessButton);
        ButtonDisabled.SetText(isDuplicate ? FailureButton : SuccessButton);

        TryAgainButton.SetText(TryAgainString);
        TryAgainButtonPressed.SetText(TryAgainString);
        // The disabled retry button reads as a failed video when videoAsDisabled is true, and as
        // charging otherwise.
        TryAgainButtonDisabled.SetText(videoAsDisabled ? VideoFailedString : ChargingString);

        ShareButton.SetActive(!isDuplicate);
        // && binds tighter than ||, so a duplicate with canRetry false and videoAsDisabled true
        // still shows the video button, but it is made non-interactable below.
        VideoButton.SetActive(isDuplicate && canRetry || videoAsDisabled);
        if (!isDuplicate)
        {
            ClickerAnalytics.Instance.ReportCTAEvent(true, "Share Roomie", "Social", "Share");
        }

        if (ActualVideoButton != null)
        {
            ActualVideoButton.interactable = !videoAsDisabled;
        }

        if (ActualRecycleButton != null)
        {
            // Recycle is re-enabled on every open, undoing any earlier
            // SetRecycleButtonInteractable(false).
            ActualRecycleButton.interactable = true;
        }

        if (isDuplicate)
        {
            Duplicate.SetText(GetDuplicateText());
        }
        else
        {
            oddballIndex = oddball.OddballID;
        }

        NewParticles.SetActive(!isDuplicate);

        Duplicate.gameObject.SetActive(isDuplicate);
        Location.gameObject.SetActive(!isDuplicate);
        Perk.gameObject.SetActive(!isDuplicate);

        OpenPopup(oddball);
    }

    public void SetVideoButtonInteractable(bool interactable)
    {
        if (ActualVideoButton != null)
        {
            ActualVideoButton.interactable = interactable;
        }
    }

    public void SetRecycleButtonInteractable(bool interactable)
    {
        if (ActualRecycleButton != null)
        {
            ActualRecycleButton.interactable = interactable;
        }
    }

    public IEnumerator OpenPopupWaitForChoice(Oddball oddball, bool isDuplicate, bool canRetry, bool videoAsDisabled = false)
    {
        OpenPopup(oddball, isDuplicate, canRetry, videoAsDisabled);

        // Ends as soon as the popup closes or a Choice such as VIDEO is set by OnVideoClicked; in
        // the second case the popup stays open for the caller to act on.
        yield return new WaitUntil(() => Closed || Choice != ClickChoice.NONE);
    }

    public IEnumerator OpenModalPopup(Oddball oddball, bool isDuplicate, bool canRetry, bool videoAsDisabled = false)
    {
        OpenPopup(oddball, isDuplicate, canRetry, videoAsDisabled);

        // Ignores Choice and waits only for the exit animation to end.
        yield return new WaitUntil(() => Closed);
    }

    string GetDuplicateText()
    {
        OddballManager manager = OddballManager.Instance;

        // Checked first, so all-unlocked wins over all-unlocked-up-to-environment, and the plain
        // duplicate text is the fallback.
        if (manager.IsAllUnlocked())
        {
            return DuplicateCaughtThemAll;
        }

        if (manager.IsAllUnlockedUpToEnvironment())
        {
            return DuplicateUnlockMoreLocations;
        }

        return DuplicateText;
    }
}

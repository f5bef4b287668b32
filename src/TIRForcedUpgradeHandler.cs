using MelriLor.PCubed.AppIntegration;
using UnityEngine;

/// <summary>
/// Call-back when PCubed integration has detected a Forced Upgrade.
/// Show a standard OK style message popup, and then send the user to the app store
/// </summary>
public class TIRForcedUpgradeHandler : ForceUpgradeHandler
{
    /// <summary>
    /// Fixed store link returned by URL whatever the platform.
    /// </summary>
    public const string ForceUpgradeLink = "http://l.gamestudio.example/play/DC";

    public TIRForcedUpgradeHandler()
    {
        // Runs on every construction and resets the static flag for all instances.
        LocalizationReady = false;
    }

    /// <summary>
    /// Callback for when Stringer's text is loaded
    /// </summary>
    public static bool LocalizationReady { get; private set; }
    /// <summary>
    /// Unsubscribes itself, so it sets the flag once per subscription.
    /// </summary>
    public static void OnLocalizationLoaded()
    {
        LocalizationReady = true;

        LocalizationManager.Instance.onLocalizationLoaded -= OnLocalizationLoaded;
    }

    public override void HandleUpgradeError(MelriLor.PCubed.Request request)
    {
        StartCoroutine(HandleErrorRoutine(request));
    }

    /// <summary>
    /// Waits for localization so the popup uses translated strings, not the fallback text.
    /// </summary>
    System.Collections.IEnumerator HandleErrorRoutine(MelriLor.PCubed.Request request)
    {
        yield return new WaitUntil(() => LocalizationReady);

        base.HandleUpgradeError(request);
    }

    /// <summary>
    /// Load from global key
    /// </summary>
    public override string Title
    {
        get
        {
            // The second argument is the fallback text used when the key has no translation.
            return LocalizationManager.Instance.GetLocalizedText("Dialog_Force_Update_Title", "Upgrade Required");
        }
    }

    /// <summary>
    /// Short message
    /// </summary>
    public override string Body
    {
        get
        {
            return LocalizationManager.Instance.GetLocalizedText("Dialog_Force_Update_Body", "You must upgrade this app to a new version.");
        }
    }

    /// <summary>
    /// OK Button for the alert
    /// </summary>
    public override string Button
    {
        get
        {
            return LocalizationManager.Instance.GetLocalizedText("Dialog_Force_Update_Button", "Proceed");
        }
    }

    public override string URL
    {
        get
        {
            return ForceUpgradeLink;
        }
    }
}

using MelriLor.Core;

/// <summary>
/// Reports the player's calls to action and shares to the log.
/// </summary>
public class ClickerAnalytics : SingletonInstance<ClickerAnalytics>
{
    public void ReportCTAEvent(bool shown, string name, string category, string action)
    {
        Log.Debug(string.Format("Analytics: CTA {0} {1} ({2}, {3})", shown ? "shown" : "clicked", name, category, action));
    }

    public void ReportSocialShare(string destination, string category)
    {
        Log.Debug(string.Format("Analytics: social share {0} to {1}", category, destination));
    }
}

using MelriLor.Core;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using MelriLor.PCubed.Tasks;

/// <summary>
/// Sets up the game's integration with the PCubed server.
/// </summary>
public class TIRPCubedManager : SingletonInstance<TIRPCubedManager>
{
    private readonly ServerTaskMachine m_taskMachine = new ServerTaskMachine();

    private void Awake()
    {
        // Before the strings load, so a forced upgrade waits for them and then shows.
        LocalizationManager.Instance.onLocalizationLoaded += TIRForcedUpgradeHandler.OnLocalizationLoaded;
    }

    public void LoginToPCubed()
    {
        m_taskMachine.RunTask(new UserAuthTaskWithCallback(OnLoggedIn));
    }

    private void OnLoggedIn(bool success)
    {
        Log.Debug("PCubed: login " + (success ? "succeeded" : "failed"));
    }

    public void RegisterForPushNotifications()
    {
        CoreObjectManager.ServiceManager.GetService<PushNotificationService>().Register();
    }
}

/*
 * Checks the social, store, upgrade and server pieces through the built scene and the console. It
 * covers friends' tanks and name plates after login and across network changes, and the comparison
 * popup opened by tank index. It also covers the premium button in sale, off-sale, offline and
 * online cases, the forced-upgrade alert, the debug panel's login and push registration, and a
 * login task's callback. Alerts, opened URLs and purchase results are read from captured console
 * text.
 */
using System.Linq;
using MelriLor.Core;
using MelriLor.Core.Storage;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using MelriLor.PCubed.Tasks;
using MelriLor.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServiceTests
{
    private static bool Plate(int index)
    {
        return GameObject.Find("NamePlate" + index).activeSelf;
    }

    [Fact]
    public void FriendsTanksShowPlatesAndOpenTheComparison()
    {
        Play.Start();
        // Three tank locators hold populators. After login, plates 0 and 1 show and plate 2 stays
        // hidden.
        Assert.Equal(3, Object.FindObjectOfType<TanksController>().TankLocators.Count(x => x.GetComponentInChildren<TankPopulator>() != null));
        OddballSocialManager.Instance.Login();
        Assert.True(Plate(0) && Plate(1) && !Plate(2));
        Assert.Equal("Ben", GameObject.Find("NamePlate1/Name").GetComponent<Text>().text);
        TankPopulator tank = GameObject.Find("TankLocator0").GetComponentInChildren<TankPopulator>();
        Assert.Equal("Empty", tank.Animator.State);
        Assert.Equal(0f, tank.GoopFill.fillAmount);

        // A non-numeric index and index 3 open nothing, while index 1 opens the comparison for
        // that friend.
        TanksController.Instance.OnTankPressed("x");
        TanksController.Instance.OnTankPressed("3");
        Assert.False(FriendComparePopup.Instance.Popup.gameObject.activeSelf);
        TanksController.Instance.OnTankPressed("1");
        Assert.True(FriendComparePopup.Instance.Popup.gameObject.activeSelf);
        Assert.Equal("Ben Okoro", FriendComparePopup.Instance.Friend.Name.text);
        Assert.Equal("750,000", FriendComparePopup.Instance.Friend.lifeTimeEarnings.text);
        Assert.Equal("3,000", FriendComparePopup.Instance.Friend.lifeTimeMutants.text);
        Assert.Equal("1", FriendComparePopup.Instance.Friend.DoomsDay.text);
        Assert.Equal("96 Million", FriendComparePopup.Instance.You.lifeTimeEarnings.text);
        // The recharge text is a countdown of less than one hour.
        Assert.StartsWith("00:59:", FriendComparePopup.Instance.RechargeText.text);

        // Tank 2 has no friend behind it. The name is blanked rather than left over from Ben, and
        // the recharge reads Ready.
        TanksController.Instance.OnTankPressed("2");
        Assert.Equal(string.Empty, FriendComparePopup.Instance.Friend.Name.text);
        Assert.Equal("Ready", FriendComparePopup.Instance.RechargeText.text);
    }

    [Fact]
    public void PlatesNeedALoginAndTheNetwork()
    {
        Play.Start();
        // Network changes before login show no plates.
        NetworkState.CurrentState = NetworkState.Status.Offline;
        NetworkState.CurrentState = NetworkState.Status.Online;
        Assert.False(Plate(0));
        OddballSocialManager.Instance.Login();
        NetworkState.CurrentState = NetworkState.Status.Offline;
        Assert.False(Plate(0) || Plate(1));
        NetworkState.CurrentState = NetworkState.Status.Online;
        Assert.True(Plate(0) && Plate(1) && !Plate(2));

        // A destroyed controller no longer hears the network.
        Object.Destroy(TanksController.Instance.gameObject);
        Play.Frames(1);
        NetworkState.CurrentState = NetworkState.Status.Offline;
    }

    [Fact]
    public void ThePremiumButtonShowsItsProductAndAPurchaseEndsUnpaid()
    {
        Play.Start();
        IAPPurchaseObjectController button = Play.Get<IAPPurchaseObjectController>("PremiumButton");
        Assert.Equal("1,200", button.RegularTitle.text);
        // On sale, the sales title carries the larger amount beside the regular one.
        Assert.Equal("1,800", button.SalesTitle.text);
        Assert.True(button.SalesContainer.activeSelf);
        Assert.Equal("USD 1.99", button.Price.text);
        Assert.Equal("Gold to spend in your bunker.", button.DescriptionText.text);
        Assert.True(button.HotDealContainer.activeSelf);

        // Offline, a purchase stops at the No Connection message. Online, it logs an unpaid result
        // and shows Loading with no buttons, and the popup closes after one frame.
        NetworkState.CurrentState = NetworkState.Status.Offline;
        button.OnPurchase();
        Assert.Equal("No Connection", MessagePopup.Instance.Title.text);
        NetworkState.CurrentState = NetworkState.Status.Online;
        Assert.Contains("gold_small not purchased (unpaid)", Play.Output(button.OnPurchase));
        Assert.Equal("Loading...", MessagePopup.Instance.Title.text);
        Assert.False(MessagePopup.Instance.Buttons.activeSelf);
        Play.Frames(1);
        Assert.False(MessagePopup.Instance.Popup.gameObject.activeSelf);

        button.OpenOfferwall();
        Assert.True(GameObject.Find("Offerwall").activeSelf);
    }

    [Fact]
    public void AProductOffSaleShowsItsRegularAmountAndNoStaleFigures()
    {
        Play.Start();
        IAPPurchaseObjectController button = Play.Get<IAPPurchaseObjectController>("PremiumButton");
        // This product has only a regular amount, with no price and no sale data, and the second
        // SetData argument is null.
        StoreProduct product = new StoreProduct { PurchaseInformation = new StoreProduct.Information { ProductIdentifier = "gold_big" } };
        product.Data["RegularAmount"] = "5000";
        button.SetData(product, null);
        Assert.False(button.SalesContainer.activeSelf);
        // These values overwrite what the scene's product left: the sales title shows the regular
        // amount with a thousands separator, and the price is emptied.
        Assert.Equal("5,000", button.SalesTitle.text);
        Assert.Equal(string.Empty, button.Price.text);
        Assert.False(button.HotDealContainer.activeSelf);
    }

    [Fact]
    public void AForcedUpgradeWaitsForTheStringsThenAlertsAndOpensTheStore()
    {
        // No frames run here, so the handler prints nothing at first. The alert and the store URL
        // come out on the next frame.
        Play.Start(frames: 0);
        TIRForcedUpgradeHandler handler = Play.Get<TIRForcedUpgradeHandler>("UpgradeHandler");
        Assert.Equal(string.Empty, Play.Output(() => handler.HandleUpgradeError(new Request())));

        string output = Play.Output(() => Play.Frames(1));
        Assert.Contains("Alert: Update Needed | A new version of the game is out. Update to keep playing. | [Update]", output);
        Assert.Contains("OpenURL: " + TIRForcedUpgradeHandler.ForceUpgradeLink, output);
    }

    [Fact]
    public void TheDebugPanelLogsInAndRegistersForPushNotes()
    {
        Play.Start();
        // PressedButton makes the debug panel's GUI button with that label report a press during
        // the next frame. The panel's labels are gathered in GuiLabels.
        Host.PressedButton = "Login to PCubed";
        Play.Frames(1);
        UserService users = CoreObjectManager.ServiceManager.GetService<UserService>();
        Assert.Contains("Connected to PCubed: Yes", Host.GuiLabels);
        Assert.Contains("Current User ID: " + users.CurrentUser.PCubedID, Host.GuiLabels);
        // The logged-in user's ID is also saved under PCubed_UserID.
        Assert.Equal(users.CurrentUser.PCubedID, (long)KeyValueStorage.GetValue("PCubed_UserID", (Value)0));

        Host.PressedButton = "Register for Push Notes";
        Play.Frames(1);
        Assert.True(CoreObjectManager.ServiceManager.GetService<PushNotificationService>().Registered);

        // Offline, the same button leaves push registration off and the panel reports no
        // connection.
        NetworkState.CurrentState = NetworkState.Status.Offline;
        Host.PressedButton = "Register for Push Notes";
        Play.Frames(1);
        Assert.Contains("Connected to PCubed: No", Host.GuiLabels);
        Assert.False(CoreObjectManager.ServiceManager.GetService<PushNotificationService>().Registered);
    }

    [Fact]
    public void TheLoginCallbackGetsTheResultFromBeforeFinish()
    {
        // This runs without the scene. The task machine is used directly, and the callback's
        // argument is read back after RunTask returns.
        bool? result = null;
        UserAuthTaskWithCallback task = new UserAuthTaskWithCallback(x => result = x);
        NetworkState.CurrentState = NetworkState.Status.Online;
        new ServerTaskMachine().RunTask(task);
        Assert.Equal(ServerTask.State.Finished, task.CurrentState);
        Assert.True(result);

        // Offline, the same task passes false to its callback.
        NetworkState.CurrentState = NetworkState.Status.Offline;
        new ServerTaskMachine().RunTask(new UserAuthTaskWithCallback(x => result = x));
        Assert.False(result);
    }
}

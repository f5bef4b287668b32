/*
 * Checks catching roomies and sharing. A catch opens the result popup, whose title, duplicate text
 * and buttons depend on what is already owned. Share requests for a new roomie, a friend
 * comparison, an invite or a doomsday fill a card, capture it after two frames and open the share
 * popup. Each destination button's Share runs with console output captured, so the shared text and
 * picture path are read from that output. Offline cases show the connection message instead.
 */
using System.IO;
using System.Linq;
using GetSocialSdk.Core;
using MelriLor.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShareTests
{
    /// <summary>
    /// Starts the catch coroutine and returns the manager's result popup, which later catches
    /// update in place.
    /// </summary>
    private static OddballUIResultPopup Catch(int oddballID)
    {
        OddballManager manager = OddballManager.Instance;
        manager.StartCoroutine(manager.Catch(oddballID));
        return manager.ResultPopup;
    }

    private static GetSocialPopup SharePopup
    {
        get { return Singleton<GetSocialPopup>.Instance; }
    }

    private static string ShareWith(string provider)
    {
        // Searches inactive buttons too, and Single throws unless exactly one button matches the
        // destination.
        ShareDestinationButton button = SharePopup.ButtonsHolder.GetComponentsInChildren<ShareDestinationButton>(true).Single(x => x.destinationText.text == provider);
        return Play.Output(button.Share);
    }

    [Fact]
    public void TheResultPopupShowsANewRoomieAndWaitsForAChoice()
    {
        Play.Start();
        OddballUIResultPopup popup = Catch(1);
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal("New Roomie!", popup.Title.text);
        Assert.Equal("Suburbs", popup.Location.text);
        Assert.Equal("Glows in the dark.", popup.Perk.text);
        Assert.True(popup.ShareButton.activeSelf);
        Assert.False(popup.VideoButton.activeSelf);
        Assert.False(popup.Duplicate.gameObject.activeSelf);

        popup.Popup.EnterAnimationEnded();
        // 46 frames at 1/30 second is about 1.5 seconds after the entry animation, by which time
        // the greeting object exists.
        Play.Frames(46);
        Assert.NotNull(GameObject.Find("roomie_hello"));
        // The video choice is logged on the following frame.
        popup.OnVideoClicked();
        Assert.Contains("Catch of Oddball_Zed_Name: VIDEO", Play.Output(() => Play.Frames(1)));
    }

    [Fact]
    public void TheDuplicateTextFollowsHowMuchIsCaught()
    {
        Play.Start();
        // Roomie 0 is already owned at the start, so its catch is a duplicate that offers video
        // instead of share.
        OddballUIResultPopup popup = Catch(0);
        Assert.Equal("Already Caught", popup.Title.text);
        Assert.True(popup.VideoButton.activeSelf);
        Assert.False(popup.ShareButton.activeSelf);
        Assert.Equal("You have this roomie already.", popup.Duplicate.text);
        // The choice is logged only once the exit animation ends and a frame runs, and closing
        // without a choice logs NONE.
        popup.Popup.ClosePopup();
        Assert.Contains("Catch of Oddball_Bob_Name: NONE", Play.Output(() =>
        {
            popup.Popup.ExitAnimationEnded();
            Play.Frames(1);
        }));

        // After roomie 1 is caught, a repeat of 0 says this location is complete. After roomie 3
        // is caught as well, it says every roomie is caught.
        Catch(1);
        Catch(0);
        Assert.Equal("You caught every roomie here: unlock more locations!", popup.Duplicate.text);
        Catch(3);
        Catch(0);
        Assert.Equal("You caught them all!", popup.Duplicate.text);
    }

    [Fact]
    public void ANewRoomieIsSharedAsACardTurnedToLandscape()
    {
        Play.Start();
        Color32 marker = new Color32(255, 0, 0, 255);
        // A 1080 by 1920 screen with every pixel zero except one red marker inside the capture
        // zone.
        Host.ScreenPixels = new Color32[1080 * 1920];
        // The zone is 864 by 576 from (108, 576): its pixel (10, 20) is turned to (20, 853) of 576 by 864.
        Host.ScreenPixels[(576 + 20) * 1080 + 108 + 10] = marker;
        OddballUIResultPopup popup = Catch(1);
        popup.OnShareClicked();

        SocialShareRoomiePopulator card = SocialShareManager.Instance.RoomiePopulator;
        Assert.True(card.gameObject.activeSelf);
        Assert.Equal("Zed", card.RoomieName.text);
        Assert.Equal("Suburbs", card.RoomEnvironment.text);
        Assert.Equal(Resources.Load<ShareRoomDefinition>("RoomieShare/RoomData_1").NamePlateColour, card.NamePanel.color);
        Assert.True(GameObject.Find("InputBlocker").activeSelf);
        // The capture is taken during these two frames.
        Play.Frames(2);
        Host.ScreenPixels = null;

        Assert.True(SharePopup.Popup.activeSelf);
        Texture2D picture = SharePopup.ShareImage.sprite.texture;
        Assert.Equal(576, picture.width);
        Assert.Equal(864, picture.height);
        Assert.Equal(255, picture.GetPixels32()[853 * 576 + 20].r);
        // A single red pixel shows the marker was copied once and nowhere else.
        Assert.Equal(1, picture.GetPixels32().Count(x => x.r == 255));

        string output = ShareWith("twitter");
        Assert.Contains("Zed", output);
        Assert.Contains("[APP_INVITE_URL]", output);
        Assert.Contains("social share NEW_ROOMIE to twitter", output);
        // The shared output ends with the path of the saved picture file, whose first four bytes
        // are checked.
        string file = output.Split("picture: ")[1].Trim();
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(file).Take(4).ToArray());

        // Closing the share releases its picture.
        SharePopup.ClosePopup();
        Play.Frames(1);
        // Compared with == so the destroyed texture's own null equality decides.
        Assert.True(picture == null);
    }

    [Fact]
    public void AFriendComparisonIsSharedWithTheFriendsFirstName()
    {
        Play.Start();
        OddballSocialManager.Instance.Login();
        // Tank 0 belongs to Ana Silva, and the share text uses only her first name.
        TanksController.Instance.OnTankPressed("0");
        FriendComparePopup.Instance.OnShareClicked();

        SocialShareFriendComparePopulator card = SocialShareManager.Instance.FriendPopulator;
        Assert.Equal("Ana Silva", card.FriendName.text);
        Assert.Equal("Player", card.YourName.text);
        Assert.Equal("2.5 Million", card.YourMutants.text);
        Assert.Equal("Ana, my bunker beats yours! [APP_INVITE_URL]", card.FinalShareText);
        // Two frames let the card be captured before it is shared by email.
        Play.Frames(2);
        Assert.Contains("Ana, my bunker beats yours!", ShareWith("email"));
    }

    [Fact]
    public void AnInviteSendsItsTextAndKeepsItsImageOnARepeat()
    {
        Play.Start();
        SocialShareManager share = SocialShareManager.Instance;
        share.DoInviteShare();
        Assert.True(SharePopup.Popup.activeSelf);
        Texture2D image = SharePopup.ShareImage.sprite.texture;
        // The invite image is 64 pixels wide, and the Facebook output carries its title and body,
        // each in quotes.
        Assert.Equal(64, image.width);
        Assert.Contains("\"Come and join me!\" \"Build a bunker with me! [APP_INVITE_URL]\"", ShareWith("facebook"));

        share.DoInviteShare();
        // A second invite reuses the same texture object.
        Assert.Same(image, SharePopup.ShareImage.sprite.texture);
    }

    [Fact]
    public void ADoomsdayIsShownOnTheSharePanelAndShared()
    {
        Play.Start();
        // SwapEnvironments switches the doomsday art from Before to After, and OnAnimationComplete
        // then opens the share panel.
        Play.Send("ApocalypseEffect", "SwapEnvironments");
        Assert.False(GameObject.Find("Doomsday/Before").activeSelf);
        Assert.True(GameObject.Find("Doomsday/After").activeSelf);
        Play.Send("ApocalypseEffect", "OnAnimationComplete");

        SocialSharePanel panel = Play.Get<SocialSharePanel>("SharePanel");
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal("Doomsday #1", panel.DoomsdayCountText.text);
        Assert.Equal("2.5 Million Mutants!", panel.MutantCountText.text);
        Assert.Equal("MeltdownApocalypse", panel.ApocalypseLayer.sprite.name);

        // Sharing hides the panel and shows the doomsday card, which is captured over the next two
        // frames.
        panel.Share();
        Assert.False(panel.gameObject.activeSelf);
        SocialShareDoomsdayPopulator card = SocialShareManager.Instance.DoomsdayPopulator;
        Assert.True(card.gameObject.activeSelf);
        Assert.Equal("Doomsday #1", card.DoomsdayText.text);
        Play.Frames(2);
        Assert.True(SharePopup.Popup.activeSelf);
        Assert.Contains("I just caused a meltdown!", ShareWith("twitter"));
    }

    [Fact]
    public void ThePopupListsFacebookLastAsksForItsAppAndClosesTheShare()
    {
        Play.Start();
        string[] buttons = SharePopup.ButtonsHolder.GetComponentsInChildren<ShareDestinationButton>(true).Select(x => x.destinationText.text).ToArray();
        Assert.Equal(new[] { "twitter", "email", "facebook" }, buttons);

        Play.Send("ApocalypseEffect", "OnAnimationComplete");
        Play.Get<SocialSharePanel>("SharePanel").Share();
        Play.Frames(2);
        // Without the Facebook app, sharing there sends no invite and shows an install message.
        Assert.DoesNotContain("GetSocial invite", ShareWith("facebook"));
        Assert.Equal("Install the Facebook app to share there.", MessagePopup.Instance.Message.text);

        // Closing the share popup also hides the input blocker and the doomsday card.
        SharePopup.ClosePopup();
        Assert.False(SharePopup.Popup.activeSelf);
        Assert.False(GameObject.Find("InputBlocker").activeSelf);
        Assert.False(SocialShareManager.Instance.DoomsdayPopulator.gameObject.activeSelf);
    }

    [Fact]
    public void OfflineASharesOnlyShowsTheOfflineMessageAndGetSocialStartsOnceOnline()
    {
        Play.Start(network: NetworkState.Status.Offline);
        // Offline at the start, no destination buttons exist, and an invite only shows No
        // Connection.
        Assert.Equal(0, SharePopup.ButtonsHolder.transform.childCount);
        SocialShareManager.Instance.DoInviteShare();
        Assert.False(SharePopup.Popup.activeSelf);
        Assert.Equal("No Connection", MessagePopup.Instance.Title.text);

        // Going online twice creates the three buttons only once.
        NetworkState.CurrentState = NetworkState.Status.Online;
        NetworkState.CurrentState = NetworkState.Status.Offline;
        NetworkState.CurrentState = NetworkState.Status.Online;
        Assert.Equal(3, SharePopup.ButtonsHolder.transform.childCount);
        SocialShareManager.Instance.DoInviteShare();
        Assert.True(SharePopup.Popup.activeSelf);
    }
}

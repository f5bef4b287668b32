/*
 * Tests creature behaviour by running the game through Play's simulated frames: presents that walk
 * and then die from taps or time-outs, a server-sent guest monster whose event returns after
 * restarts, and the bought dog's chase and attack. Each test first calls Play.Start, and
 * singletons, Play.Get and frame stepping are used only after it. Play.Start(true) serves as a
 * restart, and later asserts check what comes back. SpawnPresent and BoughtDogAndFairy change
 * FairieManager's templates and timing so that one known creature is on screen. Play.Output
 * captures text logged while an action runs, and tests search it for log lines.
 */
using System;
using System.Collections.Generic;
using MelriLor.Core;
using MelriLor.PCubed.Services;
using MelriLor.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CreatureTests
{
    /// <summary>Spawns one present of the given template and stops further spawns.</summary>
    private static FairiePresent SpawnPresent(int template = 0, float aliveTime = 20)
    {
        FairieManager fairies = FairieManager.Instance;
        // Narrowing the templates to one makes the next spawn use that template; template 1 is the
        // present the second test taps three times.
        fairies.PresentTemplates = new[] { fairies.PresentTemplates[template] };
        fairies.PresentAliveTime = aliveTime;
        // Zero lets the next frame spawn a present. Setting 1000 right after stops more spawns, so
        // the earliest fairy in the current sector is this one.
        fairies.PresentSpawnInterval = 0;
        Play.Frames(1);
        fairies.PresentSpawnInterval = 1000;
        return fairies.GetEarliestSpawnedFairy(Sector.Instance.SectorIndex);
    }

    [Fact]
    public void PresentsSpawnWalkAndDieOnATapWithAPrize()
    {
        Play.Start();
        FairiePresent present = SpawnPresent();
        // A new present hangs under the sector's first present locator and shows its first hat.
        Assert.Same(Sector.Instance.PresentLocators[0], present.transform.parent);
        Assert.True(GameObject.Find(present.name + "/Hat0").activeSelf);
        // The x position changes over five frames, so the present walks by itself.
        float x = present.transform.position.x;
        Play.Frames(5);
        Assert.NotEqual(x, present.transform.position.x);

        // Template 0 dies on one tap: Death plays, one particle effect appears, one creature
        // counts as squashed, and sector 0 no longer reports it as the earliest fairy.
        present.OnTapPrize();
        Assert.False(present.IsAlive);
        Assert.Equal("Death", present.Animation.Playing);
        Assert.Equal(1, present.ParticlesLocator.childCount);
        Assert.Equal(1, Achievements.AchievementManager.Instance.CreaturesSquashed);
        Assert.Null(FairieManager.Instance.GetEarliestSpawnedFairy(0));
        Play.Frames(16);
        // This uses == rather than Assert.Null so the check goes through the engine's object
        // equality, under which a destroyed object equals null.
        Assert.True(present == null);
    }

    [Fact]
    public void PresentsTimeOutWithoutAPrizeNeedAllTheirTapsAndDieWhenReEnabled()
    {
        Play.Start();
        FairiePresent big = SpawnPresent(1);
        // Each tap before the third adds one particle effect and leaves the present alive.
        big.OnTapPrize();
        big.OnTapPrize();
        Assert.True(big.IsAlive);
        Assert.Equal(2, big.ParticlesLocator.childCount);
        big.OnTapPrize();
        Assert.False(big.IsAlive);

        // Turning a dead present off and on is enough for it to be destroyed one frame later.
        big.gameObject.SetActive(false);
        big.gameObject.SetActive(true);
        Play.Frames(1);
        Assert.True(big == null);

        // With an alive time of 0.1, four frames are enough for it to expire; a time-out kills it
        // without any prize particles.
        FairiePresent present = SpawnPresent(0, 0.1f);
        Play.Frames(4);
        Assert.False(present.IsAlive);
        Assert.Equal(0, present.ParticlesLocator.childCount);
    }

    [Fact]
    public void AGuestMonsterWalksInTakesHitsDiesAndOpensItsPopup()
    {
        Play.Start();
        FairieManager fairies = FairieManager.Instance;
        // Presents are held off, so the zero frequency for one frame spawns only the special
        // present set here; 1000 afterwards stops more.
        fairies.PresentSpawnInterval = 1000;
        fairies.SetSpecialPresent(new List<GameObject> { Scene.GuestMonsterTemplate });
        fairies.SpecialEnemySpawnFrequency = 0;
        Play.Frames(1);
        fairies.SpecialEnemySpawnFrequency = 1000;
        SpecialEnemy enemy = GameObject.Find("GuestMonster(Clone)").GetComponent<SpecialEnemy>();
        Assert.Same(Sector.Instance.SpecialPresentLocator, enemy.transform.parent);
        // Spawning plays the walk-in sound and starts the Walk state.
        Assert.NotNull(GameObject.Find("monster_walk_in"));
        Assert.Equal("Walk", enemy.Animator.State);

        // The first tap adds no saveable action. The second tap plays Hit and the third plays Die,
        // so the enemy dies on its third tap.
        enemy.OnTapPrize();
        Assert.Equal(0, ClickerGameController.Instance.SaveableActions);
        enemy.OnTapPrize();
        Assert.Equal("Hit", enemy.Animator.State);
        enemy.OnTapPrize();
        Assert.Equal("Die", enemy.Animator.State);
        // The particle and animation-end messages are sent by hand. They leave three children
        // under the particles locator and then open the popup.
        enemy.gameObject.SendMessage("OnDeathParticles");
        Assert.Equal(3, enemy.ParticlesLocator.childCount);
        enemy.gameObject.SendMessage("OnDeathAnimationFinished");

        SpecialEnemyPopup popup = SpecialEnemyPopup.Instance;
        Assert.True(popup.Popup.gameObject.activeSelf);
        Assert.Equal("You beat the guest monster! Find out more?", popup.Text.text);
        Assert.Equal("GuestMonsterPromo", popup.Image.sprite.name);
        // Confirming logs an OpenURL line and a GuestMonster_Promo event and plays the popup's
        // Exit state. One frame later the enemy is destroyed.
        string output = Play.Output(popup.OnConfirmClicked);
        Assert.Contains("OpenURL: https://guest-monster.example/promo", output);
        Assert.Contains("GuestMonster_Promo", output);
        Assert.Equal("Exit", popup.Popup.Animator.State);
        Play.Frames(1);
        Assert.True(enemy == null);
    }

    private static Message Message(double minutes, double seconds)
    {
        // The expiry is the given number of seconds from now, in Unix milliseconds, and the timer
        // is in minutes. For example, Message(2, 60) expires in a minute and, as the next test
        // asserts, sets a frequency of 120.
        Message message = new Message { ExpiryTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + (long)(seconds * 1000) };
        message.Data["frequency_timer"] = minutes;
        return message;
    }

    [Fact]
    public void TheServersGuestMonsterEventIsKeptAndReloadedAfterARestart()
    {
        Play.Start();
        SpecialEnemyMessageHandler handler = Play.Get<SpecialEnemyMessageHandler>("Managers");
        handler.StartCoroutine(handler.ProcessMessage(Message(2, 60)));
        // The frequency is already 120 right after StartCoroutine, before any frame is stepped.
        Assert.Equal(120, FairieManager.Instance.SpecialEnemySpawnFrequency);
        // The handed-over bundle carries the guest monster template; with the frequency at zero,
        // the monster spawns within two frames.
        handler.ProcessAssetBundle(new RemoteConfigResource
        {
            PayloadDescription = new RemoteConfigResource.Description { URL = "https://cdn.example/monster", Version = 3, CRC = 7 },
            Payload = new WWW("https://cdn.example/monster", new AssetBundle(Scene.GuestMonsterTemplate))
        });
        FairieManager.Instance.SpecialEnemySpawnFrequency = 0;
        Play.Frames(2);
        Assert.NotNull(GameObject.Find("GuestMonster(Clone)"));

        Play.Start(true);
        // After the restart the frequency is back, and one frame stepped with 120f is enough for
        // the reloaded monster to spawn.
        Assert.Equal(120, FairieManager.Instance.SpecialEnemySpawnFrequency);
        Play.Frames(1, 120f);
        Assert.NotNull(GameObject.Find("GuestMonster(Clone)"));
        // An offline restart still tries the payload again and logs the failure together with its
        // URL.
        string output = Play.Output(() => Play.Start(true, NetworkState.Status.Offline));
        Assert.Contains("Failed to download special enemy payload: offline: https://cdn.example/monster", output);

        // Of two loads in one frame, only the later download goes on.
        handler = Play.Get<SpecialEnemyMessageHandler>("Managers");
        handler.StartCoroutine(handler.ProcessMessage(Message(2, 60)));
        handler.StartCoroutine(handler.ProcessMessage(Message(2, 60)));
        output = Play.Output(() => Play.Frames(1));
        // Split returns one piece more than there are matches, so 2 pieces means a single failure
        // message.
        Assert.Equal(2, output.Split("Failed to download").Length);

        handler.ProcessAssetBundle(new RemoteConfigResource
        {
            PayloadDescription = new RemoteConfigResource.Description { URL = "https://cdn.example/monster" },
            Payload = new WWW("https://cdn.example/monster", new AssetBundle(Scene.GuestMonsterTemplate))
        });
        // After RemoveSpecialEnemyContent, a zero frequency spawns nothing, even though a bundle
        // was just handed over.
        handler.RemoveSpecialEnemyContent();
        FairieManager.Instance.SpecialEnemySpawnFrequency = 0;
        Play.Frames(2);
        Assert.Null(GameObject.Find("GuestMonster(Clone)"));
    }

    [Fact]
    public void AnEmptyOrExpiredEventIsNotReloaded()
    {
        // A first start with no stored event logs nothing about the payload.
        Assert.DoesNotContain("special enemy payload", Play.Output(() => Play.Start()));
        SpecialEnemyMessageHandler handler = Play.Get<SpecialEnemyMessageHandler>("Managers");
        // Message(2, -1) expired a second ago, so after the restart the frequency is 180 rather
        // than 120 and nothing is downloaded.
        handler.StartCoroutine(handler.ProcessMessage(Message(2, -1)));
        Play.Frames(2);

        string output = Play.Output(() => Play.Start(true));
        Assert.Equal(180, FairieManager.Instance.SpecialEnemySpawnFrequency);
        Assert.DoesNotContain("special enemy payload", output);
    }

    [Fact]
    public void TheUnboughtDogsKennelShowsInSectorZeroBarksAndOpensThePopup()
    {
        Play.Start();
        DogIAPController dog = Play.Get<DogIAPController>("Dog");
        // Before purchase, sector 0 shows the kennel and hides the dog.
        Assert.True(dog.KennelContainer.activeSelf);
        Assert.False(dog.DogContainer.activeSelf);

        // A click barks and plays Clicked; the popup opens only once the OpenDoghousePopup message
        // arrives.
        dog.OnDogHouseClicked();
        Assert.NotNull(GameObject.Find("dog_bark"));
        Assert.Equal("Clicked", dog.DogHouseAnimator.State);
        dog.gameObject.SendMessage("OpenDoghousePopup");
        Assert.True(DogCompanionPopup.Instance.Popup.gameObject.activeSelf);

        Sector.Instance.SetSectorIndex(1);
        // The kennel shows only in sector 0.
        Assert.False(dog.KennelContainer.activeSelf);
    }

    /// <summary>Buys the dog by the test's own call and puts a still fairy at an x anchor.</summary>
    private static DogIAPController BoughtDogAndFairy(float anchor)
    {
        Play.Start();
        StoreManager.SetOwnedByTest("dog_companion");
        DogIAPController dog = Play.Get<DogIAPController>("Dog");
        // RefreshVisibility applies the ownership set just above to the dog's containers.
        dog.RefreshVisibility();
        FairiePresent fairy = SpawnPresent();
        // Speed 0 keeps the fairy still, and equal min and max anchors pin it at that fraction of
        // its parent's width. The tests treat 0.75 as inside the dog's markers and 0.95 as outside
        // them.
        fairy.Speed = 0;
        RectTransform rect = (RectTransform)fairy.transform;
        rect.anchorMin = new Vector2(anchor, 0.5f);
        rect.anchorMax = new Vector2(anchor, 0.5f);
        return dog;
    }

    [Fact]
    public void ABoughtDogChasesTheEarliestFairyAndAttacksIt()
    {
        DogIAPController dog = BoughtDogAndFairy(0.75f);
        FairiePresent fairy = FairieManager.Instance.GetEarliestSpawnedFairy(0);
        Assert.True(dog.DogContainer.activeSelf);
        // Forty frames bring the dog to StartRunning with its walk sound playing; thirty more
        // frames take it past x 700 to Attack.
        Play.Frames(40);
        Assert.Equal("StartRunning", dog.DogAnimator.State);
        Assert.True(GameObject.Find("dog_walk").GetComponent<AudioSource>().isPlaying);
        Play.Frames(30);
        Assert.Equal("Attack", dog.DogAnimator.State);
        Assert.True(dog.DogContainer.transform.position.x > 700);

        // Sending AttackFairy by hand kills the fairy. Once Idle1 plays, the dog holds its x and
        // the walk sound object is gone.
        dog.gameObject.SendMessage("AttackFairy");
        Assert.False(fairy.IsAlive);
        dog.DogAnimator.Play("Idle1");
        Play.Frames(1);
        float x = dog.DogContainer.transform.position.x;
        Play.Frames(1);
        Assert.Equal(x, dog.DogContainer.transform.position.x);
        Assert.Null(GameObject.Find("dog_walk"));
    }

    [Fact]
    public void TheDogGivesUpOnASectorChangeIgnoresFairiesOutsideItsMarkersAndIsCulledOffscreen()
    {
        DogIAPController dog = BoughtDogAndFairy(0.75f);
        Play.Frames(40);
        // Changing sector during a chase sends the dog back to Idle within one frame.
        Sector.Instance.SetSectorIndex(1);
        Play.Frames(1);
        Assert.Equal("Idle", dog.DogAnimator.State);

        dog = BoughtDogAndFairy(0.95f);
        Play.Frames(60);
        // A fairy at 0.95 never gets chased, so after sixty frames the animator has no state.
        Assert.Null(dog.DogAnimator.State);

        dog = BoughtDogAndFairy(0.75f);
        Play.Frames(40);
        RectTransform room = (RectTransform)GameObject.Find("DogRoom").transform;
        // Anchors at -1 move the room below its parent. One frame later the dog's sprite is
        // disabled and the walk sound is stopped.
        room.anchorMin = new Vector2(0, -1);
        room.anchorMax = new Vector2(1, -1);
        Play.Frames(1);
        Assert.False(dog.DogContainer.GetComponent<SpriteRenderer>().enabled);
        Assert.False(GameObject.Find("dog_walk").GetComponent<AudioSource>().isPlaying);
    }
}

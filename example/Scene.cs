// The host's part: the one scene the editor would hold, built from the project's own classes with
// blank placeholder art. It holds objects, components and serialized values, and no game logic.
using System;
using System.Collections.Generic;
using Facebook;
using GetSocialSdk.Core;
using MelriLor.Core;
using MelriLor.Store;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Sectors sizes every per-sector array built here: present locators, each room's controllers,
    /// environment templates, fairy hat visuals, incident overlays and the arrow selector count.
    /// </summary>
    public const int Sectors = 6;
    /// <summary>
    /// Ten rooms, laid out by BuildSector in two columns of five.
    /// </summary>
    public const int RoomCount = 10;

    /// <summary>The guest monster that the server's bundle holds.</summary>
    public static GameObject GuestMonsterTemplate { get; private set; }

    /// <summary>
    /// Lays the scene out under an inactive root, sets every field, then activates it so that the
    /// components wake as a loaded scene's do. The device settings are the host's too.
    /// </summary>
    public static GameObject Build()
    {
        // The screen size is set before any object exists.
        Host.SetScreen(1080, 1920);
        // The static friend list and provider list are cleared before being filled, so calling
        // Build a second time does not add duplicates.
        FacebookSignIn.Friends.Clear();
        FacebookSignIn.Friends.Add(new FacebookSignIn.Account { Id = 101, Name = "Ana Silva", LifeTimeEarnings = 4200000000, LifeTimeMutants = 1800000, DoomsDays = 4 });
        FacebookSignIn.Friends.Add(new FacebookSignIn.Account { Id = 102, Name = "Ben Okoro", LifeTimeEarnings = 750000, LifeTimeMutants = 3000, DoomsDays = 1 });
        GetSocial.DeviceProviders.Clear();
        GetSocial.DeviceProviders.AddRange(new[] { "facebook", "twitter", "email" });

        // Every object made under this root by Go stays inactive in the hierarchy, even when its
        // own flag is set, until the root is activated at the end.
        GameObject root = new GameObject("Scene", typeof(RectTransform));
        root.SetActive(false);
        // Anchors from 0 to 1 on both axes make the object fill its parent.
        Stretch(root, 0, 0, 1, 1);

        GameObject managers = Go("Managers", root);
        managers.AddComponent<LocalizationManager>().StringsResource = "Localization";
        managers.AddComponent<ClickerAnalytics>();
        InvestorManager investors = managers.AddComponent<InvestorManager>();
        investors.LifeTimeInvestorsEarned = 2500000;
        investors.LifeTimeEarnings = 96000000;
        managers.AddComponent<TouchableRegistry>();
        managers.AddComponent<Achievements.AchievementManager>();
        MusicManager music = managers.AddComponent<MusicManager>();
        music.MainTheme = Clip("main_theme", 120);
        music.Volume = 0.5f;
        SoundManager sound = Go("Sounds", managers).AddComponent<SoundManager>();
        sound.SoundTypeClips = new[] { Clip("critter_kill") };
        sound.SoundTypeVolume = 0.3f;
        // The Halloween event ID set here is the same one that BuildIncidents uses to key its
        // timed incident.
        managers.AddComponent<TimeLockManager>().TimedEvents = new[]
        {
            new TimedEvent { ID = TimedEvent.TimedEventID.Halloween, Start = "2026-10-24", End = "2026-11-01" }
        };
        managers.AddComponent<ForceTouchableManager>();
        managers.AddComponent<TIRPCubedManager>();
        managers.AddComponent<SwipeController>();
        managers.AddComponent<SpecialEnemyMessageHandler>();

        GameObject ui = Go("UI", root);
        ClickerUIController uiController = ui.AddComponent<ClickerUIController>();
        // The input blocker starts with its own flag off.
        uiController.InputBlocker = Go("InputBlocker", ui, false);
        ArrowSelector arrows = Go("Arrows", ui).AddComponent<ArrowSelector>();
        arrows.SectorCount = Sectors;
        Go("Swipe", ui).AddComponent<SwipeGesture>();
        // The game controller lives on Managers but holds references into the UI subtree, so the
        // UI controller and arrow selector are created first.
        ClickerGameController game = managers.AddComponent<ClickerGameController>();
        game._clickerUIController = uiController;
        game.arrowSelector = arrows;
        game.SaveActionsThreshold = 5;

        // Order matters: the sector is built first because BuildEnvironment needs it and its
        // rooms' overlays, and BuildRoomies must run before BuildPopups, which looks up the
        // OddballManager.
        Sector sector = BuildSector(root);
        BuildEnvironment(root, sector);
        BuildIncidents(managers);
        BuildRoomies(managers, root);
        BuildFairies(managers, root);
        BuildDog(managers, root);
        BuildPopups(root);
        BuildSharing(root);
        BuildTanks(managers, root);
        BuildShop(managers, root);
        BuildTouch(root);

        Go("UpgradeHandler", root).AddComponent<TIRForcedUpgradeHandler>();
        Go("PCubedDemo", root).AddComponent<TIRPCubedDemo>();

        // Activating the root last means every field above is already set when the components
        // wake.
        root.SetActive(true);
        return root;
    }

    private static Sector BuildSector(GameObject root)
    {
        GameObject sectorObject = Go("Sector", root);
        Stretch(sectorObject, 0, 0, 1, 1);
        Sector sector = sectorObject.AddComponent<Sector>();
        // One present locator per sector; each is a full-width, zero-height band at 10% of the
        // sector's height.
        sector.PresentLocators = new Transform[Sectors];
        for (int i = 0; i < Sectors; i++)
        {
            sector.PresentLocators[i] = Stretch(Go("Presents" + i, sectorObject), 0, 0.1f, 1, 0.1f).transform;
        }
        sector.SpecialPresentLocator = Stretch(Go("SpecialPresents", sectorObject), 0, 0.1f, 1, 0.1f).transform;

        for (int r = 0; r < RoomCount; r++)
        {
            // Column is r % 2 and row is r / 2; for room 3 that is column 1, row 1, giving x from
            // 0.5 to 0.95 and y from 0.35 to 0.5, and room 9 sits in row 4 at y 0.8 to 0.95.
            GameObject roomObject = Stretch(Go("Room" + r, sectorObject), 0.05f + 0.45f * (r % 2), 0.2f + 0.15f * (r / 2), 0.5f + 0.45f * (r % 2), 0.35f + 0.15f * (r / 2));
            Room room = roomObject.AddComponent<Room>();
            room.RoomIndex = r;
            room.EnvironmentOverlay = Stretch(Go("Overlay", roomObject), 0, 0, 1, 1);
            // Each room gets one CurrencyGenerator per sector, indexed by sector.
            room.Controllers = new CurrencyGenerator[Sectors];
            for (int s = 0; s < Sectors; s++)
            {
                // Even rooms use the lab name key and odd rooms the kitchen key; the count is 15 +
                // r, and sector 0 is purchased in every room while rooms 0 and 1 are purchased in
                // all sectors.
                room.Controllers[s] = new CurrencyGenerator
                {
                    ItemName = r % 2 == 0 ? "Room_Lab_Name" : "Room_Kitchen_Name",
                    CurrentCount = 15 + r,
                    GeneratorListIndex = s,
                    IsPurchased = s == 0 || r < 2,
                    CurrentLevel = new CurrencyGenerator.Level
                    {
                        StarCount = 2,
                        XP = 10,
                        NextXP = 30,
                        Rarity = (ClickerConstants.Rarity)(s == 0 ? 2 : s == 1 ? 3 : r % 4)
                    }
                };
            }
            RoomIncident incident = roomObject.AddComponent<RoomIncident>();
            // Both incident locators fill the whole room.
            incident.Locator3D = Stretch(Go("Incident3D", roomObject), 0, 0, 1, 1).transform;
            incident.Locator2D = Stretch(Go("Incident2D", roomObject), 0, 0, 1, 1).transform;
            Go("Roomie", roomObject).AddComponent<RoomOddball>();
            Go("Lamp", roomObject).AddComponent<RoomIncidentDisabledObject>();
        }

        // The three trophy objects and the dirt image are children of the trophy controller's own
        // object.
        RarityTrophyController trophies = Go("Trophies", sectorObject).AddComponent<RarityTrophyController>();
        trophies.silverTrophy = Go("SilverTrophy", trophies.gameObject);
        trophies.goldTrophy = Go("GoldTrophy", trophies.gameObject);
        trophies.platinumTrophy = Go("PlatinumTrophy", trophies.gameObject);
        trophies.dirt = Go("Dirt", trophies.gameObject).AddComponent<Image>();
        // Six dirt colours are listed.
        trophies.dirt_colors = new[] { new Color(0.5f, 0.35f, 0.2f), new Color(0.45f, 0.45f, 0.45f), new Color(0.85f, 0.7f, 0.4f), new Color(0.9f, 0.95f, 1f), new Color(0.6f, 0.6f, 0.6f), new Color(0.7f, 0.3f, 0.2f) };
        sector.TrophyController = trophies;
        return sector;
    }

    private static void BuildEnvironment(GameObject root, Sector sector)
    {
        GameObject environment = Go("Environment", root);
        EnvironmentVisualsPool pool = environment.AddComponent<EnvironmentVisualsPool>();
        // The container starts with its own flag off, so objects placed under it stay inactive in
        // the hierarchy.
        pool.Container = Go("EnvironmentPool", environment, false).transform;
        for (int e = 0; e < Sectors; e++)
        {
            GameObject background = Prefab("Background" + e);
            EnvironmentAnimation animation = background.AddComponent<EnvironmentAnimation>();
            animation.Animator = background.AddComponent<Animator>();
            animation.DefaultAnimation = "Background" + e + "_Loop";
            // The pool's template and image arrays are written by index here and are not allocated
            // in this method.
            pool.BackgroundTemplates[e] = background;
            pool.ForegroundTemplates[e] = Prefab("Foreground" + e);
            pool.EnvironmentImages[e] = new Sprite { name = "Environment" + e };
        }
        for (int r = 0; r < RoomCount; r++)
        {
            EnvironmentOverlay overlay = Prefab("RoomOverlays" + r).AddComponent<EnvironmentOverlay>();
            // The lower rooms have overlays only in the first four environments.
            overlay.Overlays = new GameObject[r < 2 ? 4 : Sectors];
            // The loop follows the array length, so rooms 0 and 1 get four overlay prefabs and the
            // rest get six.
            for (int e = 0; e < overlay.Overlays.Length; e++)
            {
                overlay.Overlays[e] = Prefab("Overlay" + r + "_" + e);
            }
            // Overlay templates are indexed by room number.
            pool.OverlayTemplates[r] = overlay.gameObject;
        }

        EnvironmentSelector selector = environment.AddComponent<EnvironmentSelector>();
        selector.RootNode = sector;
        selector.BackgroundLocator = Go("BackgroundLocator", environment).transform;
        selector.ForegroundLocators = new[] { Go("ForegroundLocator0", environment).transform, Go("ForegroundLocator1", environment).transform };
        // Includes inactive objects because the root is still inactive; this gives one locator per
        // room, ten in all, in GetComponentsInChildren order.
        selector.OverlayLocators = Array.ConvertAll(sector.GetComponentsInChildren<Room>(true), x => x.EnvironmentOverlay.transform);
        selector.EnvironmentImage = Go("EnvironmentImage", environment).AddComponent<Image>();
    }

    private static void BuildIncidents(GameObject managers)
    {
        IncidentsResourceLibrary library = Go("IncidentLibrary", managers).AddComponent<IncidentsResourceLibrary>();
        // Two regular incidents with different prizes; a third, tied to the Halloween event, sits
        // in the timed list.
        library.Resources = new[] { IncidentPrefab("Fire", ClickerConstants.Prize.Cash), IncidentPrefab("Flood", ClickerConstants.Prize.Shares) };
        library.TimedResources = new[]
        {
            new IncidentsResourceLibrary.TimedIncidentPair { TimedEventId = TimedEvent.TimedEventID.Halloween, IncidentData = IncidentPrefab("Ghosts", ClickerConstants.Prize.Gold) }
        };
        EnvironmentOverlay overlays = Prefab("IncidentOverlays").AddComponent<EnvironmentOverlay>();
        // One incident overlay per sector.
        overlays.Overlays = new GameObject[Sectors];
        for (int e = 0; e < Sectors; e++)
        {
            overlays.Overlays[e] = Prefab("IncidentOverlay" + e);
        }
        library.EnvironmentOverlay = overlays.gameObject;

        IncidentsManager manager = managers.AddComponent<IncidentsManager>();
        manager.ResourceLibrary = library;
        manager.SpawnInterval = 10;
    }

    /// <summary>
    /// Builds one incident prefab: a resource with 3 health and a prize of 1,500,000 of the given
    /// kind, a character effect, touchable 3D content and 2D content carrying the health, rarity
    /// and prize UI.
    /// </summary>
    private static GameObject IncidentPrefab(string name, ClickerConstants.Prize prize)
    {
        GameObject prefab = Prefab(name);
        IncidentResource resource = prefab.AddComponent<IncidentResource>();
        resource.MaxHealth = 3;
        resource.Prize = prize;
        resource.PrizeAmount = 1500000;
        resource.StopsCharacterAnimation = true;
        resource.CharacterEffect = Prefab(name + "Effect");
        resource.CharacterEffect.AddComponent<RoomIncidentCharacterEffect>();

        GameObject content3D = Prefab(name + "3D");
        IncidentAnimations(content3D);
        RoomIncidentTrigger trigger = content3D.AddComponent<RoomIncidentTrigger>();
        // Touching the 3D content calls its trigger's OnButtonPressed directly; the 2D content
        // gets a trigger but no such listener.
        content3D.AddComponent<Touchable3D>().OnClick.AddListener(trigger.OnButtonPressed);
        resource.Content3D = content3D;

        GameObject content2D = Prefab(name + "2D");
        IncidentAnimations(content2D);
        content2D.AddComponent<RoomIncidentTrigger>();
        RoomIncidentUI ui = content2D.AddComponent<RoomIncidentUI>();
        ui.RoomName = Label("RoomName", content2D);
        ui.Count = Label("Count", content2D);
        ui.Stars = new[] { Go("Star0", content2D), Go("Star1", content2D), Go("Star2", content2D) };
        RarityImageSwap rarity = Go("Rarity", content2D).AddComponent<RarityImageSwap>();
        // One child object per name in the Rarity enum, in the order Enum.GetNames returns them.
        rarity.RarityObjects = Array.ConvertAll(Enum.GetNames(typeof(ClickerConstants.Rarity)), x => Go(x, rarity.gameObject));
        ui.RarityTriggers = new[] { rarity };
        ui.ExpSlider = Go("ExpSlider", content2D).AddComponent<Image>();
        ui.HealthValue = Label("Health", content2D);
        ui.HealthSlider = Go("HealthSlider", content2D).AddComponent<Image>();
        RoomIncidentPrize prizeUI = content2D.AddComponent<RoomIncidentPrize>();
        // Each prize container starts with its own flag off, and each holds its own text label.
        prizeUI.CashContainer = Go("Cash", content2D, false);
        prizeUI.CashText = Label("CashText", prizeUI.CashContainer);
        prizeUI.MutantContainer = Go("Mutants", content2D, false);
        prizeUI.MutantText = Label("MutantText", prizeUI.MutantContainer);
        prizeUI.GoldContainer = Go("Gold", content2D, false);
        prizeUI.GoldText = Label("GoldText", prizeUI.GoldContainer);
        resource.Content2D = content2D;
        return prefab;
    }

    /// <summary>
    /// Shared by the 3D and 2D content: one Animator, intro triggers accepted, and one clip for
    /// each incident sound.
    /// </summary>
    private static void IncidentAnimations(GameObject content)
    {
        RoomIncidentAnimations animations = content.AddComponent<RoomIncidentAnimations>();
        animations.Animators = new[] { content.AddComponent<Animator>() };
        animations.AcceptIntroTrigger = true;
        RoomIncidentAudio audio = content.AddComponent<RoomIncidentAudio>();
        audio.eventStart = new[] { Clip("incident_start") };
        audio.hitAudio = new[] { Clip("incident_hit") };
        audio.deathAudio = new[] { Clip("incident_death") };
        audio.incidentProgressAudio = new[] { Clip("incident_progress") };
    }

    private static void BuildRoomies(GameObject managers, GameObject root)
    {
        OddballManager manager = managers.AddComponent<OddballManager>();
        // Two environments are marked unlocked.
        manager.UnlockedEnvironments = 2;
        // Four roomies with IDs 0 to 3; each of the two keys is used twice, and two of the four
        // start caught.
        manager.Oddballs = new List<Oddball>
        {
            Roomie(0, "Oddball_Bob", 0, 0, true),
            Roomie(1, "Oddball_Zed", 0, 1, false),
            Roomie(2, "Oddball_Bob", 1, 0, true),
            Roomie(3, "Oddball_Zed", 2, 0, false)
        };

        OddballPool pool = Go("RoomiePool", root).AddComponent<OddballPool>();
        pool.Container = Go("Parked", pool.gameObject, false).transform;
        // One template per roomie in list order, named "Roomie" plus its ID, so Templates[i]
        // matches Oddballs[i].
        pool.Templates = manager.Oddballs.ConvertAll(x =>
        {
            GameObject rig = Prefab("Roomie" + x.OddballID);
            rig.AddComponent<SpriteRenderer>();
            rig.AddComponent<CharacterBuilder>().Character = new CharacterBuilder.CharacterData { UIBoundingBoxSize = new Vector3(1, 2, 1) };
            CharacterAnimation animation = rig.AddComponent<CharacterAnimation>();
            animation.Animator = rig.AddComponent<Animator>();
            animation.IdleAnimation = "Idle";
            rig.AddComponent<CharacterAudio>().Clips = new[] { Clip("roomie_voice") };
            return rig;
        }).ToArray();
    }

    private static Oddball Roomie(int id, string key, int environment, int room, bool caught)
    {
        // Text keys are built from the key, so "Oddball_Bob" gives "Oddball_Bob_Name" and
        // "Oddball_Bob_Perk"; the key also serves as the resources name.
        return new Oddball
        {
            OddballID = id,
            Caught = caught,
            Data = new OddballData { Name = key + "_Name", Description = key + "_Perk", Environment = environment, Room = room, ResourcesName = key }
        };
    }

    private static void BuildFairies(GameObject managers, GameObject root)
    {
        FairieManager fairies = managers.AddComponent<FairieManager>();
        // Two present templates: one that takes a single tap and one that takes three.
        fairies.PresentTemplates = new[] { Fairy("Fairy", 1), Fairy("BigFairy", 3) };
        fairies.HitParticleTemplates = new[] { Prefab("Sparkles") };
        fairies.DeathParticleTemplates = new[] { Prefab("Confetti") };
        fairies.PresentSpawnInterval = 5;
        fairies.PresentAliveTime = 20;
        fairies.MaxPresents = 3;
        fairies.ParticleLifetime = 1;
        fairies.FairieSounds = new[] { Clip("fairy_squeak") };
        fairies.FairieVolume = 0.2f;

        // The guest monster is built like a present, but it uses an Animator rather than an
        // Animation and has no per-sector visuals.
        GameObject monster = Prefab("GuestMonster");
        SpecialEnemy enemy = monster.AddComponent<SpecialEnemy>();
        enemy.Animator = monster.AddComponent<Animator>();
        enemy.ParticlesLocator = Go("Particles", monster).transform;
        enemy.EnvironmentVisuals = new FairiePresent.EnvironmentVisual[0];
        enemy.WalkAnimation = "Walk";
        enemy.DeathAnimation = "Die";
        enemy.HitAnimation = "Hit";
        enemy.m_numTaps = 3;
        enemy.Speed = 0.05f;
        enemy.AnalyticsEventName = "Promo";
        enemy.PopupText = "Guest_Monster_Popup";
        enemy.PopupURL = "https://guest-monster.example/promo";
        enemy.PopupTexture = new Sprite { name = "GuestMonsterPromo" };
        enemy.hitAudio = new[] { Clip("monster_hit") };
        enemy.deathAudio = new[] { Clip("monster_death") };
        enemy.walkInAudio = new[] { Clip("monster_walk_in") };
        enemy.OverlayWithStandardHit = true;
        // The template is kept both in the static property and in the served-bundle table under
        // one key; the table is cleared first, so repeated builds leave a single entry.
        GuestMonsterTemplate = monster;
        WWW.Served.Clear();
        WWW.Served["https://cdn.example/monster"] = new AssetBundle(monster);
        // The guest-monster handler's own default: 3 minutes.
        fairies.SpecialEnemySpawnFrequency = 3 * 60;

        GameObject popupHolder = Go("GuestPopup", root);
        SpecialEnemyPopup popup = popupHolder.AddComponent<SpecialEnemyPopup>();
        // The popup window is a child of the holder and starts with its own flag off.
        popup.Popup = PopupWindow(popupHolder);
        popup.Text = Label("Text", popup.Popup.gameObject);
        popup.Image = Go("Image", popup.Popup.gameObject).AddComponent<Image>();
    }

    private static GameObject Fairy(string name, int taps)
    {
        GameObject prefab = Prefab(name);
        FairiePresent present = prefab.AddComponent<FairiePresent>();
        present.Animation = prefab.AddComponent<Animation>();
        // Two clips with lengths: Walk runs 1 second and Death 0.5 seconds.
        present.Animation.Clips = new[] { new AnimationClip { name = "Walk", length = 1 }, new AnimationClip { name = "Death", length = 0.5f } };
        present.WalkAnimation = "Walk";
        present.DeathAnimation = "Death";
        present.HitAnimation = "Hit";
        present.ParticlesLocator = Go("Particles", prefab).transform;
        present.m_numTaps = taps;
        // One visual per sector, each a hat child that starts with its own flag off.
        present.EnvironmentVisuals = new FairiePresent.EnvironmentVisual[Sectors];
        for (int s = 0; s < Sectors; s++)
        {
            present.EnvironmentVisuals[s] = new FairiePresent.EnvironmentVisual { SectorIndex = s, Visuals = new[] { Go("Hat" + s, prefab, false) } };
        }
        prefab.AddComponent<Touchable>();
        prefab.AddComponent<Button>();
        return prefab;
    }

    private static void BuildDog(GameObject managers, GameObject root)
    {
        // The dog's room is a full-width, zero-height band at 10% of the root's height.
        GameObject room = Stretch(Go("DogRoom", root), 0, 0.1f, 1, 0.1f);
        RoomCullIfOffscreen culler = room.AddComponent<RoomCullIfOffscreen>();
        GameObject dogObject = Go("Dog", room);
        DogIAPController dog = dogObject.AddComponent<DogIAPController>();
        // The chase limits are anchored at 10% and 90% of the room's width.
        dog.MinChasePosition = Stretch(Go("MinChase", room), 0.1f, 0, 0.1f, 0).GetComponent<RectTransform>();
        dog.MaxChasePosition = Stretch(Go("MaxChase", room), 0.9f, 0, 0.9f, 0).GetComponent<RectTransform>();
        dog.DogMoveSpeed = 300;
        dog.DogLeapSpeed = 450;
        dog.DogAttackDistance = 60;
        dog.PopupLauncher = dogObject.AddComponent<PopupLauncher>();
        dog.DogContainer = Go("DogContainer", dogObject);
        dog.DogContainer.AddComponent<SpriteRenderer>();
        dog.DogAnimator = dog.DogContainer.AddComponent<Animator>();
        dog.KennelContainer = Go("Kennel", dogObject);
        dog.KennelContainer.AddComponent<SpriteRenderer>();
        dog.DogHouseAnimator = dog.KennelContainer.AddComponent<Animator>();
        // The culler is the one on the dog's own room.
        dog.RoomCuller = culler;
        dog.attackAudio = new[] { Clip("dog_attack") };
        dog.barkAudio = new[] { Clip("dog_bark") };
        dog.walkingAudio = Clip("dog_walk");

        // The manager's Dog reference links the purchase to the in-scene dog built above.
        DogCompanionManager manager = managers.AddComponent<DogCompanionManager>();
        manager.ProductIdentifier = "dog_companion";
        manager.IsEnabled = true;
        manager.Dog = dog;

        GameObject popupHolder = Go("DogPopup", root);
        // Like the other popups, the dog popup gets its window from PopupWindow.
        popupHolder.AddComponent<DogCompanionPopup>().Popup = PopupWindow(popupHolder);
    }

    private static void BuildPopups(GameObject root)
    {
        GameObject messageHolder = Go("MessagePopup", root);
        MessagePopup message = messageHolder.AddComponent<MessagePopup>();
        message.Popup = PopupWindow(messageHolder);
        message.Title = Label("Title", message.Popup.gameObject);
        message.Message = Label("Message", message.Popup.gameObject);
        message.Buttons = Go("Buttons", message.Popup.gameObject);

        // The result popup's Popup component sits on its own object rather than on a Window child
        // from PopupWindow, so no end events are set on its Animator.
        GameObject resultObject = Go("ResultPopup", root, false);
        resultObject.AddComponent<Popup>().Animator = resultObject.AddComponent<Animator>();
        OddballUIResultPopup result = resultObject.AddComponent<OddballUIResultPopup>();
        result.Title = Label("Title", resultObject);
        result.Button = Label("Button", resultObject);
        result.ButtonPressed = Label("ButtonPressed", resultObject);
        result.ButtonDisabled = Label("ButtonDisabled", resultObject);
        result.TryAgainButton = Label("TryAgain", resultObject);
        result.TryAgainButtonPressed = Label("TryAgainPressed", resultObject);
        result.TryAgainButtonDisabled = Label("TryAgainDisabled", resultObject);
        result.Duplicate = Label("Duplicate", resultObject);
        result.Location = Label("Location", resultObject);
        result.Perk = Label("Perk", resultObject);
        result.NewParticles = Go("NewParticles", resultObject);
        result.ShareButton = Go("ShareButton", resultObject);
        result.VideoButton = Go("VideoButton", resultObject);
        // The video button's DCButton is on the same object that VideoButton refers to.
        result.ActualVideoButton = result.VideoButton.AddComponent<DCButton>();
        result.ActualRecycleButton = Go("RecycleButton", resultObject).AddComponent<DCButton>();
        result.OddballRig = Go("Rig", resultObject);
        result.OddballRig.AddComponent<CharacterAudio>().Clips = new[] { Clip("roomie_hello") };
        // These are text keys, not display text.
        result.SuccessTitle = "Result_New_Title";
        result.SuccessButton = "Result_New_Button";
        result.FailureTitle = "Result_Duplicate_Title";
        result.FailureButton = "Result_Duplicate_Button";
        result.DuplicateText = "Result_Duplicate";
        result.DuplicateUnlockMoreLocations = "Result_Duplicate_Unlock_More";
        result.DuplicateCaughtThemAll = "Result_Duplicate_All";
        result.TryAgainString = "Result_Try_Again";
        result.ChargingString = "Result_Charging";
        result.VideoFailedString = "Result_Video_Failed";
        // GetComponentsInChildren includes inactive objects because the root is still off; it
        // finds the manager only if BuildRoomies has already added it, and indexing [0] throws if
        // it has not.
        root.GetComponentsInChildren<OddballManager>(true)[0].ResultPopup = result;
    }

    private static void BuildSharing(GameObject root)
    {
        GameObject shareObject = Stretch(Go("SocialShare", root), 0, 0, 1, 1);
        SocialShareManager share = shareObject.AddComponent<SocialShareManager>();
        // The screenshot zone spans 10% to 90% of the width and 30% to 60% of the height.
        share.ScreenShotZone = Stretch(Go("ScreenShotZone", shareObject), 0.1f, 0.3f, 0.9f, 0.6f).GetComponent<RectTransform>();
        share.Darkenator = Go("Darkenator", shareObject, false);
        share.Flash = Go("Flash", shareObject, false);
        share.InviteStringID = new[] { "Social_Invite_1" };

        // The roomie, compare and doomsday cards all start with their own flags off.
        SocialShareRoomiePopulator roomie = Go("RoomieCard", shareObject, false).AddComponent<SocialShareRoomiePopulator>();
        roomie.SocialTextID = new[] { "Social_Roomie_Share_1", "Social_Roomie_Share_2" };
        roomie.RoomieName = Label("Name", roomie.gameObject);
        roomie.RoomieDescription = Label("Description", roomie.gameObject);
        roomie.RoomEnvironment = Label("Environment", roomie.gameObject);
        roomie.NamePanel = Go("NamePanel", roomie.gameObject).AddComponent<Image>();
        roomie.NamePanelGradient = Go("NamePanelGradient", roomie.gameObject).AddComponent<Image>();
        roomie.BackgroundColour = Go("Background", roomie.gameObject).AddComponent<Image>();
        roomie.RoomieIcon = Go("Icon", roomie.gameObject).AddComponent<Image>();
        roomie.RoomImage = Go("RoomImage", roomie.gameObject).AddComponent<Image>();
        share.RoomiePopulator = roomie;

        SocialShareFriendComparePopulator compare = Go("CompareCard", shareObject, false).AddComponent<SocialShareFriendComparePopulator>();
        compare.SocialTextID = new[] { "Social_Compare_Share_1" };
        compare.YourName = Label("YourName", compare.gameObject);
        compare.FriendName = Label("FriendName", compare.gameObject);
        compare.YourMutants = Label("YourMutants", compare.gameObject);
        compare.FriendMutants = Label("FriendMutants", compare.gameObject);
        compare.YourCoins = Label("YourCoins", compare.gameObject);
        compare.FriendCoins = Label("FriendCoins", compare.gameObject);
        compare.YourDoomsDay = Label("YourDoomsDay", compare.gameObject);
        compare.FriendDoomsDay = Label("FriendDoomsDay", compare.gameObject);
        compare.YourIcon = Go("YourIcon", compare.gameObject).AddComponent<Image>();
        compare.FriendIcon = Go("FriendIcon", compare.gameObject).AddComponent<Image>();
        share.FriendPopulator = compare;

        SocialShareDoomsdayPopulator doomsday = Go("DoomsdayCard", shareObject, false).AddComponent<SocialShareDoomsdayPopulator>();
        doomsday.DoomsdayText = Label("Doomsdays", doomsday.gameObject);
        doomsday.MutantText = Label("Mutants", doomsday.gameObject);
        doomsday.Background = Go("Background", doomsday.gameObject).AddComponent<Image>();
        doomsday.ApocalypseBehind = Go("ApocalypseBehind", doomsday.gameObject).AddComponent<Image>();
        doomsday.Environment = Go("Environment", doomsday.gameObject).AddComponent<Image>();
        doomsday.Apocalypse = Go("Apocalypse", doomsday.gameObject).AddComponent<Image>();
        share.DoomsdayPopulator = doomsday;

        GameObject popupObject = Go("GetSocialPopup", root);
        GetSocialPopup popup = popupObject.AddComponent<GetSocialPopup>();
        // The share window starts off; destination buttons are made from the ShareButton prefab
        // and go into its Buttons holder.
        popup.Popup = Go("ShareWindow", popupObject, false);
        popup.ButtonsHolder = Go("Buttons", popup.Popup);
        popup.ShareImage = Go("ShareImage", popup.Popup).AddComponent<Image>();
        GameObject button = Prefab("ShareButton");
        ShareDestinationButton destination = button.AddComponent<ShareDestinationButton>();
        destination.destinationText = Label("Text", button);
        destination.destinationImage = Go("Icon", button).AddComponent<Image>();
        popup.ButtonsTemplate = button;

        GameObject doomsdayScreen = Go("Doomsday", root);
        DoomsdayScreenController controller = doomsdayScreen.AddComponent<DoomsdayScreenController>();
        controller.Effect = Go("ApocalypseEffect", doomsdayScreen).AddComponent<ApocalypseEffect>();
        controller.BeforeEnvironment = Go("Before", doomsdayScreen);
        controller.AfterEnvironment = Go("After", doomsdayScreen, false);
        controller.Apocalypses = new[] { ShareData("Meltdown", "Social_Apocalypse_Meltdown"), ShareData("Invasion", "Social_Apocalypse_Meltdown") };
        SocialSharePanel panel = Go("SharePanel", doomsdayScreen, false).AddComponent<SocialSharePanel>();
        panel.DoomsdayCountText = Label("Doomsdays", panel.gameObject);
        panel.MutantCountText = Label("Mutants", panel.gameObject);
        panel.BackgroundLayer = Go("Background", panel.gameObject).AddComponent<Image>();
        panel.ApocalypseBehindLayer = Go("ApocalypseBehind", panel.gameObject).AddComponent<Image>();
        panel.EnvironmentLayer = Go("Environment", panel.gameObject).AddComponent<Image>();
        panel.ApocalypseLayer = Go("Apocalypse", panel.gameObject).AddComponent<Image>();
        // A null text gives SocialText a single null entry, not an empty array.
        panel.Environments = new List<SocialShareData> { ShareData("Suburbs", null), ShareData("Downtown", null) };
        controller.SharePanel = panel;
    }

    private static SocialShareData ShareData(string name, string text)
    {
        // Sprite names are built from the name, so "Suburbs" gives "SuburbsBackground",
        // "SuburbsBehind", "SuburbsEnvironment" and "SuburbsApocalypse".
        return new SocialShareData
        {
            name = name,
            SocialText = new[] { text },
            BackgroundLayer = new Sprite { name = name + "Background" },
            BehindApocalypseLayer = new Sprite { name = name + "Behind" },
            EnvironmentLayer = new Sprite { name = name + "Environment" },
            ApocalypseLayer = new Sprite { name = name + "Apocalypse" }
        };
    }

    private static void BuildTanks(GameObject managers, GameObject root)
    {
        managers.AddComponent<OddballSocialManager>();
        FriendCapsuleManager capsules = managers.AddComponent<FriendCapsuleManager>();
        capsules.MaxCapsules = 3;
        // Three capsules, with a recharge of 3600 seconds, which is one hour.
        capsules.RechargeSeconds = 3600;

        GameObject tanksObject = Go("Tanks", root);
        TanksController tanks = tanksObject.AddComponent<TanksController>();
        // Three name plates and three tank locators; each plate gets a "Name" label child that is
        // not kept in any field.
        tanks.NamePlates = new GameObject[3];
        tanks.TankLocators = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            tanks.NamePlates[i] = Go("NamePlate" + i, tanksObject);
            Label("Name", tanks.NamePlates[i]);
            tanks.TankLocators[i] = Go("TankLocator" + i, tanksObject).transform;
        }
        GameObject tank = Prefab("Tank");
        TankPopulator populator = tank.AddComponent<TankPopulator>();
        populator.profileImage = Go("Profile", tank).AddComponent<Image>();
        populator.GoopFill = Go("Goop", tank).AddComponent<Image>();
        populator.Animator = tank.AddComponent<Animator>();
        tanks.tankPrefab = tank;

        GameObject compareObject = Go("ComparePopup", root);
        FriendComparePopup compare = compareObject.AddComponent<FriendComparePopup>();
        compare.Popup = PopupWindow(compareObject);
        // "You" and "Friend" each get the same panel of labels and a profile image from Compare.
        compare.You = Compare("You", compare.Popup.gameObject);
        compare.Friend = Compare("Friend", compare.Popup.gameObject);
        compare.RechargeText = Label("Recharge", compare.Popup.gameObject);
    }

    private static FriendComparePopup.DataCompare Compare(string name, GameObject parent)
    {
        GameObject panel = Go(name, parent);
        return new FriendComparePopup.DataCompare
        {
            Name = Label("Name", panel),
            lifeTimeEarnings = Label("Earnings", panel),
            lifeTimeMutants = Label("Mutants", panel),
            DoomsDay = Label("Doomsdays", panel),
            ProfileImage = Go("Profile", panel).AddComponent<Image>()
        };
    }

    private static void BuildShop(GameObject managers, GameObject root)
    {
        StoreProduct product = new StoreProduct
        {
            OnSale = true,
            PurchaseInformation = new StoreProduct.Information { ProductIdentifier = "gold_small", Pricing = new StoreProduct.Price { Amount = 1.99m, CurrencyCode = "USD" } }
        };
        // Product data values are strings, including the amounts and the "true" flag.
        product.Data["RegularAmount"] = "1200";
        product.Data["SalesAmount.gold_small"] = "1800";
        product.Data["HotDeal"] = "true";
        // The shared store catalogue is cleared before the one product is added, so a second build
        // does not add it twice.
        Singleton<StoreManager>.Instance.Catalogue.Clear();
        Singleton<StoreManager>.Instance.Catalogue.Add(product);

        GameObject shop = Go("Shop", root);
        IAPStoreController store = shop.AddComponent<IAPStoreController>();
        store.Offerwall = Go("Offerwall", shop, false);
        store.Images = new List<IAPStoreController.IAPImage>();
        managers.AddComponent<ShopManager>().iapController = store;

        GameObject buttonObject = Go("PremiumButton", shop);
        IAPPurchaseObjectController button = buttonObject.AddComponent<IAPPurchaseObjectController>();
        button.RegularContainer = Go("Regular", buttonObject);
        button.RegularTitle = Label("RegularTitle", button.RegularContainer);
        button.Price = Label("Price", buttonObject);
        button.Image = Go("Image", buttonObject).AddComponent<Image>();
        button.DescriptionText = Label("Description", buttonObject);
        button.DescriptionString = "Premium_Gold";
        button.SalesContainer = Go("Sale", buttonObject, false);
        button.SalesTitle = Label("SalesTitle", button.SalesContainer);
        // GetTitles holds only the sales title.
        button.GetTitles = new[] { button.SalesTitle };
        button.HotDealContainer = Go("HotDeal", buttonObject, false);
        store.Buttons = new[] { button };
    }

    private static void BuildTouch(GameObject root)
    {
        // The pad spans the full width and the bottom 8% of the root's height.
        GameObject pad = Stretch(Go("ForcePad", root), 0, 0, 1, 0.08f);
        ForceTouchable touchable = pad.AddComponent<ForceTouchable>();
        // The trigger is read from the pad rather than added, just after ForceTouchable is added;
        // the listeners below need it to be there.
        ForceTouchTrigger trigger = pad.GetComponent<ForceTouchTrigger>();
        GameObject pressed = Go("Pressed", pad, false);
        // The "Pressed" child is shown between mouse down and mouse up.
        trigger.OnMouseDown.AddListener(() => pressed.SetActive(true));
        trigger.OnMouseUp.AddListener(() => pressed.SetActive(false));
    }

    /// <summary>
    /// Creates a "Window" child that starts with its own flag off, with a Popup whose Animator maps
    /// the end of the "Enter" and "Exit" states to the named events.
    /// </summary>
    private static Popup PopupWindow(GameObject holder)
    {
        GameObject window = Go("Window", holder, false);
        Popup popup = window.AddComponent<Popup>();
        popup.Animator = window.AddComponent<Animator>();
        popup.Animator.EndEvents["Enter"] = "EnterAnimationEnded";
        popup.Animator.EndEvents["Exit"] = "ExitAnimationEnded";
        return popup;
    }

    private static GameObject Go(string name, GameObject parent, bool active = true)
    {
        // Every object gets a RectTransform, so the cast in Stretch holds for anything made by Go
        // or Prefab.
        GameObject go = new GameObject(name, typeof(RectTransform));
        // Passing false to SetParent keeps the local values rather than the world position.
        go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    private static GameObject Prefab(string name)
    {
        // Prefabs come from Host.CreatePrefab and are not parented under the scene root here.
        return Host.CreatePrefab(name, typeof(RectTransform));
    }

    /// <summary>
    /// Sets only the anchors, not the offsets; equal min and max on an axis gives zero extent
    /// there, as in the 0.1 present bands.
    /// </summary>
    private static GameObject Stretch(GameObject go, float xMin, float yMin, float xMax, float yMax)
    {
        RectTransform rect = (RectTransform)go.transform;
        rect.anchorMin = new Vector2(xMin, yMin);
        rect.anchorMax = new Vector2(xMax, yMax);
        return go;
    }

    private static Text Label(string name, GameObject parent)
    {
        return Go(name, parent).AddComponent<Text>();
    }

    private static AudioClip Clip(string name, float length = 1)
    {
        // Length defaults to 1 second; the main theme passes 120.
        return new AudioClip { name = name, length = length };
    }
}

/*
 * Drives the incident shown in one Room by listening to the Room and to the IncidentsManager
 * singleton. An incident arrives either when the manager announces one for this room's generator
 * index and room index, or when a controller is set and the manager already holds one for that
 * location. CreateIncident starts it and spawns the 3D and 2D prefabs under the two locators, then
 * wires UI, health, prize, audio, overlays and DisabledObjects. OnTap feeds taps into it,
 * Set3DContentActive hides or shows the 3D side, and DestroyIncident removes everything and
 * restores the room.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Room))]
public class RoomIncident : MonoBehaviour
{
    public Transform Locator3D;
    public Transform Locator2D;

    /// <summary>
    /// Filled at runtime by RoomIncidentDisabledObject children; these are hidden while incident
    /// content is shown and, once it is gone, re-enabled only if the room's controller is
    /// purchased.
    /// </summary>
    public List<GameObject> DisabledObjects = new List<GameObject>();

    /// <summary>
    /// Created empty in Awake; nothing here adds entries, so effects and audio toggling apply only
    /// to holders added through this getter.
    /// </summary>
    public List<RoomCharacterRigHolder> RoomCharacters { get; private set; }

    public System.Action OnIncidentStarted;
    public System.Action OnIncidentEnded;

    /// <summary>
    /// True while an incident is assigned and not Ended; an Ended incident stays assigned until
    /// ClearIncident or DestroyIncident runs, so Active turns false before the content is removed.
    /// </summary>
    public bool Active { get { return Incident != null && Incident.CurrentState != Incident.State.Ended; } }
    private Room Room { get; set; }
    public Incident Incident { get; set; }
    public GameObject Content3D { get; private set; }
    public GameObject Content2D { get; private set; }
    
    /// <summary>
    /// Keyed by the character holder's GameObject, so each character gets at most one effect
    /// instance.
    /// </summary>
    private Dictionary<GameObject, GameObject> CharacterEffects { get; set; }
    /// <summary>
    /// Holds the RoomIncidentAnimations of the 3D and 2D content; it is filled in CreateIncident
    /// and cleared in DestroyIncident.
    /// </summary>
    private List<RoomIncidentAnimations> Animations { get; set; }
    /// <summary>
    /// The overlay instance spawned for room index 0; it becomes a child of
    /// Room.EnvironmentOverlay, whose other children are toggled against it.
    /// </summary>
    private GameObject EnvironmentOverlay { get; set; }

    /// <summary>
    /// Creating the collections in Awake means they exist before Start subscribes to the events
    /// whose handlers use them.
    /// </summary>
    private void Awake()
    {
        RoomCharacters = new List<RoomCharacterRigHolder>();
        CharacterEffects = new Dictionary<GameObject, GameObject>();
        Animations = new List<RoomIncidentAnimations>();
    }

    private void Start()
    {
        // Room is only assigned here, so every handler below relies on Start having run.
        Room = GetComponent<Room>();

        Room.OnControllerSet += OnControllerSet;
        Room.RoomDisabled += OnRoomDisabled;

        SingletonInstance<IncidentsManager>.Instance.OnIncidentCreated += OnIncidentCreated;
        SingletonInstance<IncidentsManager>.Instance.OnIncidentsDestroyed += OnIncidentsDestroyed;
    }

    private void OnDestroy()
    {
        // The manager may already be gone when this is destroyed, hence the check before
        // unsubscribing.
        if (SingletonInstance<IncidentsManager>.Instance != null)
        {
            SingletonInstance<IncidentsManager>.Instance.OnIncidentCreated -= OnIncidentCreated;
            SingletonInstance<IncidentsManager>.Instance.OnIncidentsDestroyed -= OnIncidentsDestroyed;
        }
    }

    private void OnRoomDisabled(Room room)
    {
        // Only an Ended incident is cleared when the room is disabled; a running one stays
        // attached.
        if (Incident != null && Incident.CurrentState == Incident.State.Ended)
        {
            ClearIncident();
        }
    }

    private void OnControllerSet(Room room)
    {
        // Any previous incident is cleared first, so a controller change removes the old content
        // before the manager is asked for an incident at the new controller's GeneratorListIndex
        // and this RoomIndex.
        ClearIncident();
        Incident incident = SingletonInstance<IncidentsManager>.Instance.GetIncidentForLocation(room.Controller.GeneratorListIndex, room.RoomIndex);
        if (incident != null)
        {
            CreateIncident(incident);
        }
    }

    private void ClearIncident()
    {
        if (Incident != null)
        {
            // Only an Ended incident is removed from the manager; a running one just has its
            // content destroyed here and stays registered with the manager.
            if (Incident.CurrentState == Incident.State.Ended)
            {
                // If we're ending this encounter, remove the 3D content; the end is told once, below.
                Set3DContentActive(false);
                SingletonInstance<IncidentsManager>.Instance.DestroyIncident(Incident);
            }

            // DestroyIncident nulls Incident, so OnIncidentEnded fires after the content is
            // already gone.
            DestroyIncident();

            MusicManager.Instance.PlayMainTheme(false, false);
            if (OnIncidentEnded != null) { OnIncidentEnded(); }
        }
    }

    /// <summary>
    /// With an incident, every child of Room.EnvironmentOverlay is hidden and then only this
    /// incident's own overlay is shown; each present character gets one effect, and CharacterAudio
    /// is disabled if the resource asks. Without one, all overlay children are shown again and
    /// audio is re-enabled.
    /// </summary>
    public void OnSectorIndexChangedEventFired()
    {
        if (Incident != null)
        {
            for (int i = 0; i < Room.EnvironmentOverlay.transform.childCount; i++)
            {
                Room.EnvironmentOverlay.transform.GetChild(i).gameObject.SetActive(false);
            }
            // The own overlay is itself a child of Room.EnvironmentOverlay, so the loop above hid
            // it too; turning it back on must come after that loop.
            if (EnvironmentOverlay != null)
            {
                EnvironmentOverlay.SetActive(true);
            }

            // Character effect.
            if (Incident.Resource.CharacterEffect != null)
            {
                for (int i = 0; i < RoomCharacters.Count; i++)
                {
                    if (RoomCharacters[i].HasCharacter)
                    {
                        // Repeated calls add effects only for characters that still lack one.
                        if (!CharacterEffects.ContainsKey(RoomCharacters[i].gameObject))
                        {
                            GameObject effectInstance = Instantiate(Incident.Resource.CharacterEffect);
                            effectInstance.transform.SetParent(RoomCharacters[i].transform, false);
                            effectInstance.transform.localPosition = Vector3.zero;
                            CharacterEffects.Add(RoomCharacters[i].gameObject, effectInstance);

                            RoomIncidentCharacterEffect characterEffect = effectInstance.GetComponent<RoomIncidentCharacterEffect>();
                            // The character's UI bounding box is multiplied by the effect's
                            // DefaultScale to size it.
                            characterEffect.Scale(RoomCharacters[i].CharacterRig.Character.UIBoundingBoxSize);
                        }
                    }
                }
            }

            // Freeze Character Animation.
            if (Incident.Resource.StopsCharacterAnimation)
            {
                for (int i = 0; i < RoomCharacters.Count; i++)
                {
                    if (RoomCharacters[i].HasCharacter)
                    {
                        CharacterAudio audio = RoomCharacters[i].CharacterRig.GetComponent<CharacterAudio>();
                        audio.Enabled = false;
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < Room.EnvironmentOverlay.transform.childCount; i++)
            {
                Room.EnvironmentOverlay.transform.GetChild(i).gameObject.SetActive(true);
            }

            // Reanimate characters.
            for (int i = 0; i < RoomCharacters.Count; i++)
            {
                if (RoomCharacters[i].HasCharacter)
                {
                    CharacterAudio audio = RoomCharacters[i].CharacterRig.GetComponent<CharacterAudio>();
                    audio.Enabled = true;
                }
            }
        }
    }

    private void OnIncidentCreated(Incident incident)
    {
        // Every RoomIncident hears this event, so matching both environment and room index lets
        // only the room at that location react.
        if (incident.Environment == Room.Controller.GeneratorListIndex && incident.Room == Room.RoomIndex)
        {
            CreateIncident(incident);
            // CreateIncident leaves the 3D content active, so it is hidden again here;
            // RoomIncidentAnimations.Activate3DContent shows it later through
            // Set3DContentActive(true).
            Set3DContentActive(false);

            for (int i = 0; i < Animations.Count; i++)
            {
                // RoomIncident is set before the intro plays, because the animations'
                // Activate3DContent and Kill3DContent calls do nothing while it is null.
                Animations[i].RoomIncident = this;
                Animations[i].PlayIntroAnimation();
            }
        }
    }

    private void CreateIncident(Incident incident)
    {
        // Incident must be set before anything below, since RefreshHealth, the prize and
        // OnSectorIndexChangedEventFired all read it.
        Incident = incident;
        Incident.StartIncident();
        if (OnIncidentStarted != null) { OnIncidentStarted(); }

        MusicManager.Instance.PlayMainTheme(false, false);

        Content3D = Instantiate(Incident.Resource.Content3D);
        // SetParent keeps world placement here, so position and scale are reset to the locator's
        // afterwards.
        Content3D.transform.SetParent(Locator3D);
        Content3D.transform.localPosition = Vector3.zero;
        Content3D.transform.localScale = Vector3.one;
        // Both content prefabs contribute their RoomIncidentAnimations, so taps and health updates
        // reach the 3D and 2D animators alike.
        Animations.Add(Content3D.GetComponent<RoomIncidentAnimations>());

        Content2D = Instantiate(Incident.Resource.Content2D);
        Content2D.transform.SetParent(Locator2D);
        Content2D.transform.localPosition = Vector3.zero;
        Content2D.transform.localScale = Vector3.one;
        Animations.Add(Content2D.GetComponent<RoomIncidentAnimations>());

        // Only swap the environment out on the first room.
        if (Room.RoomIndex == 0)
        {
            // The sector index is used directly as the overlay index in the resource library.
            GameObject overlay = SingletonInstance<IncidentsManager>.Instance.ResourceLibrary.GetEnvironmentOverlay(Room.Sector.SectorIndex);
            if (overlay != null)
            {
                EnvironmentOverlay = Instantiate(overlay);
                // Parented with worldPositionStays false, so it joins the children that the sector
                // and active toggles flip; those loops re-enable or skip it explicitly.
                EnvironmentOverlay.transform.SetParent(Room.EnvironmentOverlay.transform, false);
                EnvironmentOverlay.transform.localPosition = Vector3.zero;
                EnvironmentOverlay.transform.localScale = Vector3.one;
            }
        }

        // Zero offsets put the 2D content's edges exactly on its anchors; the cast expects
        // Content2D to carry a RectTransform.
        RectTransform rect = Content2D.transform as RectTransform;
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;

        RoomIncidentUI ui = Content2D.GetComponent<RoomIncidentUI>();
        ui.Refresh(Room.Controller);

        // RefreshHealth reads Content2D's RoomIncidentUI, so it has to run after Content2D is
        // created.
        RefreshHealth();

        RoomIncidentPrize prize = Content2D.GetComponent<RoomIncidentPrize>();
        // The prize compares this reference against the manager's end event to decide whether to
        // show the reward.
        prize.Incident = Incident;

        // Audio.
        Content2D.GetComponent<RoomIncidentAudio>().PlayEventStartAudio();

        for (int i = 0; i < DisabledObjects.Count; i++)
        {
            DisabledObjects[i].SetActive(false);
        }

        // Applies overlays, character effects and audio freezing for the new incident.
        OnSectorIndexChangedEventFired();
    }

    /// <param name="active">Whether we're animating it out of or into view.</param>
    public void Set3DContentActive(bool active)
    {
        // The incident's 3D content, overlay and effects follow active, while the room's other
        // overlay children and DisabledObjects take the opposite. Example: active false with a
        // purchased controller hides Content3D, the overlay and the effects, and shows the room's
        // own overlays and the disabled objects.
        if (Incident != null)
        {
            if (Content3D != null)
            {
                Content3D.SetActive(active);
            }
            if (EnvironmentOverlay != null)
            {
                EnvironmentOverlay.SetActive(active);
            }

            foreach (var effect in CharacterEffects)
            {
                if (effect.Value != null)
                {
                    effect.Value.SetActive(active);
                }
            }

            for (int i = 0; i < Room.EnvironmentOverlay.transform.childCount; i++)
            {
                GameObject overlay = Room.EnvironmentOverlay.transform.GetChild(i).gameObject;
                if (overlay != EnvironmentOverlay)
                {
                    overlay.SetActive(!active);
                }
            }

            for (int i = 0; i < DisabledObjects.Count; i++)
            {
                // On an unpurchased controller the disabled objects stay hidden even when the 3D
                // content goes away.
                DisabledObjects[i].SetActive(!active && Room.Controller.IsPurchased);
            }
        }
    }

    public void DestroyIncident()
    {
        if (Incident != null)
        {
            // Nulling Incident first makes Active false and turns a second call into a no-op.
            Incident = null;
            if (Content3D != null)
            {
                Destroy(Content3D);
            }
            if (Content2D != null)
            {
                Destroy(Content2D);
            }

            foreach (var effect in CharacterEffects)
            {
                Destroy(effect.Value);
            }
            CharacterEffects.Clear();
            // Animations is cleared because its entries belonged to the content destroyed above.
            Animations.Clear();

            if (EnvironmentOverlay != null)
            {
                Destroy(EnvironmentOverlay);
            }

            for (int i = 0; i < Room.EnvironmentOverlay.transform.childCount; i++)
            {
                Room.EnvironmentOverlay.transform.GetChild(i).gameObject.SetActive(true);
            }

            for (int i = 0; i < DisabledObjects.Count; i++)
            {
                // Restores the disabled objects only for a purchased controller, matching
                // Set3DContentActive.
                DisabledObjects[i].SetActive(Room.Controller.IsPurchased);
            }

            // Unfreeze Character Animation.
            for (int i = 0; i < RoomCharacters.Count; i++)
            {
                if (RoomCharacters[i].HasCharacter)
                {
                    CharacterAudio audio = RoomCharacters[i].CharacterRig.GetComponent<CharacterAudio>();
                    audio.Enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Hides the 3D side and raises OnIncidentEnded while keeping Incident and the 2D content,
    /// which stay until DestroyIncident runs, for example from
    /// RoomIncidentAnimations.Kill2DContent.
    /// </summary>
    public void Destroy3DContent()
    {
        if (Incident != null)
        {
            Set3DContentActive(false);
            if (OnIncidentEnded != null) { OnIncidentEnded(); }
        }
    }

    private void OnIncidentsDestroyed()
    {
        // Unlike ClearIncident, this path neither raises OnIncidentEnded nor touches the music.
        DestroyIncident();
    }

    public void OnTap()
    {
        if (Incident != null)
        {
            // Taps on an Ended incident are ignored, so it cannot take damage after its end.
            if (Incident.CurrentState != Incident.State.Ended)
            {
                Incident.OnIncidentTapped();

                // Health is refreshed right after the tap so the UI and animators see the new
                // value.
                RefreshHealth();

                Content2D.GetComponent<RoomIncidentAudio>().PlayHitAudio();
                for (int i = 0; i < Animations.Count; i++)
                {
                    Animations[i].OnTapped();
                }
            }
        }
    }

    private void RefreshHealth()
    {
        RoomIncidentUI ui = Content2D.GetComponent<RoomIncidentUI>();
        ui.RefreshHealth(Incident);

        // Health over MaxHealth as a float: 30 of 120 gives 0.25, the value each animator's Health
        // parameter receives.
        float percentage = (float)Incident.Health / Incident.MaxHealth;
        for (int i = 0; i < Animations.Count; i++)
        {
            // On the OnControllerSet path no intro loop runs, so this is where those animations
            // first get their RoomIncident.
            Animations[i].RoomIncident = this;
            Animations[i].OnHealthUpdated(percentage);
        }
    }
}

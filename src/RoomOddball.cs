/*
 * Keeps a pooled oddball visual parented under this room slot, matching the room's sector index
 * and whether the room is purchased. Start hooks room purchase and reset events, sector index
 * changes and oddball add or remove events; apart from the reset, each of these runs
 * OnSectorIndexChanged, which returns the old visual and asks for a new one. HasCharacter and
 * CharacterRig are kept in step with CurrentVisual.
 */
using UnityEngine;

public class RoomOddball : RoomCharacterRigHolder
{
    Room Room { get; set; }
    Sector Sector { get; set; }

    OddballPool.OddballVisual CurrentVisual { get; set; }

    void Start()
    {
        Room = GetComponentInParent<Room>();

        if (Room != null)
        {
            Room.OnPurchaseStateChanged += OnPurchaseStateChanged;
            Room.OnDataResetEvent += OnDataReset;
            
            Room.RoomIncident.RoomCharacters.Add(this);
        }

        Sector = GetComponentInParent<Sector>();

        if (Sector != null)
        {
            Sector.OnSectorIndexChangedEvent += OnSectorIndexChanged;
        }

        var manager = OddballManager.Instance;
        manager.OnOddballAdded += OnOddballStateChanged;
        manager.OnOddballRemoved += OnOddballStateChanged;
    }

    void OnDestroy()
    {
        if (OddballManager.Instance != null)
        {
            OddballManager.Instance.OnOddballAdded -= OnOddballStateChanged;
            OddballManager.Instance.OnOddballRemoved -= OnOddballStateChanged;
        }
    }

    void OnPurchaseStateChanged(bool isUnlocked, bool isPurchased)
    {
        // Guaranteed to be unlocked before purchased.
        if (isUnlocked)
        {
            // Unlocking alone reruns the refresh, which still gives no visual until
            // Room.Controller reports the room as purchased.
            OnSectorIndexChanged(Sector.SectorIndex);
        }
    }

    /// <summary>
    /// Any oddball being added or removed triggers a full refresh of this slot.
    /// </summary>
    void OnOddballStateChanged(Oddball oddball)
    {
        // This is overkill but should only trigger when caught.
        OnSectorIndexChanged(Sector.SectorIndex);
    }
    
    void OnDataReset()
    {
        // For some reason popup can open after reset; so we get the previous trap.
        if (CurrentVisual != null)
        {
            // Hands the visual back to the pool without asking for a new one, so the slot stays
            // empty until the next refresh.
            VisualsPool<OddballPool>.Instance.ReturnResource(CurrentVisual);
            CurrentVisual = null;
            HasCharacter = false;
            CharacterRig = null;
        }
    }
    
    void OnSectorIndexChanged(int sectorIndex)
    {
        // Cleared first, so the slot reads as empty while the old visual is returned and when no
        // new one is found.
        HasCharacter = false;
        CharacterRig = null;

        OddballPool oddballPool = VisualsPool<OddballPool>.Instance;

        if (CurrentVisual != null)
        {
            oddballPool.ReturnResource(CurrentVisual);
        }

        if (Room.Controller != null && Room.Controller.IsPurchased)
        {
            // The pool picks the visual by sector index and room index; a null result leaves the
            // slot empty.
            CurrentVisual = oddballPool.GetResource(sectorIndex, Room.RoomIndex);
        }
        else
        {
            CurrentVisual = null;
        }

        if (CurrentVisual != null)
        {
            // Moved under this transform so it shows in this room, and its sprite offsets use this
            // object's sibling index.
            CurrentVisual.Object.Reparent(transform);

            CharacterRig = CurrentVisual.Object.GetComponent<CharacterBuilder>();
            CharacterRig.SetSpriteOffsets(transform.GetSiblingIndex(), 100);

            HasCharacter = true;

            CharacterAnimation animation = CurrentVisual.Object.GetComponent<CharacterAnimation>();

            if (animation != null)
            {
                animation.OnReparented(Room);
            }
        }
    }
}

using System;
using UnityEngine;

/// <summary>
/// A room of the sector: it shows one generator per sector and hands each sector change on to its
/// incident once its controller and the sector's overlays are set.
/// </summary>
public class Room : MonoBehaviour
{
    public int RoomIndex;
    public GameObject EnvironmentOverlay;

    /// <summary>
    /// One per sector, by sector index.
    /// </summary>
    public CurrencyGenerator[] Controllers;

    public event Action<Room> OnControllerSet;
    public event Action<Room> RoomDisabled;
    public event Action<bool, bool> OnPurchaseStateChanged;
    public event Action OnDataResetEvent;

    public CurrencyGenerator Controller { get; private set; }
    public Sector Sector { get; private set; }
    public RoomIncident RoomIncident { get; private set; }

    private void Awake()
    {
        Sector = GetComponentInParent<Sector>();
        RoomIncident = GetComponent<RoomIncident>();
    }

    /// <summary>
    /// Subscribed in Start, after the environment selector's Awake, so the new overlays are in
    /// place when the incident hears of the change.
    /// </summary>
    private void Start()
    {
        Sector.OnSectorIndexChangedEvent += OnSectorIndexChanged;
    }

    private void OnDisable()
    {
        if (RoomDisabled != null)
        {
            RoomDisabled(this);
        }
    }

    public void SetController(CurrencyGenerator controller)
    {
        Controller = controller;

        if (OnControllerSet != null)
        {
            OnControllerSet(this);
        }
        // A generator on show is unlocked; whether it is bought is its own.
        if (OnPurchaseStateChanged != null)
        {
            OnPurchaseStateChanged(true, controller.IsPurchased);
        }
    }

    public void ResetData()
    {
        if (OnDataResetEvent != null)
        {
            OnDataResetEvent();
        }
    }

    private void OnSectorIndexChanged(int index)
    {
        if (RoomIncident != null)
        {
            RoomIncident.OnSectorIndexChangedEventFired();
        }
    }
}

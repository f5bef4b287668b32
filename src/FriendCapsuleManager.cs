/*
 * Each social login rebuilds the capsules from the friends' IDs, announces the IDs and forces a
 * status broadcast; Update then refreshes every capsule each frame. Refresh turns the time left
 * until NextRecharge into a fill fraction and a status. It raises the status event only on a
 * change or when forced, but the fill event every frame. GetFriendCapsule returns null before the
 * first login or past the list's end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One capsule per friend, up to MaxCapsules, filling with goop over RechargeSeconds from login.
/// </summary>
public class FriendCapsuleManager : SingletonInstance<FriendCapsuleManager>
{
    /// <summary>
    /// In the order of TankPopulator.TankAnim.
    /// </summary>
    public enum CapsuleStatus
    {
        Empty,
        Filling,
        Full
    }

    public class FriendCapsule
    {
        public long FriendID;
        public DateTime NextRecharge;
        public CapsuleStatus Status;
    }

    public int MaxCapsules;
    public float RechargeSeconds;

    public event Action<int, CapsuleStatus> OnCapsuleStatusChanged;
    public event Action<int, float> OnGoopFillerStatusChanged;
    public event Action<List<long>> FriendCapsuleDataReady;
    public event Action<int, long> OnCapsuleFriendChanged;

    /// <summary>
    /// Null until the first login; each login replaces it, starting every recharge over.
    /// </summary>
    private List<FriendCapsule> m_capsules;

    private void Start()
    {
        OddballSocialManager.Instance.OnFBLoggedIn += OnFBLoggedIn;
    }

    private void OnFBLoggedIn(bool firstLogin)
    {
        List<long> ids = new List<long>(OddballSocialManager.Instance.friendsData.Keys);
        if (ids.Count > MaxCapsules)
        {
            // Keeps the first MaxCapsules IDs in key order; for example, 7 friends with
            // MaxCapsules 5 drops 2.
            ids.RemoveRange(MaxCapsules, ids.Count - MaxCapsules);
        }

        m_capsules = ids.ConvertAll(id => new FriendCapsule { FriendID = id, NextRecharge = DateTime.Now.AddSeconds(RechargeSeconds) });

        if (FriendCapsuleDataReady != null)
        {
            FriendCapsuleDataReady(ids);
        }
        // Forced so listeners hear each status once, including Empty, which equals a new capsule's
        // default.
        Refresh(true);
    }

    private void Update()
    {
        if (m_capsules != null)
        {
            Refresh(false);
        }
    }

    private void Refresh(bool force)
    {
        for (int i = 0; i < m_capsules.Count; i++)
        {
            FriendCapsule capsule = m_capsules[i];
            // Counted in whole seconds, so a capsule is empty for its first second.
            double elapsed = Math.Floor(RechargeSeconds - (capsule.NextRecharge - DateTime.Now).TotalSeconds);
            // With RechargeSeconds 60 and 15.4 s left, floor(44.6) is 44 and fill is 44/60 ≈ 0.73,
            // so Filling; past NextRecharge the clamp holds fill at 1, so Full.
            float fill = Math.Clamp((float)(elapsed / RechargeSeconds), 0f, 1f);
            CapsuleStatus status = fill >= 1f ? CapsuleStatus.Full : fill > 0f ? CapsuleStatus.Filling : CapsuleStatus.Empty;

            if (force || status != capsule.Status)
            {
                capsule.Status = status;
                if (OnCapsuleStatusChanged != null)
                {
                    OnCapsuleStatusChanged(i, status);
                }
            }
            if (OnGoopFillerStatusChanged != null)
            {
                OnGoopFillerStatusChanged(i, fill);
            }
        }
    }

    public FriendCapsule GetFriendCapsule(int index)
    {
        return m_capsules != null && index < m_capsules.Count ? m_capsules[index] : null;
    }
}

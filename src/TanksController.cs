/*
 * Places one tank prefab under each tank locator and keeps the tanks and name plates in step with
 * the player's friend data. Events from the social manager, the capsule manager and the network
 * state drive it. Login and network changes set how many name plates show, while friend data fills
 * in the names, profile images and friend records for each slot. Capsule events set goop fill and
 * animation. Tank i, locator i and name plate i always refer to the same friend slot, and taps
 * arrive as that slot's index in text form.
 */
using System;
using System.Collections.Generic;
using MelriLor.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles the 3D logic for visually displaying connected Facebook Users
/// </summary>
public class TanksController : MonoBehaviour
{
    public GameObject[] NamePlates;
    public Transform[] TankLocators;

    public GameObject tankPrefab;
    bool isLoggedIn = false;

    /// <summary>
    /// Cached on first access by a scene search, so Instance stays null until an instance exists in
    /// the scene.
    /// </summary>
    private static TanksController s_instance;

    public static TanksController Instance 
    {
        get
        {
            if(s_instance == null)
            {
                s_instance = FindObjectOfType<TanksController>();
            }

            return s_instance;
        }
    }

    void Awake()
    {
        // Handlers are attached in Awake and detached in OnDestroy, where the null checks cover
        // managers whose Instance is already gone.
        OddballSocialManager.Instance.OnFBLoggedIn += OnFacebookLoggedIn;

        FriendCapsuleManager.Instance.OnCapsuleStatusChanged += SetIndividualTankAnimation;
        FriendCapsuleManager.Instance.OnGoopFillerStatusChanged += OnGoopFillerStatusChanged;
        FriendCapsuleManager.Instance.FriendCapsuleDataReady += SetupTanks;
        FriendCapsuleManager.Instance.OnCapsuleFriendChanged += SetupIndividualTank;

        NetworkState.NetworkStateChanged += NetworkStateChanged;
    }

    void OnDestroy()
    {
        if (OddballSocialManager.Instance != null)
        {
            OddballSocialManager.Instance.OnFBLoggedIn -= OnFacebookLoggedIn;
        }

        if (FriendCapsuleManager.Instance != null)
        {
            FriendCapsuleManager.Instance.OnCapsuleStatusChanged -= SetIndividualTankAnimation;
            FriendCapsuleManager.Instance.OnGoopFillerStatusChanged -= OnGoopFillerStatusChanged;
            FriendCapsuleManager.Instance.FriendCapsuleDataReady -= SetupTanks;
            FriendCapsuleManager.Instance.OnCapsuleFriendChanged -= SetupIndividualTank;
        }

        NetworkState.NetworkStateChanged -= NetworkStateChanged;
    }

    void Start()
    {
        // Instantiate tanks from locator list
        InstantiateTanks();        

        // setup buttons
        SetupButtons(0);
    }    

    void InstantiateTanks()
    {
        int index = 0;
        foreach(var locator in TankLocators)
        {
            // instantiate a tank prefab        
            GameObject tank = GameObject.Instantiate(tankPrefab, Vector3.zero, Quaternion.identity);

            // set good values on the tank
            tank.transform.SetParent(locator);
            // Local position, scale and rotation are reset after parenting so each tank sits
            // exactly on its locator, whatever the locator's own transform.
            tank.transform.localPosition = Vector3.zero;
            tank.transform.localScale = Vector3.one;
            tank.transform.localRotation = Quaternion.identity;
            TankPopulator populator = tank.GetComponent<TankPopulator>();
            // The index ties this tank to its slot and follows the locator order.
            populator.Initialise(index);
            index++;
        }
    }

    /// <summary>
    /// When logged in via the FB sdk
    /// </summary>
    void OnFacebookLoggedIn(bool firstLogin)
    {
        // The flag is set before refreshing, because name plates stay hidden while it is false.
        isLoggedIn = true;
        NetworkStateChanged(NetworkState.CurrentState);
    }

    void NetworkStateChanged(NetworkState.Status status)
    {
        // Offline hides every plate, online shows one plate per known friend, and any other status
        // leaves the plates unchanged.
        if(status == NetworkState.Status.Offline)
        {
            SetupButtons(0);
        }
        else if(status == NetworkState.Status.Online)
        {

            Dictionary<long,OddballSocialManager.FacebookFriend> friends = OddballSocialManager.Instance.friendsData;
            
            int friendCount = 0;
            
            if(friends != null)
                friendCount = friends.Count;
                        
            SetupButtons(friendCount);
        }
    }

    void SetupTanks(List<long> pcubedIds)
    {
        Log.Debug("FB: Tank Controller: Setup tanks with proper FriendCapsuleManager data: " + pcubedIds.Count);
        Dictionary<long, OddballSocialManager.FacebookFriend> friends = OddballSocialManager.Instance.friendsData;

        // Each ID must be a key in the friend data, and there must be at least this many plates
        // and locators, since both are indexed directly below.
        int friendNum = pcubedIds.Count;
                
        // disable non friend buttons
        SetupButtons(friendNum);
        
        // With fewer than five friends, an invite call-to-action event is reported.
        if ( friendNum < 5 )
        {
            ClickerAnalytics.Instance.ReportCTAEvent(true, "Invite Friend", "Social", "Invite");
        }

        for (int i = 0; i < friendNum; i++)
        {
            long id = pcubedIds[i];
            Log.Debug("FB:Tank Controller - PCubedID: " + id);
            Log.Debug("FB:Tank Controller - Set Friend Name: " + friends[id].username);

            // set tank animations
            SetupIndividualTank(i, id);     
        }
    }
    /// <summary>
    /// Sets up the buttons for the number of friends that has logged in 
    /// </summary>
    /// <param name="numOfFriends"></param>
    public void SetupButtons(int numOfFriends)
    {
        for (int i = 0; i < NamePlates.Length; ++i)
        {
            // For example, four plates, two friends and a logged-in player show plates 0 and 1 and
            // hide 2 and 3; when logged out, all four are hidden.
            NamePlates[i].SetActive( (i < numOfFriends) && isLoggedIn);        
        }
    }

    /// <summary>
    /// Tank Pressed function. Id corresponds to the index.
    /// </summary>
    /// <param name="id"></param>
    public void OnTankPressed(string id)
    {
        Log.Debug("FB: Tank Controller - On Tank Pressed : " + id);

        int index = -1;
        bool parsed = int.TryParse(id, out index);

        // For example, "2" selects slot 2, while "x", "-1" or a value equal to the locator count
        // is logged and ignored.
        if(!parsed || index < 0 || index >= TankLocators.Length)
        {
            Log.Debug("FB: Tank Controller - Failed parsing id: " + id);
            return;
        }

        // Get the friend info out of the chosen tank
        OddballSocialManager.FacebookFriend friend = TankLocators[index].GetComponentInChildren<TankPopulator>().friendData;
        FriendCapsuleManager.FriendCapsule capsule = FriendCapsuleManager.Instance.GetFriendCapsule(index); 

        // Without a capsule for the slot, the current local time is shown as the recharge time.
        DateTime rechargeTime = DateTime.Now;
        if (capsule != null)
        {
            rechargeTime = capsule.NextRecharge;
        }
        
        // Open that friends comparison status page
        FriendComparePopup.Instance.ShowPopup(friend, OddballSocialManager.Instance.UserData, rechargeTime);
    }

    /// <summary>
    /// Sets all the tanks in scene to the desired animation state.
    /// </summary>
    /// <param name="state"></param>
    public void SetTanksAnimationState(string state)
    {
        foreach(Transform trans in TankLocators)
        {
            Animator anim = trans.GetComponentInChildren<Animator>();

            // Locators with no animator below them are skipped.
            if(anim != null)
                anim.SetTrigger(state);
        }
    }

    /// <summary>
    /// Delegate called whenever there is a change in the goop fill status of a tank
    /// </summary>
    /// <param name="index"></param>
    /// <param name="goopPercentage"></param>
    public void OnGoopFillerStatusChanged(int index, float goopPercentage)
    {
        // The index is not range-checked here, so it must be a valid locator slot with a tank
        // under it.
        TankPopulator tank = TankLocators[index].GetComponentInChildren<TankPopulator>();

        tank.SetGoopFill(goopPercentage);
    }

    private void SetupIndividualTank(int index, long pcubedId)
    {
        Dictionary<long, OddballSocialManager.FacebookFriend> friends = OddballSocialManager.Instance.friendsData;
        
        // Set Display name
        string username = friends[pcubedId].username;
        // Only the first space-separated word is shown, so "First Last" becomes "First".
        string formattedName = username.Split(' ')[0];
        NamePlates[index].GetComponentInChildren<Text>().text = formattedName;

        // Get profile image
        TankPopulator tank = TankLocators[index].GetComponentInChildren<TankPopulator>();
        // The profile image is downloaded into the tank's image, and the friend record is stored
        // on the tank for later taps.
        OddballSocialManager.Instance.DownloadFriendIconByID(pcubedId, tank.profileImage); 
        tank.friendData = OddballSocialManager.Instance.friendsData[pcubedId];
    }

    public void SetIndividualTankAnimation(int index, FriendCapsuleManager.CapsuleStatus state)
    {
        // The status enum value is used as an index into the tank animation names, so the two
        // orders must match.
        Log.Debug("FB: Set tank [" + index + "] to " + TankPopulator.TankAnim[(int)state]);
        TankPopulator tank = TankLocators[index].GetComponentInChildren<TankPopulator>();

        tank.AnimationName = TankPopulator.TankAnim[(int)state];      
    }    
}

using System;
using System.Collections;
using System.Collections.Generic;
using MelriLor.Core;
using UnityEngine;

[Serializable]
public class OddballData
{
    public string Name;
    public string Description;
    public int Environment;
    public int Room;
    public string ResourcesName;
}

[Serializable]
public class Oddball
{
    public int OddballID;
    public OddballData Data;
    public bool Caught;
}

public static class OddballTextData
{
    public static string Name(OddballData data)
    {
        return LocalizationManager.Instance.GetLocalizedText(data.Name, data.Name);
    }
}

/// <summary>
/// The roomies, by OddballID, and which of them are caught.
/// </summary>
public class OddballManager : SingletonInstance<OddballManager>
{
    public List<Oddball> Oddballs;

    [Tooltip("Environments the player has unlocked, from the first")]
    public int UnlockedEnvironments;

    public event Action<Oddball> OnOddballAdded;
    public event Action<Oddball> OnOddballRemoved;

    public OddballUIResultPopup ResultPopup;

    public bool IsAllUnlocked()
    {
        return Oddballs.TrueForAll(x => x.Caught);
    }

    public bool IsAllUnlockedUpToEnvironment()
    {
        return Oddballs.TrueForAll(x => x.Caught || x.Data.Environment >= UnlockedEnvironments);
    }

    /// <summary>
    /// A trap's catch: a new roomie joins the caught ones, a duplicate may be tried again; the
    /// result popup shows either and waits for the player's choice or a close.
    /// </summary>
    public IEnumerator Catch(int oddballID)
    {
        Oddball oddball = Oddballs[oddballID];
        bool isDuplicate = oddball.Caught;
        oddball.Caught = true;
        if (!isDuplicate && OnOddballAdded != null)
        {
            OnOddballAdded(oddball);
        }

        yield return ResultPopup.OpenPopupWaitForChoice(oddball, isDuplicate, isDuplicate);

        Log.Debug("Catch of " + oddball.Data.Name + ": " + ResultPopup.Choice);
    }
}

using MelriLor.Core.Storage;
using UnityEngine;

/// <summary>
/// The game's root: loads the saved figures, then reports GoodToGo and lets the player swipe.
/// </summary>
public class ClickerGameController : SingletonInstance<ClickerGameController>
{
    private const string LifeTimeResetsKey = "LifeTimeResets";

    public ClickerUIController _clickerUIController;
    public ArrowSelector arrowSelector;

    [Tooltip("Saveable actions that make a save without being forced")]
    public int SaveActionsThreshold;

    public int LifeTimeResets { get; private set; }
    public bool GoodToGo { get; private set; }
    public int SaveableActions { get; set; }

    private void Start()
    {
        LifeTimeResets = (int)KeyValueStorage.GetValue(LifeTimeResetsKey, (Value)0);

        GoodToGo = true;
        SwipeGesture.SwipeEnabled = true;
    }

    /// <summary>
    /// Saves when forced or once enough saveable actions have gathered.
    /// </summary>
    public void SaveData(bool force = true)
    {
        if (force || SaveableActions >= SaveActionsThreshold)
        {
            KeyValueStorage.SetValue(LifeTimeResetsKey, (Value)LifeTimeResets);
            KeyValueStorage.Flush();
            SaveableActions = 0;
        }
    }
}

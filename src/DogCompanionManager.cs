using MelriLor.Core;
using MelriLor.Store;

/// <summary>
/// The dog is an in-app purchase: bought only when the store says ProductIdentifier is owned. The
/// dog's visibility follows the sector.
/// </summary>
public class DogCompanionManager : SingletonInstance<DogCompanionManager>
{
    public string ProductIdentifier;
    public bool IsEnabled;
    public DogIAPController Dog;

    public bool IsPuchased
    {
        get { return Singleton<StoreManager>.Instance.IsOwned(ProductIdentifier); }
    }

    private void Start()
    {
        Sector.Instance.OnSectorIndexChangedEvent += OnSectorIndexChanged;
    }

    private void OnSectorIndexChanged(int index)
    {
        Dog.RefreshVisibility();
    }
}

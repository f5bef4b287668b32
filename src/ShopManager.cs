/// <summary>
/// A scene singleton giving access to its IAPStoreController field.
/// </summary>
public class ShopManager : SingletonInstance<ShopManager>
{
    public IAPStoreController iapController;
}

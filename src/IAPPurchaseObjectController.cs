/*
 * Fills one store button from a StoreProduct and starts its purchase. SetData keeps the product
 * and fills the labels: every title in GetTitles shows the sale amount while the product is on
 * sale, and the regular amount otherwise. It also sets the localised price and turns the sale and
 * hot-deal containers on or off. OnPurchase buys whatever product SetData last stored, so SetData
 * has to run first.
 */
using UnityEngine;
using System.Collections.Generic;

using MelriLor.Core;
using MelriLor.Localisation;

using MelriLor.Store;

using Rewards;
using Rewards.Helpers;

public class IAPPurchaseObjectController : MonoBehaviour
{
    /// <summary>
    /// "N0" adds group separators and drops decimals, so 12500 shows as "12,500" in an English
    /// culture.
    /// </summary>
    private const string ButtonAmountFormat = "N0";
    
    public GameObject RegularContainer;
    public UnityEngine.UI.Text RegularTitle;
    public UnityEngine.UI.Text Price;
    public UnityEngine.UI.Image Image;

    //description for pixies gained
    public UnityEngine.UI.Text DescriptionText;
    public string DescriptionString;
    
    public GameObject SalesContainer;
    public UnityEngine.UI.Text SalesTitle;
    public UnityEngine.UI.Text[] GetTitles;
    public GameObject HotDealContainer;

    /// <summary>
    /// Always true in this class; subclasses can override it to block a purchase.
    /// </summary>
    public virtual bool CanBePurchased
    {
        get { return true; }
    }

    /// <summary>
    /// Written only by SetData and read by OnPurchase.
    /// </summary>
    protected MelriLor.Store.StoreProduct StoreProduct { get; set; }

    public virtual void SetData(MelriLor.Store.StoreProduct item, List<IAPStoreController.IAPImage> images)
    {
        StoreProduct = item;

        // Every UI reference is checked for null, so a prefab can leave out any of these labels or
        // containers.
        if (DescriptionString != null && DescriptionText != null)
        {
            DescriptionText.SetText(DescriptionString);
        }

        if (RegularTitle != null)
        {
            var regularTitle= PremiumCurrencyStoreProduct.GetRegularAmount(StoreProduct).ToString(ButtonAmountFormat);

            RegularTitle.SetText(regularTitle);
        }


        //set optional sales amount and activate sales container
        if (item.OnSale)
        {
            if (SalesContainer != null)
            {
                SalesContainer.SetActive(true);
            }

            // The sale amount is looked up with the product's own identifier and overwrites every
            // GetTitles entry.
            var salesTitle = PremiumCurrencyStoreProduct.GetSalesAmountForProductIdentifier(StoreProduct, StoreProduct.PurchaseInformation.ProductIdentifier).ToString(ButtonAmountFormat);
            foreach (var titleText in GetTitles)
            {
                if (titleText != null)
                {
                    titleText.SetText(salesTitle);
                }
            }
        }
        //set optional regular amount but deactivates the rest
        else
        {
            if (SalesContainer != null)
            {
                SalesContainer.SetActive(false);
            }
            var regularTitle= PremiumCurrencyStoreProduct.GetRegularAmount(StoreProduct).ToString(ButtonAmountFormat);
            foreach (var titleText in GetTitles)
            {
                if (titleText != null)
                {
                    titleText.SetText(regularTitle);
                }
            }
        }

        if (Price != null)
        {
            // Without pricing data the label is cleared, so it never keeps the price of a product
            // shown earlier.
            if (StoreProduct.PurchaseInformation != null && StoreProduct.PurchaseInformation.Pricing != null)
            {
                Price.text = StoreProduct.PurchaseInformation.Pricing.GetLocalisedPrice();
            }
            else
            {
                Price.text = string.Empty;
            }
        }

        // Display the hot deal icon if applicable.
        if (HotDealContainer != null)
        {
            HotDealContainer.SetActive(PremiumCurrencyStoreProduct.IsHotDeal(StoreProduct));
        }
    }

    /// <summary>
    /// Returns the sprite whose Name equals key, or null if nothing matches; with duplicate names,
    /// List.Find gives back the first one.
    /// </summary>
    private Sprite GetImage(List<IAPStoreController.IAPImage> images, string key)
    {
        var image = images.Find(x => x.Name == key);
        if (image != null)
        {
            return image.Image;
        }

        return null;
    }

    public virtual void OnPurchase()
    {
        // Only the Offline state is refused here; any other network state proceeds to the
        // purchase.
        if (NetworkState.CurrentState == NetworkState.Status.Offline)
        {
            MessagePopup.ShowOfflineMessage();
            return;
        }

        // The loading popup has no buttons, so the store's answer closes it when the purchase
        // finishes or fails.
        MessagePopup.ShowMessageNoButtons("Misc_Loading", "Misc_Loading");
        // The callback ignores both of its arguments, so a success and a failure close the popup
        // in the same way.
        MelriLor.Core.Singleton<MelriLor.Store.StoreManager>.Instance.PurchaseProduct(this.StoreProduct, (product, purchased) => MessagePopup.Instance.Popup.ClosePopup());
    }
    public void OpenOfferwall()
    {
        // Hands the request to the shop's IAP controller through the ShopManager singleton.
        ShopManager.Instance.iapController.OpenOfferwall();
    }
}

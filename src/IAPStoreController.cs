using System;
using System.Collections.Generic;
using MelriLor.Core;
using MelriLor.Store;
using UnityEngine;

public class IAPStoreController : MonoBehaviour
{
    [Serializable]
    public class IAPImage
    {
        public string Name;
        public Sprite Image;
    }

    /// <summary>
    /// The shop's buttons, shown with the store's products in order.
    /// </summary>
    public IAPPurchaseObjectController[] Buttons;
    public List<IAPImage> Images;

    /// <summary>
    /// The offerwall's panel.
    /// </summary>
    public GameObject Offerwall;

    private void Start()
    {
        List<StoreProduct> products = Singleton<StoreManager>.Instance.Catalogue;
        for (int i = 0; i < Buttons.Length && i < products.Count; i++)
        {
            Buttons[i].SetData(products[i], Images);
        }
    }

    public void OpenOfferwall()
    {
        Offerwall.SetActive(true);
    }
}

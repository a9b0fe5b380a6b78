/*
 * Shows a product's store price in a label. The label is cleared and registered with IAPManager on
 * enable, and deregistered on disable unless the application is quitting.
 */
using Galretix.Framework.Util;
using UnityEngine;
using UnityEngine.UI;

public class IAPPriceTag : MonoBehaviour 
{
    [SerializeField] private Text priceLabel;
    [SerializeField] private string productId;

    private bool isApplicationQuiting;

    private void OnEnable()
    {
        priceLabel.text = string.Empty;
        IAPManager.Instance.RegisterForPriceUpdate(productId, UpdatePrice);
    }

    private void OnDisable()
    {
        if (isApplicationQuiting)
        {
            return;
        }

        IAPManager.Instance.DeRegisterForPriceUpdate(productId, UpdatePrice);
    }

    private void OnApplicationQuit()
    {
        isApplicationQuiting = true;
    }

    private void UpdatePrice(string price)
    {
        priceLabel.text = price;
    }
}

/*
 * Buys a dog in the store: PurchaseDog asks InAppPurchaseManager for the dog's productId and hands
 * the outcome, with the dog, to the callback.
 */
using System;
using TalreNia.MobileSP;
using UnityEngine;

public class DiDPurchase : MonoBehaviour
{
    public void PurchaseDog(DogItem dog, Action<bool, DogItem> callback)
    {
        InAppPurchaseManager.instance.BuyProduct(dog.productId, success =>
        {
            if (callback != null)
                callback(success, dog);
        });
    }
}

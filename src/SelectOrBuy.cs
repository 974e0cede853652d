/*
 * Sets the gallery's buttons for the dog under the scroll snap. Owned dogs get the select button
 * and play icon, while unowned visible ones get the buy button with its store price.
 */
using TalreNia.MobileSP;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class SelectOrBuy : MonoBehaviour
{
    [SerializeField] private Button selectOrBuyBtn;
    [SerializeField] Sprite nok;
    [SerializeField] Sprite ok;
    [SerializeField] Sprite price;
    [SerializeField] Image playImg;
    [SerializeField] private Text currencyTxt;
    [SerializeField] HorizontalScrollSnap scrollSnap;
    [SerializeField] DogItems dogItems_SO;
    [SerializeField] GameManager gameManager;

    int _lastSnappedIndex = -1;
    public GameObject buyBtn;
    List<DogItem> _dogList = new List<DogItem>();

    private void OnEnable()
    {
        // Snap child indices address this filtered list, so the gallery must hold the same dogs in
        // the same order. The list is rebuilt on each enable, and the last snapped dog is
        // refreshed.
        _dogList = dogItems_SO.list.FindAll(d => !d.unusable);
        if (_lastSnappedIndex >= 0 && _dogList.Count > _lastSnappedIndex)
             UpdateButton(_dogList[_lastSnappedIndex]);
    }
    void Update()
    {
        // Refreshes only when the snapped child changes.
        if (_lastSnappedIndex != scrollSnap.LastSelectedChild)
        {
            _lastSnappedIndex = scrollSnap.LastSelectedChild;
            UpdateButton(_dogList[_lastSnappedIndex]);

        }
    }
    public void UpdateButton(DogItem dog)
    {
        playImg.enabled = dog.Buyed;
        selectOrBuyBtn.interactable = dog.Buyed;
        selectOrBuyBtn.gameObject.SetActive(dog.Buyed);
        // A hidden dog that is not yet owned gets neither button.
        buyBtn.SetActive(!dog.Buyed && !dog.hidden);
        currencyTxt.text = InAppPurchaseManager.instance.GetPriceString(dog.productId);
    }
}

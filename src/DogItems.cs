/*
 * The dogs of the game. SaveItems writes the ids of the owned dogs to PlayerPrefs "DogItems" as a
 * comma-separated list ("1,4,7"), the string that SaveManager sends to the cloud, and raises
 * OnSkinAdded so the skin watchers check. RestoreItems() marks owned the dogs that the saved
 * string lists, when the game starts. RestoreItems(string) does the same with a cloud string: it
 * never un-owns a dog, skips every entry that names no dog (such as "Default", sent when nothing
 * was saved), then saves.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

[Serializable]
public class DogItems : MultiItemSO
{
    private const string PrefsKey = "DogItems";

    public List<DogItem> list = new List<DogItem>();

    [field: NonSerialized]
    public event Action OnSkinAdded;

    public DogItems()
    {
    }

    public override void Add(BaseC item)
    {
        list.Add((DogItem)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((DogItem)item);
    }

    public DogItem GetFromId(int id)
    {
        return GetFromId(list, id);
    }

    public void SaveItems()
    {
        List<string> owned = new List<string>();
        foreach (DogItem dog in list)
        {
            if (dog.Buyed)
                owned.Add(dog.id.ToString(CultureInfo.InvariantCulture));
        }

        PlayerPrefs.SetString(PrefsKey, string.Join(",", owned));
        PlayerPrefs.Save();

        if (OnSkinAdded != null)
            OnSkinAdded();
    }

    public void RestoreItems()
    {
        if (PlayerPrefs.HasKey(PrefsKey) && BuyListed(PlayerPrefs.GetString(PrefsKey)) && OnSkinAdded != null)
            OnSkinAdded();
    }

    public void RestoreItems(string items)
    {
        BuyListed(items);
        SaveItems();
    }

    // Marks owned every dog whose id the string lists; tells whether one was not owned before.
    private bool BuyListed(string items)
    {
        bool added = false;
        if (string.IsNullOrEmpty(items))
            return added;

        foreach (string entry in items.Split(','))
        {
            int id;
            if (!int.TryParse(entry.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                continue;

            DogItem dog = list.Find(d => d.id == id);
            if (dog != null && !dog.Buyed)
            {
                dog.Buy();
                added = true;
            }
        }

        return added;
    }
}

/*
 * Packs the best score and dog items from PlayerPrefs into a serialized string dictionary, and
 * restores them from such bytes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Save manages all saving and loading of the player data like. Bestscore and DogItems (Tags)
/// </summary>
public static class SaveManager
{
    public static System.Action OnRestored;
    public static System.Action OnSaved;

    /// <summary>
    /// Collects Game Data to be saved
    /// </summary>
    public static byte[] GetData()
    {
        // Missing entries fall back to 0 and "Default", so both keys are always present in the
        // dictionary.
        var bestScore = 0;

        if (PlayerPrefs.HasKey("BestScore"))
            bestScore = PlayerPrefs.GetInt("BestScore");

        var dogitems = "Default";

        if (PlayerPrefs.HasKey("DogItems"))
            dogitems = PlayerPrefs.GetString("DogItems");

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("BestScore", bestScore.ToString());
        dic.Add("DogItems", dogitems);

        return Extension.ObjectToByteArray(dic);
    }

    /// <summary>
    /// Restores Game Data
    /// </summary>
    public static void RestoreData(byte[] data)
    {
        try
        {
            // If the bytes do not hold a string dictionary, dic is null and the first lookup
            // throws; the catch logs it and OnRestored is not raised.
            Dictionary<string, string> dic = Extension.ByteArrayToObject(data) as Dictionary<string, string>;
            Debug.LogWarning(string.Format("RESTORE DATA :  Bestscore {0} DogItems {1}", int.Parse(dic["BestScore"]), dic["DogItems"]));

            int bestScore = int.Parse(dic["BestScore"]);
            // The best score only rises: with 120 stored, a restored 90 keeps 120, while a
            // restored 150 saves 150 and passes it to GameManager.
            if (PlayerPrefs.GetInt("BestScore") < bestScore)
            {
                PlayerPrefs.SetInt("BestScore", bestScore);
                GameManager.SetBestScore(bestScore);
            }
            PlayerPrefs.Save();
            
            // Unlike the score, dog items are handed over whatever their value.
            GameManager.DogItems.RestoreItems(dic["DogItems"]);
            if (OnRestored != null)
                OnRestored();
        }
        catch (System.Exception e)
        {
            Debug.LogError("RestoreData failed " + e.Message);
        }
    }
}

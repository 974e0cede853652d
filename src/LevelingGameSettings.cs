/*
 * Defines three slot settings keyed by the names in SettingsRef. The constructor adds one setting
 * per enum value. UpdateSettings adds only the names that settings lacks, so a value appended to
 * the enum reaches existing objects without duplicating old entries.
 */
using Doozy.Engine.UI;
using Doozy.Engine.UI.Settings;
using System;
using UnityEngine;


[Serializable]
public class LevelingGameSettings : GameSetting
{
    public enum SettingsRef
    {
        PlayerFirstJRSlot,
        PlayerSecondJRSlot,
        PlayerThirdJRSlot
    }

    public LevelingGameSettings()
    {
        gameSettingType = "LevelingGameSettings";

        int total = Enum.GetValues(typeof(SettingsRef)).Length;
        // The loop casts 0 to n-1 to SettingsRef, so the enum values must stay contiguous from
        // zero.
        for (int i = 0; i < total; i++)
        {
            AddSetting(GetSettingPrefab((SettingsRef)i));
        }
    }

    public override void UpdateSettings()
    {
        int total = Enum.GetValues(typeof(SettingsRef)).Length;


        for (int i = 0; i < total; i++)
        {
            if (settings.Exists(s => s.refName == ((SettingsRef)i).ToString()) == false)
            {
                AddSetting(GetSettingPrefab((SettingsRef)i));
            }
        }
    }

    private Setting GetSettingPrefab(SettingsRef reference)
    {
        // The first argument runs 0, 10 and 20 across the three slots.
        switch (reference)
        {

            case SettingsRef.PlayerFirstJRSlot: return new Setting(0, "Player first jinrai slot", SettingsRef.PlayerFirstJRSlot.ToString());
            case SettingsRef.PlayerSecondJRSlot: return new Setting(10, "Player second jinrai slot", SettingsRef.PlayerSecondJRSlot.ToString());
            case SettingsRef.PlayerThirdJRSlot: return new Setting(20, "Player third jinrai slot", SettingsRef.PlayerThirdJRSlot.ToString());

            default: throw new Exception();
        }
    }
}

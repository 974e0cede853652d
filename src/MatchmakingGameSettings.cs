/*
 * Defines three matchmaking settings keyed by the names in SettingsRef. The constructor adds one
 * setting per enum value, and UpdateSettings adds only the names missing from settings, so a value
 * appended later reaches existing objects without duplicates.
 */
using Doozy.Engine.UI;
using Doozy.Engine.UI.Settings;
using System;
using UnityEngine;


[Serializable]
public class MatchmakingGameSettings : GameSetting
{
    public enum SettingsRef
    {
        PlayerLevelRange,
        BotMeetRndMinFight,
        BotMeetRndMaxFight
    }

    public MatchmakingGameSettings()
    {
        gameSettingType = "MatchmakingGameSettings";

        int total = Enum.GetValues(typeof(SettingsRef)).Length;
        for (int i = 0; i < total; i++)
        {
            AddSetting(GetSettingPrefab((SettingsRef)i));
        }
    }

    public override void UpdateSettings()
    {
        int total = Enum.GetValues(typeof(SettingsRef)).Length;


        // Casting 0 to n-1 relies on the enum values being contiguous from zero; an explicit value
        // would break the lookup or hit the default throw.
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
        // The first arguments are 20, 4 and 8; refName is the enum name, which UpdateSettings
        // matches on.
        switch (reference)
        {
            case SettingsRef.PlayerLevelRange: return new Setting(20, "Player ILvl range", SettingsRef.PlayerLevelRange.ToString());
            case SettingsRef.BotMeetRndMinFight:return new Setting(4,"Minimum fight to meet IA", SettingsRef.BotMeetRndMinFight.ToString());
            case SettingsRef.BotMeetRndMaxFight: return new Setting(8, "Minimum fight to meet IA", SettingsRef.BotMeetRndMaxFight.ToString());


            default: throw new Exception();
        }
    }
}

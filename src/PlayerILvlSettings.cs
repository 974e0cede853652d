/*
 * Defines sixteen point settings for hammers, shields, max stat and Jinrai, keyed by the names in
 * SettingsRef. The constructor adds one setting per enum value. UpdateSettings adds only the names
 * missing from settings, so values appended to the enum reach objects built before them.
 */
using Doozy.Engine.UI.Settings;
using System;
using UnityEngine;

[Serializable]
public class PlayerILvlSettings : GameSetting
{

    /// <summary>
    /// Entry order matters here. The loops cast 0 to n-1, so the values must stay contiguous from
    /// zero, and each value needs a case in GetSettingPrefab or the default throw fires.
    /// </summary>
    public enum SettingsRef
    {
        UselessHammerPoints,
        CommonHammerPoints,
        RareHammerPoints,
        FantasticHammerPoints,
        LegendaryHammerPoints,
        SignatureHammerPoints,
        UselessShieldPoints,
        CommonShieldPoints,
        RareShieldPoints,
        FantasticShieldPoints,
        LegendaryShieldPoints,
        SignatureShieldPoints,
        MaxStatPoints,
        JinraiSlotPoints,
        JinraiLevelPoints,
        JinraiInvocationPoints,
    }

    public PlayerILvlSettings()
    {
        // This string is what GameSettings.GetSettingFromType matches to find this object.
        gameSettingType = "PlayerILvlSettings";

        int total = Enum.GetValues(typeof(SettingsRef)).Length;
        for (int i = 0; i < total; i++)
        {
            AddSetting(GetSettingPrefab((SettingsRef)i));
        }
    }
    public override void UpdateSettings()
    {
        int total = Enum.GetValues(typeof(SettingsRef)).Length;

        // Existing entries are left untouched; only absent refNames get a freshly built setting.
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
        // Each case passes a number, a label and the enum name as refName, which UpdateSettings
        // matches on.
        switch (reference)
        {
            // Hammer tiers step by 5, from 5 for Useless up to 30 for Signature.
            case SettingsRef.UselessHammerPoints: return new Setting(5, "Useless Hammer points", SettingsRef.UselessHammerPoints.ToString());
            case SettingsRef.CommonHammerPoints: return new Setting(10, "Common Hammer points", SettingsRef.CommonHammerPoints.ToString());
            case SettingsRef.RareHammerPoints: return new Setting(15, "Rare Hammer points", SettingsRef.RareHammerPoints.ToString());
            case SettingsRef.FantasticHammerPoints: return new Setting(20, "Fantastic Hammer points", SettingsRef.FantasticHammerPoints.ToString());
            case SettingsRef.LegendaryHammerPoints: return new Setting(25, "Legendary Hammer points", SettingsRef.LegendaryHammerPoints.ToString());
            case SettingsRef.SignatureHammerPoints: return new Setting(30, "Signature Hammer points", SettingsRef.SignatureHammerPoints.ToString());

            // Shield tiers use the same 5 to 30 steps as the hammer tiers.
            case SettingsRef.UselessShieldPoints: return new Setting(5, "Useless Shield points", SettingsRef.UselessShieldPoints.ToString());
            case SettingsRef.CommonShieldPoints: return new Setting(10, "Common Shield points", SettingsRef.CommonShieldPoints.ToString());
            case SettingsRef.RareShieldPoints: return new Setting(15, "Rare Shield points", SettingsRef.RareShieldPoints.ToString());
            case SettingsRef.FantasticShieldPoints: return new Setting(20, "Fantastic Shield points", SettingsRef.FantasticShieldPoints.ToString());
            case SettingsRef.LegendaryShieldPoints: return new Setting(25, "Legendary Shield points", SettingsRef.LegendaryShieldPoints.ToString());
            case SettingsRef.SignatureShieldPoints: return new Setting(30, "Signature Shield points", SettingsRef.SignatureShieldPoints.ToString());

            case SettingsRef.MaxStatPoints: return new Setting(2, "MaxStat equipment points", SettingsRef.MaxStatPoints.ToString());

            case SettingsRef.JinraiSlotPoints: return new Setting(15, "Jinrai unlock slot points", SettingsRef.JinraiSlotPoints.ToString());
            case SettingsRef.JinraiLevelPoints: return new Setting(2, "Jinrai level points", SettingsRef.JinraiLevelPoints.ToString());
            case SettingsRef.JinraiInvocationPoints: return new Setting(10, "Invocation points", SettingsRef.JinraiInvocationPoints.ToString());



            // Reached only by a value outside the enum, such as an out-of-range int cast in.
            default: throw new Exception();
        }
    }
}

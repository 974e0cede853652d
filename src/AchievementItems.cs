/*
 * Holds achievement entries in a typed list, turns that list into bytes and back through
 * ObjectSerializer, and finds entries by id or by rank name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementItems : MultiItemSO
{
    public List<AchievementItem> list = new List<AchievementItem>();

    public AchievementItems()
    {

    }

    protected override void RestoreSet(object so)
    {
        base.RestoreSet(so);
    }

    public override void Add(BaseC item)
    {
        list.Add((AchievementItem)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((AchievementItem)item);
    }

    public override byte[] SerializeSet()
    {
        return ObjectSerializer.ObjectToByteArray(list);
    }

    public override void DeserializeSet(byte[] data)
    {
        list = (List<AchievementItem>)ObjectSerializer.ByteArrayToObject(data);
    }

    public AchievementItem GetFromId(int id)
    {
        return GetFromId(list, id);
    }


    public AchievementItem GetRankAchievement(string rankName)
    {
        // The first entry in list order wins, and the test is whether the lowercased entry name
        // occurs inside the lowercased rank name, so "Gold III" matches an entry named "gold".
        return list.Find(match => match.watcherType == "RankWatcher" && rankName.ToLower().Contains(match.name.ToLower()));
    }


}

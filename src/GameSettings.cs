/*
 * Holds game settings of mixed subclasses in one list and looks them up by their type string.
 */
using System.Collections.Generic;


public class GameSettings : MultiItemSO
{

    public List<GameSetting> list = new List<GameSetting>();

    public GameSettings()
    {
    }

    protected override void RestoreSet(object so)
    {
        base.RestoreSet(so);
    }

    public override void Add(BaseC item)
    {
        list.Add((GameSetting)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((GameSetting)item);
    }

    public GameSetting GetSettingFromType(string type)
    {
        // Returns the first match, such as "LevelingGameSettings", or null if none matches.
        return list.Find(s => s.gameSettingType == type);
    }
}

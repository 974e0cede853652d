/*
 * Runs the achievements. It holds the AchievementItems asset; at Start it brings each item up to
 * date with its Play Games achievement, then gets the watcher of each unfinished item watched in
 * the main scene and starts it (nothing else starts watchers). GetAchievement gives the Play Games
 * achievement of an id. UpdateAchievement reports steps to Play Games, updates the item, ends the
 * item's watcher once the achievement is complete, and calls back true only for the report that
 * completes it (false for any other).
 */
using System;
using System.Collections.Generic;
using BKWatcher;
using GooglePlayGames.BasicApi;
using UnityEngine;

public class AchievementBase : MonoBehaviour
{
    public static AchievementBase instance;

    public AchievementItems achievementItems;

    private readonly Dictionary<string, Watcher> _watchers = new Dictionary<string, Watcher>();

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        foreach (AchievementItem item in achievementItems.list)
        {
            Achievement achievement = GetAchievement(item.unicID);
            item.SimpleUpdate(GetProgression(achievement), achievement.IsUnlocked);

            if (item.Ended || item.watchingLocation != Watcher.WatchLocation.Main || _watchers.ContainsKey(item.unicID))
                continue;

            Watcher watcher = item.GetWatcher();
            if (watcher == null)
                continue;

            _watchers.Add(item.unicID, watcher);
            watcher.StartWatching();
        }
    }

    private void OnDestroy()
    {
        foreach (Watcher watcher in _watchers.Values)
            watcher.EndWatching();
        _watchers.Clear();
    }

    public Achievement GetAchievement(string id)
    {
        return Achievement.Load(id);
    }

    public void UpdateAchievement(object achievement, int steps, Action<bool> callBack)
    {
        Achievement playGamesAchievement = (Achievement)achievement;
        bool completed = playGamesAchievement.Increment(steps);

        AchievementItem item = achievementItems.list.Find(i => i.unicID == playGamesAchievement.Id);
        if (item != null)
            item.SimpleUpdate(GetProgression(playGamesAchievement), playGamesAchievement.IsUnlocked);

        if (playGamesAchievement.IsUnlocked)
        {
            Watcher watcher;
            if (_watchers.TryGetValue(playGamesAchievement.Id, out watcher))
            {
                _watchers.Remove(playGamesAchievement.Id);
                watcher.EndWatching();
            }
        }

        if (callBack != null)
            callBack(completed);
    }

    private static float GetProgression(Achievement achievement)
    {
        return (float)achievement.CurrentSteps / achievement.TotalSteps;
    }
}

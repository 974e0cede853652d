/*
 * Acts as a base type for objects that fire a callback once an achievement condition holds.
 * GetWatcher builds a concrete watcher from its type name through reflection, passing it the
 * attribute strings and the callback. StartWatching hooks CheckAchievementConditions onto the
 * subclass's value source and checks once at once. Each check raises ConditionsComplete when
 * CheckConditions is true, and EndWatching removes the hook.
 */
using System;
using UnityEngine;

namespace BKWatcher
{
    /// <summary>
    /// Use to check a specific Achievement condition
    /// </summary>
    public abstract class Watcher
    {
        private event Action ConditionsComplete;

        public enum WatchLocation
        {
            Main,
            None
        }

        public enum Tag
        {
            Level,
            Games,
            Rank,
            Spirits,
            Forge,
            Weapons,
            Shields,
        }

        public Watcher(Action onConditionComplete)
        {
            // Subscribing here means the callback given at construction is always attached before
            // any check can run.
            SubscribeConditionComplete(onConditionComplete);
        }

        #region Builder Function

        /// <param name="watcherStringType"> Class Name (type) : "BKWatcher.AchievementUniqueWatcher" = Watcher Type </param>
        public static Watcher GetWatcher(Action onConditionComplete, string watcherStringType, string[] attributes)
        {
            Watcher watcher = null;

            // A null callback yields null without creating anything.
            if (onConditionComplete != null)
            {
                try
                {
                    // Type.GetType needs the namespace-qualified name, plus the assembly name for
                    // types outside the calling assembly. An unknown name makes CreateInstance
                    // throw, and the catch turns that into a null result.
                    Type type = Type.GetType(watcherStringType);
                    // Concrete watchers must expose a constructor taking (string[], Action) in
                    // this order.
                    watcher = (Watcher)Activator.CreateInstance(type, attributes, onConditionComplete);

                }
                catch (Exception e)
                {
                    watcher = null;
                    Debug.LogError("Can't get watcher : " + e.Message + "\n" + e.StackTrace);
                }
            }

            return watcher;
        }

        #endregion

        #region Watching Function
        /// <param name="onConditionComplete"> Will be called if AchievementValues are valid.</param>
        public void SubscribeConditionComplete(Action onConditionComplete)
        {
            if (onConditionComplete != null)
            {
                ConditionsComplete += onConditionComplete;
            }
        }

        public virtual void StartWatching()
        {
            SubscribeWatchingValue(CheckAchievementConditions);
            // The immediate check lets an already-met condition fire without waiting for the value
            // to change.
            CheckAchievementConditions();
        }

        protected abstract void SubscribeWatchingValue(Action checkAchievement);

        protected virtual void CheckAchievementConditions()
        {
            if (CheckConditions())
            {
                if (ConditionsComplete != null)
                {
                    // This fires on every passing check, not just the first, for as long as
                    // watching continues.
                    ConditionsComplete();
                }
            }

        }

        protected abstract bool CheckConditions();

        public virtual void EndWatching()
        {
            UnsubscribeWatchingValue(CheckAchievementConditions);
        }

        protected abstract void UnsubscribeWatchingValue(Action checkAchievement);

        #endregion

        public abstract string GetDescription();

    }
}

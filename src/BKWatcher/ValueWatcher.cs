/*
 * Serves as a base for achievement watchers whose condition compares one numeric value against a
 * threshold. The constructor reads the threshold from attributes[0] and a ComparativeKey name from
 * attributes[1]. CheckConditions compares the subclass's WatchingValue with that threshold.
 */
using UnityEngine;
using System;
using BKComparison;

namespace BKWatcher
{
    public abstract class ValueWatcher : Watcher
    {
        protected float _triggerValue;
        protected ComparativeKey _triggerComparativeKey;

        protected abstract float WatchingValue { get; }

        public ValueWatcher(string[] attributes, Action onConditionComplete) : base(onConditionComplete)
        {
            try
            {
                _triggerComparativeKey = (ComparativeKey)Enum.Parse(typeof(ComparativeKey), attributes[1]);
                // Int32.Parse accepts "5" but throws on "5.5". On failure the error is logged, and
                // the fields keep their defaults.
                _triggerValue = Int32.Parse(attributes[0]);

            }
            catch (Exception e)
            {
                Debug.LogError("AchievementValueWatcher:Constructor: " + e.Message + "\n" + e.StackTrace);
            }
        }

        protected override bool CheckConditions()
        {
            return ComparisonTool.CheckFloatComparativeKey(_triggerComparativeKey, WatchingValue, _triggerValue);
        }
    }
}

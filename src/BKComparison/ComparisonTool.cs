/*
 * Compares a value with a trigger value by a ComparativeKey: CheckFloatComparativeKey(Greater, 5,
 * 3) is true, since 5 > 3.
 */
using System;

namespace BKComparison
{
    public static class ComparisonTool
    {
        /// <summary>
        /// Value goes left of the operator and trigger right, so Less with 2 and 3 is true.
        /// </summary>
        public static bool CheckFloatComparativeKey(ComparativeKey key, float value, float trigger)
        {
            switch (key)
            {
                case ComparativeKey.Equal:
                    // Exact equality with no tolerance; if either number is NaN, only Different
                    // gives true.
                    return value == trigger;
                case ComparativeKey.Different:
                    return value != trigger;
                case ComparativeKey.Greater:
                    return value > trigger;
                case ComparativeKey.GreaterOrEqual:
                    return value >= trigger;
                case ComparativeKey.Less:
                    return value < trigger;
                case ComparativeKey.LessOrEqual:
                    return value <= trigger;
                default:
                    // Reached only by a number cast to ComparativeKey outside its six names, such
                    // as (ComparativeKey)6.
                    throw new ArgumentOutOfRangeException("key", key, null);
            }
        }
    }
}

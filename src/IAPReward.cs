/*
 * What an achievement gives when it completes: nothing, or the dog whose id is attachmentId.
 */
using System;

[Serializable]
public class IAPReward
{
    public enum RewardType
    {
        None,
        Dog
    }

    public RewardType type = RewardType.None;
    public int attachmentId;
}

/*
 * Watches GameManager.TotalBurstMine but re-checks only when GameManager.OnStop fires, so mines
 * burst during a run reach the check once that stop event arrives.
 */
using System;

public class MineBusrtWatcher : BKWatcher.ValueWatcher
{
	public MineBusrtWatcher(string[] attributes, System.Action onConditionComplete) : base(attributes, onConditionComplete)
	{
	}

	protected override float WatchingValue {
		get {
			return GameManager.TotalBurstMine;
		}
	}

	protected override void SubscribeWatchingValue (System.Action checkAchievement)
	{
		GameManager.OnStop += checkAchievement;
	}

	protected override void UnsubscribeWatchingValue (System.Action checkAchievement)
	{
		GameManager.OnStop -= checkAchievement;
	}

	public override string GetDescription ()
	{
		return string.Empty;
	}
}

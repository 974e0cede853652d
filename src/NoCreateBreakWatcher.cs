/*
 * Reports GameManager.CurrentBrokenBox to a check that runs on each GameManager.OnStop event,
 * gated by the current score.
 */
using System;

public class NoCreateBreakWatcher : BKWatcher.ValueWatcher
{
	public NoCreateBreakWatcher (string[] attributes, System.Action onConditionComplete) : base (attributes, onConditionComplete)
	{
	}

	protected override float WatchingValue {
		get {
			int currentScore = GameManager.GetScore ();
			// Below 100 points the value is -1 instead of the box count: a score of 80 with no
			// boxes broken reports -1, while a score of 120 reports 0.
			if(currentScore < 100)
				return -1;
			return GameManager.CurrentBrokenBox;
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

/// <summary>
/// Watches the value returned by GameManager.GetDiamond and re-checks on each GameManager.OnAddGold
/// event, so only that event, and not other changes to the value, triggers a check.
/// </summary>
public class GoldWatcher : BKWatcher.ValueWatcher
{
	public GoldWatcher (string[] attributes, System.Action onConditionComplete) : base (attributes, onConditionComplete)
	{
	}

	protected override float WatchingValue {
		get {
			return GameManager.GetDiamond ();
		}
	}

	protected override void SubscribeWatchingValue (System.Action checkAchievement)
	{
		GameManager.OnAddGold += checkAchievement;
	}

	protected override void UnsubscribeWatchingValue (System.Action checkAchievement)
	{
		GameManager.OnAddGold -= checkAchievement;

	}

	public override string GetDescription ()
	{
		return string.Empty;
	}
}

/// <summary>
/// Reports a fixed value of 0 and attaches the check callback to no event, because its subscribe
/// and unsubscribe overrides are empty.
/// </summary>
public class CratesBreakerWatcher : BKWatcher.ValueWatcher
{
	public 	CratesBreakerWatcher(string[] attributes, System.Action onConditionComplete ) : base(attributes,onConditionComplete)
	{
	}

	protected override float WatchingValue {
		get {
			return 0;
		}
	}

	protected override void SubscribeWatchingValue (System.Action checkAchievement)
	{
	}

	protected override void UnsubscribeWatchingValue (System.Action checkAchievement)
	{
	}

	public override string GetDescription ()
	{
		return string.Empty;
	}
}

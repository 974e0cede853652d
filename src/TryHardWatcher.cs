/// <summary>
/// Watches GameManager.CurrentGames and re-runs the check only on GameManager.OnStop, so the value
/// is read after each stop rather than when a game starts; the description is empty.
/// </summary>
public class TryHardWatcher : BKWatcher.ValueWatcher
{
	public TryHardWatcher(string[] attributes, System.Action onConditionComplete) : base(attributes, onConditionComplete)
	{
	}

	protected override float WatchingValue {
		get {
			return GameManager.CurrentGames;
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

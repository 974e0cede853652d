/// <summary>
/// Watches the spawner's LastKilledBoss and re-runs the check on each OnBeatBoss event. Subscribe
/// and unsubscribe each call GetSpawner, so both calls must reach the same spawner for the handler
/// to be removed.
/// </summary>
public class BeatBossWatcher : BKWatcher.ValueWatcher
{
	public BeatBossWatcher (string[] attributes, System.Action onConditionComplete) : base (attributes, onConditionComplete){
	}

	protected override float WatchingValue {
		get {
			return GameManager.GetSpawner().LastKilledBoss;
		}
	}

	protected override void SubscribeWatchingValue (System.Action checkAchievement)
	{
		GameManager.GetSpawner().OnBeatBoss += checkAchievement;
	}

	protected override void UnsubscribeWatchingValue (System.Action checkAchievement)
	{
		GameManager.GetSpawner().OnBeatBoss -= checkAchievement;

	}

	public override string GetDescription ()
	{
		return string.Empty;
	}
}

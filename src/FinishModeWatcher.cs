/// <summary>
/// Watches the spawner's BossDifficulty cast to int, so the value is the enum's underlying number,
/// and re-checks each time the spawner raises OnModeFinished. The description is always an empty
/// string.
/// </summary>
public class FinishModeWatcher : BKWatcher.ValueWatcher
{
	public FinishModeWatcher (string[] attributes, System.Action onConditionComplete) : base (attributes, onConditionComplete)
	{
	}

	protected override float WatchingValue {
		get {
			return (int)GameManager.GetSpawner ().BossDifficulty;
		}
	}

	protected override void SubscribeWatchingValue (System.Action checkAchievement)
	{
		GameManager.GetSpawner ().OnModeFinished += checkAchievement;
	}

	protected override void UnsubscribeWatchingValue (System.Action checkAchievement)
	{
		GameManager.GetSpawner ().OnModeFinished -= checkAchievement;
	}

	public override string GetDescription ()
	{
		return string.Empty;
	}
}

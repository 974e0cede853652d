/*
 * Watches GameManager.TotalTap, logging it on each read, and re-checks only when
 * GameManager.OnStop fires, so taps made during a run count once that stop event is raised.
 */
using System;
using UnityEngine;

public class TapWatcher : BKWatcher.ValueWatcher
{
	public TapWatcher(string[] attributes, System.Action onConditionComplete) : base(attributes, onConditionComplete)
	{
	}

	protected override float WatchingValue {
		get {
			Debug.Log("TAP TAP  " +GameManager.TotalTap);
			return GameManager.TotalTap;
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

/*
 * Counts owned dog skins that are hidden, leaving out the item with id 1, and re-checks whenever
 * DogItems raises OnSkinAdded, so buying a visible skin triggers a check without changing the
 * count. Each read scans the full list and logs the result.
 */
using System.Collections.Generic;
using UnityEngine;

public class HidenSkinWatcher : BKWatcher.ValueWatcher
{
	public HidenSkinWatcher(string[] attributes, System.Action onConditionComplete) : base(attributes, onConditionComplete)
	{
	}

	protected override float WatchingValue {
		get {
			List<DogItem> buyedSkin = GameManager.DogItems.list.FindAll (d => d.buyed && d.id != 1 && d.hidden);
			Debug.Log (" HidenSkinWatcher " + buyedSkin.Count);
			return buyedSkin.Count;
		}
	}

	protected override void SubscribeWatchingValue (System.Action checkAchievement)
	{
		GameManager.DogItems.OnSkinAdded += checkAchievement;
	}

	protected override void UnsubscribeWatchingValue (System.Action checkAchievement)
	{
		GameManager.DogItems.OnSkinAdded -= checkAchievement;
	}

	public override string GetDescription ()
	{
		return string.Empty;
	}
}

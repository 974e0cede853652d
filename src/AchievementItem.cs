using System;
using UnityEngine;
using BKWatcher;

[System.Serializable]
public class AchievementItem : BaseC {

	public string unicID; //id ios/android, nécessaire au unlock et au complete
	private string _name; //nom de l'achievement
	private string _description; // description
	private float _progression; // progression entre 0 et 1
	private bool _ended; // complété ou non

	public string watcherType; // type du watcher  permettant la complétion
	public string[] watcherAttributes; // attributs d'instanciation du watcher

	public Watcher.WatchLocation watchingLocation;

	public IAPReward reward = new IAPReward();

	#region getter

	public string AchievementName
	{
		get { return _name; }
	}

	public string Description
	{
		get { return _description; }
	}

	public float Progression
	{
		get { return _progression; }
	}

	public bool Ended
	{
		get { return _progression >= 1 || _ended; }
	}

	#endregion

	// mise à jour du status
	public void FullUpdate(string name, string description, float progression, bool ended)
	{
		_name = name;
		_description = description;
		_progression = progression;
		_ended = ended;
	}

	// mise à jour du status
	public void SimpleUpdate(float progression, bool ended)
	{
		_progression = progression;
		_ended = ended;
	}

	// demande la création d'un watcher permettant la complétion de l'achievement
	public Watcher GetWatcher ()
	{
		return Watcher.GetWatcher(OnConditionsComplete, watcherType, watcherAttributes);
	}

	// appelé depuis le watcher
	private void OnConditionsComplete()
	{
		var tryGiveReward = reward.type != IAPReward.RewardType.None ?
			(Action<bool>) TryGetReward :
			null;

		Debug.Log("On condition completed");

		var achi = AchievementBase.instance.GetAchievement(unicID);

		UpdateAchievement(achi, 1, tryGiveReward);
	}


	// Met à jour l'achievement sur le store
	protected void UpdateAchievement(object achievement, int steps = 1, Action<bool> callBack = null)
	{
		// On obtient l'objet de la classe AchievementBase selon notre platforme et on met à jour l'achievement
		AchievementBase.instance.UpdateAchievement(achievement, steps, callBack);
	}

	// Tente de donner la récompense
	private void TryGetReward(bool success)
	{
		if (success && reward.type == IAPReward.RewardType.Dog)
		{
			// Unlock the dog if the completed achievement unlocks one
			var item = GameManager.DogItems.GetFromId(reward.attachmentId);
			item.Buy();

			GameManager.DogItems.SaveItems();
		}
	}
}

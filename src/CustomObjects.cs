/*
 * Serializable data classes for game content and tuning values. BaseC gives each item an id, a
 * name and asset fields, and loads Resources assets from paths built from the runtime type name,
 * the item name and a field name; DogItem instead picks named sprites from one sheet. GameSetting
 * keeps Setting entries that are looked up by refName. Each subclass fills that list with one
 * default per member of its SettingsRef enum, and UpdateSettings later appends only the missing
 * ones, so edited values survive. Setting stores an int, float or bool, with a type string naming
 * the field in use.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using System.Linq;
using System;

/// <summary>
/// Shared fields for content items; subclasses inherit the Resources loaders, so their own runtime
/// type name becomes the first folder of the path.
/// </summary>
[System.Serializable]
public class BaseC  {
	public int id;
	public string name;
	public string assetBundle;
	public string path;
	public bool isDefault;

	/// <summary>
	/// Sets id to -1 and sets name and assetBundle to empty strings; path and isDefault keep their
	/// language defaults, null and false.
	/// </summary>
	public BaseC(){
		id = -1;
		name = string.Empty;
		assetBundle = string.Empty;
	}

	public string Name{ get { return name; } set { name = value; } }

	/// <summary>
	/// Builds the path from the runtime type, not from BaseC: a DogItem named blue asking for icon
	/// loads 'DogItem/blue/icon'.
	/// </summary>
	public T GetObject<T>(string fieldName) where T : UnityEngine.Object
	{
		return Resources.Load<T>(this.GetType().Name + "/" + this.name + "/" + fieldName);
	}

	/// <summary>
	/// Like the one-argument overload, but the caller gives the first folder; the middle folder is
	/// still this item's name.
	/// </summary>
	public T GetObject<T>(string typeName,string fieldName) where T : UnityEngine.Object
	{
		return Resources.Load<T>(typeName + "/" + this.name + "/" + fieldName);
	}

	/// <summary>
	/// Takes all three path parts from the caller, so no field of this item is used.
	/// </summary>
	public T GetObject<T>(string typeName,string specName,string fieldName) where T : UnityEngine.Object
	{
		return Resources.Load<T>(typeName + "/" + specName + "/" + fieldName);
	}

	/// <summary>
	/// Loads from the path field exactly as stored, with no type or name folders added.
	/// </summary>
	public T GetPathObject<T>() where T : UnityEngine.Object
	{
		return GetPathObject<T>(this.path);
	}

	public T GetPathObject<T>(string customPath) where T : UnityEngine.Object
	{
		return Resources.Load<T>(customPath);
	}

	/// <summary>
	/// MemberwiseClone copies fields shallowly, so reference fields stay shared: a cloned
	/// BossPattern keeps the same patternOrder list, and changing it in one object changes it in
	/// both.
	/// </summary>
	public virtual BaseC Clone()
	{
		return (BaseC)this.MemberwiseClone();
	}
}

[System.Serializable]
public class Boss : BaseC {

	public Boss(){

	}
}

/// <summary>
/// Boss tuning data; fields with initialisers keep those values until serialized data replaces
/// them, e.g. forwardStep 0.5 and backwardStep 0.25.
/// </summary>
[System.Serializable]
public class BossPattern : BaseC
{
	public int bossId;
	public Difficulty difficulty;
	public Difficulty patternType;
	public float maxHealth;
	public float interval;
	public float moveSpeed;
	public float waitForMove;
	public float attackDelay;
	public int targetCount;
	public float timeBtwTarget;
	public float timeBetweenReturn;
	public int patternBeforeBoss;
	public bool randomOrder;
	public float timeToForward = 1.5f;
	public float timeToBackward = 1.5f;

	public float forwardStep = 0.5f;
	public float backwardStep = 0.25f;

	public float maxHeight = 3.24f;
	public float minHeight = -1.84f;

	/// <summary>
	/// Starts as an empty list, so a freshly constructed pattern does not hold null here.
	/// </summary>
	public List<int> patternOrder = new List<int>();
}

[System.Serializable]
public class CreditElement : BaseC{
	/// <summary>
	/// A new element starts as None, with empty text and no image.
	/// </summary>
	public enum Type{
		TextOnly,ImageOnly,ImageText,None
	}


	public Sprite image;
	[TextArea]
	public string text = string.Empty;
	public Type type = Type.None;
}



/// <summary>
/// Dog skin item. Price is serialized but read-only from code through Price, while buyed is
/// internal, so code in the same assembly, such as the skin watchers, reads it directly.
/// </summary>
[System.Serializable]
public class DogItem : BaseC {

	[SerializeField]
	private int price;
	[SerializeField]
	internal bool buyed;

	public string productId;
	public int productIdIndex;

	public bool hidden;
	public bool unusable;

	public DogItem(){
		
	}

	/// <summary>
	/// Body, Hurt and Head each load the dogSheet sheet afresh and pick the sprite named body, hurt
	/// or normal; Head maps to normal.
	/// </summary>
	public Sprite Body {
		get {
			return LoadDogElement ("dogSheet", "body");
		}
	}

	public Sprite Hurt {
		get {
			return LoadDogElement ("dogSheet", "hurt");
		}
	}

	public Sprite Head {
		get {
			return LoadDogElement ("dogSheet", "normal");
		}
	}

	public bool Buyed {
		get {
			return buyed;
		}
	}

	public int Price {
		get {
			return price;
		}
	}

	/// <summary>
	/// Only sets buyed to true and saves nothing, which is why the achievement reward calls
	/// DogItems.SaveItems right after Buy.
	/// </summary>
	public void Buy() {
		this.buyed = true;
	}

	// Fonction spécifique aux dogs qui vont chercher dans un sprite sheets
	private Sprite LoadDogElement(string fieldName, string spriteName)
	{
		// LoadAll returns every sprite at 'DogItem/<name>/dogSheet'. First throws if no sprite is
		// named spriteName, including when nothing loads. The catch then logs the path with the
		// sprite name and falls through to return null.
		try {
			var sprites = Resources.LoadAll<Sprite> (this.GetType ().Name + "/" + this.name + "/" + fieldName);
			return sprites.First (s => s.name.Equals (spriteName));
		} catch (System.Exception) {
			Debug.Log (this.GetType ().Name + "/" + this.name + "/" + fieldName + " " + spriteName);
		}
		return null;
	}
}

/// <summary>
/// Twenty-four int settings: a minimum and a maximum for each of TapTap, Shape and Slice at Easy,
/// Normal, Hard and Expert.
/// </summary>
[System.Serializable]
public class DrawGameplaySettings : GameSetting
{
	public enum SettingsRef{
		MinEasyTapTap,MaxEasyTapTap,
		MinNormalTapTap,MaxNormalTapTap,
		MinHardTapTap,MaxHardTapTap,
		MinExpertTapTap,MaxExpertTapTap,

		MinEasyShape,MaxEasyShape,
		MinNormalShape,MaxNormalShape,
		MinHardShape,MaxHardShape,
		MinExpertShape,MaxExpertShape,

		MinEasySlice,MaxEasySlice,
		MinNormalSlice,MaxNormalSlice,
		MinHardSlice,MaxHardSlice,
		MinExpertSlice,MaxExpertSlice
	}

	public DrawGameplaySettings(){
		// The base constructor runs first and stores GameSetting's name, so this line replaces it
		// with the subclass name.
		gameSettingType = typeof(DrawGameplaySettings).Name;

		// Casting 0 to Length-1 to SettingsRef relies on the members keeping their implicit values
		// 0, 1, 2 and so on with no gaps; an explicit value on a member would send
		// GetSettingPrefab to its throw.
		int length = Enum.GetValues (typeof(SettingsRef)).Length;
		for (int i = 0; i < length; i++) {
			AddSetting(GetSettingPrefab((SettingsRef)i));
		}
	}

	public override void UpdateSettings ()
	{
		int length = Enum.GetValues (typeof(SettingsRef)).Length;
		for (int i = 0; i < length; i++) {
			// Matches on refName, not on the Setting object, because AddSetting's Contains check
			// would not catch a fresh object with the same refName. For example, a stored list
			// lacking MaxExpertSlice gains one entry of 50, while the other 23 entries keep their
			// edited values.
			if(!settings.Exists(s => s.refName == ((SettingsRef)i).ToString() ) )
			{
				AddSetting(GetSettingPrefab((SettingsRef)i));
			}
		}
	}

	/// <summary>
	/// Each case pairs a default with a display name and uses the member name as refName, which
	/// UpdateSettings and GetSetting match on. Every literal here is an int, so each entry gets
	/// type intValue. The throw is reached only for a value outside the enum.
	/// </summary>
	private Setting GetSettingPrefab(SettingsRef reference){
		switch (reference) {
		case SettingsRef.MinEasyTapTap:
			return new Setting (8,"Min Easy TapTap", SettingsRef.MinEasyTapTap.ToString());
		case SettingsRef.MaxEasyTapTap:
			return new Setting (25,"Max Easy TapTap", SettingsRef.MaxEasyTapTap.ToString());
		case SettingsRef.MinNormalTapTap:
			return new Setting (18,"Min Normal TapTap", SettingsRef.MinNormalTapTap.ToString());
		case SettingsRef.MaxNormalTapTap:
			return new Setting (32,"Max Normal TapTap", SettingsRef.MaxNormalTapTap.ToString());
		case SettingsRef.MinHardTapTap:
			return new Setting (32,"Min Hard TapTap", SettingsRef.MinHardTapTap.ToString());
		case SettingsRef.MaxHardTapTap:
			return new Setting (72,"Max Hard TapTap", SettingsRef.MaxHardTapTap.ToString());
		case SettingsRef.MinExpertTapTap:
			return new Setting (65,"Min Expert TapTap", SettingsRef.MinExpertTapTap.ToString());
		case SettingsRef.MaxExpertTapTap:
			return new Setting (102,"Max Expert TapTap", SettingsRef.MaxExpertTapTap.ToString());

		case SettingsRef.MinEasyShape:
			return new Setting (3,"Min Easy Shape", SettingsRef.MinEasyShape.ToString());
		case SettingsRef.MaxEasyShape:
			return new Setting (6,"Max Easy Shape", SettingsRef.MaxEasyShape.ToString());
		case SettingsRef.MinNormalShape:
			return new Setting (4,"Min Normal Shape", SettingsRef.MinNormalShape.ToString());
		case SettingsRef.MaxNormalShape:
			return new Setting (7,"Max Normal Shape", SettingsRef.MaxNormalShape.ToString());
		case SettingsRef.MinHardShape:
			return new Setting (6,"Min Hard Shape", SettingsRef.MinHardShape.ToString());
		case SettingsRef.MaxHardShape:
			return new Setting (11,"Max Hard Shape", SettingsRef.MaxHardShape.ToString());
		case SettingsRef.MinExpertShape:
			return new Setting (9,"Min Expert Shape", SettingsRef.MinExpertShape.ToString());
		case SettingsRef.MaxExpertShape:
			return new Setting (20,"Max Expert Shape", SettingsRef.MaxExpertShape.ToString());

		case SettingsRef.MinEasySlice:
			return new Setting (7,"Min Easy Slice", SettingsRef.MinEasySlice.ToString());
		case SettingsRef.MaxEasySlice:
			return new Setting (15,"Max Easy Slice", SettingsRef.MaxEasySlice.ToString());
		case SettingsRef.MinNormalSlice:
			return new Setting (12,"Min Normal Slice", SettingsRef.MinNormalSlice.ToString());
		case SettingsRef.MaxNormalSlice:
			return new Setting (23,"Max Normal Slice", SettingsRef.MaxNormalSlice.ToString());
		case SettingsRef.MinHardSlice:
			return new Setting (18,"Min Hard Slice", SettingsRef.MinHardSlice.ToString());
		case SettingsRef.MaxHardSlice:
			return new Setting (32,"Max Hard Slice", SettingsRef.MaxHardSlice.ToString());
		case SettingsRef.MinExpertSlice:
			return new Setting (29,"Min Expert Slice", SettingsRef.MinExpertSlice.ToString());
		case SettingsRef.MaxExpertSlice:
			return new Setting (50,"Max Expert Slice", SettingsRef.MaxExpertSlice.ToString());
		}
		throw new Exception ();
	}
}

/// <summary>
/// Holds one int setting, TwiceSkinReward, which defaults to 200 and is built and refreshed the
/// same way as in the other settings classes.
/// </summary>
public class EconomicGameSettings : GameSetting
{
	public enum SettingsRef{
		TwiceSkinReward,//Récompense pour skin éco
	}

	public EconomicGameSettings(){
		gameSettingType = typeof(EconomicGameSettings).Name;

		int length = Enum.GetValues (typeof(SettingsRef)).Length;
		for (int i = 0; i < length; i++) {
			AddSetting(GetSettingPrefab((SettingsRef)i));
		}
	}

	public override void UpdateSettings ()
	{
		int length = Enum.GetValues (typeof(SettingsRef)).Length;
		for (int i = 0; i < length; i++) {
			if(!settings.Exists(s => s.refName == ((SettingsRef)i).ToString() ) )
			{
				AddSetting(GetSettingPrefab((SettingsRef)i));
			}
		}
	}

	private Setting GetSettingPrefab(SettingsRef reference){
		switch (reference) {
		case SettingsRef.TwiceSkinReward:
			return new Setting (200,"Gold reward for skin owned", SettingsRef.TwiceSkinReward.ToString());
		}
		throw new Exception ();
	}
}

[System.Serializable]
public class FightSystemGameSetting : GameSetting
{
	public enum SettingsRef{
		dokiPercentStartPoint,// Percentage des points au start en mode dressage
		finalHurtPercent,//Pourcentage des dégats du round sur la barre Hp
		fillingTime,//Durée de remplissage de la barre d'attaque /défense
		actionTime,//Durée pour les joueurs pour attaquer/défendre
		boostPercent,//Pourcentage de bonus de dégats pour le boost
		comboPercent,//Pourcentage de bonus de dégats pour la combinaison
		reactOkMaxFactor,//Coefficient si l'attaque/defense est reussi en premier
		reactOkMinFactor,//Coefficient si l'attaque/defense est reussi en deuxieme
		reactNokFactor,//Coefficient si l'attaque/defense est loupé
		dokiAtkOk,//Pourcentage de remplissage du dressage pour l'attaque reussi
		dokiDefOk,//Pourcentage de remplissage du dressage pour la defense reussi
		dokiDrawOk,//Pourcentage de remplissage du dressage si les deux ont mis le même symbols
		dokiFail,//Pourcentage de remplissage du dressage si aucune attaque/defense reussi
		roundSlots,//nombre d'élement dans un round  combinaison comprises
		maxRounds,//nombre de round par boss/enemy
		percentCoefTimeScaling,
		hammerHitTimeScaling,
		hammerHitTSDuration,
		hammerHitRestoreDuration,
		timeoutOnlinePlayer,//Temps d'attente max pour un combat online PvP
		pvpArenaID,//id de l'arene des combat PvP
		eventArenaID,//id de l'arène des combats event
		reactTimerFailScore//score pour fail due au temps de réaction
	}

	public FightSystemGameSetting()
	{
		gameSettingType = typeof(FightSystemGameSetting).Name;
		int length = Enum.GetValues (typeof(SettingsRef)).Length;
		for (int i = 0; i < length; i++) {
			AddSetting(GetSettingPrefab((SettingsRef)i));
		}
	}

	public override void UpdateSettings ()
	{
		int length = Enum.GetValues (typeof(SettingsRef)).Length;
		for (int i = 0; i < length; i++) {
			if(!settings.Exists(s => s.refName == ((SettingsRef)i).ToString() ) )
			{
				AddSetting(GetSettingPrefab((SettingsRef)i));
			}
		}
	}

	/// <summary>
	/// The literal's type picks the Setting constructor: 30 builds an intValue entry and 2.5f
	/// builds a floatValue one. GetSettingValue therefore returns a boxed int for finalHurtPercent
	/// and a boxed float for fillingTime, and unboxing either as the other type throws
	/// InvalidCastException.
	/// </summary>
	private Setting GetSettingPrefab(SettingsRef reference){
		switch (reference) {
		case SettingsRef.dokiPercentStartPoint:
			return new Setting (0,"Start Doki Points (%) P1",SettingsRef.dokiPercentStartPoint.ToString());
		case SettingsRef.finalHurtPercent:
			return new Setting (30,"Final Hurt Damage (%) P3",SettingsRef.finalHurtPercent.ToString());
		case SettingsRef.fillingTime:
			return new Setting (2.5f,"Filling Duration P2",SettingsRef.fillingTime.ToString());
		case SettingsRef.actionTime:
			return new Setting (3f,"React Duration P2", SettingsRef.actionTime.ToString());
		case SettingsRef.boostPercent:
			return new Setting (10f,"(%) Boost Additive Damage", SettingsRef.boostPercent.ToString());
		case SettingsRef.comboPercent:
			return new Setting (15f,"(%) Combo Additive Damage", SettingsRef.comboPercent.ToString());

		case SettingsRef.reactOkMaxFactor:
			return new Setting (1.5f,"React max factor", SettingsRef.reactOkMaxFactor.ToString());
		case SettingsRef.reactOkMinFactor:
			return new Setting (1f,"React min factor", SettingsRef.reactOkMinFactor.ToString());
		case SettingsRef.reactNokFactor:
			return new Setting (0.75f,"AtkNok factor", SettingsRef.reactNokFactor.ToString());

		case SettingsRef.dokiAtkOk:
			return new Setting (1f, "AtkOk % rgn doki", SettingsRef.dokiAtkOk.ToString());
		case SettingsRef.dokiDefOk:
			return new Setting (0.5f,"DefOk % rgn doki", SettingsRef.dokiDefOk.ToString());
		case SettingsRef.dokiDrawOk:
			return new Setting (0.5f,"DrawOk % rgn doki", SettingsRef.dokiDrawOk.ToString());
		case SettingsRef.dokiFail:
			return new Setting (0.25f,"Fail % rgn doki", SettingsRef.dokiFail.ToString());

		case SettingsRef.roundSlots:
			return new Setting (5,"Slot in a round", SettingsRef.roundSlots.ToString());
		case SettingsRef.maxRounds:
			return new Setting (3,"Rounds number", SettingsRef.maxRounds.ToString());

		case SettingsRef.percentCoefTimeScaling:
			return new Setting (0f,"Coef percent before hit", SettingsRef.percentCoefTimeScaling.ToString());
		case SettingsRef.hammerHitTimeScaling:
			return new Setting (0f,"Hammer Time Scaling", SettingsRef.hammerHitTimeScaling.ToString());
		case SettingsRef.hammerHitTSDuration:
			return new Setting (0.2f,"Hammer TS Duration", SettingsRef.hammerHitTSDuration.ToString());
		case SettingsRef.hammerHitRestoreDuration:
			return new Setting (0.5f,"Hammer Restore Duration", SettingsRef.hammerHitRestoreDuration.ToString());

		case SettingsRef.timeoutOnlinePlayer:
			return new Setting (340f,"Timeout online fight", SettingsRef.timeoutOnlinePlayer.ToString());
		case SettingsRef.pvpArenaID:
			return new Setting (1, "Pvp arena id", SettingsRef.pvpArenaID.ToString());
		case SettingsRef.eventArenaID:
			return new Setting (2, "Event arena id", SettingsRef.eventArenaID.ToString());

		case SettingsRef.reactTimerFailScore:
			return new Setting (15,"React Timer fail chances score(%)", SettingsRef.reactTimerFailScore.ToString());
		}
		throw new Exception ();
	}
}

[System.Serializable]
public class GameSetting : BaseC {
	public string gameSettingType;
	public List<Setting> settings;

	public GameSetting()
	{
		settings = new List<Setting> ();
		gameSettingType = typeof(GameSetting).Name;
	}

	protected bool AddSetting(Setting setting)
	{
		var ret = false;

		// Setting does not override Equals, so Contains compares references, and a new Setting
		// whose refName is already present is still added. The method returns false only when this
		// exact object is already in the list.
		if (!settings.Contains (setting)) {
			settings.Add (setting);
			ret = true;
		}

		return ret;
	}

	/// <summary>
	/// Also reference-based: it removes only that exact object and returns false if it is absent.
	/// </summary>
	protected bool RemoveSetting(Setting setting){
		return settings.Remove (setting);
	}

	/// <summary>
	/// Does nothing here; the subclasses override it to append defaults for missing refNames.
	/// </summary>
	public virtual void  UpdateSettings (){

	}

	/// <summary>
	/// refName must be present: Find returns null when no entry matches, and calling GetValue on
	/// that null throws NullReferenceException.
	/// </summary>
	public object GetSettingValue(string refName){
		return settings.Find (s => s.refName == refName).GetValue ();
	}

	/// <summary>
	/// Unlike GetSettingValue, this returns null instead of throwing when refName is absent; if two
	/// entries share a refName, the first match wins.
	/// </summary>
	public Setting GetSetting(string refName){
		return settings.Find (s => s.refName == refName);
	}
}

/// <summary>
/// One named value: the constructors set only the field named by type, and the other two stay at 0,
/// 0 or false.
/// </summary>
[System.Serializable]
public class Setting {
	/// <summary>
	/// Holds the literal field name intValue, floatValue or boolValue, which GetValue compares
	/// against.
	/// </summary>
	public string type;
	public string name;
	public string refName;

	public int intValue;
	public float floatValue;
	public bool boolValue;

	public Setting(int intVal, string name, string refName){
		this.intValue = intVal;
		this.type = "intValue";

		this.name = name;
		this.refName = refName;
	}
	public Setting(float floatVal, string name, string refName){
		this.floatValue = floatVal;
		this.type = "floatValue";

		this.name = name;
		this.refName = refName;
	}
	public Setting(bool boolVal, string name, string refName){
		this.boolValue = boolVal;
		this.type = "boolValue";

		this.name = name;
		this.refName = refName;
	}

	/// <summary>
	/// Returns the chosen field boxed; any other type string, including null, gives null.
	/// </summary>
	public object GetValue(){
		if (type == "intValue") {
			return intValue;
		} else if (type == "floatValue") {
			return floatValue;
		} else if (type == "boolValue") {
			return boolValue;
		}
		return null;
	}
}

/*
 * Abstract ScriptableObject base whose subclasses implement UpdateSO, Commit and RestoreSet.
 * SerializeSet defaults to ObjectToByteArray, and DeserializeSet does nothing unless it is
 * overridden. The static busy and persitantPath are shared by every subclass.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public abstract class BaseSO : ScriptableObject {
	public static bool busy;

	protected BaseSO(){

	}

	public abstract void UpdateSO(object[] param,Action<object,Exception,object> callback,object userState,bool displayLoader = true);

	public abstract void Commit (object[] param, Action<object,Exception,object> callback = null, object userState = null,bool displayLoader =true);

	protected abstract void RestoreSet(object so);

	public string FILE_NAME = string.Empty;

	public static string persitantPath = string.Empty;

	public virtual byte[] SerializeSet() {
		return this.ObjectToByteArray();
	}

	public virtual void DeserializeSet(byte[] data) {

	}
}

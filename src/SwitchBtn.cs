/*
 * Each Switch call flips an on or off state and sends the matching target its named message,
 * passing the string parameter when one is set. The state starts off, so the first call uses
 * targetWhenOn.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class SwitchBtn : MonoBehaviour
{
	bool isOn;

	public TargetSwitch targetWhenOn;
	public TargetSwitch targetWhenOff;

	public void Switch()
	{
		isOn = !isOn;
		if (isOn) 
		{
			if(targetWhenOn != null && targetWhenOn.target != null)
			{
				if(targetWhenOn.param == null)
				{
					targetWhenOn.target.SendMessage(targetWhenOn.method); 
				}
				else
				{
					targetWhenOn.target.SendMessage(targetWhenOn.method, targetWhenOn.param); 
				}
			}
		}
		else 
		{
			if(targetWhenOff != null && targetWhenOff.target != null)
			{
				if(targetWhenOff.param == null)
				{
					targetWhenOff.target.SendMessage(targetWhenOff.method); 
				}
				else
				{
					targetWhenOff.target.SendMessage(targetWhenOff.method, targetWhenOff.param); 
				}
			}
		}
	}

	/// <summary>
	/// Holds the target object, the method name for SendMessage and an optional string argument.
	/// </summary>
	[Serializable]
	public class TargetSwitch
	{
		public GameObject target;
		public string method;
		public string param;
	}
}

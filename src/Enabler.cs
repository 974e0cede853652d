/*
 * Activates or deactivates customGameObject, or this component's own GameObject when
 * customGameObject is left empty.
 */
using UnityEngine;

public class Enabler : MonoBehaviour
{
	public GameObject customGameObject;

	public void Disable()
	{
		EnableAction (false); 
	}

	public void Enable()
	{
		EnableAction (true);
	}

	public void EnableAction(bool val)
	{
		if (customGameObject == null) 
		{
			gameObject.SetActive (val);		
		} 
		else 
		{
			customGameObject.SetActive (val);
		}
	}
}

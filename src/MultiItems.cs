/*
 * Generate keeps the sample MultiItemsChild as item 0 and clones it under the same parent for the
 * rest. Setup then needs exactly one parameter per item and passes parameter i to item i.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;

public class MultiItems : MonoBehaviour
{
	public MultiItemsChild sampleItem;
	public List<MultiItemsChild> itemList;

	public void GenerateAndSetup(params object[] parametters)
	{
		Generate (parametters.Length);
		Setup (parametters);
	}

	/// <summary>
	/// Boxes each list element so the elements become the individual parameters.
	/// </summary>
	public void GenerateAndSetup<T>(List<T> objectList)
	{
		GenerateAndSetup( GetObjectsFromList(objectList));
	}

	object[] GetObjectsFromList<T>(List<T> objectList)
	{
		var objects = new object[objectList.Count];
		for(int i=0;i<objectList.Count;i++)
		{
			objects [i] = objectList [i];
		}
		return objects;
	}

	public void Setup(params object[] parametters)
	{
		if(itemList == null || itemList.Count == 0)
		{
			throw new System.Exception ("List not correctly initialized.");
		}
		if (parametters == null || parametters.Length != itemList.Count) 
		{
			throw new System.Exception ("Can't setup, no parametters or parametters length != item count.");
		}
		for (int i = 0; i < itemList.Count; i++) 
		{
			itemList [i].Setup (parametters [i]);
		}
	}

	public void Generate(int count)
	{
		if (sampleItem == null) 
		{
			throw new NullReferenceException ("Sample is null. Please setup it or use Generate(MultiItemsChild, int).");	
		}
		Generate (sampleItem, count);
	}

	public void Generate(MultiItemsChild sample,int count)
	{
		if(sample != null)
		{
			// Entry 0 is removed before the rest are destroyed, so a sample that a previous call
			// stored there is not destroyed.
			if(itemList != null && itemList.Count > 0)
			{
				itemList.RemoveAt (0);
				for(int i=0;i<itemList.Count;i++)
				{
					if(itemList[i] != null)
						Destroy (itemList [i].gameObject);
				}
			}
			itemList = new List<MultiItemsChild> ();

			// A count of zero or less hides the sample and leaves the list empty, so a following
			// Setup throws.
			if(count <= 0)
			{
				sample.SetActive(false);
			}
			else
			{
				itemList.Add (sample);
				itemList [0].SetIndex (0);
				sample.SetActive (true);
				// Count 3 gives the sample at index 0 and clones at indexes 1 and 2, each placed
				// at the parent's origin at unit scale.
				for (int i = 0; i < count -1; i++) 
				{
					var instance = Instantiate (sample);
					instance.transform.SetParent (sample.transform.parent);
					instance.transform.localPosition = Vector3.zero;
					instance.transform.localScale = Vector3.one;
					instance.SetIndex ( i+1);
					itemList.Add (instance);
				}
			}
		}
	}
}

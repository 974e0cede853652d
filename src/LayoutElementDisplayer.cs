/*
 * Display activates one set of objects and deactivates another. It can also resize a container to
 * fit its active children and set a scrollbar to 1. The resize runs as coroutines that wait for
 * the end of the frame before measuring.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class LayoutElementDisplayer : MonoBehaviour {

	public enum Resize{None,Horizontal,Vertical,Both}

	public GameObject[]objectsToDisplay;
	public GameObject[]objectsToHide;
	public RectTransform objectToResize;
	public Resize resize;
	public Scrollbar scrollBar;

	public void Display()
	{
		for(int i=0;i<objectsToDisplay.Length;i++)
		{
			objectsToDisplay [i].SetActive (true);
		}
		for(int i=0;i<objectsToHide.Length;i++)
		{
			objectsToHide [i].SetActive (false);
		}

		if(objectToResize!=null)
		{
			// Both starts the two coroutines independently; None or a null objectToResize skips
			// resizing.
			switch(resize)
			{
			case Resize.Horizontal:
				StartCoroutine (SetHorizontalSize ());
				break;
			case Resize.Vertical:
				StartCoroutine (SetVerticalSize ());
				break;
			case Resize.Both:
				StartCoroutine (SetHorizontalSize ());
				StartCoroutine (SetVerticalSize ());
				break;
			}
		}

		if(scrollBar!=null)
		{
			// Sets the scrollbar to 1, the upper end of its 0 to 1 value range.
			scrollBar.value = 1;
		}
	}

	IEnumerator SetVerticalSize()
	{
		yield return new WaitForEndOfFrame();
		VerticalLayoutGroup vLayout = objectToResize.GetComponent<VerticalLayoutGroup> ();
		List<RectTransform> childs = new List<RectTransform> ();
		for(int i=0;i<objectToResize.transform.childCount;i++)
		{
			childs.Add (objectToResize.transform.GetChild (i).GetComponent<RectTransform> ());
		}
		// Adds each active child's height plus the layout spacing, so spacing is counted once per
		// child, including the last. Three active children 50 high with spacing 10 give 180.
		// Inactive children add nothing, and with no layout group the spacing is zero.
		float height = 0;
		for(int i=0;i<childs.Count;i++)
		{
			if(childs[i].gameObject.activeInHierarchy)
				height +=  childs [i].sizeDelta.y + (vLayout!=null?vLayout.spacing:0);
		}
		objectToResize.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical,height);
	}

	IEnumerator SetHorizontalSize()
	{
		yield return new WaitForEndOfFrame();
		HorizontalLayoutGroup hLayout = objectToResize.GetComponent<HorizontalLayoutGroup> ();

		List<RectTransform> childs = new List<RectTransform> ();
		for(int i=0;i<objectToResize.transform.childCount;i++)
		{
			childs.Add (objectToResize.transform.GetChild (i).GetComponent<RectTransform> ());
		}
		// Same sum along x, using the horizontal layout group's spacing.
		float width = 0;
		for(int i=0;i<childs.Count;i++)
		{
			if(childs[i].gameObject.activeInHierarchy)
				width +=  childs [i].sizeDelta.x + (hLayout!=null?hLayout.spacing:0);
		}
		objectToResize.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal,width);
	}
}

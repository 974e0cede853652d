/*
 * Item that shows a string parameter in its Text; other parameter types are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiItemsSimpleText : MultiItemsChild
{
	public Text text;

	public override void Setup (object parametter)
	{
		if(parametter is string)
		{
			text.text = parametter as string;			
		}
	}
}

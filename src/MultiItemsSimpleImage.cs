/*
 * Item that shows a Sprite parameter in its Image; other parameter types are ignored.
 */
using UnityEngine;
using UnityEngine.UI;


public class MultiItemsSimpleImage : MultiItemsChild
{
	public Image image;

	public override void Setup (object parametter)
	{
		if(parametter is Sprite)
		{
			image.sprite = parametter as Sprite;			
		}
	}
}

/*
 * Item expecting a two-element object array: a Sprite element sets the image and a string element
 * sets the text, in either order. Anything else is ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiItemsSimpleImageText : MultiItemsChild
{
	public Image image;
	public Text text;

	public override void Setup (object parametter)
	{
		if (parametter is object[] && ((object[])parametter).Length == 2) {
			object[] array = (object[])parametter; 
			for (int i = 0; i < 2; i++) {
				if (array [i] is Sprite) {
					image.sprite = (Sprite)array [i];
				}
				else if (array [i] is string) {
					text.text = (string)array [i];
				}
			}
		}
	}
}

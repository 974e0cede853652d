/*
 * Applies the chosen sorting layer name and order to one renderer, once, in Awake.
 */
using UnityEngine;

public class RendererLayer : MonoBehaviour {
    public Renderer target;
    public int sortingOrder;
    public string layer = "Default";

    void Awake () {
        target.sortingLayerName = layer;
        target.sortingOrder = sortingOrder;
	}
}

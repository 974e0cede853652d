/*
 * Water current zone driven by an AreaEffector2D. Init points the force up (90 degrees) or down
 * (270 degrees), turns the visual child to match, and for moving currents also sets the magnitude.
 * Hide turns the force off and plays the hide animation, and Disable resets the texture scroll and
 * deactivates the object.
 */
using UnityEngine;



public class WaterForceGo : MonoBehaviour {
	public Animator anim;
	public Transform child;
	public WaterForce.Type type;
	public AreaEffector2D areaForce;
	public Renderer childRenderer;
	public int magnitudeUp;
	public int magnitudeDown;
	public void Init(WaterForce.Type type,bool moving=false)
	{
		this.type = type;
		// Resetting the offset makes a reused object start its texture scroll from the origin.
		childRenderer.material.mainTextureOffset = Vector3.zero;
		gameObject.SetActive (true);
		areaForce.enabled = true;
		switch (type) {
		case WaterForce.Type.Up:
			areaForce.forceAngle  = 90;
			child.eulerAngles = new Vector3 (0, 0, 180);
			// Static currents keep whatever magnitude the effector already has.
			if (moving) {
				areaForce.forceMagnitude = magnitudeUp;
			}
			break;
		case WaterForce.Type.Down:
			areaForce.forceAngle = 270;
			child.eulerAngles = new Vector3 (0, 0, 0);
			if (moving) {
				areaForce.forceMagnitude = magnitudeDown;
			}
			break;
		}
	}

	public void Hide()
	{
		areaForce.enabled = false;
		anim.SetTrigger ("Hide");
	}

	public void Disable()
	{
		childRenderer.material.mainTextureOffset = Vector3.zero;
		gameObject.SetActive(false);
	
	}


}

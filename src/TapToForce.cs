/*
 * Tap handler that pushes a 2D body downward with an impulse on each pointer press. Update keeps
 * the body no higher than limitTop and resets its vertical velocity to velocityMax.y whenever it
 * falls to that value or below.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TapToForce : MonoBehaviour,IPointerDownHandler
{
	public enum ForceDirection { Up, Down, Left, Right, UpL, UpR, DownL, DownR };
	public GameObject target;
	public float velocity;
	public Vector2 velocityMax;
	public ForceDirection direction;
	public bool is2D = true;
	private Rigidbody2D rigid2D;
	public Transform limitTop;
	void Awake()
	{
		if (is2D) {
			rigid2D = target.GetComponent<Rigidbody2D> ();
		}
	}
	// Update is called once per frame
	void Update ()
	{
		if (target.transform.position.y >= limitTop.position.y) {
			target.transform.position = new Vector2 (target.transform.position.x, limitTop.position.y);
		}
		// Only the y of velocityMax is used, and the x velocity is set to zero on reset.
		if (rigid2D.velocity.y <= velocityMax.y) {
			rigid2D.velocity = new Vector2 (0, velocityMax.y);
		}
	}

	public void AddForce()
	{
		// Passes null event data, which OnPointerDown ignores, so a UI button can trigger the same
		// push.
		OnPointerDown(null);
	}

	public void OnPointerDown(PointerEventData eventData)
	{

		if (is2D) {
			rigid2D.AddForce (Vector2.down * velocity,ForceMode2D.Impulse);
		}
	}
}

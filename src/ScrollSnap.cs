/*
 * Eases a ScrollRect's content so this item lands on a snap point. The snap starts once the item
 * is near the point on screen, the horizontal scroll speed is low and the mouse is released. The
 * content's anchored position is moved to the negative of the item's.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollSnap : MonoBehaviour
{
	[Header("Data")]
	[SerializeField]
	private ScrollRect scrollRect;
	[SerializeField]
	private RectTransform content;
	[SerializeField]
	private RectTransform itemRect;
	[SerializeField]
	private Transform snapPoint;

	[Header("Settings")]
	[Tooltip("Snap on item when velocity going under 'snapVelocity'")]
	public float snapVelocity;
	public float snapTime=0.5f;
	[Tooltip("Require distance for snap")]
	public float snapDistance;

	private Vector3 _startPos;
	private Vector3 _endPos;
	private float _curTime;
	private bool _snapped;

	private void LateUpdate()
	{
		Vector3 snapViewportPoint = Camera.main.WorldToViewportPoint(snapPoint.position);
		Vector3 itemViewportPoint = Camera.main.WorldToViewportPoint(transform.position);
		float dist = Vector2.Distance(snapViewportPoint, itemViewportPoint);
		// Distance is measured in main camera viewport units, so snapDistance is a fraction of the
		// screen. Failing any condition clears _snapped, and the next snap starts from wherever
		// the content is then.
		if (Mathf.Abs(scrollRect.velocity.x) < snapVelocity && dist < snapDistance && !Input.GetMouseButton(0))
		{
			if (!_snapped)
			{
				_startPos = content.anchoredPosition3D;
				_endPos = -itemRect.anchoredPosition3D;
				_curTime = 0.0f;
				_snapped = true;
			}
			if (_curTime < 1f)
			{
				// Progress runs from 0 to 1 over snapTime seconds; with snapTime 0.5 each frame
				// adds twice its deltaTime.
				_curTime += Time.deltaTime/snapTime;
				content.anchoredPosition = Vector3.Lerp(_startPos,new Vector3(_endPos.x,_endPos.y,_startPos.z), _curTime);
			}
		}
		else
		{
			_snapped = false;
		}
	}
}

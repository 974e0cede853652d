/*
 * Carousel of CarouselItemControllers that share one parent. The items read its settings
 * (horizontal, selectionZone, detectionZone) and keep the aiming state in it (rollAimingName,
 * rollAimingDistance, selectedItemIndex). SelectItem moves the items' parent, over
 * translationTime seconds, until that item stands on its target; InTranslation is true meanwhile.
 * Building is true until the carousel has started, and IsScrolling while the pointer is held.
 */
using UnityEngine;

public class Carousel : MonoBehaviour
{
    public bool horizontal = true;
    public float selectionZone = 10f;
    public float detectionZone = 100f;
    public float translationTime = 0.3f;

    [System.NonSerialized] public string rollAimingName = string.Empty;
    [System.NonSerialized] public float rollAimingDistance = float.NegativeInfinity;
    [System.NonSerialized] public int selectedItemIndex = -1;

    private bool _building = true;
    private CarouselItemController _translatedItem;
    private Vector3 _translationStart;
    private Vector3 _translationEnd;
    private float _translationProgress;

    public bool Building
    {
        get { return _building; }
    }

    public bool InTranslation
    {
        get { return _translatedItem != null; }
    }

    public bool IsScrolling
    {
        get { return Input.GetMouseButton(0); }
    }

    private void Start()
    {
        _building = false;
    }

    public void SelectItem(CarouselItemController item)
    {
        Transform content = item.transform.parent;
        Vector3 offset = item.target.position - item.transform.position;
        if (horizontal)
            offset = new Vector3(offset.x, 0f, 0f);
        else
            offset = new Vector3(0f, offset.y, 0f);

        _translatedItem = item;
        _translationStart = content.position;
        _translationEnd = content.position + offset;
        _translationProgress = 0f;
    }

    private void Update()
    {
        if (_translatedItem == null)
            return;

        _translationProgress = translationTime > 0f ? _translationProgress + Time.deltaTime / translationTime : 1f;
        _translatedItem.transform.parent.position = Vector3.Lerp(_translationStart, _translationEnd, _translationProgress);

        if (_translationProgress >= 1f)
        {
            rollAimingName = _translatedItem.name;
            rollAimingDistance = Vector2.Distance(_translatedItem.transform.position, _translatedItem.target.position);
            selectedItemIndex = _translatedItem.itemIndex;
            _translatedItem = null;
        }
    }
}

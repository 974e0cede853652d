/*
 * Moves and animates one carousel item from its offset to a shared target along the carousel axis.
 * Items coordinate through fields of their common Carousel: rollAimingDistance and rollAimingName
 * record the item nearest the target, and only that item translates the shared parent toward the
 * target. Start seeds that record, Update picks aiming or forced unselection from the carousel's
 * state, and OnDestroy resets the record to negative infinity.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public delegate void CarouselItemHandler(CarouselItemController item);

[RequireComponent(typeof(Animator))]
public class CarouselItemController : MonoBehaviour, IPointerClickHandler {

    public Carousel carouselScript;
    public int itemIndex;
    public RectTransform target;
    public float aimingSpeed;
    Animator _animator;
    /// <summary>
    /// LinearFunc returns animEnd when the item sits on the target and animStart at the edge of the
    /// detection zone.
    /// </summary>
    float animStart = 0;
    float animEnd = 1;
    Vector3 _lastPosition;
    public event CarouselItemHandler clickEvent;
    public event CarouselItemHandler selectedEvent;
    public event CarouselItemHandler unselectedEvent;
    bool _selected;
    public bool Selected { get { return _selected; } }

    public void Select() {
        _selected = true;
    }

    public void Unselect() {
        _selected = false;
    }

    void Start() {
        _animator = GetComponent<Animator> ();
        _lastPosition = transform.position;
        name = name + " " + itemIndex;
        // Negative infinity marks the record as unclaimed, so the first item to start takes it.
        // UpdateAiming's greater-than test never passes against negative infinity.
        if (carouselScript.rollAimingDistance == float.NegativeInfinity) {
            carouselScript.rollAimingName = name;
            carouselScript.rollAimingDistance = Mathf.Abs (Vector2.Distance (transform.position, target.position));
        }
    }

    void Update() {
        var dif = 0.0f;
        if (carouselScript.horizontal) {
            dif = target.position.x - transform.position.x;
        } else {
            dif = target.position.y - transform.position.y;
        }
        // During building, selection does not change. During translation or scrolling, a selected
        // item is dropped and its unselected event fires. Aiming runs only when the carousel is at
        // rest.
        if (carouselScript.Building == false) {
            if ((carouselScript.InTranslation == false) && (carouselScript.IsScrolling == false)) {
                UpdateAiming (dif);
            } else if (_selected) {
                _selected = false;
                if (unselectedEvent != null) {
                    unselectedEvent (this);
                }
            }
        }
        UpdateAnimation (dif);
    }

    void UpdateAnimation(float position) {
        if (_lastPosition != transform.position) {
            // Restarts layer 0's DefaultState at LinearFunc's normalized time so the pose tracks
            // the offset; _lastPosition is set only in Start.
            _animator.Play ("DefaultState", 0, LinearFunc (position));
        }
    }

    void UpdateAiming(float position) {
        // Handle selected item
        var dist = Mathf.Abs (Vector2.Distance (transform.position, target.position));
        // An item closer than the recorded distance takes over aiming and becomes the carousel's
        // selected index.
        if (carouselScript.rollAimingDistance > dist) {
            carouselScript.rollAimingName = name;
            carouselScript.rollAimingDistance = dist;
            carouselScript.selectedItemIndex = itemIndex;
        }

        // Call events
        if (Mathf.Abs(position) < carouselScript.selectionZone) {
            if ((!_selected) && (selectedEvent != null)) {
                _selected = true;
                selectedEvent (this);
                if (SoundManager.instance != null) {
                    SoundManager.instance.Play (SoundManager.UISounds.Selected, SoundManager.AudioGroup.UI);
                }
            }
        } else if (_selected == true && unselectedEvent != null) {
            _selected = false;
            unselectedEvent (this);
        }

        // Handle aiming
        if ((carouselScript.rollAimingName == name) && (Input.GetMouseButton(0) == false)) {
            var clampedAimingSpeed = CalculateAimingSpeed(aimingSpeed);

            // dif is target minus item, so a negative value moves the parent negatively and
            // carries the item toward the target. This happens only between 0.9 of the selection
            // zone and the detection zone, which leaves a dead band near the target.
            if ((position <= -(carouselScript.selectionZone * 0.9f) && (position >= carouselScript.detectionZone * -1))) {
                if (carouselScript.horizontal) {
                    transform.parent.Translate(new Vector3(-clampedAimingSpeed * Time.deltaTime, 0, 0));
                } else {
                    transform.parent.Translate(new Vector3(0, -clampedAimingSpeed * Time.deltaTime, 0));
                }
            } else if ((position >= carouselScript.selectionZone * 0.9f && position <= carouselScript.detectionZone)) {
                if (carouselScript.horizontal) {
                    transform.parent.Translate(new Vector3(clampedAimingSpeed * Time.deltaTime, 0, 0));
                } else {
                    transform.parent.Translate(new Vector3(0, clampedAimingSpeed * Time.deltaTime, 0));
                }
            }

            carouselScript.rollAimingDistance = dist;
        }
    }

    private float CalculateAimingSpeed(float speed) {
        var dist = 0.0f;
        if (carouselScript.horizontal) {
            dist = Mathf.Abs(target.position.x - transform.position.x);
        } else {
            dist = Mathf.Abs(target.position.y - transform.position.y);
        }
        if (dist > carouselScript.detectionZone) {
            dist = carouselScript.detectionZone;
        }
        // Speed grows with the square of the capped offset: offset 2 and aimingSpeed 10 give 40
        // units per second, and any offset past detectionZone counts as detectionZone.
        return Mathf.Pow(dist, 2) * speed;
    }

    public float LinearFunc(float position) {
        var alpha = animStart;
        if ((position <= 0 && position >= carouselScript.detectionZone * -1)) {
            // With detectionZone 4, offset -2 or 2 gives 0.5 and offset 0 gives 1; offsets outside
            // the zone give animStart.
            alpha = (animStart - animEnd) / (-carouselScript.detectionZone) * (position) + animEnd;
        } else if ((position >= 0 && position <= carouselScript.detectionZone)) {
            alpha = (animStart - animEnd) / (carouselScript.detectionZone) * (position) + animEnd;
        }
        if (alpha != 0) {
            return alpha;
        }
        return animStart;
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (carouselScript.Building == true) {
            return;
        }
        // Clicking an unselected item asks the carousel to select it; the click event fires either
        // way.
        if (_selected == false) {
            carouselScript.SelectItem (this);
        }
        if (clickEvent != null) {
            clickEvent (this) ;
        }
        if (SoundManager.instance != null) {
            SoundManager.instance.Play (SoundManager.UISounds.Click, SoundManager.AudioGroup.UI);
        }
    }

    void OnDestroy() {
        carouselScript.rollAimingDistance = Mathf.NegativeInfinity;
        carouselScript.rollAimingName = string.Empty;
    }

}

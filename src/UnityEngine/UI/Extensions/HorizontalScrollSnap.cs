/*
 * Snaps a horizontal ScrollRect to whole screens, one per child of its content. Start records the
 * content position for each screen. During a drag, and during the snap that follows it, Update
 * keeps choosing the nearest recorded position and calls OnSelected and OnUnSelected on MultiItems
 * entries when that choice changes. Select jumps straight to a screen. MultiItems.itemList is
 * indexed by screen number, so it needs an entry for every child, in the same order.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions {
    [RequireComponent(typeof(ScrollRect))]
    [AddComponentMenu("UI/Extensions/Horizontal Scroll Snap")]

    public class HorizontalScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler {

        private Transform _screensContainer;

        private int _screens = 1;
        /// <summary>
        /// One-based; Start turns it into a normalized position.
        /// </summary>
        private int _startingScreen = 1;

        private List<Vector3> _positions = new List<Vector3> ();
        private ScrollRect _scroll_rect;
        private Vector3 _lerp_target;
        public float minVelocity = 20;
        bool _lerp;
        public float timeTakenToSnap = 0.25f;
        Vector3 _startPosition = new Vector3();
        bool _startSnap;

        public Text infoSelected;
        public MultiItems multiItems;
        int _containerSize;

        float _currentTime;
        bool _isDragging;
        /// <summary>
        /// -1 means no screen has been selected yet, so no OnUnSelected is sent the first time.
        /// </summary>
        int _previousSelectedChild = -1;
        int _lastSelectedChild;
        public int LastSelectedChild { get { return _lastSelectedChild; } }

        public void Start() {
            // The guard lets Select run Start early and keeps a later Start from recording the
            // positions twice.
            if(_positions.Count == 0) {
                _scroll_rect = gameObject.GetComponent<ScrollRect>();
                _screensContainer = _scroll_rect.content;
                _screens = _screensContainer.childCount;
                _lerp = false;

                if(_screens > 0) {
                    for(var i = 0; i < _screens; i++) {
                        // Samples the content position at normalized positions i over n-1, so
                        // three screens give 0, 0.5 and 1; taking the max with 1 avoids dividing
                        // by zero for a single screen.
                        _scroll_rect.horizontalNormalizedPosition = (float)i / Mathf.Max(_screens - 1, 1);
                        _positions.Add(_screensContainer.localPosition);
                    }
                }
                _scroll_rect.horizontalNormalizedPosition = (float)(_startingScreen - 1) / Mathf.Max(_screens - 1, 1);
                _containerSize = (int)_screensContainer.gameObject.GetComponent<RectTransform>().offsetMax.x;
            }
        }

        void Update() {
            if(_lerp == true) {
                this.RaiseEventSelected();
                // After a drag ends, the snap waits until horizontal speed drops to minVelocity.
                // It then lerps from the current position toward the chosen screen. t grows by
                // deltaTime over timeTakenToSnap on low-speed frames, reaching 1 after about 0.25
                // seconds by default.
                if(Mathf.Abs(_scroll_rect.velocity.x) <= minVelocity) {
                    _startSnap = true;
                    _currentTime += Time.deltaTime / timeTakenToSnap;
                    _screensContainer.localPosition = Vector3.Lerp(_screensContainer.localPosition, _positions[_lastSelectedChild], _currentTime);
                }
                if(_currentTime >= 1.0f) {
                    _currentTime = 0;
                    _lerp = false;
                    _startSnap = false;
                }
            }

            if(_isDragging) {
               
                this.RaiseEventSelected();
            }
        }

        public void Select(int index) {
            _lastSelectedChild = index;
            if(_positions.Count == 0) {
                this.Start();
            }
            _screensContainer.localPosition = _positions[_lastSelectedChild];
            if(_previousSelectedChild >= 0 && _previousSelectedChild != _lastSelectedChild) {
                multiItems.itemList[_previousSelectedChild].OnUnSelected();
            }
            _previousSelectedChild = _lastSelectedChild;
            multiItems.itemList[_lastSelectedChild].OnSelected();
        }

        private void RaiseEventSelected() {
            // FindClosestFrom is called for its side effect of setting _lastSelectedChild.
            this.FindClosestFrom(_screensContainer.localPosition, _positions);
            if(_previousSelectedChild != _lastSelectedChild) {
                if(_previousSelectedChild >= 0) {
                    multiItems.itemList[_previousSelectedChild].OnUnSelected();
                }
                multiItems.itemList[_lastSelectedChild].OnSelected();

                _previousSelectedChild = _lastSelectedChild;
            }
        }

        public void SetInfoTxt(string text) {
            infoSelected.text = text;
        }

        private Vector3 FindClosestFrom(Vector3 start, List<Vector3> positions) {
            Vector3 closest = Vector3.zero;
            var distance = float.PositiveInfinity;
            int i = 0;
            foreach(Vector3 position in _positions) {
                // Strict less-than keeps the earlier index on ties; with no recorded positions,
                // _lastSelectedChild is left as it was.
                if(Vector3.Distance(start, position) < distance) {
                    distance = Vector3.Distance(start, position);
                    closest = position;
                    _lastSelectedChild = i;
                }
                i++;
            }
            return closest;
        }

        public void OnBeginDrag(PointerEventData eventData) {
            _startPosition = _screensContainer.localPosition;
            _isDragging = true;
        }

        public void OnEndDrag(PointerEventData eventData) {
            _isDragging = false;
            _lerp = true;
        }

        public void OnDrag(PointerEventData eventData) {
            // Dragging stops any snap in progress; OnEndDrag turns snapping back on.
            _lerp = false;
            _isDragging = true;
        }
    }
}

// Stand-in for the Unity engine: RectTransform, the UI components (UnityEngine.UI) and the pointer
// events (UnityEngine.EventSystems), plain: they hold their values, and a ScrollRect moves its content.
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>A transform with a size; anchored positions are local positions (anchors at the parent's centre, pivot at the centre).</summary>
    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

        /// <summary>
        /// Read-only here, unlike Unity, where offsetMax can also be set to resize the rect.
        /// </summary>
        public Vector2 offsetMax => anchoredPosition + sizeDelta / 2;

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal)
                sizeDelta.x = size;
            else
                sizeDelta.y = size;
        }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform r)
                sizeDelta = r.sizeDelta;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public Material material;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class Scrollbar : Selectable
    {
        public float value;
    }

    public class HorizontalOrVerticalLayoutGroup : Behaviour
    {
        public float spacing;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    /// <summary>Scrolls its content sideways: the content's width is laid out from its active children when it has a HorizontalLayoutGroup.</summary>
    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        /// <summary>
        /// Only held: nothing here moves the content by it, unlike Unity, where a ScrollRect's
        /// velocity drives its inertia.
        /// </summary>
        public Vector2 velocity;

        private float Overflow()
        {
            float width = content.sizeDelta.x;
            var layout = content.GetComponent<HorizontalLayoutGroup>();
            if (layout != null)
            {
                var items = content.children.Where(c => c.gameObject.activeSelf).OfType<RectTransform>().ToList();
                width = items.Sum(c => c.sizeDelta.x) + layout.spacing * System.Math.Max(0, items.Count - 1);
            }
            float view = transform is RectTransform r ? r.sizeDelta.x : 0;
            return System.Math.Max(0, width - view);
        }

        public float horizontalNormalizedPosition
        {
            get
            {
                float overflow = Overflow();
                return overflow == 0 ? 0 : -content.localPosition.x / overflow;
            }
            set { content.localPosition = new Vector3(-value * Overflow(), content.localPosition.y, content.localPosition.z); }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public Vector2 delta;
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}

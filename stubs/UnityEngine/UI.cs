// Stand-in of Unity's UI (Text, Image, Button, Toggle, Slider, Scrollbar, GraphicRaycaster, RectTransformUtility): plain, no rendering.
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Only subtracts the rect's position and always returns true, ignoring the camera,
        /// rotation and scale, where Unity projects through the camera and returns false when the
        /// point misses the rect's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 p = rect.position;
            localPoint = new Vector2(screenPoint.x - p.x, screenPoint.y - p.y);
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public TextAnchor alignment = TextAnchor.UpperLeft;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class GraphicRaycaster : MonoBehaviour
    {
        /// <summary>
        /// Always null, which Unity gives only for a Screen Space Overlay canvas; the camera of a
        /// camera-space canvas is never returned here.
        /// </summary>
        public Camera eventCamera { get { return null; } }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        bool on;

        // As Unity: no event when unchanged; in a group, switching one on switches the others off.
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (group != null && (on || (!group.allowSwitchOff && !group.AnyTogglesOn())))
                {
                    on = true;
                    foreach (Toggle t in Object.FindObjectsOfType<Toggle>().Where(t => t != this && t.group == group && t.on)) t.isOn = false;
                }
                onValueChanged.Invoke(on);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;
        public bool AnyTogglesOn() { return Object.FindObjectsOfType<Toggle>().Any(t => t.group == this && t.isOn); }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        float min, max = 1f, current;

        public float minValue { get { return min; } set { min = value; this.value = current; } }
        public float maxValue { get { return max; } set { max = value; this.value = current; } }

        // As Unity: clamped to the range, event only when it changes.
        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, min, max);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(current);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }
        public ScrollEvent onValueChanged = new ScrollEvent();
        float knob = 0.2f, current;

        public float size { get { return knob; } set { knob = Mathf.Clamp01(value); } }
        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(current);
            }
        }
    }
}

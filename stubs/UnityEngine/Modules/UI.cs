// Stand-in for UnityEngine's UI module (UnityEngine.UI): plain state for a headless run.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Something drawn on a canvas. The state sits in serialized fields so that Instantiate copies it.
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] private Color colorState = Color.white;
        [SerializeField] private bool raycastTargetState = true;

        public virtual Color color
        {
            get { return colorState; }
            set { colorState = value; }
        }

        public virtual bool raycastTarget
        {
            get { return raycastTargetState; }
            set { raycastTargetState = value; }
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite spriteState;
        [SerializeField] private float fillAmountState = 1f;

        public Sprite sprite
        {
            get { return spriteState; }
            set { spriteState = value; }
        }

        public float fillAmount
        {
            get { return fillAmountState; }
            set { fillAmountState = Mathf.Clamp01(value); }
        }
    }

    public class Text : Graphic
    {
        [SerializeField] private string textState = "";

        public virtual string text
        {
            get { return textState; }
            set { textState = value ?? ""; }
        }
    }

    // A control the user can act on: it answers only when it and every enclosing CanvasGroup allow it.
    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool interactableState = true;

        public bool interactable
        {
            get { return interactableState; }
            set { interactableState = value; }
        }

        public virtual bool IsInteractable()
        {
            if (!interactableState)
            {
                return false;
            }
            // Walks every ancestor up to the root. Unity's Selectable stops at a CanvasGroup whose
            // ignoreParentGroups is set, and this loop has no such stop.
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent onClickEvent = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return onClickEvent; }
            set { onClickEvent = value; }
        }

        // A click reaches the listeners only if the button is active and interactable.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // eventData is ignored, so any pointer button clicks. Unity's Button returns early
            // unless eventData.button is the left button.
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            onClickEvent.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool isOnState;

        public ToggleEvent onValueChanged = new ToggleEvent();

        // Setting a different value raises onValueChanged with the new value.
        public bool isOn
        {
            get { return isOnState; }
            set
            {
                if (isOnState == value)
                {
                    return;
                }
                isOnState = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // eventData is ignored, so any pointer button flips isOn. Unity's Toggle acts only on
            // the left button.
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float minValueState;
        [SerializeField] private float maxValueState = 1f;
        [SerializeField] private float valueState;

        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue
        {
            get { return minValueState; }
            set
            {
                minValueState = value;
                Set(valueState);
            }
        }

        public float maxValue
        {
            get { return maxValueState; }
            set
            {
                maxValueState = value;
                Set(valueState);
            }
        }

        // Kept within [minValue, maxValue]; a change raises onValueChanged with the new value.
        public virtual float value
        {
            get { return valueState; }
            set { Set(value); }
        }

        void Set(float input)
        {
            float low = Mathf.Min(minValueState, maxValueState);
            float high = Mathf.Max(minValueState, maxValueState);
            float clamped = Mathf.Clamp(input, low, high);
            if (clamped == valueState)
            {
                return;
            }
            valueState = clamped;
            onValueChanged.Invoke(clamped);
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] private string textState = "";

        public string text
        {
            get { return textState; }
            set { textState = value ?? ""; }
        }
    }
}

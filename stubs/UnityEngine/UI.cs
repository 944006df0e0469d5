// Stand-in for the Unity engine: UnityEngine.UI controls. A click comes from the host through
// Engine.Click, as Unity's event system would send it.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Material material;
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool isInteractable = true;
        [SerializeField] private Image targetImage;

        public bool interactable
        {
            get => isInteractable;
            set => isInteractable = value;
        }

        public Image image
        {
            get => targetImage != null ? targetImage : GetComponent<Image>();
            set => targetImage = value;
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>
        /// A click on the control; only an active, interactable control answers.
        /// </summary>
        public virtual void OnPointerClick()
        {
        }

        protected bool IsClickable => interactable && gameObject.activeInHierarchy;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public override void OnPointerClick()
        {
            if (IsClickable)
                onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool on;
        [SerializeField] private ToggleGroup toggleGroup;

        public ToggleEvent onValueChanged { get; } = new ToggleEvent();

        public ToggleGroup group
        {
            get => toggleGroup;
            set
            {
                toggleGroup = value;
                value.toggles.Add(this);
            }
        }

        /// <summary>
        /// A change fires onValueChanged; turning on a toggle of a group first turns the others
        /// off.
        /// </summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value)
                    return;
                on = value;
                if (on && toggleGroup != null)
                    foreach (var other in toggleGroup.toggles.ToArray())
                        if (other != this)
                            other.isOn = false;
                onValueChanged.Invoke(on);
            }
        }

        /// <summary>
        /// A click flips the toggle, except that the one that is on in a group stays on.
        /// </summary>
        public override void OnPointerClick()
        {
            if (IsClickable && !(on && toggleGroup != null))
                isOn = !on;
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
    }

    public class Slider : Selectable
    {
        [SerializeField] private float max = 1;
        [SerializeField] private float current;

        public float maxValue
        {
            get => max;
            set
            {
                max = value;
                this.value = current;
            }
        }

        /// <summary>
        /// Kept between 0 and maxValue.
        /// </summary>
        public float value
        {
            get => current;
            set => current = System.Math.Clamp(value, 0, max);
        }
    }
}

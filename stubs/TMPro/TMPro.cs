// Stand-in for TextMeshPro: texts and the dropdown.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        public List<OptionData> options = new List<OptionData>();
        [SerializeField] private int index;

        public DropdownEvent onValueChanged { get; } = new DropdownEvent();

        /// <summary>
        /// A change fires onValueChanged.
        /// </summary>
        public int value
        {
            get => index;
            // Unlike TextMeshPro, this stub neither clamps the value to the option range nor
            // refreshes the shown caption.
            set
            {
                if (index == value)
                    return;
                index = value;
                onValueChanged.Invoke(index);
            }
        }
    }
}

// Stand-in for TextMeshPro (TMPro), which is not on these machines: the text and dropdown keep what is set on them;
// setting the dropdown's value raises onValueChanged.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        [SerializeField]
        private string m_text = "";

        public string text { get => m_text; set => m_text = value; }
    }

    public class TMP_Dropdown : Selectable
    {
        [SerializeField]
        private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField]
        private int m_Value;

        public List<OptionData> options { get => m_Options; set => m_Options = value; }

        public UnityEvent<int> onValueChanged { get; } = new UnityEvent<int>();

        public int value
        {
            get => m_Value;
            // This stub stores any value unclamped, while TMP_Dropdown clamps it to the options'
            // range before raising onValueChanged.
            set
            {
                if (m_Value == value)
                    return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }

        [System.Serializable]
        public class OptionData
        {
            [SerializeField]
            private string m_Text;

            public OptionData()
            {
            }

            public OptionData(string text) => m_Text = text;

            public string text { get => m_Text; set => m_Text = value; }
        }
    }
}

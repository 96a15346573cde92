// Stand-in for Unity UI (UnityEngine.UI), which is not on these machines: the widgets keep what is set on them;
// a click is button.onClick.Invoke(); setting Toggle.isOn raises onValueChanged.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;

        public Color color { get => m_Color; set => m_Color = value; }

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }

        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Text : Graphic
    {
        [SerializeField]
        private string m_Text = "";

        /// <summary>
        /// A null set stays null in this stub; Unity's Text stores an empty string instead.
        /// </summary>
        public string text { get => m_Text; set => m_Text = value; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;
        [SerializeField]
        private Image m_Image;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        /// <summary>
        /// With no image set, this stub falls back to GetComponent&lt;Image&gt;(); Unity's
        /// Selectable returns its target graphic as an Image.
        /// </summary>
        public Image image { get => m_Image != null ? m_Image : GetComponent<Image>(); set => m_Image = value; }

        public static Selectable selected { get; private set; }

        public void Select() => selected = this;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        [SerializeField]
        private bool m_IsOn;

        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Selectable
    {
        [SerializeField]
        private string m_Text = "";

        public string text { get => m_Text; set => m_Text = value; }

        public bool isFocused => selected == this;
    }
}

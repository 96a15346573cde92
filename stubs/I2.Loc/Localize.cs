// Stand-in for I2 Localization (I2.Loc), which is not on these machines: setting Term writes the term's text into
// the Text or TextMeshProUGUI on the same GameObject. The game ships no language source, so the text is the term.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        [SerializeField]
        private string mTerm = "";

        public string Term
        {
            get => mTerm;
            set
            {
                mTerm = value;
                var text = GetComponent<Text>();
                if (text != null)
                    text.text = value;
                var tmp = GetComponent<TMPro.TextMeshProUGUI>();
                if (tmp != null)
                    tmp.text = value;
            }
        }
    }
}

/*
 * Pulses this object's renderer material between Color and FlashColor, one fade every
 * interpolateTimer seconds, so a full cycle back to Color takes twice that. Awake sets the base
 * color and Update computes a lerp from accumulated time.
 */
using UnityEngine;

namespace Library.Art
{
    public class MaterialColorWithFlash : MonoBehaviour
    {
        [SerializeField]
        private Color color;
        public Color Color
        {
            get { return color;}
            set { color = value; }
        }

        [SerializeField]
        private Color flashColor;
        public Color FlashColor
        {
            get { return flashColor;}
            set { flashColor = value; }
        }

        [SerializeField]
        private float interpolateTimer;
        private float timer;

        private void Awake() {
            GetComponent<Renderer>().material.color = Color;
        }

        private void Update()
        {
            timer += Time.deltaTime;

            Color colorOne = Color;
            Color colorTwo = FlashColor;

            // The color pair swaps in the second half of each cycle. For interpolateTimer 1 and
            // timer 1.5, 1.5 % 2 gives 1.5, which is past 1, so the fade runs from FlashColor
            // toward Color at fraction 0.5.
            if (timer % (2*interpolateTimer) > interpolateTimer)
            {
                colorOne = FlashColor;
                colorTwo = Color;
            }

            GetComponent<Renderer>().material.color = Color.Lerp(colorOne, colorTwo, (timer % interpolateTimer) / interpolateTimer);
        }
    }
}

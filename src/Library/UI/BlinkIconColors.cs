/*
 * Blinks an Image between two colours while enabled, moving back and forth once every 2/speed
 * seconds. Enable and Disable start and stop it without changing its progress. Restart also
 * rewinds it to color1, and DisableAndReset stops it and snaps the image to color1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Library.UI
{
    public class BlinkIconColors : MonoBehaviour
    {
        [SerializeField]
        private Color color1;
        [SerializeField]
        private Color color2;
        [SerializeField]
        private float speed = 1;
        private bool currentlyBlinking;
        /// <summary>
        /// Blend amount from 0 (color1) to 1 (color2).
        /// </summary>
        private float currentTime = 0f;
        private bool descending;

        public void Enable(bool ignoreIfActive = false)
        {
            if (ignoreIfActive && currentlyBlinking)
            {
                return;
            }
            currentlyBlinking = true;
        }

        public void Disable()
        {
            currentlyBlinking = false;
        }

        public void Restart(bool ignoreIfActive = false)
        {
            // With ignoreIfActive, a blink already running is left where it is and not rewound.
            if (ignoreIfActive && currentlyBlinking)
            {
                return;
            }
            Enable();
            currentTime = 0;
            descending = false;
        }

        public void DisableAndReset()
        {
            currentlyBlinking = false;
            GetComponent<Image>().color = color1;
        }

        void Update()
        {
            if (!currentlyBlinking)
            {
                return;
            }

            if (!descending)
            {
                currentTime += Time.deltaTime * speed;
            }
            else
            {
                currentTime -= Time.deltaTime * speed;
            }
            if (currentTime > 1)
            {
                descending = true;
                // Overshoot past 1 is reflected: 1.3 becomes 0.7 and starts fading back.
                currentTime = 1 - currentTime % 1;
            }
            if (currentTime < 0)
            {
                descending = false;
                currentTime = -currentTime;
            }

            GetComponent<Image>().color = Color.Lerp(color1, color2, currentTime);
        }
    }
}

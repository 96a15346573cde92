/*
 * Moves a UI element between its start local position and that position plus offset, taking
 * lerpTime each way. currentTime rises to lerpTime, folds back down to zero, then folds back up
 * again.
 */
using UnityEngine;

namespace Library.UI
{
    public class UIWiggle : MonoBehaviour
    {
        [SerializeField]
        private Vector3 offset;
        private Vector3 originalPosition;
        [SerializeField]
        private float lerpTime;
        private float currentTime;
        private bool returning;
        // Start is called before the first frame update
        void Start()
        {
            originalPosition = GetComponent<RectTransform>().localPosition;
        }

        // Update is called once per frame
        void Update()
        {
            if (returning)
            {
                currentTime -= Time.deltaTime;
            }
            else
            {
                currentTime += Time.deltaTime;
            }

            if (currentTime > lerpTime)
            {
                returning = true;
                // The overshoot folds back: with lerpTime 1, a currentTime of 1.1 becomes 0.9.
                currentTime = lerpTime - (currentTime % lerpTime);
            }

            if (currentTime < 0)
            {
                returning = false;
                // An undershoot reflects, so -0.05 becomes 0.05 and the element starts moving out
                // again.
                currentTime *= -1;
            }

            GetComponent<RectTransform>().localPosition = Vector3.Lerp(originalPosition, originalPosition + offset, currentTime / lerpTime);
        }
    }
}

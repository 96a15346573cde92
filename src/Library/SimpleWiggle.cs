/*
 * Moves the object back and forth between where it started and that spot plus offset, taking
 * lerpTime seconds each way. Time ping-pongs between 0 and lerpTime and is mapped linearly onto
 * that path.
 */
using UnityEngine;

namespace Library
{
    public class SimpleWiggle : MonoBehaviour
    {
        [SerializeField]
        private Vector3 offset;
        private Vector3 originalPosition;
        [SerializeField]
        private float lerpTime;
        private float currentTime;
        private bool returning;
        
        void Start()
        {
            // The start position is cached once, so any other change to the position is
            // overwritten each frame.
            originalPosition = GetComponent<Transform>().localPosition;
        }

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
            if(currentTime > lerpTime)
            {
                returning = true;
                // Overshoot is reflected back: with lerpTime 1, a time of 1.2 becomes 0.8 and
                // starts counting down.
                currentTime = lerpTime - currentTime % lerpTime;
            }
            if(currentTime < 0)
            {
                returning = false;
                // Undershoot is reflected the same way: -0.1 becomes 0.1 and starts counting up.
                currentTime = -currentTime;
            }

            GetComponent<Transform>().localPosition = Vector3.Lerp(originalPosition, originalPosition + offset, currentTime / lerpTime);
        }
    }
} 

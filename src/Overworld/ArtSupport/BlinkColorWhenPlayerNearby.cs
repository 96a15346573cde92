/*
 * Pulses the child renderer's material color between its starting color and a target color while
 * the player is within a set distance, and puts the starting color back when the player is farther
 * away. A timer moves back and forth between 0 and 1 and sets how far the blend goes toward the
 * target.
 */
using Overworld.TopDownCharacterControls;
using UnityEngine;

namespace Overworld.ArtSupport
{
    public class BlinkColorWhenPlayerNearby : MonoBehaviour
    {
        [SerializeField] private Color targetColor = Color.white;
        [SerializeField] private float distance;
        [SerializeField] private float speed = 1;
        float timer;
        bool towardsTarget;
        /// <summary>
        /// Read once in Start. Every out-of-range frame writes it back, so the object never stays
        /// partly tinted after the player leaves.
        /// </summary>
        Color originalColor;
        // Start is called before the first frame update
        void Start()
        {
            originalColor = GetComponentInChildren<Renderer>().material.color;
        }

        // Update is called once per frame
        void Update()
        {
            // Squared lengths are compared, so no square root is needed. A player at exactly the
            // set distance counts as near.
            if((PlayerController.Instance.transform.position - transform.position).sqrMagnitude > distance * distance)
            {
                GetComponentInChildren<Renderer>().material.color = originalColor;
                return;
            }
            if(towardsTarget)
            {
                timer += speed * Time.deltaTime;
            }
            else
            {
                timer -= speed * Time.deltaTime;
            }
            if(timer > 1)
            {
                // Reflects any overshoot back down, so no time is lost at the turn. For example, a
                // timer of 1.2 becomes 1 - 0.2 = 0.8. The timer keeps its value while the player
                // is away, so the pulse resumes where it stopped.
                timer = 1 - timer % 1;
                towardsTarget = false;
            }
            else if(timer < 0)
            {
                // Mirrors the undershoot the same way: a timer of -0.1 becomes 0.1 and starts
                // rising again.
                timer *= -1;
                towardsTarget = true;
            }
            GetComponentInChildren<Renderer>().material.color = Color.Lerp(originalColor, targetColor, timer);
        }
    }
}

/*
 * While the player is within the set distance, this raises the alpha of the child renderer's
 * material from min to max and lowers it back again in a steady triangle wave. When the player is
 * farther away, alpha is held at awayAmount. The color channels are copied from the current
 * material color each frame, so only transparency changes.
 */
using Overworld.TopDownCharacterControls;
using UnityEngine;

namespace Overworld.ArtSupport
{
    public class BlinkTransparencyWhenPlayerNearby : MonoBehaviour
    {
        [SerializeField] private float speed = 1;
        [SerializeField] private float min;
        [SerializeField] private float max;
        [SerializeField] private float awayAmount;
        [SerializeField] private float distance;

        /// <summary>
        /// Height of one rise or fall. A full up-and-down cycle covers twice this much timer, and
        /// speed is in alpha units per second.
        /// </summary>
        private float alphaRange => max - min;

        float timer;

        // Update is called once per frame
        void Update()
        {
            var currentColor = GetComponentInChildren<Renderer>().material.color;
            if((PlayerController.Instance.transform.position - transform.position).sqrMagnitude > distance * distance)
            {
                GetComponentInChildren<Renderer>().material.color = new Color(currentColor.r, currentColor.g, currentColor.b, awayAmount);
                return;
            }
            timer += speed * Time.deltaTime;
            // The timer grows without limit, and the modulo finds its place in the cycle: the
            // first half rises and the second half falls. For example, with min 0.2 and max 0.8
            // the range is 0.6. A timer of 0.9 gives 0.9 % 1.2 = 0.9, which is past 0.6, so it is
            // falling: 0.2 + 0.6 - 0.3 = 0.5.
            if(timer % (alphaRange * 2) > alphaRange)
            {
                GetComponentInChildren<Renderer>().material.color = new Color(currentColor.r, currentColor.g, currentColor.b, min + alphaRange - timer % alphaRange);
            }
            else
            {
                GetComponentInChildren<Renderer>().material.color = new Color(currentColor.r, currentColor.g, currentColor.b, min + timer % alphaRange);
            }
        }
    }
}

/*
 * Plays the assigned particle system when the player comes within the set distance and stops it
 * when the player leaves. The active flag means Play is called once per approach, while Stop is
 * called on every frame the player is away.
 */
using Overworld.TopDownCharacterControls;
using UnityEngine;

namespace Overworld.ArtSupport
{
    public class EnableParticlesBasedOnProximity : MonoBehaviour
    {
        [SerializeField] private float distance;
        [SerializeField] private ParticleSystem particles;
        /// <summary>
        /// True from the frame Play was called until the next frame the player is out of range.
        /// This keeps Play from restarting the effect every frame.
        /// </summary>
        private bool active;
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            if((PlayerController.Instance.transform.position - transform.position).sqrMagnitude > distance * distance)
            {
                particles.Stop();
                active = false;
                return;
            }
            if(!active)
            {
                active = true;
                particles.Play();
            }
        }
    }
}

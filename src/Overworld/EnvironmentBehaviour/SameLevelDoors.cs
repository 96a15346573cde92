/*
 * Warps the object tagged Player through its NavMeshAgent to a target transform when it touches
 * this door. It then blocks every door of this type for 3 seconds, so arriving on another door
 * does not send the player straight back. The cooldown is static and shared by all instances. The
 * ticked flag makes sure it counts down only once per frame, even though every door runs Update.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Overworld.EnvironmentBehaviour
{
    public class SameLevelDoors : MonoBehaviour
    {        
        [SerializeField] private Transform target;
        /// <summary>
        /// Static, so one teleport starts the cooldown for all doors at once. It can go negative
        /// while idle, and any value of 0 or less allows a teleport.
        /// </summary>
        static float disableTime = 0f;
        static bool ticked;
        void Update()
        {
            // Only the first door to run Update in a frame subtracts the frame time. LateUpdate
            // runs after all Updates and clears the flag for the next frame.
            if(!ticked)
            {
                disableTime -= Time.deltaTime;
            }
            ticked = true;
        }
        void LateUpdate()
        {
            ticked = false;
        }
        void OnCollisionEnter(Collision collision)
        {
            // Solid collisions take the same path as trigger entries, so either kind of collider
            // works as a door.
            OnTriggerEnter(collision.collider);
        }

        void OnTriggerEnter(Collider other)
        {
            if(other.tag == "Player")
            {
                Teleport(other.gameObject);
            }
        }

        private void Teleport(GameObject player)
        {
            if(disableTime > 0)
            {
                return;
            }
            
            player.GetComponent<NavMeshAgent>().isStopped = true;
            player.GetComponent<NavMeshAgent>().Warp(target.position);
            Disable();    
        }

        void Disable()
        {
            disableTime = 3f;
        }
    }
}

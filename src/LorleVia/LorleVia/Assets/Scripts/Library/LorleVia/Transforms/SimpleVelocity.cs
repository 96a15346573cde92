/*
 * Sets the required Rigidbody's velocity once on Awake, after which physics alone governs its
 * motion.
 */
using UnityEngine;
using Navigation;

namespace Library.Transforms
{
    [RequireComponent(typeof(Rigidbody))]
    public class SimpleVelocity : MonoBehaviour
    {
        [SerializeField]
        private Vector3 velocity;

        void Awake()
        {
            GetComponent<Rigidbody>().velocity = velocity;
        }
    }
}

/*
 * Keeps this object at the world-space offset from target measured on Awake by reapplying it each
 * Update. Rotation is not followed.
 */
using UnityEngine;

namespace Library.Transforms
{
    public class FollowPosition : MonoBehaviour
    {
        [SerializeField]
        private Transform target;
        private Vector3 offset;

        private void Awake() {
            offset = transform.position - target.transform.position;
        }

        private void Update() {
            transform.position = target.transform.position + offset;
        }
    }
}

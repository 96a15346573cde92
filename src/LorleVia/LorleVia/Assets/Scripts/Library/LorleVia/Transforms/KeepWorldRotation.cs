/*
 * Records the world rotation on Awake and restores it in LateUpdate every frame, which cancels any
 * rotation inherited from parents.
 */
using UnityEngine;

namespace Library.Transforms
{
    public class KeepWorldRotation : MonoBehaviour
    {
        void Awake()
        {
            StartRotation = transform.rotation;
        }

        void LateUpdate()
        {
            transform.rotation = StartRotation;
        }

        private Quaternion StartRotation;
    }
}

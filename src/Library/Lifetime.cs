/*
 * Destroys its GameObject once the lifetime in seconds has counted down; a value of zero or less
 * destroys it on the first Update.
 */
using UnityEngine;

namespace Library
{
    public class Lifetime : MonoBehaviour
    {
        [SerializeField]
        private float lifetime;

        void Update()
        {
            lifetime -= Time.deltaTime;
            if(lifetime <= 0)
            {
                Destroy(gameObject);
            }
        }
    }
}

/*
 * Hides this object's renderer on Awake while the object stays active.
 */
using UnityEngine;

namespace Library.Art
{
    public class DisableRendererOnAwake : MonoBehaviour
    {
        private void Awake() {
            GetComponent<Renderer>().enabled = false;
        }
    }
}

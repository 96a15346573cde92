/*
 * Sets the screen to 1920 by 1080 fullscreen when the scene starts.
 */
using UnityEngine;

namespace Test
{
    public class HardSetUI : MonoBehaviour
    {
        private void Start()
        {
            Screen.SetResolution(1920, 1080, true);
        }

        private void Update()
        {
        }
    } 
}

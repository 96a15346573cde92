/*
 * In Awake this turns on the day parent or the night parent, depending on GameTimeHandler's
 * Daytime flag, and turns off the other. It is decided once, when the object wakes.
 */
using GameTime;
using UnityEngine;

namespace Overworld.EnvironmentBehaviour
{
    public class DayNightObjects : MonoBehaviour
    {
        [SerializeField] private GameObject DayParent; 
        [SerializeField] private GameObject NightParent; 

        private void Awake()
        {
            if(GameTimeHandler.CurrentDateTime.Daytime)
            {
                DayParent.SetActive(true);
                NightParent.SetActive(false);
            }
            else
            {
                DayParent.SetActive(false);
                NightParent.SetActive(true);
            }
        }
    }
}

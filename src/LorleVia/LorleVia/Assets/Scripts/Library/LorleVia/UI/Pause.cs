using UnityEngine;
using UnityEngine.SceneManagement;
using Characters;
using Synthesis;
using Synthesis.Extensions;

namespace Library.UI
{
    public class Pause : MonoBehaviour
    {
        [SerializeField]
        private GameObject pauseUIPrefab;
        private GameObject pauseUIInstance;

        [SerializeField]
        private GameObject inventoryUIPrefab;
        private GameObject inventoryUIInstance;

        [SerializeField]
        private GameObject partyUIPrefab;
        private GameObject partyUIInstance;

        [SerializeField]
        private GameObject levelSelectUIPrefab;
        private GameObject levelSelectInstance;

        private static int menusOpen = 0;

        /************************ Getters and Setters ************************/

        public static int MenusOpen
        {
            get { return menusOpen; }
            set { menusOpen = value; }
        }

        /************************ Update ************************/

        void Update()
        {
            // Each key re-reads the registered count, so the keys work only while no EscapeToBack
            // UI is listed.
            if(EscapeToBack.uis.Count == 0 && Input.GetKeyDown(KeyCode.Escape))
            {
                pauseUIInstance = Instantiate(pauseUIPrefab);
            }

            if(EscapeToBack.uis.Count == 0 && Input.GetKeyDown(KeyCode.I))
            {
                inventoryUIInstance = Instantiate(inventoryUIPrefab);
            }

            if(EscapeToBack.uis.Count == 0 && Input.GetKeyDown(KeyCode.P))
            {
                partyUIInstance = Instantiate(partyUIPrefab);
            }

            if(EscapeToBack.uis.Count == 0 && Input.GetKeyDown(KeyCode.M))
            {
                levelSelectInstance = Instantiate(levelSelectUIPrefab);
            }
        }
    }
}

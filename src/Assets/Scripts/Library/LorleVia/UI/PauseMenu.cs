/*
 * Wires the pause menu's buttons in Awake. The inventory, party, status and map buttons each
 * instantiate their prefab on click, and the status UI becomes a child of this menu. Each click
 * creates a new instance and overwrites the stored reference, so repeated clicks leave several
 * copies and only the latest is kept.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Library.UI
{
    public class PauseMenu : MonoBehaviour
    {
        [SerializeField]
        private Button inventoryButton = null;

        [SerializeField]
        private GameObject inventoryCanvasPrefab = null;
        private GameObject inventoryCanvasInstance = null;

        [SerializeField]
        private Button partyButton = null;

        [SerializeField]
        private GameObject partyUIPrefab = null;
        private GameObject partyUIInstance = null;

        [SerializeField]
        private Button statusButton = null;

        [SerializeField]
        private GameObject statusUIPrefab = null;
        private GameObject statusUIInstance = null;

        [SerializeField]
        private Button questsButton = null;

        [SerializeField]
        private Button mapButton = null;

        [SerializeField]
        private GameObject mapUIPrefab = null;
        private GameObject mapUIInstance = null;

        /// <summary>
        /// Every wired button must be assigned, because a missing one throws here and the listeners
        /// after it are never added.
        /// </summary>
        private void Awake() {
            inventoryButton.onClick.AddListener(
                () => {
                    inventoryCanvasInstance = Instantiate(inventoryCanvasPrefab);
                }
            );

            partyButton.onClick.AddListener(
                () => {
                    partyUIInstance = Instantiate(partyUIPrefab);
                }
            );

            statusButton.onClick.AddListener(
                () => {
                    // As a child of this menu, the status UI is destroyed along with the menu. The
                    // other screens sit at the scene root.
                    statusUIInstance = Instantiate(statusUIPrefab, this.transform);
                }
            );

            mapButton.onClick.AddListener(
                () => {
                    mapUIInstance = Instantiate(mapUIPrefab);
                }
            );
        }
    }
}

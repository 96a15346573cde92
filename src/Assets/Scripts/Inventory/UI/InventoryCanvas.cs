/*
 * Lists the inventory items that are not equipped and treats a click on one as a request to
 * discard it. After a confirmation popup, the item is removed and destroyed, and the grid is
 * rebuilt from a fresh list.
 */
using UnityEngine;
using Synthesis;
using Synthesis.Recipes;
using Synthesis.Traits;
using Library.UI;

namespace Inventory.UI
{
    public class InventoryCanvas : MonoBehaviour
    {
        [SerializeField] private GeneralInventoryGridUI grid;
        [SerializeField] private GameObject confirmPrefab;

        GameObject confirmInstance;

        void Awake()
        {
            grid.SetUI(InventoryObject.Instance.NonEquipmentItemsInInventory, AttemptThrowaway);
        }

        void AttemptThrowaway(InventoryItemElement element)
        {
            confirmInstance = Instantiate(confirmPrefab);
            confirmInstance.GetComponent<ConfirmationPopup>().SetUI("confirm.discard", () =>
            {
                InventoryObject.Instance.RemoveItem(element.TargetInventoryItem);
                // The grid must be rebuilt here because it still holds the old list and an element
                // for the destroyed item.
                grid.SetUI(InventoryObject.Instance.NonEquipmentItemsInInventory, AttemptThrowaway);
            }, null);
        }

        void Update()
        {

        }
    }
}

using Inventory.UI;
using Synthesis.Recipes;
using UnityEngine;

namespace Stores.UI
{
    public class StoreInheritUI : MonoBehaviour
    {
        /// <summary>
        /// The store's trait inheritance service for the items matching the requirement
        /// </summary>
        public void SetUI(Store store, RecipeRequirement requirement)
        {
            //The affix screen of this menu lists the affixable items, the store only serves those matching its requirement
            foreach (InventoryItemElement element in GetComponentsInChildren<InventoryItemElement>())
            {
                element.gameObject.SetActive(requirement.Matches(element.TargetInventoryItem));
            }
        }
    }
}

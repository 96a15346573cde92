/*
 * On Awake, lists the inventory items that meet the affixable weapon requirement and opens an
 * affix ingredient picker for whichever item is clicked.
 */
using UnityEngine;
using Synthesis.Recipes;
using Inventory;
using Inventory.UI;

namespace Synthesis.Affix.UI
{
    public class AffixWeaponSelectUI : MonoBehaviour
    {
        [SerializeField] RecipeRequirement affixableWeaponRequirement;
        [SerializeField] GeneralInventoryGridUI grid;
        [SerializeField] ItemDetailUI detailUI;
        [SerializeField] GameObject affixIngredientSelectPrefab;

        void Awake()
        {
            SetUI();
        }

        public void SetUI()
        {
            grid.SetUI(affixableWeaponRequirement.ReturnOnlyMatches(InventoryObject.Instance.ItemsInInventory), OnClick, null);
        }

        private void OnClick(InventoryItemElement element)
        {
            // Spawned as a child so AffixIngredientSelectUI.Confirm can find and destroy this
            // object through GetComponentInParent; the shared detailUI shows its preview.
            GameObject ingredientSelectUI = Instantiate(affixIngredientSelectPrefab, transform);
            ingredientSelectUI.GetComponent<AffixIngredientSelectUI>().SetUI(element.TargetInventoryItem, detailUI);
        }
    }
}

/*
 * Shows an item's store price and item cost.
 */
using UnityEngine;
using UnityEngine.UI;
using Synthesis.Recipes;
using Synthesis.Recipes.UI;

namespace Inventory.UI
{
    public class MiscDetailPage : MonoBehaviour
    {
        [SerializeField]
        private Text priceField;
        [SerializeField]
        private Text icField;
        

        public void SetUI(Synthesis.Item item)
        {
            // The price is rounded up to a whole number.
            priceField.text = Mathf.Ceil(item.StorePrice).ToString();
            // Written with thousands separators and no decimals, as the current culture formats
            // them.
            icField.text = item.ItemCost.ToString("n0");
        }
    }
}

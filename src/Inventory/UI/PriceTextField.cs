/*
 * Shows, every frame, the store price of the item on this object's InventoryItemElement, after
 * scaling it by a multiplier and shortening it with a k, m, b, t or q suffix. The value is always
 * rounded up.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Inventory.UI
{
    public class PriceTextField : MonoBehaviour
    {
        [SerializeField]
        private Text priceField;
        private float storePriceMultiplier = 1;
        /// <summary>
        /// Scales the shown price only; the item's own price is left as it is.
        /// </summary>
        public float StorePriceMultiplier { get => storePriceMultiplier; set => storePriceMultiplier = value; }

        void Awake()
        {

        }

        void Update()
        {
            Synthesis.Item invItem = GetComponent<InventoryItemElement>().TargetInventoryItem;
            if (invItem != null)
            {
                string suffix = "";

                float displayPrice = invItem.StorePrice;

                displayPrice *= StorePriceMultiplier;

                // Tests run from the largest unit down, and each test is strictly greater, so
                // exactly 1000 is shown as "1,000" and not "1k".
                if (displayPrice > 1000000000000000)
                {
                    displayPrice /= 1000000000000000;
                    suffix = "q";
                }
                else if (displayPrice > 1000000000000)
                {
                    displayPrice /= 1000000000000;
                    suffix = "t";
                }
                else if (displayPrice > 1000000000)
                {
                    displayPrice /= 1000000000;
                    suffix = "b";
                }
                else if (displayPrice > 1000000)
                {
                    displayPrice /= 1000000;
                    suffix = "m";
                }
                else if (displayPrice > 1000)
                {
                    displayPrice /= 1000;
                    suffix = "k";
                }
                // Rounds up after dividing; example: 2,500,000 becomes 2.5 and then shows as "3m".
                displayPrice = Mathf.Ceil(displayPrice);
                priceField.text = displayPrice.ToString("n0") + suffix;
            }
        }
    }
}

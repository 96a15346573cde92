/*
 * Shows an item's details on a panel split into pages that can be cycled. SetUI(item) fills the
 * name, icon, quality, crafting value, crafting-type icons and trait slots. It then rebuilds the
 * page list: traits unless skipFirstPage is set, material, misc, and equipment only for equipment
 * items. It keeps the current page index when that page still exists, so the view stays on the
 * same page across items. The page button and pageChangeKey both call NextPage, which hides one
 * page, shows the next and updates the "n/total" label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Synthesis.Recipes;
using Synthesis.Recipes.UI;

namespace Inventory.UI
{
    public class ItemDetailUI : MonoBehaviour
    {
        [SerializeField]
        private GameObject parent;
        [SerializeField]
        private Text nameField;
        [SerializeField]
        private Image icon;
        [SerializeField]
        private Text qualityField;
        [SerializeField]
        private Text craftingValueField;
        [SerializeField]
        private GameObject redIcon;
        [SerializeField]
        private GameObject blueIcon;
        [SerializeField]
        private GameObject yellowIcon;
        [SerializeField]
        private GameObject purpleIcon;

        [SerializeField]
        private Transform traitsPage;
        [SerializeField]
        private List<TraitUIElement> inherentFields;
        [SerializeField]
        private List<TraitUIElement> traitFields;

        [SerializeField]
        private Transform materialPage;

        [SerializeField]
        private Transform equipmentPage;

        [SerializeField]
        private Transform miscPage;

        [SerializeField]
        private Text pageNumberField;
        [SerializeField]
        private Button pageButton;
        [SerializeField]
        private bool skipFirstPage;

        [SerializeField]
        private KeyCode pageChangeKey = KeyCode.Tab;

        /// <summary>
        /// Pages of the last item shown; exactly one of them is active at a time.
        /// </summary>
        List<Transform> activePages = new List<Transform>();
        /// <summary>
        /// Index into activePages, kept between calls to SetUI.
        /// </summary>
        int currentIndex;

        private void Awake()
        {
            pageButton.onClick.AddListener(NextPage);
        }

        public void SetUI(Synthesis.Item item = null)
        {
            // The old page is hidden before the list is rebuilt, or it could stay visible after
            // the item changes.
            if (activePages.Count > 0)
            {
                activePages[currentIndex].gameObject.SetActive(false);
            }

            // A null item hides the panel and clears the fields; activePages is kept, but its
            // current page is now hidden.
            if(item == null)
            {
                parent.SetActive(false);
                nameField.GetComponent<Localize>().Term = "";
                icon.enabled = false;
                qualityField.text = "";
                for (int d = 0; d < inherentFields.Count; d++)
                {
                    inherentFields[d].SetUI(null);
                }

                for (int i = 0; i < traitFields.Count; i++)
                {
                    traitFields[i].SetUI(null);
                }
                return;
            }

            parent.SetActive(true);
            nameField.GetComponent<Localize>().Term = item.NameKey;
            icon.enabled = true;
            icon.sprite = item.Icon;
            qualityField.text = item.Quality.ToString();
            craftingValueField.text = item.CraftingValue.ToString();
            // Each colour is tested as a bit flag, so an item with several crafting types shows
            // several icons.
            if ((item.CraftingTypes & Synthesis.Item.CraftingType.Red) == Synthesis.Item.CraftingType.Red)
            {
                redIcon.SetActive(true);
            }
            else
            {
                redIcon.SetActive(false);
            }
            if ((item.CraftingTypes & Synthesis.Item.CraftingType.Blue) == Synthesis.Item.CraftingType.Blue)
            {
                blueIcon.SetActive(true);
            }
            else
            {
                blueIcon.SetActive(false);
            }
            if ((item.CraftingTypes & Synthesis.Item.CraftingType.Yellow) == Synthesis.Item.CraftingType.Yellow)
            {
                yellowIcon.SetActive(true);
            }
            else
            {
                yellowIcon.SetActive(false);
            }
            if ((item.CraftingTypes & Synthesis.Item.CraftingType.Purple) == Synthesis.Item.CraftingType.Purple)
            {
                purpleIcon.SetActive(true);
            }
            else
            {
                purpleIcon.SetActive(false);
            }
            // Slots beyond the item's trait count are cleared by passing null.
            for (int i = 0; i < inherentFields.Count; i++)
            {
                if(i < item.InherentTraits.Count)
                {
                    inherentFields[i].SetUI(item.InherentTraits[i]);
                }
                else
                {
                    inherentFields[i].SetUI(null);
                }
            }
            for (int i = 0; i < traitFields.Count; i++)
            {
                if(i < item.Traits.Count)
                {
                    traitFields[i].SetUI(item.Traits[i]);
                }
                else
                {
                    traitFields[i].SetUI(null);
                }
            }

            activePages.Clear();
            if (!skipFirstPage)
            {
                activePages.Add(traitsPage);
            }
            activePages.Add(materialPage);
            activePages.Add(miscPage);
            if (item as Synthesis.Equipment != null)
            {
                activePages.Add(equipmentPage);
                equipmentPage.GetComponent<EquipmentDetailPage>().SetUI(item as Synthesis.Equipment);
            }
            materialPage.GetComponent<MaterialPage>().SetUI(item);

            // Example: leaving an equipment item on its fourth page for a non-equipment item that
            // has three pages resets the view to the first page.
            if(activePages.Count <= currentIndex)
            {
                currentIndex = 0;
            }
            miscPage.GetComponent<MiscDetailPage>().SetUI(item);
            activePages[currentIndex].gameObject.SetActive(true);
            SetPageNumberText();
        }

        public void SetUI(SynthesisItem item)
        {
            // Shows the item that this recipe result produces, built by MakeAResultItem.
            SetUI(item.MakeAResultItem(null));
        }

        private void Update()
        {
            if (Input.GetKeyDown(pageChangeKey))
            {
                NextPage();
            }
        }

        private void SetPageNumberText()
        {
            // Example: index 1 of 3 pages shows "2/3".
            pageNumberField.text = (((currentIndex) % activePages.Count) + 1).ToString() + "/" + activePages.Count.ToString();
        }

        void NextPage()
        {
            if (activePages.Count == 0)
            {
                return;
            }
            activePages[currentIndex].gameObject.SetActive(false);
            // Wraps past the last page back to the first.
            currentIndex = (currentIndex + 1) % activePages.Count;
            activePages[currentIndex].gameObject.SetActive(true);
            SetPageNumberText();
        }
    } 
}

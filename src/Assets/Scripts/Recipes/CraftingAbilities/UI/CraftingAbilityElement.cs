/*
 * One button in the crafting ability list: SetUI fills in the ability's localised name,
 * description, cost and ring colour, and each click adds the ability to or removes it from the
 * current synthesis item's stack. Update polls the item every frame to show whether the ability is
 * stacked and at what position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Synthesis.Recipes.UI;

namespace Synthesis.Recipes.CraftingAbilities.UI
{
    public class CraftingAbilityElement : MonoBehaviour
    {
        [SerializeField] Text nameField;
        [SerializeField] Text descriptionField;
        [SerializeField] Text costField;
        [SerializeField] Button button;
        CraftingAbility ability;
        CraftingSynergyUI synergyUI;
        SynthesisItem synthesisItem;
        [SerializeField] Image selectedIcon;
        [SerializeField] Text selectedIndexField;
        [SerializeField] Image innerImage;
        [SerializeField] Image ringImage;

        bool toggle = false;

        public void SetUI(CraftingAbility craftingAbility, System.Action additionalOnClickEvents, SynthesisItem synthesisItem)
        {
            ability = craftingAbility;
            nameField.GetComponent<I2.Loc.Localize>().Term = craftingAbility.NameKey;
            descriptionField.GetComponent<I2.Loc.Localize>().Term = craftingAbility.DescriptionKey;
            costField.text = craftingAbility.CostText;
            costField.color = craftingAbility.CostColor;
            if (craftingAbility.RingColor == Color.white)
            {
                innerImage.gameObject.SetActive(false);
            }
            else
            {
                ringImage.color = craftingAbility.RingColor;
            }

            // Looked up from the parents at setup, so the element must already sit under a
            // CraftingSynergyUI when SetUI runs.
            synergyUI = GetComponentInParent<CraftingSynergyUI>();
            button.onClick.AddListener(OnClick);
            // Listeners run in the order added, so the ability is toggled before the extra
            // callback runs.
            button.onClick.AddListener(() => { additionalOnClickEvents?.Invoke(); });
            this.synthesisItem = synthesisItem;
        }

        private void Update()
        {
            // Positions are shown 1-based, e.g. stack index 0 shows 1; the field is blanked when
            // the ability is not in the stack.
            selectedIcon.enabled = synthesisItem != null && synthesisItem.IndexOfStackItem(ability) != -1;
            if (selectedIcon.enabled)
            {
                selectedIndexField.text = (synthesisItem.IndexOfStackItem(ability) + 1).ToString();
            }
            else
            {
                selectedIndexField.text = "";
            }
        }

        private void OnClick()
        {
            ApplyAbility();
        }

        private void ApplyAbility()
        {
            // A stacked ability goes to AddOrRemoveItem with no cost check, while an unstacked one
            // must pass CheckCraftingAbility; this uses synergyUI.CurrentItem rather than the
            // synthesisItem given to SetUI.
            if (synergyUI.CurrentItem.IndexOfStackItem(ability) != -1 || ability.CheckCraftingAbility(synergyUI.CurrentItem, synergyUI))
            {
                synergyUI.CurrentItem.AddOrRemoveItem(ability);
            }
        }
    }
}

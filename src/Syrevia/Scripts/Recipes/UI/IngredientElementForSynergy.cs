/*
 * Shows one ingredient's icon, cost and up to as many trait names as there are name fields. Each
 * frame it checks the SynthesisItem's crafting stack and shows or hides a selection marker with
 * the item's position in the stack.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

using AdventureParty.UI;
using Inventory.UI;

namespace Synthesis.Recipes.UI {
  public class IngredientElementForSynergy : MonoBehaviour {
    [SerializeField]
    private Text itemCostField;
    [SerializeField]
    private List<Text> traitNameFields;
    [SerializeField]
    private Image itemIcon;
    private bool currentlySelected;
    [SerializeField]
    private Image selectionIndicator;
    [SerializeField]
    private Text selectionIndexField;
    private SynthesisItem synthesisItem;
    private Item item;
    
    public void SetUI(Item targetItem, SynthesisItem synthesisItem) {
      item = targetItem;
      this.synthesisItem = synthesisItem;

      itemIcon.sprite = targetItem.Icon;
      itemCostField.text = targetItem.ItemCost.ToString();

      // Fields beyond the item's trait count get an empty term, which clears text left from
      // earlier use.
      for (int i = 0; i < traitNameFields.Count; i++) {
        if (targetItem.Traits.Count > i) {
          traitNameFields[i].GetComponent<Localize>().Term = targetItem.Traits[i].NameKey;
        }else{
          traitNameFields[i].GetComponent<Localize>().Term = "";
        }
      }
    }

    private void Update() {
      // Compares against the previous frame so that the marker is only changed when the selection
      // state flips.
      bool isSelected = synthesisItem != null && synthesisItem.IndexOfStackItem(item) != -1;
      if (!currentlySelected && isSelected) {
        SelectItem();
      } else if (currentlySelected && !isSelected) {
        UnselectItem();
      }
    }

    private void SelectItem() {
      currentlySelected = true;
      selectionIndicator.gameObject.SetActive(true);
      // Position is shown starting from 1: the first stacked entry shows 1. It is written only
      // when the item becomes selected.
      selectionIndexField.text = (synthesisItem.IndexOfStackItem(item) + 1).ToString();
    }

    private void UnselectItem() {
      currentlySelected = false;
      selectionIndicator.gameObject.SetActive(false);
    }
  }
}

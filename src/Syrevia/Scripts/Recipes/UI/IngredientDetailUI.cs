/*
 * Shows an item's localized name and its icon.
 */
using UnityEngine;
using UnityEngine.UI;
using Library.Localization;

namespace Synthesis.Recipes.UI {
  public class IngredientDetailUI : MonoBehaviour {
    [SerializeField]
    private Text nameField;
    [SerializeField]
    private Image icon;

    public void SetUI(Item target) {
      nameField.text = GlobalLocalize.Localize(target.NameKey);
      icon.sprite = target.Icon;
    }
  }
}

/*
 * Describes which items may fill one ingredient slot of a recipe. Matches applies every filter
 * that is set, and an item passes only if it meets all of them. ReturnOnlyMatches keeps the
 * matching items in their original order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

using Library.Localization;
using AdventureParty.UI;
using Inventory.UI;

namespace Synthesis.Recipes {
  [System.Serializable]
  [CreateAssetMenu(menuName = "Synthesis/RecipeRequirement")]
  public class RecipeRequirement : ScriptableObject {
    [FormerlySerializedAs("DescriptionKey")]
    [SerializeField]
    private string descriptionKey;
    /// <summary>
    /// When an exact name is required, the display key is that name rather than the stored
    /// description key.
    /// </summary>
    public string DescriptionKey => RequiredName != "" && exact ? RequiredName : descriptionKey;
    public Sprite icon;
    public bool exact = false;
    [BitMask(typeof(Item.MaterialType))]
    public Item.MaterialType materialTypeRequirement;
    [BitMask(typeof(Item.MaterialType2))]
    public Item.MaterialType2 materialType2Requirement;
    [BitMask(typeof(Equipment.EquipmentCategory))]
    public Equipment.EquipmentCategory equipmentCategoryRequirement;
    public string RequiredName = "";
    public int MinimumInherents = 0;
    public int MaximumInherents = 4;
    public int MinimumTraits = 0;
    public int MaximumTraits = 3;
    public bool HasAffixTrait = false;
    /// <summary>
    /// A mask of 0 means no limit, and otherwise the item needs at least one shared flag. Counts
    /// are checked as inclusive ranges: by default 0 to 4 inherent traits and 0 to 3 traits.
    /// </summary>
    public bool Matches(Item item) {
      bool result = true;
      if (materialTypeRequirement != 0 && (materialTypeRequirement & item.MaterialTypes) == 0) result = false; 
      if (materialType2Requirement != 0 && (materialType2Requirement & item.MaterialType2s) == 0) result = false; 
      // This is a substring match, so a required name of "herb" also accepts a NameKey such as
      // "herb_rare".
      if (RequiredName != "" && !item.NameKey.Contains(RequiredName)) result = false; 
      // exact is checked separately from the empty-name test, so exact with an empty RequiredName
      // accepts only items whose NameKey is empty.
      if (exact && RequiredName != item.NameKey) result = false;
      if (MinimumInherents > item.InherentTraits.Count) result = false;
      if (MaximumInherents < item.InherentTraits.Count) result = false;
      if (MinimumTraits > item.Traits.Count) result = false;
      if (MaximumTraits < item.Traits.Count) result = false;
      if (HasAffixTrait && item.AffixTrait == null) result = false;
      // Any category requirement rejects items that are not Equipment.
      if (equipmentCategoryRequirement != 0 && ((item as Equipment) == null || (equipmentCategoryRequirement & (item as Equipment).Category) == 0)) result = false;
      return result;
    }
    public List<Item> ReturnOnlyMatches(List<Item> items) {
      List<Item> outputList = new List<Item>();
      foreach (var item in items) if (Matches(item)) outputList.Add(item);
      return outputList;
    }
  }
}

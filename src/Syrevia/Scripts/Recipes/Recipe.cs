/*
 * Stores one crafting recipe as an asset: the item it makes, how many it makes, the ingredient
 * requirements, the inherent-trait options and a catalogue id. SynthesisItem reads the
 * inherent-trait options, and RecipeList searches and sorts recipes by SerializationId.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Synthesis.Recipes.CraftingAbilities;

namespace Synthesis.Recipes {
  [Serializable]
  [CreateAssetMenu(menuName = "Synthesis/Recipe")]
  public class Recipe : ScriptableObject {
    [SerializeField]
    private string unlockKey = "default";
    public string UnlockKey => unlockKey;
    [SerializeField]
    private int hoursSpent;
    public int HoursSpent => hoursSpent;
    [SerializeField]
    private Item resultingItem;
    public Item ResultingItem => resultingItem;
    [SerializeField]
    private int itemsProduced = 1;
    public int ItemsProduced => itemsProduced;
    /// <summary>
    /// Pairs a requirement with how many matching items the recipe needs.
    /// </summary>
    [Serializable]
    public class RequirementPair {
      public RecipeRequirement Requirement;
      public int Quantity;
    }
    [SerializeField]
    private List<RequirementPair> requirements;
    public List<RequirementPair> Requirements => requirements;
    /// <summary>
    /// The value is the crafted item's total for RequiredCraftingType. ValueThresholds and
    /// InherentResults are matched by index, so they must be the same length for each reached
    /// threshold to have a trait.
    /// </summary>
    [Serializable]
    public class InherentTraitOption {
      [SerializeField]
      [BitMask(typeof(Item.CraftingType))]
      private Item.CraftingType requiredCraftingType;
      public Item.CraftingType RequiredCraftingType => requiredCraftingType;
      [SerializeField]
      private List<int> valueThresholds;
      public List<int> ValueThresholds => valueThresholds;
      [SerializeField]
      private List<Traits.Trait> inherentResults;
      public List<Traits.Trait> InherentResults => inherentResults;
    }
    [SerializeField]
    private List<InherentTraitOption> inherentTraits;
    public List<InherentTraitOption> InherentTraits => inherentTraits;
    [SerializeField]
    private int serializationId = -1;
    public int SerializationId {
      get => serializationId;
      set => serializationId = value;
    }
  }
}

/*
 * The base crafted item, with its name, icon, quality, price, crafting attributes, material flags
 * and traits. Quality scales StorePrice and the Equipment bonuses through QualityModifier. Traits
 * are kept in two lists, inherent and added, which AllTraits merges, and ApplyTraits lets the
 * synthesis-time traits change the item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Synthesis.Traits;

namespace Synthesis {
  [CreateAssetMenu(menuName = "Synthesis/Item")]
  public class Item : ScriptableObject {
    public const int MAXQUALITY = 100;
    [Flags]
    public enum CraftingType {
      Red = 1 << 0,
      Blue = 1 << 1,
      Yellow = 1 << 2,
      Purple = 1 << 3
    }
    [Flags]
    public enum MaterialType { }
    [Flags]
    public enum MaterialType2 { }
    [SerializeField]
    private string nameKey;
    public string NameKey => nameKey;
    [SerializeField]
    private Sprite icon;
    public Sprite Icon => icon;
    [SerializeField]
    private int quality;
    public int Quality {
      get => quality;
      set => quality = value;
    }
    // 1 at quality 0, 2 at MAXQUALITY
    public float QualityModifier => 1f + (float)Quality / MAXQUALITY;
    [SerializeField]
    private float basePrice;
    /// <summary>
    /// Example: basePrice 40 at quality 25 gives 40 × 1.25 = 50, and the result stays a float.
    /// </summary>
    public float StorePrice => basePrice * QualityModifier;
    [SerializeField]
    [BitMask(typeof(CraftingType))]
    private CraftingType craftingTypes;
    public CraftingType CraftingTypes {
      get => craftingTypes;
      set => craftingTypes = value;
    }
    [SerializeField]
    private int craftingValue;
    public int CraftingValue {
      get => craftingValue;
      set => craftingValue = value;
    }
    [SerializeField]
    private int itemCost;
    public int ItemCost {
      get => itemCost;
      set => itemCost = value;
    }
    [SerializeField]
    [BitMask(typeof(MaterialType))]
    private MaterialType materialTypes;
    public MaterialType MaterialTypes => materialTypes;
    [SerializeField]
    [BitMask(typeof(MaterialType2))]
    private MaterialType2 materialType2s;
    public MaterialType2 MaterialType2s => materialType2s;
    [SerializeField]
    private List<Trait> inherentTraits = new List<Trait>();
    public List<Trait> InherentTraits => inherentTraits;
    [SerializeField]
    private List<Trait> traits = new List<Trait>();
    public List<Trait> Traits => traits;
    public List<Trait> AllTraits {
      get {
        // A new list on each call, inherent traits first, so changing it leaves the item's own
        // lists as they are.
        List<Trait> allTraits = new List<Trait>(inherentTraits);
        allTraits.AddRange(traits);
        return allTraits;
      }
    }
    [SerializeField]
    private Trait affixTrait;
    public Trait AffixTrait => affixTrait;

    // A copy made with Instantiate corresponds to the asset it was made from
    public bool IsEquivalent(Item item) => NameKey == item.NameKey;

    public void ApplyTraits() {
      // Loops over the AllTraits copy, so a trait that edits the item's trait lists does not
      // disturb the loop; traits that do not implement ISynthesisTimeTrait are skipped.
      foreach (Trait trait in AllTraits) {
        ISynthesisTimeTrait timeTrait = trait as ISynthesisTimeTrait;
        // Each call applies the traits again; a second call makes ConsumableEffectTrait wrap the
        // effects once more and add its effect again.
        if (timeTrait != null) timeTrait.ModifyItem(this);
      }
    }
  }
}

using System.Collections.Generic;
using UnityEngine;

namespace Synthesis.Traits {
  [CreateAssetMenu(menuName = "Synthesis/Traits/Trait")]
  public class Trait : ScriptableObject {
    [SerializeField]
    private string nameKey;
    public string NameKey => nameKey;
    [SerializeField]
    private string descriptionKey;
    public string DescriptionKey => descriptionKey;
    // Id in the save format, -1 while unassigned
    [SerializeField]
    private int serializationId = -1;
    public int SerializationId {
      get => serializationId;
      set => serializationId = value;
    }
    // This trait and combinesWith (itself for two of a kind) combine into combinedTrait
    [SerializeField]
    private Trait combinesWith;
    [SerializeField]
    private Trait combinedTrait;

    public static List<Trait> RemoveDuplicates(List<Trait> traits) {
      List<Trait> result = new List<Trait>();
      foreach (Trait trait in traits) if (!result.Contains(trait)) result.Add(trait);
      return result;
    }

    // The traits a crafted item can take from its ingredients' traits: each pair that combines becomes
    // the trait it combines into, until no pair is left
    public static List<Trait> TraitCombining(List<Trait> traits) {
      List<Trait> result = new List<Trait>(traits);
      for (int i = 0; i < result.Count; i++) {
        Trait trait = result[i];
        if (trait.combinedTrait == null) continue;
        result.RemoveAt(i);
        if (result.Remove(trait.combinesWith)) {
          result.Add(trait.combinedTrait);
          i = -1;
        } else {
          result.Insert(i, trait);
        }
      }
      return result;
    }
  }
}

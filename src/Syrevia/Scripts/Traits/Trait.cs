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

    public static List<Trait> RemoveDuplicates(List<Trait> traits) {
      List<Trait> result = new List<Trait>();
      foreach (Trait trait in traits) if (!result.Contains(trait)) result.Add(trait);
      return result;
    }

    // The traits a crafted item can take from its ingredients' traits
    public static List<Trait> TraitCombining(List<Trait> traits) {
      return new List<Trait>(traits);
    }
  }
}

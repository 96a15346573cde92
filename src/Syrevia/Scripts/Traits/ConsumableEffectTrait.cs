using UnityEngine;

namespace Synthesis.Traits {
  [CreateAssetMenu(menuName = "Synthesis/Traits/ConsumableEffectTrait")]
  public class ConsumableEffectTrait : Trait, ISynthesisTimeTrait {
    public void ModifyItem(Item item) {
      throw new System.NotImplementedException();
    }
  }
}

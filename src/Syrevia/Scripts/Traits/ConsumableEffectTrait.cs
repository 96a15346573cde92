using UnityEngine;

using CombatSystem.Units.ActionEffects;

namespace Synthesis.Traits {
  // A consumable's trait that adds its effect to what the item does when used
  [CreateAssetMenu(menuName = "Synthesis/Traits/ConsumableEffectTrait")]
  public class ConsumableEffectTrait : Trait, ISynthesisTimeTrait {
    [SerializeField]
    private ActionEffectScriptableObject effect;

    public void ModifyItem(Item item) {
      CombatConsumableItem consumable = item as CombatConsumableItem;
      if (consumable == null) return;
      EffectList effects = CreateInstance<EffectList>();
      if (consumable.Action.Effects != null) effects.Effects.Add(consumable.Action.Effects);
      effects.Effects.Add(effect);
      consumable.Action.Effects = effects;
    }
  }
}

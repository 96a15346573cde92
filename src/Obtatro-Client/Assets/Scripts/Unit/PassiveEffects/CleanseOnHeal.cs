/*
 * Cleanses the unit that receives a heal built by this unit's heal factory. At the
 * pre-stat-scaling stage, each Heal in the batch gets the Cleanse handler on its OnHealReceived.
 * When the heal lands, that handler calls CleanseX on the healed target.
 */
using System.Collections.Generic;
using UnityEngine;
using CombatSystem.Units.UnitComponents;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/CleanseOnHeal")]
    public class CleanseOnHeal : PassiveEffect
    {
        /// <summary>
        /// How many effects CleanseX is asked to remove each time a heal lands.
        /// </summary>
        [SerializeField] private int count;
        
        public override void ApplyToUnit(GameObject Unit, Synthesis.Item item = null)
        {
            HealFactoryComponent factory = Unit.GetComponent<HealFactoryComponent>();
            factory.PreStatScalingEvents += OnHeal;
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            HealFactoryComponent factory = Unit.GetComponent<HealFactoryComponent>();
            factory.PreStatScalingEvents -= OnHeal;
        }

        void OnHeal(List<Heal> heals)
        {
            foreach (var healInstance in heals)
            {
                healInstance.OnHealReceived += Cleanse;
            }
        }

        void Cleanse(GameObject target, Heal heal)
        {
            // target is the heal recipient passed by the event, not the unit holding this passive.
            target.GetComponent<BuffManager>().CleanseX(count, true);
        }

        public override void ApplyItemBuff(Synthesis.Item Item){}
    }
}

/*
 * Buffs a unit's stats in proportion to the health damage it takes. After the unit's defences are
 * applied to an incoming attack, the health-targeting damage of all hits is summed. A non-zero sum
 * becomes a stat buff of that sum times the multiplier, added to the unit's BuffManager.
 */
using UnityEngine;
using System.Collections.Generic;
using CombatSystem.Units.UnitComponents;
using Characters;
using Characters.Spells;
using Characters.Stats;
using NodeCanvas.Framework;
using ActionBars;
using UnityEngine.UI;
using ParadoxNotion.Serialization;
using TMPro;
using UnityEngine.SceneManagement;
using Synthesis;
using CombatSystem.UI;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using CombatSystem.Units.UnitComponents;
using CombatSystem.Units.PlayerLogic;
using System.Collections.Generic;


namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/StatBuffOnDamageTaken")]
    public class StatBuffOnDamageTaken : PassiveEffect
    {
        [SerializeField] int Duration;
        [SerializeField, BitMask(typeof(Stat))] Stat statsToBuff;
        [SerializeField] bool itemScaling = true;
        [SerializeField] public float multiplier;
        [SerializeField] Buff.MergeType mergeType;
        [SerializeField] string buffNameKey;
        [SerializeField] string buffDescriptionKey;

        GameObject unit;

        public override void ApplyToUnit(GameObject Unit, Item item = null)
        {
            this.unit = Unit;
            ReceiveAttackComponent RAC = Unit.GetComponent<ReceiveAttackComponent>();
            RAC.PostDefenseEvents += OnAttack;

            if(itemScaling && item != null)
            {
                // Multiplies the stored multiplier in place by the item's quality modifier. For
                // example, 0.5 with quality 2 becomes 1.
                multiplier *= item.QualityModifier;
            }
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            ReceiveAttackComponent RAC = Unit.GetComponent<ReceiveAttackComponent>();
            RAC.PostDefenseEvents -= OnAttack;
        }

        void OnAttack(Attack attack)
        {
            float amount = 0;
            foreach(Attack.AttackHit hit in attack.Hits)
            {
                // A hit counts when its resource target includes the Health flag, even if other
                // flags are also set. Hits of 10 to health and 5 to mana add up to 10.
                if((hit.ResourceTargetType & ResourceTarget.Health) != 0)
                {
                    amount += hit.Damage;
                }
            }

            if(amount != 0)
            {
                // No stat scaling is used, and both closing flags are false. With 10 damage and a
                // multiplier of 0.5, the buff amount is 5. Only the first buff returned is added.
                List<StatBuff> buffs = unit.GetComponent<StatBuffFactoryComponent>().CreateBuff(amount*multiplier,Duration,Stat.None,statsToBuff,1, null,mergeType, buffNameKey,buffDescriptionKey, false, false);
                unit.GetComponent<BuffManager>().Add(buffNameKey,buffs[0]);
            }
        }

        public override void ApplyItemBuff(Item Item){}
    }
}

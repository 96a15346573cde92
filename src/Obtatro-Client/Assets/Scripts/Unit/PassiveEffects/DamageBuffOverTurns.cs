/*
 * Scales all hit damage of the unit's attacks by a factor that grows at each turn start for a set
 * number of turns. ApplyToUnit hooks the post-stat-scaling attack stage and OnTurnStart, and
 * resets the factor to startingPercent. Boost counts turns down and raises the factor. With
 * removeAtEnd, Boost unhooks both handlers once the count reaches zero.
 */
using System.Collections.Generic;
using CombatSystem.Units.UnitComponents;
using UnityEngine;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/DamageBuffOverTurns")]
    public class DamageBuffOverTurns : PassiveEffect
    {
        [SerializeField] private float startingPercent;
        [SerializeField] private float percentPerTurn;
        [SerializeField] private int turnsToBoost;
        [SerializeField] private bool removeAtEnd;
        
        int turns;
        float currentPercentBoost;

        public override void ApplyToUnit(GameObject Unit, Synthesis.Item item = null)
        {
            AttackFactoryComponent factory = Unit.GetComponent<AttackFactoryComponent>();
            factory.PostStatScalingEvents += ApplyToAttack;

            TurnTakingComponent turnTakingComponent = Unit.GetComponent<TurnTakingComponent>();
            turnTakingComponent.OnTurnStart += Boost;
            
            currentPercentBoost = startingPercent;
        }

        void Boost(GameObject Unit)
        {
            // The count is decremented on this asset itself. Example: start 1.0, step 0.1, 3 turns
            // gives 1.1, then 1.2, then stays at 1.2 when the count hits 0.
            turnsToBoost--;
            
            if(turnsToBoost > 0)
                currentPercentBoost += percentPerTurn;

            if (turnsToBoost <= 0 && removeAtEnd)
            {
                RemoveFromUnit(Unit);
            }
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            AttackFactoryComponent factory = Unit.GetComponent<AttackFactoryComponent>();
            factory.PostStatScalingEvents -=
                ApplyToAttack;

            TurnTakingComponent turnTakingComponent = Unit.GetComponent<TurnTakingComponent>();
            turnTakingComponent.OnTurnStart -= Boost;
            
        }

        void ApplyToAttack(List<Attack> attacks, bool preview)
        {
            if (preview) return;

            foreach (Attack attack in attacks)
            {
                foreach (Attack.AttackHit hit in attack.Hits)
                {

                    // The value is a factor, not a percent: 1.2 turns 10 damage into 12. Previews
                    // return above and stay unscaled.
                    hit.Damage *= currentPercentBoost;
                }
            }
        }
        public override void ApplyItemBuff(Synthesis.Item Item){}
    }
}

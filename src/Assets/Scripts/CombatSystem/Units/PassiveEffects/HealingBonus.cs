/*
 * Scales up every heal the unit creates by multiplying each hit's amount after stat scaling.
 */
using CombatSystem.Contracts;
using System.Collections.Generic;
using UnityEngine;
using CombatSystem.Units.UnitComponents;
using Synthesis;
using Abilities;
using Characters.Stats;

namespace CombatSystem.Units.PassiveEffects
{
	[CreateAssetMenu(menuName = "Combat/PassiveEffects/HealingBonus")]
	public class HealingBonus : PassiveEffect
	{
		[SerializeField] public float multiplier;



		public override void ApplyToUnit(GameObject Unit, Item item = null)
		{
			HealFactoryComponent healFactory = Unit.GetComponent<HealFactoryComponent>();
			healFactory.PostStatScalingEvents += OnHeal;
		}



		public override void RemoveFromUnit(GameObject Unit)
		{
			HealFactoryComponent healFactory = Unit.GetComponent<HealFactoryComponent>();
			healFactory.PostStatScalingEvents -= OnHeal;
		}

		void OnHeal(List<Heal> heals)
		{
			foreach (var heal in heals)
			{
				foreach (var hit in heal.Hits)
				{
					// Every hit is scaled whatever resource it targets. A multiplier of 1.25 turns
					// 40 into 50, and values below 1 shrink heals.
					hit.Amount *= multiplier;
				}
			}
		}

		public override void ApplyItemBuff(Item Item)
		{
        }
    }
}

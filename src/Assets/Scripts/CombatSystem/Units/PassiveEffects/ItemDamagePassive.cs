/*
 * Multiplies the damage of each hit of any attack the unit makes from an item, after stat scaling.
 * ApplyItemBuff can fold the item's QualityModifier into the multiplier.
 */
using CombatSystem.Contracts;
using System.Collections.Generic;
using UnityEngine;
using CombatSystem.Units.UnitComponents;
using Synthesis;
using Abilities;

namespace CombatSystem.Units.PassiveEffects
{
	[CreateAssetMenu(menuName = "Combat/PassiveEffects/ItemDamagePassive")]
	public class ItemDamagePassive : PassiveEffect
	{
		[SerializeField] private bool itemScaling = true;
		[SerializeField] public float multiplier;



		public override void ApplyToUnit(GameObject Unit, Item item = null)
		{
			AttackFactoryComponent attackFactory = Unit.GetComponent<AttackFactoryComponent>();
			attackFactory.PostStatScalingEvents += ApplyToAttack;
		}

		public override void RemoveFromUnit(GameObject Unit)
		{
			AttackFactoryComponent attackFactory = Unit.GetComponent<AttackFactoryComponent>();
			attackFactory.PostStatScalingEvents -= ApplyToAttack;
		}

		void ApplyToAttack(List<Attack> attacks, bool preview)
		{
			// There is no preview check, so previewed attacks also show the boosted damage.
			foreach (Attack atk in attacks)
            {
				// Attacks without a source item keep their damage.
				if (atk.SourceItem != null)
                {
					foreach (Attack.AttackHit hit in atk.Hits)
						hit.Damage *= multiplier;
				}
			}
		}

		public override void ApplyItemBuff(Item Item)
		{
			if (itemScaling)
			{
				// This changes the field itself, so each call multiplies again. Two calls with a
				// QualityModifier of 1.2 take a multiplier of 1.0 to 1.44.
				multiplier *= Item.QualityModifier;
			}
		}
	}
}

/*
 * Fills an expanded status panel for one unit. Base values come from the character's CurrentStats
 * and live values from the unit's components. Health and mana show current over max, with the
 * modifier being max minus base. Attack, defense and speed show the live value, with the modifier
 * being live minus base. A nonzero modifier is written in parentheses, green when positive and red
 * otherwise, and a zero one is left blank. Every non-hidden buff gets an icon whose hover shows
 * its name and description in the detail fields.
 */
using Characters;
using CombatSystem.Units;
using CombatSystem.Units.UnitComponents;
using I2.Loc;
using Library.Math;
using Library.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CombatSystem.UI
{
	public class ExpandedUnitCombatStatusUI : MonoBehaviour
    {
		[SerializeField]
		Text nameField;
      
		[SerializeField]
		Text totalHealth;
		[SerializeField]
		Text totalMana;
		[SerializeField]
		Text totalAtk;
		[SerializeField]
		Text totalDef;
		[SerializeField]
		Text totalSpd;

		[SerializeField]
		Text buffHealth;
		[SerializeField]
		Text buffMana;
		[SerializeField]
		Text buffAtk;
		[SerializeField]
		Text buffDef;
		[SerializeField]
		Text buffSpd;

		[SerializeField]
		Color buffColor = Color.green;
		[SerializeField]
		Color debuffColor = Color.red;
      

		[SerializeField]
		Transform buffIconParent;
		[SerializeField]
		GameObject buffIconPrefab;

		[SerializeField]
		Text detailHeaderField;
		[SerializeField]
		Text detailDetailField;

		GameObject unit;

		public void SetUI(GameObject unit)
		{
			this.unit = unit;
			Character character = unit.GetComponent<CharacterComponent>().OurCharacter;

			Stats preStats = character.CurrentStats;
			Stats stats = unit.GetComponent<StatsComponent>().UnitStats;

			HealthComponent health = unit.GetComponent<HealthComponent>();
			ManaComponent mana = unit.GetComponent<ManaComponent>();



			nameField.GetComponent<Localize>().Term = character.CharacterNameKey;

			totalHealth.text = health.CurrentHealth.ToString() + "/" + health.CurrentMaxHealth.ToString();
			// Example: base Health 100 and CurrentMaxHealth 120 give "(+20)" in buffColor, while a
			// max of 90 gives "(-10)" in debuffColor, with the minus coming from ToString of the
			// negative number.
			int buffAmount = health.CurrentMaxHealth - preStats.Health;

			if (buffAmount == 0)
			{
				buffHealth.text = "";
			}
			else
			{
				// Text and colour start as a debuff and switch to a buff only for a positive
				// amount, and the same block repeats for each stat.
				buffHealth.text = "(";
				buffHealth.color = debuffColor;

				if (buffAmount > 0)
				{
					buffHealth.text += "+";
					buffHealth.color = buffColor;
				}
				buffHealth.text += buffAmount.ToString() + ")";
			}

			totalMana.text = mana.CurrentMana.ToString() + "/" + mana.CurrentMaxMana.ToString();
			buffAmount = mana.CurrentMaxMana - preStats.Mana;

			if (buffAmount == 0)
			{
				buffMana.text = "";
			}
			else
			{
				buffMana.text = "(";
				buffMana.color = debuffColor;

				if (buffAmount > 0)
				{
					buffMana.text += "+";
					buffMana.color = buffColor;
				}
				buffMana.text += buffAmount.ToString() + ")";
			}

			totalAtk.text = stats.Attack.ToString();
			buffAmount = stats.Attack - preStats.Attack;

			if (buffAmount == 0)
			{
				buffAtk.text = "";
			}
			else
			{
				buffAtk.text = "(";
				buffAtk.color = debuffColor;

				if (buffAmount > 0)
				{
					buffAtk.text += "+";
					buffAtk.color = buffColor;
				}
				buffAtk.text += buffAmount.ToString() + ")";
			}

			totalDef.text = stats.Defense.ToString();
			buffAmount = stats.Defense - preStats.Defense;

			if (buffAmount == 0)
			{
				buffDef.text = "";
			}
			else
			{
				buffDef.text = "(";
				buffDef.color = debuffColor;

				if (buffAmount > 0)
				{
					buffDef.text += "+";
					buffDef.color = buffColor;
				}
				buffDef.text += buffAmount.ToString() + ")";
			}

			totalSpd.text = stats.Speed.ToString();
			buffAmount = stats.Speed - preStats.Speed;

			if (buffAmount == 0)
			{
				buffSpd.text = "";
			}
			else
			{
				buffSpd.text = "(";
				buffSpd.color = debuffColor;

				if (buffAmount > 0)
				{
					buffSpd.text += "+";
					buffSpd.color = buffColor;
				}
				buffSpd.text += buffAmount.ToString() + ")";
			}


			// Hidden buffs get no icon, and each instantiated prefab must carry an OnHoverGeneric.
			foreach (Buff buff in unit.GetComponent<BuffManager>().GetBuffsAndDebuffs())
			{
				if (buff.Hidden)
					continue;

				OnHoverGeneric hoverAction = Instantiate(buffIconPrefab, buffIconParent).GetComponent<OnHoverGeneric>();

				// The foreach variable is a fresh copy on each iteration, so each icon's handler
				// shows its own buff rather than the last one.
				hoverAction.OnHoverEvents += () => { OnBuffHover(buff); };

				
			}
		}

		

		private void OnBuffHover(Buff buff)
		{
			detailHeaderField.GetComponent<Localize>().Term = buff.BuffNameKey;
			detailDetailField.text = buff.BuffDescription;
		}
	}
	
	
}

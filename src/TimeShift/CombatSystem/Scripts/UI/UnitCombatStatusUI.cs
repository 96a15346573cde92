using CombatSystem.Units.UnitComponents;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace CombatSystem.UI
{
	/// <summary>
	/// Shows a unit's name, health and mana
	/// </summary>
	public class UnitCombatStatusUI : MonoBehaviour
	{
		[SerializeField]
		private Text nameField;
		[SerializeField]
		private Text healthField;
		[SerializeField]
		private Text manaField;

		private GameObject unit;

		/// <summary>
		/// Show a unit's health and mana, null clears it
		/// </summary>
		public void SetUI(GameObject unit)
		{
			this.unit = unit;
			gameObject.SetActive(unit != null);
			if (unit == null)
			{
				return;
			}
			nameField.GetComponent<Localize>().Term = unit.GetComponent<CharacterComponent>().OurCharacter.CharacterNameKey;
			GetComponent<ExpandedUnitCombatStatusUI>()?.SetUI(unit);
			ShowHealthAndMana();
		}

		// Health and mana are read every frame, as they change during the battle
		private void Update()
		{
			if (unit != null)
			{
				ShowHealthAndMana();
			}
		}

		private void ShowHealthAndMana()
		{
			HealthComponent health = unit.GetComponent<HealthComponent>();
			ManaComponent mana = unit.GetComponent<ManaComponent>();
			healthField.text = health.CurrentHealth + "/" + health.CurrentMaxHealth;
			manaField.text = mana.CurrentMana + "/" + mana.CurrentMaxMana;
		}
	}
}

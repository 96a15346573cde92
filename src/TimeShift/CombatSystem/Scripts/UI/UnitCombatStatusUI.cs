using UnityEngine;

namespace CombatSystem.UI
{
	public class UnitCombatStatusUI : MonoBehaviour
	{
		/// <summary>
		/// Show a unit's health and mana, null clears it
		/// </summary>
		public void SetUI(GameObject unit)
		{
			throw new System.NotImplementedException();
		}
	}
}

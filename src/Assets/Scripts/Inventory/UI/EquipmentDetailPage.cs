/*
 * Shows an equipment item's full bonus values for attack, defense, speed, health and mana in five
 * text fields.
 */
using UnityEngine;
using UnityEngine.UI;
using Synthesis;
using Synthesis.Traits;
using TMPro;
using Library.Localization;

namespace Inventory.UI
{
    public class EquipmentDetailPage : MonoBehaviour
    {
        [SerializeField] private Text attackField, defenseField, speedField, healthField, manaField;

        /// <summary>
        /// All five fields are overwritten on every call. Each value is written with its default
        /// ToString and is not localized.
        /// </summary>
        public void SetUI(Equipment equipment)
        {
            attackField.text = equipment.FullBonusAttack.ToString();
            defenseField.text = equipment.FullBonusDefense.ToString();
            speedField.text = equipment.FullBonusSpeed.ToString();
            healthField.text = equipment.FullBonusHealth.ToString();
            manaField.text = equipment.FullBonusMana.ToString();
        }
    }
}

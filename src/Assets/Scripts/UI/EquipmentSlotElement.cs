/*
 * A button that shows one equipment slot's icon and the name of the equipped item, re-read every
 * frame from the slot. A click passes the slot to whatever callbacks SetUI registered.
 */
using Inventory;
using Library.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Characters.UI
{
    public class EquipmentSlotElement : MonoBehaviour
    {
        [SerializeField]
        private Image icon;

        [SerializeField]
        private Text nameField;

        [SerializeField]
        private Button button;

        private System.Action<EquipmentSlot> onClickEvents;

        private EquipmentSlot equipmentSlot;
        private void Awake()
        {
            button.onClick.AddListener(OnClick);
        }

        public void SetUI(EquipmentSlot equipmentSlot, System.Action<EquipmentSlot> onClickEvents)
        {
            this.equipmentSlot = equipmentSlot;
            // Callbacks accumulate with +=, so calling SetUI several times makes one click invoke
            // all of them.
            this.onClickEvents += onClickEvents;
            Update();
        }

        private void Update()
        {
            // With no slot, only the name is cleared and the icon keeps its last sprite.
            if (equipmentSlot == null)
            {
                nameField.GetComponent<I2.Loc.Localize>().Term = "";
                return;
            }
            icon.sprite = equipmentSlot.Icon;
            if (equipmentSlot.Equipment == null)
            {
                nameField.GetComponent<I2.Loc.Localize>().Term = "";
                return;
            }
            nameField.GetComponent<I2.Loc.Localize>().Term = equipmentSlot.Equipment.NameKey;
        }
        private void OnClick()
        {
            onClickEvents?.Invoke(equipmentSlot);
        }
    }
}

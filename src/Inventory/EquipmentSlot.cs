/*
 * Equipment slot asset that holds one piece of equipment and the bit mask of categories it
 * accepts. Its icon is the equipped item's icon, or the slot's own icon when the slot is empty.
 */
using Synthesis;
using UnityEngine;

using Log = Utility.Log;
namespace Inventory
{
    [CreateAssetMenu(menuName = "Characters/EquipmentSlot")]
    public class EquipmentSlot : ScriptableObject
    {
        [SerializeField] private Sprite icon;
        public Sprite Icon { get {
                if (equipment == null)
                    return icon;
                else
                    return equipment.Icon; }

            set { icon = value; }
        }

        [SerializeField] private Equipment equipment;
        public Equipment Equipment
        {
            get { return equipment; }
            // A non-null value is stored only when its category shares a bit with the slot's mask.
            // For example, a mask of 0b011 and a category of 0b100 AND to 0, so the assignment is
            // silently ignored and the old equipment stays.
            set
            {
                if (value == null)
                {
                    equipment = null;
                }
                else if ((EquipmentCategories & (value.Category)) != 0)
                {
                    equipment = value;
                }
            }
        }

        [SerializeField] [BitMask(typeof(Equipment.EquipmentCategory))]
        private Equipment.EquipmentCategory equipmentCategories;
        public Equipment.EquipmentCategory EquipmentCategories { get => equipmentCategories; set => equipmentCategories = value; }
    }
}

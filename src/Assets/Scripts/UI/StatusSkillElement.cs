/*
 * One entry on the passives page, showing a skill or a passive effect by name and icon. The
 * description key is only stored at set-up and applied to the description field when hovering
 * starts, and the panel is hidden when hovering ends. An OnHoverGeneric component on the same
 * object is required, because Awake subscribes to its events.
 */
using CombatSystem.Units;
using CombatSystem.Units.PassiveEffects;
using Library.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Characters.UI
{
    public class StatusSkillElement : MonoBehaviour
    {
        [SerializeField]
        private Text nameField;

        [SerializeField]
        private Image icon;

        [SerializeField]
        private Text manaField;

        /// <summary>
        /// Holds the key from the last SetUI call until the next hover pushes it into the
        /// description field.
        /// </summary>
        private string descriptionKey;

        [SerializeField]
        private Transform descriptionParent;

        [SerializeField]
        private Text descriptionField;

        private void Awake()
        {
            GetComponent<OnHoverGeneric>().OnHoverEvents += OnHover;
            GetComponent<OnHoverGeneric>().OnHoverEndEvents += OnHoverEnd;
        }



        public void SetUIPassive(PassiveEffect passive)
        {
            // The mana field is hidden in both the passive and the skill variant.
            manaField.enabled = false;
            nameField.GetComponent<I2.Loc.Localize>().Term = passive.NameKey;
            icon.sprite = passive.Icon;
            descriptionKey = passive.DescriptionKey;
        }

        public void SetUISkill(IUnitAction action)
        {
            manaField.enabled = false;
            // Name, icon and description all come from the action's GetInfo result.
            nameField.GetComponent<I2.Loc.Localize>().Term = action.GetInfo().NameKey;
            icon.sprite = action.GetInfo().Icon;
            descriptionKey = action.GetInfo().DescriptionKey;
        }

        private void OnHover()
        {
            descriptionParent.gameObject.SetActive(true);
            descriptionField.GetComponent<I2.Loc.Localize>().Term = descriptionKey;
        }

        private void OnHoverEnd()
        {
            descriptionParent.gameObject.SetActive(false);
        }
    }
}

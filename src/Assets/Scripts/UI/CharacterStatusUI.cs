/*
 * Shows the status screen for one party member: the passives page, friendship icons, equipment
 * slots, stat text and switchable pages. SetUI binds the target, wires each slot to open an
 * equipment picker, hooks the page button, and then runs Update once so the text fills
 * immediately. After that, Update rewrites every stat field each frame, so equipment changes made
 * in the picker show without explicit refresh calls. Tab and the page button both go through
 * SwitchPages, which advances a counter used modulo the page count.
 */
using System.Collections.Generic;
using AdventureParty;
using Inventory;
using Inventory.UI;
using Library.UI;
using Synthesis;
using UnityEngine;
using UnityEngine.UI;

namespace Characters.UI
{
    public class CharacterStatusUI : MonoBehaviour
    {
        [SerializeField]
        private List<Transform> pages = new List<Transform>();

        [SerializeField]
        private PassivesPage passivesPage;

        [SerializeField]
        private Text nameField;

        [SerializeField]
        private TMPro.TextMeshProUGUI levelField;

        [SerializeField]
        private Text attackText;

        [SerializeField]
        private Text defenseText;

        [SerializeField]
        private Text speedText;

        [SerializeField]
        private Text healthText;

        [SerializeField]
        private Text manaText;

        /// <summary>
        /// Update dereferences target every frame, so SetUI must run before the first frame update.
        /// </summary>
        private AdventurePartyMember target;

        [SerializeField]
        private List<EquipmentSlotElement> slots;

        [SerializeField]
        private Transform equipmentSelectParent;

        [SerializeField]
        private GameObject equipmentSelectUIPrefab;

        private GameObject equipmentSelectUIInstance;

        private EquipmentSlot tempSlot;

        private Equipment tempItem;

        [SerializeField]
        private Text pageField;
        [SerializeField]
        private Button pageButton;

        [SerializeField]
        private List<Image> friendshipLevelIcons;

        [SerializeField]
        private TMPro.TextMeshProUGUI craftingLevelField;

        public void SetUI(AdventurePartyMember target)
        {
            this.target = target;
            passivesPage.SetUI(target.Character);

            // Enables the first FriendshipLevel icons. With level 2 and five icons, icons 0–1 are
            // enabled and the next loop disables icons 2–4. If the level exceeds the icon count,
            // all icons are enabled and the second loop does nothing.
            for (int i = 0; i < target.FriendshipLevel && i < friendshipLevelIcons.Count; i++)
            {
                friendshipLevelIcons[i].enabled = true;
            }

            for (int j = target.FriendshipLevel; j < friendshipLevelIcons.Count; j++)
            {
                friendshipLevelIcons[j].enabled = false;
            }

            // Slot elements are paired with the character's EquipmentSlots by position, so the
            // character needs at least slots.Count equipment slots. Both this call and the button
            // listener below add handlers rather than replacing them, so each repeated SetUI
            // stacks another callback.
            for (int i = 0; i < slots.Count; i++)
            {
                slots[i].SetUI(target.Character.EquipmentSlots[i], (slot) => MakeEquipmentSelectUI(slot));
            }

            pageButton.onClick.AddListener(SwitchPages);
            
            Update();
        }

        private void UpdateText()
        {
            nameField.GetComponent<I2.Loc.Localize>().Term = target.Character.CharacterNameKey;
            levelField.text = Library.Localization.GlobalLocalize.Localize("menu.lvl") + target.Character.Level.ToString();

            // Stats are recomputed before they are read, which picks up equipment previewed in the
            // picker.
            target.Character.SetCurrentStats();
            var stats = target.Character.CurrentStats;
            attackText.text = stats.Attack.ToString();
            defenseText.text = stats.Defense.ToString();
            speedText.text = stats.Speed.ToString();
            // Displays current over maximum; for example, Health 50 with 12 missing shows "38/50".
            healthText.text = (stats.Health - stats.CurrentHealthMissing).ToString() + "/" + target.Character.CurrentStats.Health.ToString();
            manaText.text = (stats.Mana - stats.CurrentManaMissing).ToString() + "/" + target.Character.CurrentStats.Mana.ToString();
            // The crafting level appears only for the character with this name key and is blank
            // for everyone else.
            if (target.Character.CharacterNameKey == "characterName.MC")
            {
                craftingLevelField.text = Library.Localization.GlobalLocalize.Localize("menu.craftingLevel") + PlayerParty.Instance.PlayerCraftingLevel.ToString();
            }
            else
            {
                craftingLevelField.text = "";
            }
        }

        private void MakeEquipmentSelectUI(EquipmentSlot slot)
        {
            // Any open picker is closed through its EscapeToBack component before the reference is
            // replaced by the new one.
            if (equipmentSelectUIInstance != null)
            {
                equipmentSelectUIInstance.GetComponent<EscapeToBack>().Back();
            }
            equipmentSelectUIInstance = Instantiate(equipmentSelectUIPrefab, equipmentSelectParent);
            equipmentSelectUIInstance.GetComponent<EquipmentSelectUI>().SetUI(slot, this.target.Character);
        }

        /// <summary>
        /// index only ever increases, and every read wraps it with modulo. With 3 pages, index 4
        /// selects page 1 and the label reads "2/3".
        /// </summary>
        int index = 0;
        private void Update()
        {
            UpdateText();
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                SwitchPages();
            }
            pageField.text = (index % pages.Count + 1).ToString() + "/" + pages.Count.ToString();
        }

        private void SwitchPages()
        {
            // Hides the page that is current now and shows the next one, which assumes that only
            // the current page starts active.
            pages[index % pages.Count].gameObject.SetActive(false);
            index++;
            pages[index % pages.Count].gameObject.SetActive(true);
        }
    }
}

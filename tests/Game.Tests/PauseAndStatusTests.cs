/*
 * Tests the pause flow and party screens: opening and closing menus by key and button, the
 * character status sheet, party bars, the level-up count-up, and zone events that unlock members
 * and raise friendship. Member builds characters from small stat blocks, so every expected number
 * can be traced, and SetParty writes members straight into the shared PlayerParty.Instance before
 * a test reads it. UI prefabs are assembled from bare objects with Host.Prefab, Child and
 * Host.Add. Texts show their localization terms, so assertions compare keys such as
 * characterName.Friend rather than translated words.
 */
using System.Collections.Generic;
using System.Linq;
using AdventureParty;
using Characters;
using Characters.UI;
using CombatSystem.UI;
using CombatSystem.Units;
using CombatSystem.Units.PassiveEffects;
using I2.Loc;
using Inventory;
using Library.Localization;
using Library.UI;
using Overworld.OnZoneEnterEvents;
using Synthesis;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Unlocks;
using Xunit;

namespace Game.Tests
{
    public class PauseAndStatusTests : HostTest
    {
        /// <summary>
        /// Creates a ScriptableObject and sets each (field, value) pair through Host.Set, in the
        /// order given.
        /// </summary>
        internal static T Asset<T>(params (string, object)[] fields) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            foreach (var (field, value) in fields)
                Host.Set(asset, field, value);
            return asset;
        }

        // A child object with one component; a Text gets the I2 Localize that terms are written through.
        internal static T Child<T>(GameObject parent, string name, params (string, object)[] fields) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            if (typeof(T) == typeof(Text))
                go.AddComponent<Localize>();
            return Host.Add<T>(go, fields);
        }

        // Level 1: attack 2, defense 3, speed 4, health 20, mana 10; each level adds 1, 2, 3, 10 and 5.
        static AdventurePartyMember Member(string nameKey)
        {
            CombatSystem.Stats Block(int n) => Asset<CombatSystem.Stats>(("attack", n), ("defense", n + 1), ("speed", n + 2), ("health", 10 * n), ("mana", 5 * n));
            // The one equipment slot accepts category 1, the category of the sword the status test
            // equips.
            var character = Asset<Character>(("characterNameKey", nameKey), ("combatFaceIcon", new Sprite()), ("baseStats", Block(2)),
                ("statsPerLevel", Block(1)), ("equipmentSlots", new[] { Asset<EquipmentSlot>(("equipmentCategories", (Equipment.EquipmentCategory)1)) }));
            return Asset<AdventurePartyMember>(("character", character), ("faceIcon", new Sprite()));
        }

        // The active slots, then the inactive members.
        static void SetParty(params AdventurePartyMember[] members)
        {
            var party = PlayerParty.Instance;
            // Fills the active slots in order and nulls the rest. With three active slots,
            // SetParty(mc, null, null, friend) leaves mc, two nulls, and friend as the only
            // inactive member.
            for (int i = 0; i < party.ActiveCharacters.Count; i++)
                party.ActiveCharacters[i] = i < members.Length ? members[i] : null;
            party.InactiveCharacters.Clear();
            party.InactiveCharacters.AddRange(members.Skip(party.ActiveCharacters.Count));
        }

        [Fact]
        public void PauseOpensMenusByKeyAndButtonAndEscapeOrBackClosesTheNewest()
        {
            // EscapeToBack.uis and UserTextField.IsTyping are static, so both are reset before any
            // key is pressed.
            EscapeToBack.uis.Clear();
            UserTextField.IsTyping = false;
            GameObject Menu(string name, params KeyCode[] extraKeys)
            {
                var menu = Host.Prefab(name);
                Host.Add<EscapeToBack>(menu, ("additionalBackingKeys", extraKeys));
                return menu;
            }
            // Only the map also closes on M, which it gets through additionalBackingKeys.
            GameObject inventory = Menu("Inventory"), party = Menu("Party"), map = Menu("Map", KeyCode.M), status = Menu("Status"), pauseMenu = Menu("PauseMenu");
            Button ButtonOf(GameObject menu) => Child<Button>(pauseMenu, menu.name);
            Host.Add<PauseMenu>(pauseMenu, ("inventoryButton", ButtonOf(inventory)), ("inventoryCanvasPrefab", inventory), ("partyButton", ButtonOf(party)),
                ("partyUIPrefab", party), ("statusButton", ButtonOf(status)), ("statusUIPrefab", status), ("questsButton", Child<Button>(pauseMenu, "Quests")),
                ("mapButton", ButtonOf(map)), ("mapUIPrefab", map));
            Host.Add<BackButton>(Child<Button>(pauseMenu, "Back").gameObject, ("uiToClose", pauseMenu));
            Host.Add<Pause>(new GameObject("Player"), ("pauseUIPrefab", pauseMenu), ("inventoryUIPrefab", inventory), ("partyUIPrefab", party),
                ("levelSelectUIPrefab", map));

            // Returns the name of the newest open menu, or null when none is open.
            string Press(KeyCode key)
            {
                Host.PressKey(key);
                Host.Step();
                return EscapeToBack.newestUiObject?.name;
            }
            Assert.Equal("Inventory(Clone)", Press(KeyCode.I));
            // P while the inventory is open does not open the party over it; the inventory stays
            // the newest menu.
            Assert.Equal("Inventory(Clone)", Press(KeyCode.P));
            Assert.Null(Press(KeyCode.Escape));
            Assert.Equal("Party(Clone)", Press(KeyCode.P));
            Assert.Null(Press(KeyCode.Escape));
            Assert.Equal("Map(Clone)", Press(KeyCode.M));
            // M closes the map again, since M is one of its backing keys.
            Assert.Null(Press(KeyCode.M));
            // Escape with nothing open opens the pause menu.
            Assert.Equal("PauseMenu(Clone)", Press(KeyCode.Escape));

            var opened = EscapeToBack.newestUiObject;
            void Click(string button) => opened.GetComponentsInChildren<Button>().First(b => b.gameObject.name == button).onClick.Invoke();
            // Each pause button opens its prefab, and only Status is parented under the pause
            // menu. Escape then closes it and leaves the pause menu as newest.
            foreach (var menu in new[] { "Inventory", "Party", "Status", "Map" })
            {
                Click(menu);
                Assert.Equal(menu + "(Clone)", EscapeToBack.newestUiObject.name);
                Assert.Equal(menu == "Status", EscapeToBack.newestUiObject.transform.parent == opened.transform);
                Assert.Equal("PauseMenu(Clone)", Press(KeyCode.Escape));
            }
            // Back closes the pause menu; after a step nothing is open, and Escape can open it
            // again.
            Click("Back");
            Host.Step();
            Assert.Null(EscapeToBack.newestUiObject);
            Assert.Equal("PauseMenu(Clone)", Press(KeyCode.Escape));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void StatusShowsEachMemberAndTheChosenOnesStatsEquipmentSkillsAndPassives()
        {
            var localize = new GameObject("GlobalLocalize");
            localize.AddComponent<Localize>();
            localize.AddComponent<Text>();
            localize.AddComponent<GlobalLocalize>();

            var sheet = Host.Prefab("CharacterStatus");
            var page = Child<PassivesPage>(sheet, "Passives");
            // Three skill elements on the passives page: the sheet fills them with unlocked
            // skills, then passives, and leaves the rest blank.
            Host.Set(page, "elements", Enumerable.Range(0, 3).Select(i =>
            {
                var element = Child<OnHoverGeneric>(page.gameObject, "skill" + i).gameObject;
                var description = Child<Text>(element, "skill" + i + ".description");
                description.gameObject.SetActive(false);
                return Host.Add<StatusSkillElement>(element, ("nameField", Child<Text>(element, "skill" + i + ".name")), ("icon", Child<Image>(element, "icon")),
                    ("manaField", Child<Text>(element, "mana")), ("descriptionParent", description.transform), ("descriptionField", description));
            }).ToList());
            var slotIcon = Child<Image>(sheet, "slot");
            var slot = Host.Add<EquipmentSlotElement>(slotIcon.gameObject, ("icon", slotIcon), ("nameField", Child<Text>(sheet, "slotName")),
                ("button", slotIcon.gameObject.AddComponent<Button>()));
            Text T(string name) => Child<Text>(sheet, name);
            Host.Add<CharacterStatusUI>(sheet, ("pages", new[] { page.transform }), ("passivesPage", page), ("nameField", T("name")),
                ("levelField", Child<TextMeshProUGUI>(sheet, "level")), ("attackText", T("attack")), ("defenseText", T("defense")), ("speedText", T("speed")),
                ("healthText", T("hp")), ("manaText", T("mp")), ("slots", new[] { slot }), ("equipmentSelectParent", sheet.transform), ("pageField", T("page")),
                ("pageButton", Child<Button>(sheet, "pageButton")), ("friendshipLevelIcons", Enumerable.Range(0, 3).Select(i => Child<Image>(sheet, "friendship")).ToList()),
                ("craftingLevelField", Child<TextMeshProUGUI>(sheet, "craftingLevel")));

            var statusPrefab = Host.Prefab("Status");
            // Four icons, one per party position, covering the active slots and then the inactive
            // members.
            Host.Add<StatusUI>(statusPrefab, ("characterStatusUIPrefab", sheet), ("characterIcons", Enumerable.Range(0, 4).Select(i =>
            {
                var image = Child<Image>(statusPrefab, "icon" + i);
                return Host.Add<CharacterIcon>(image.gameObject, ("icon", image), ("button", image.gameObject.AddComponent<Button>()));
            }).ToList()));

            SimpleUnitAction Skill(string key)
            {
                var action = Asset<SimpleUnitAction>();
                Host.Set(action.Info, "nameKey", key);
                return action;
            }
            AdventurePartyMember mc = Member("characterName.MC"), friend = Member("characterName.Friend");
            var character = friend.Character;
            // Level 2 gives attack 3, defense 5, speed 7, health 30 and mana 15. With the sword's
            // +2 attack and 4 health and 1 mana missing, the sheet shows 5, 5, 7, 26/30 and 14/15.
            character.Level = 2;
            character.SetCurrentStats();
            character.CurrentStats.CurrentHealthMissing = 4;
            character.CurrentStats.CurrentManaMissing = 1;
            character.EquipmentSlots[0].Equipment = Asset<Equipment>(("nameKey", "equipment.sword"), ("category", (Equipment.EquipmentCategory)1), ("baseBonusAttack", 2));
            character.Skills.Add(new Character.Skill());
            Host.Set(character.Skills[0], "targetUnitAction", Skill("skill.fire"));
            character.Skills.Add(new Character.Skill());
            Host.Set(character.Skills[1], "targetUnitAction", Skill("skill.ice"));
            // skill.ice.learned is never unlocked, so the ice skill is left out and the passive
            // takes the second element.
            Host.Set(character.Skills[1], "unlockKey", "skill.ice.learned");
            character.Passives.Add(Asset<MultiEffectPassive>(("nameKey", "passive.guard"), ("descriptionKey", "passive.guard.description")));
            friend.FriendshipLevel = 2;
            // mc fills slot 0 and friend goes to the inactive list, so icons 0 and 3 show while 1
            // and 2 are hidden.
            SetParty(mc, null, null, friend);
            Host.Step();

            var canvas = new GameObject("Canvas");
            var icons = Object.Instantiate(statusPrefab, canvas.transform).GetComponentsInChildren<CharacterIcon>(true);
            Assert.Equal(new[] { true, false, false, true }, icons.Select(i => i.gameObject.activeSelf));
            Assert.Equal((mc.FaceIcon, friend.FaceIcon), (icons[0].GetComponent<Image>().sprite, icons[3].GetComponent<Image>().sprite));

            // Clicking icon 3 spawns a CharacterStatusUI for friend under the canvas.
            icons[3].GetComponent<Button>().onClick.Invoke();
            var shown = canvas.GetComponentInChildren<CharacterStatusUI>().gameObject;
            string Shown(string name) => shown.GetComponentsInChildren<Text>(true).First(t => t.gameObject.name == name).text;
            Assert.Equal(new[] { "characterName.Friend", "5", "5", "7", "26/30", "14/15", "equipment.sword", "skill.fire", "passive.guard", "" },
                new[] { "name", "attack", "defense", "speed", "hp", "mp", "slotName", "skill0.name", "skill1.name", "skill2.name" }.Select(Shown));
            // The level field shows menu.lvl with the level appended. Friend's crafting field is
            // empty, while mc's sheet below shows menu.craftingLevel plus the party's crafting
            // level.
            Assert.Equal(new[] { "menu.lvl2", "" }, shown.GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text));
            // Friendship 2 enables the first two of the three icons.
            Assert.Equal(new[] { true, true, false }, shown.GetComponentsInChildren<Image>().Where(i => i.gameObject.name == "friendship").Select(i => i.enabled));
            var passive = shown.GetComponentsInChildren<StatusSkillElement>()[1].gameObject;
            // Hovering the second element shows the passive's description, and leaving hides it
            // again.
            Host.PointerEnter(passive);
            Assert.Equal("passive.guard.description", Shown("skill1.description"));
            Host.PointerExit(passive);
            Assert.False(passive.GetComponentsInChildren<Text>(true).First(t => t.gameObject.name == "skill1.description").gameObject.activeSelf);

            icons[0].GetComponent<Button>().onClick.Invoke();
            // The second click adds another sheet instead of replacing the first, so the newest is
            // taken as the last one found.
            shown = canvas.GetComponentsInChildren<CharacterStatusUI>().Last().gameObject;
            Assert.Equal(new[] { "menu.lvl1", "menu.craftingLevel" + PlayerParty.Instance.PlayerCraftingLevel },
                shown.GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text));
            Host.Step();
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void PartyBarsShowEachSlotsHealthAndManaAndHideEmptySlots()
        {
            var member = Member("characterName.MC");
            member.Character.SetCurrentStats();
            // Level 1 health 20 with 5 missing shows 15 and fill 0.75; mana 10 with all 10 missing
            // shows 0 and fill 0.
            member.Character.CurrentStats.CurrentHealthMissing = 5;
            member.Character.CurrentStats.CurrentManaMissing = 10;
            // Only slot 1 holds a member, so the bars for empty slots 0 and 2 hide their art
            // parent.
            SetParty(null, member);
            var bars = Enumerable.Range(0, 3).Select(i =>
            {
                var bar = new GameObject("Slot" + i);
                var parts = (face: Child<Image>(bar, "face"), hp: Child<Text>(bar, "hp"), mp: Child<Text>(bar, "mp"), hpBar: Child<Image>(bar, "hpBar"),
                    mpBar: Child<Image>(bar, "mpBar"), art: new GameObject("Art"));
                Host.Add<PauseMenuCharacterStatus>(bar, ("characterIcon", parts.face), ("hpField", parts.hp), ("mpField", parts.mp), ("hpBar", parts.hpBar),
                    ("mpBar", parts.mpBar), ("partyPosition", i), ("artParent", parts.art));
                return parts;
            }).ToList();
            Host.Step();
            Assert.Equal(new[] { false, true, false }, bars.Select(b => b.art.activeSelf));
            var shown = bars[1];
            Assert.Equal((member.Character.CombatFaceIcon, "15", "0", 0.75f, 0f), (shown.face.sprite, shown.hp.text, shown.mp.text, shown.hpBar.fillAmount, shown.mpBar.fillAmount));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void LevelUpShowsEachStatRisingAndReturnOrEscapeHandsBackTheLists()
        {
            UserTextField.IsTyping = false;
            var prefab = Host.Prefab("LevelUp");
            Host.Add<EscapeToBack>(prefab);
            // Each of six LevelUpElements is wired to the LevelUpUI field named stat + Element and
            // counts over one second.
            Host.Add<LevelUpUI>(prefab, new[] { "level", "hp", "mp", "atk", "def", "speed" }.Select(stat =>
            {
                var element = new GameObject(stat);
                element.transform.SetParent(prefab.transform, false);
                return (stat + "Element", (object)Host.Add<LevelUpElement>(element, ("timeToComplete", 1f), ("statValueField", Child<Text>(element, "value")),
                    ("differenceField", Child<Text>(element, "difference"))));
            }).ToArray());
            var members = new List<AdventurePartyMember> { Member("characterName.MC"), Member("characterName.Friend") };
            // Copies taken before the level rises serve as the old values the UI counts up from.
            var before = members.Select(m => Object.Instantiate(m.Character)).ToList();
            members.ForEach(m => m.Character.Level++);

            var handed = new List<(List<AdventurePartyMember>, List<Character>)>();
            foreach (var key in new[] { KeyCode.Return, KeyCode.Escape })
            {
                var ui = Object.Instantiate(prefab);
                ui.GetComponent<LevelUpUI>().SetUI(members, before, (m, c) => handed.Add((m, c)));
                string[] Shown() => ui.GetComponentsInChildren<LevelUpElement>().Select(e => e.GetComponentInChildren<Text>().text).ToArray();
                // At time 0 the first member's old level 1 values show. After one second, equal to
                // timeToComplete, the level 2 values show: 2, 30, 15, 3, 5, 7.
                Host.Step(0f);
                Assert.Equal(new[] { "1", "20", "10", "2", "3", "4" }, Shown());
                Host.Step(1f);
                Assert.Equal(new[] { "2", "30", "15", "3", "5", "7" }, Shown());
                // Both Return and Escape close the UI and hand back the same two lists once, so
                // the loop leaves two equal entries in handed.
                Host.PressKey(key);
                Host.Step();
                Assert.False(ui);
            }
            Assert.Equal(new[] { (members, before), (members, before) }, handed);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void ZoneEventsUnlockMembersAndRaiseFriendshipWhichBoostsGathering()
        {
            AdventurePartyMember mc = Member("characterName.MC"), friend = Member("characterName.Friend"), third = Member("a"), fourth = Member("b");
            // GatheringBoost is a non-public nested type, so it is created by reflection and
            // filled through Host.Set.
            var boost = System.Activator.CreateInstance(typeof(AdventurePartyMember).GetNestedType("GatheringBoost", System.Reflection.BindingFlags.NonPublic), true);
            Host.Set(boost, "materialType", (Item.MaterialType)1);
            Host.Set(boost, "multiplier", 1.5f);
            Host.Set(boost, "friendshipMultiplier", 0.25f);
            Host.Set(friend, "gatheringBoosts", new[] { boost });
            // Only mc is in the party, so the unlock event puts friend in the next free active
            // slot.
            SetParty(mc);

            int done = 0;
            Asset<CharacterUnlockEvent>(("partyMember", friend)).Run(() => done++);
            Assert.Equal(new[] { mc, friend, null }, PlayerParty.Instance.ActiveCharacters);
            Assert.True(friend.Unlocked);
            var types2 = new List<Item.MaterialType2>();
            // Drops asks for the modified count of a base drop of 10 for one material type; type 1
            // carries the boost and type 2 does not.
            int Drops(int type) => PlayerParty.Instance.GetModifiedDropCount(10, new List<Item.MaterialType> { (Item.MaterialType)type }, types2);
            // Before any friendship change, type 1 gives 15 (10 × 1.5) and type 2 stays 10.
            Assert.Equal((15, 10), (Drops(1), Drops(2)));

            // Raising friendship to 2 sets the listed key and calls the callback; type 1 then
            // rises to 22 while type 2 stays 10.
            Asset<FriendshipLevelEvent>(("partyMember", friend), ("frienshipLevel", 2), ("keysToSet", new[] { "event.friendship.friend2" })).Run(() => done++);
            Assert.Equal((2, 2, true), (friend.FriendshipLevel, done, UnlockManager.Unlocked("event.friendship.friend2")));
            Assert.Equal((22, 10), (Drops(1), Drops(2)));

            // third takes the last active slot, and fourth, finding none free, goes to the
            // inactive list.
            Asset<CharacterUnlockEvent>(("partyMember", third)).Run(null);
            Asset<CharacterUnlockEvent>(("partyMember", fourth)).Run(null);
            Assert.Equal((third, fourth), (PlayerParty.Instance.ActiveCharacters[2], PlayerParty.Instance.InactiveCharacters.Single()));
        }
    }
}

using System.Collections.Generic;
using System.IO;
using System.Linq;
using I2.Loc;
using AdventureParty;
using Characters;
using Characters.UI;
using CombatSystem;
using CombatSystem.Units.PassiveEffects;
using Inventory;
using Inventory.DropTables;
using Inventory.Serialization;
using GameTime;
using LevelSelect.Difficulty;
using Overworld.OnZoneEnterEvents;
using Overworld.TopDownCharacterControls;
using Overworld.TopDownCharacterControls.Clickables;
using Overworld.UI;
using Inventory.UI;
using Library.Localization;
using Library.UI;
using Synthesis;
using Synthesis.Recipes;
using Synthesis.Recipes.UI;
using Synthesis.Traits;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class InventoryTests : HostTest
    {
        static GameObject Go(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go;
        }

        static Text Label(Transform parent, string name = "label")
        {
            var go = Go(name, parent);
            var text = go.AddComponent<Text>();
            go.AddComponent<Localize>();
            return text;
        }

        static T Find<T>(GameObject root, string name) where T : Component =>
            root.GetComponentsInChildren<T>(true).First(c => c.gameObject.name == name);

        static string Text(GameObject root, string name) => Find<Text>(root, name).text;

        static T Asset<T>(params (string field, object value)[] fields) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            foreach (var (field, value) in fields)
                Host.Set(asset, field, value);
            return asset;
        }

        static Trait Trait(string key, int id = -1) => Asset<Trait>(("nameKey", key), ("serializationId", id));

        static void GlobalLocalizer()
        {
            var go = new GameObject("GlobalLocalize");
            go.AddComponent<Text>();
            go.AddComponent<Localize>();
            go.AddComponent<GlobalLocalize>();
            Host.Step();
        }

        // An inventory element: a button with hover, its icon and price
        static GameObject ElementPrefab()
        {
            var prefab = Host.Prefab("element");
            var icon = prefab.AddComponent<Image>();
            prefab.AddComponent<OnHoverGeneric>();
            Host.Add<InventoryItemElement>(prefab, ("button", prefab.AddComponent<Button>()), ("selectedIcon", icon));
            Host.Add<PriceTextField>(prefab, ("priceField", Label(prefab.transform, "price")));
            return prefab;
        }

        static SearchBar SearchBar(Transform parent)
        {
            var input = Go("search", parent).AddComponent<InputField>();
            return Host.Add<SearchBar>(input.gameObject, ("searchBar", input));
        }

        // Types into the search bar of the UI, then leaves it
        static void Search(GameObject ui, string text)
        {
            var input = Find<InputField>(ui, "search");
            input.Select();
            Host.Step();
            input.text = text;
            Host.Step();
            new GameObject("elsewhere").AddComponent<Button>().Select();
            Host.Step();
        }

        static GeneralInventoryGridUI Grid(Transform parent, ItemDetailUI detail = null)
        {
            var grid = Go("grid", parent);
            var dropdown = Go("sort", grid.transform).AddComponent<TMP_Dropdown>();
            dropdown.options = new[] { "sort.original", "sort.quality", "sort.value", "sort.cost", "sort.price" }
                .Select(t => new TMP_Dropdown.OptionData(t)).ToList();
            return Host.Add<GeneralInventoryGridUI>(grid, ("searchBar", SearchBar(grid.transform)),
                ("itemElement", ElementPrefab()), ("itemParent", Go("items", grid.transform).transform), ("detailUI", detail), ("dropdown", dropdown));
        }

        static ItemDetailUI Detail(Transform parent)
        {
            var t = Go("detail", parent).transform;
            Transform traits = Go("traitsPage", t).transform, materials = Go("materialPage", t).transform,
                equipment = Go("equipmentPage", t).transform, misc = Go("miscPage", t).transform;
            TraitUIElement[] Fields(string name) => Enumerable.Range(0, 3).Select(i =>
            {
                var field = Go(name + i, traits);
                return Host.Add<TraitUIElement>(field, ("nameField", Label(field.transform, name + i)), ("button", field.AddComponent<Button>()));
            }).ToArray();
            var icon = Host.Prefab("materialIcon");
            Host.Add<MaterialIconElement>(icon, ("icon", icon.AddComponent<Image>()), ("nameField", Label(icon.transform, "material")));
            var weapons = Asset<RecipeRequirement>(("descriptionKey", "material.weapon"));
            weapons.RequiredName = "sword";
            Host.Add<MaterialPage>(materials.gameObject, ("iconPrefab", icon), ("contentParent", materials), ("categories", new[] { weapons }));
            Host.Add<EquipmentDetailPage>(equipment.gameObject, ("attackField", Label(equipment, "attack")), ("defenseField", Label(equipment)),
                ("speedField", Label(equipment)), ("healthField", Label(equipment, "health")), ("manaField", Label(equipment)));
            Host.Add<MiscDetailPage>(misc.gameObject, ("priceField", Label(misc, "storePrice")), ("icField", Label(misc, "cost")));
            return Host.Add<ItemDetailUI>(t.gameObject, ("parent", Go("shown", t)), ("nameField", Label(t, "name")),
                ("icon", Go("icon", t).AddComponent<Image>()), ("qualityField", Label(t, "quality")), ("craftingValueField", Label(t, "value")),
                ("redIcon", Go("red", t)), ("blueIcon", Go("blue", t)), ("yellowIcon", Go("yellow", t)), ("purpleIcon", Go("purple", t)),
                ("traitsPage", traits), ("inherentFields", Fields("inherent")), ("traitFields", Fields("trait")), ("materialPage", materials),
                ("equipmentPage", equipment), ("miscPage", misc), ("pageNumberField", Label(t, "page")), ("pageButton", Go("next", t).AddComponent<Button>()));
        }

        static GameObject ConfirmPrefab()
        {
            var prefab = Host.Prefab("confirm");
            Host.Add<EscapeToBack>(prefab);
            Host.Add<ConfirmationPopup>(prefab, ("textField", Label(prefab.transform, "question")),
                ("yesButton", Go("yes", prefab.transform).AddComponent<Button>()), ("noButton", Go("no", prefab.transform).AddComponent<Button>()));
            return prefab;
        }

        static GameObject InventoryPrefab()
        {
            var prefab = Host.Prefab("inventory");
            Host.Add<EscapeToBack>(prefab);
            Host.Add<InventoryCanvas>(prefab, ("grid", Grid(prefab.transform, Detail(prefab.transform))), ("confirmPrefab", ConfirmPrefab()));
            return prefab;
        }

        static GameObject SelectPrefab()
        {
            var prefab = Host.Prefab("select");
            Host.Add<EscapeToBack>(prefab);
            Host.Add<EquipmentSelectUI>(prefab, ("searchBar", SearchBar(prefab.transform)), ("itemElement", ElementPrefab()),
                ("itemParent", Go("items", prefab.transform).transform), ("detailUI", Detail(prefab.transform)), ("unequipImage", Go("unequip", prefab.transform)));
            return prefab;
        }

        // The status screen of a character with one equipment slot, as StatusUI opens it
        static CharacterStatusUI StatusScreen(AdventurePartyMember member)
        {
            var t = Host.Prefab("status").transform;
            StatusSkillElement Passive(int i)
            {
                var e = Go("passive" + i, t);
                e.AddComponent<OnHoverGeneric>();
                return Host.Add<StatusSkillElement>(e, ("nameField", Label(e.transform)), ("icon", e.AddComponent<Image>()),
                    ("manaField", Label(e.transform)), ("descriptionParent", e.transform), ("descriptionField", Label(e.transform)));
            }
            var passives = Host.Add<PassivesPage>(Go("passives", t), ("elements", new[] { Passive(0), Passive(1), Passive(2) }));
            var slot = Go("slot", t);
            var slotElement = Host.Add<EquipmentSlotElement>(slot, ("icon", slot.AddComponent<Image>()), ("nameField", Label(slot.transform, "slotName")),
                ("button", slot.AddComponent<Button>()));
            Host.Add<CharacterStatusUI>(t.gameObject, ("pages", new[] { passives.transform }), ("passivesPage", passives), ("nameField", Label(t)),
                ("levelField", Go("level", t).AddComponent<TextMeshProUGUI>()), ("attackText", Label(t, "attack")), ("defenseText", Label(t, "defense")),
                ("speedText", Label(t)), ("healthText", Label(t, "health")), ("manaText", Label(t)), ("slots", new[] { slotElement }),
                ("equipmentSelectParent", t), ("equipmentSelectUIPrefab", SelectPrefab()), ("pageField", Label(t)),
                ("pageButton", Go("page", t).AddComponent<Button>()), ("friendshipLevelIcons", new Image[0]),
                ("craftingLevelField", Go("crafting", t).AddComponent<TextMeshProUGUI>()));
            var status = Object.Instantiate(t.gameObject).GetComponent<CharacterStatusUI>();
            status.SetUI(member);
            return status;
        }

        static Stats Stats(int attack, int defense, int health) => Asset<Stats>(("attack", attack), ("defense", defense), ("health", health));

        // A character whose skills are still locked, with three passives and the given equipment slots
        static AdventurePartyMember Member(params EquipmentSlot[] slots)
        {
            var skills = Enumerable.Range(0, 4).Select(i => new Character.Skill()).ToList();
            skills.ForEach(s => Host.Set(s, "unlockKey", "test.locked"));
            var passive = Asset<DamageBonusPassive>(("nameKey", "passive.test"));
            var character = Asset<Character>(("characterNameKey", "characterName.test"), ("baseStats", Stats(5, 3, 50)), ("statsPerLevel", Stats(0, 0, 0)),
                ("skills", skills), ("passives", new[] { passive, passive, passive }), ("equipmentSlots", slots));
            return Asset<AdventurePartyMember>(("character", character));
        }

        static T Item<T>(string key, int quality, int value, int cost, float price, Item.CraftingType types = 0, params Trait[] traits) where T : Item =>
            Asset<T>(("nameKey", key), ("quality", quality), ("craftingValue", value), ("itemCost", cost), ("basePrice", price),
                ("craftingTypes", types), ("traits", traits));

        static List<string> Listed(GameObject ui, bool activeOnly = false)
        {
            var items = Find<Transform>(ui, "items");
            return Enumerable.Range(0, items.childCount).Select(i => items.GetChild(i).gameObject)
                .Where(e => !activeOnly || e.activeSelf).Select(e => e.GetComponent<InventoryItemElement>().TargetInventoryItem?.NameKey).ToList();
        }

        static GameObject Element(GameObject ui, string key) => Find<Transform>(ui, "items").GetComponentsInChildren<InventoryItemElement>(true)
            .First(e => e.TargetInventoryItem?.NameKey == key).gameObject;

        [Fact]
        public void InventoryScreenSearchesSortsShowsDetailsAndThrowsAway()
        {
            GlobalLocalizer();
            EscapeToBack.uis.Clear();
            UserTextField.IsTyping = false;
            var ore = Item<Item>("item.ore", 30, 5, 10, 20, Synthesis.Item.CraftingType.Red, Trait("trait.sharp"));
            var herb = Item<Item>("item.herb", 50, 2, 30, 8);
            var sword = Item<Equipment>("item.sword", 10, 9, 20, 100);
            sword.BaseBonusAttack = 10;
            InventoryObject.Instance.ItemsInInventory = new List<Item> { ore, herb, sword };
            Host.Add<Pause>(new GameObject("pause"), ("inventoryUIPrefab", InventoryPrefab()));
            Host.PressKey(KeyCode.I);
            Host.Step();
            var ui = EscapeToBack.newestUiObject;
            Assert.Equal(new[] { "item.ore", "item.herb", "item.sword" }, Listed(ui));

            Find<TMP_Dropdown>(ui, "sort").value = 1;
            Assert.Equal(new[] { "item.herb", "item.ore", "item.sword" }, Listed(ui));

            Search(ui, "sharp");
            Assert.Equal(new[] { "item.ore" }, Listed(ui, true));
            Search(ui, "");

            Host.PointerEnter(Element(ui, "item.sword"));
            Assert.Equal(("item.sword", "10", "9", "1/4"), (Text(ui, "name"), Text(ui, "quality"), Text(ui, "value"), Text(ui, "page")));
            Assert.Equal(("11", "110", "20", "material.weapon"), (Text(ui, "attack"), Text(ui, "storePrice"), Text(ui, "cost"), Text(ui, "material")));
            Assert.Equal("110", Text(Element(ui, "item.sword"), "price"));

            Element(ui, "item.ore").GetComponent<Button>().onClick.Invoke();
            var confirm = EscapeToBack.newestUiObject;
            Host.Step();
            Find<Button>(confirm, "yes").onClick.Invoke();
            Host.Step();
            Assert.Equal(new[] { "item.herb", "item.sword" }, Listed(ui));
            Assert.Equal(new Item[] { herb, sword }, InventoryObject.Instance.ItemsInInventory);
            Assert.True(ore == null && confirm == null);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void EquipmentSelectPreviewsOnHoverEquipsOnClickAndEscRestores()
        {
            GlobalLocalizer();
            EscapeToBack.uis.Clear();
            UserTextField.IsTyping = false;
            const Equipment.EquipmentCategory weapon = (Equipment.EquipmentCategory)1, armour = (Equipment.EquipmentCategory)2;
            Equipment Gear(string key, int quality, Equipment.EquipmentCategory category, int attack, int health)
            {
                var gear = Item<Equipment>(key, quality, 0, 0, 0);
                Host.Set(gear, "category", category);
                (gear.BaseBonusAttack, gear.BaseBonusHealth) = (attack, health);
                return gear;
            }
            Equipment club = Gear("item.club", 0, weapon, 2, 0), sword = Gear("item.sword", 50, weapon, 10, 20),
                axe = Gear("item.axe", 0, weapon, 4, 0), helmet = Gear("item.helmet", 0, armour, 0, 10);
            var slot = Asset<EquipmentSlot>(("equipmentCategories", weapon), ("equipment", club));
            var member = Member(slot);
            PlayerParty.Instance.InactiveCharacters.Add(member);
            InventoryObject.Instance.ItemsInInventory = new List<Item> { club, helmet, sword, axe };
            var status = StatusScreen(member);
            var ui = status.gameObject;
            Assert.Equal(("7", "50/50"), (Text(ui, "attack"), Text(ui, "health")));

            Find<Button>(ui, "slot").onClick.Invoke();
            var select = EscapeToBack.newestUiObject;
            Assert.Equal(new[] { "item.sword", "item.axe", null }, Listed(select));
            Search(select, "axe");
            Assert.Equal(new[] { "item.axe" }, Listed(select, true));
            Search(select, "");

            Host.PointerEnter(Element(select, "item.sword"));
            Host.Step();
            Assert.Equal(("20", "80/80", "item.sword"), (Text(ui, "attack"), Text(ui, "health"), Text(ui, "slotName")));
            Host.PressKey(KeyCode.Escape);
            Host.Step(2);
            Assert.True(select == null);
            Assert.Equal(("7", "50/50", club), (Text(ui, "attack"), Text(ui, "health"), slot.Equipment));

            Find<Button>(ui, "slot").onClick.Invoke();
            select = EscapeToBack.newestUiObject;
            Element(select, "item.sword").GetComponent<Button>().onClick.Invoke();
            Host.Step();
            Assert.True(select == null);
            Assert.Equal(("20", "80/80", sword), (Text(ui, "attack"), Text(ui, "health"), slot.Equipment));
            PlayerParty.Instance.InactiveCharacters.Remove(member);
            Assert.Empty(Host.Errors);
        }

        static string Keys(List<Trait> traits) => string.Join(",", traits.Select(t => t.NameKey));

        static object Saved(Item i) => (i.NameKey, i.Quality, i.CraftingValue, i.ItemCost, i.CraftingTypes, Keys(i.InherentTraits), Keys(i.Traits), i is Equipment e ? (e.BaseBonusAttack, e.BaseBonusDefense, e.BaseBonusHealth, e.BaseBonusMana, e.BaseBonusSpeed) : default,
            (i as CombatConsumableItem)?.Uses);

        static List<Item> SaveAndLoad(List<Item> items, RecipeList recipes, TraitSerializationList traits)
        {
            string path = Path.GetTempFileName();
            InventoryObject.Instance.ItemsInInventory = items;
            using (var file = File.Create(path))
                InventoryObject.Instance.Save(file, recipes, traits);
            InventoryObject.Instance.ItemsInInventory = new List<Item>();
            using (var file = File.OpenRead(path))
                InventoryObject.Instance.Load(file, recipes, traits);
            File.Delete(path);
            return InventoryObject.Instance.ItemsInInventory;
        }

        [Fact]
        public void SavedItemsLoadBackWithTheirValuesTraitsBonusesAndUses()
        {
            Trait hard = Trait("trait.hard", 0), sharp = Trait("trait.sharp", 1), light = Trait("trait.light", 2);
            var traits = Asset<TraitSerializationList>(("traits", new ScriptableObject[] { hard, Asset<TraitSerializationList>(("traits", new[] { sharp, light })) }));
            var ore = Item<Item>("item.ore", 0, 0, 0, 5);
            var sword = Item<Equipment>("item.sword", 0, 0, 0, 50);
            var potion = Item<CombatConsumableItem>("item.potion", 0, 0, 0, 10);
            Recipe Recipe(Item item, int id) => Asset<Recipe>(("resultingItem", item), ("serializationId", id));
            var recipes = Asset<RecipeList>(("recipes", new ScriptableObject[] { Recipe(ore, 0), Asset<RecipeList>(("recipes", new[] { Recipe(sword, 1), Recipe(potion, 2) })) }));

            var items = new List<Item> { Object.Instantiate(sword), Object.Instantiate(ore), Object.Instantiate(potion) };
            foreach (var (item, i) in items.Select((item, i) => (item, i)))
            {
                (item.Quality, item.CraftingValue, item.ItemCost, item.CraftingTypes) = (40 + i, 7 + i, 12 + i, Synthesis.Item.CraftingType.Red | Synthesis.Item.CraftingType.Purple);
                item.InherentTraits.Add(light);
                item.Traits.AddRange(new[] { sharp, hard }.Skip(i));
            }
            var saved = (Equipment)items[0];
            (saved.BaseBonusAttack, saved.BaseBonusDefense, saved.BaseBonusHealth, saved.BaseBonusMana, saved.BaseBonusSpeed) = (9, 8, 30, 4, 2);
            ((CombatConsumableItem)items[2]).Uses = 3;
            var expected = items.Select(Saved).ToList();

            var loaded = SaveAndLoad(items, recipes, traits);
            Assert.Equal(expected, loaded.Select(Saved));
            Assert.Equal(new[] { typeof(Equipment), typeof(Item), typeof(CombatConsumableItem) }, loaded.Select(i => i.GetType()));
        }

        static TraitList Traits(bool tiered, params (Object trait, int minimumWorldLevel)[] elements)
        {
            var list = Asset<TraitList>(("tieredList", tiered));
            var type = typeof(TraitList).GetNestedType("TraitListElement", System.Reflection.BindingFlags.NonPublic);
            Host.Set(list, "elements", elements.Select(e =>
            {
                var element = System.Activator.CreateInstance(type);
                Host.Set(element, "Item", e.trait);
                Host.Set(element, "MinimumWorldLevel", e.minimumWorldLevel);
                return element;
            }));
            return list;
        }

        static DropTable Table(bool tiered, TraitList mandatory, TraitList random, params (Object element, int minimumWorldLevel)[] drops) =>
            Asset<DropTable>(("tieredList", tiered), ("mandatoryTraits", mandatory), ("randomTraits", random),
                ("drops", drops.Select(d => new DropTable.DropElement { Element = d.element, Chance = 1, MinimumWorldLevel = d.minimumWorldLevel })));

        static void Difficulty(int worldLevel, params DifficultyModifier[] worldModifiers)
        {
            DifficultyHandler.WorldLevel = worldLevel;
            DifficultyHandler.StarLevel = 1;
            DifficultyHandler.PossibleWorldModifiers = worldModifiers.ToList();
            DifficultyHandler.PossibleStarModifiers = new List<DifficultyModifier>();
        }

        // A gathering node at (5, 0) that drops two items, a player and the camera that aims the clicks
        static CreateCollectionNodeMenuOnClick Node(DropTable table)
        {
            var menu = Host.Prefab("nodeMenu");
            Host.Add<EscapeToBack>(menu, ("hide", true));
            Host.Add<CollectionNodeUI>(menu, ("grid", Grid(menu.transform)));
            var node = new GameObject("node");
            node.transform.position = new Vector3(5, 0, 0);
            node.AddComponent<Collider>();
            var camera = new GameObject("camera");
            camera.transform.position = new Vector3(0, 0, -10);
            var player = new GameObject("player");
            player.AddComponent<NavMeshAgent>();
            player.AddComponent<Rigidbody>();
            Host.Add<PlayerController>(player, ("aimCamera", camera.AddComponent<Camera>()));
            return Host.Add<CreateCollectionNodeMenuOnClick>(node, ("menuPrefab", menu), ("table", table), ("minimumDrops", 2), ("maximumDrops", 2), ("hoursLost", 3));
        }

        static void Click(Vector3 position)
        {
            Host.MousePosition = position;
            Host.PressMouse(0);
            Host.Step();
        }

        [Fact]
        public void GatheringNodeRollsLootIntoTheAdventureInventoryThatIsDepositedOnEnteringTown()
        {
            GlobalLocalizer();
            EscapeToBack.uis.Clear();
            UserTextField.IsTyping = false;
            Difficulty(0);
            GameTimeHandler.CurrentDateTime = new GameTime.DateTime();
            PlayerParty.Instance.AdventureInventory.Items = new List<Item>();
            InventoryObject.Instance.ItemsInInventory = new List<Item>();
            Trait hard = Trait("trait.hard"), sharp = Trait("trait.sharp");
            var ore = Item<Item>("item.ore", 0, 0, 0, 5);
            var node = Node(Table(false, Traits(false, (hard, 0)), Traits(false, (sharp, 0)), (ore, 0), (Item<Item>("item.gem", 0, 0, 0, 5), 1)));

            Click(new Vector3(5, 0, 0));
            var menu = EscapeToBack.newestUiObject;
            Assert.Equal(new[] { "item.ore", "item.ore" }, Listed(menu));
            Assert.Equal(3, GameTimeHandler.CurrentDateTime.Hours);
            var drops = Find<Transform>(menu, "items").GetComponentsInChildren<InventoryItemElement>().Select(e => e.TargetInventoryItem).ToList();
            Assert.All(drops, d => Assert.True(d != ore && d.Quality >= 10 && d.Quality <= 20 && d.Traits[0] == hard && d.Traits.Skip(1).All(t => t == sharp)));

            for (int i = 0; i < 2; i++)
            {
                Element(menu, "item.ore").GetComponent<Button>().onClick.Invoke();
                Host.Step();
            }
            Assert.Empty(Listed(menu));
            Assert.Equal(drops, PlayerParty.Instance.AdventureInventory.Items);
            Host.PressKey(KeyCode.Escape);
            Host.Step(2);
            Assert.True(node == null && !menu.activeSelf);

            Host.Add<GameEventHandler>(new GameObject("town"), ("triggerKey", "town"), ("runOnStart", true),
                ("zoneEvents", new[] { ScriptableObject.CreateInstance<DepositAdventureInventoryEvent>() }));
            Assert.Equal(drops, InventoryObject.Instance.ItemsInInventory);
            Assert.Empty(PlayerParty.Instance.AdventureInventory.Items);
            Assert.Empty(Host.Errors);
        }
    
        [Fact]
        public void InventoryLeavesEquippedItemsOutSortsByEachKeyAndKeepsAnItemOnNo()
        {
            GlobalLocalizer();
            var ore = Item<Item>("item.ore", 30, 5, 10, 20);
            var herb = Item<Item>("item.herb", 50, 2, 30, 40);
            var gem = Item<Item>("item.gem", 40, 9, 20, 30);
            var sword = Item<Equipment>("item.sword", 0, 0, 0, 0);
            Host.Set(sword, "category", (Equipment.EquipmentCategory)1);
            var member = Member(Asset<EquipmentSlot>(("equipmentCategories", (Equipment.EquipmentCategory)1), ("equipment", sword)));
            PlayerParty.Instance.InactiveCharacters.Add(member);
            InventoryObject.Instance.ItemsInInventory = new List<Item> { ore, sword, herb, gem };
            var ui = Object.Instantiate(InventoryPrefab());
            Assert.Equal(new[] { "item.ore", "item.herb", "item.gem" }, Listed(ui));

            var sort = Find<TMP_Dropdown>(ui, "sort");
            var orders = new[] { 1, 2, 3, 4, 0 }.Select(value => { sort.value = value; return string.Join(",", Listed(ui)); }).ToList();
            Assert.Equal(new[] { "item.herb,item.gem,item.ore", "item.gem,item.ore,item.herb", "item.ore,item.gem,item.herb",
                "item.herb,item.gem,item.ore", "item.ore,item.herb,item.gem" }, orders);

            Host.PointerEnter(Element(ui, "item.gem"));
            Host.PressKey(KeyCode.Tab);
            Host.Step();
            Assert.Equal("2/3", Text(ui, "page"));

            Element(ui, "item.ore").GetComponent<Button>().onClick.Invoke();
            var confirm = EscapeToBack.newestUiObject;
            Host.Step();
            Find<Button>(confirm, "no").onClick.Invoke();
            Host.Step();
            Assert.True(confirm == null && ore != null);
            Assert.Equal(new Item[] { ore, sword, herb, gem }, InventoryObject.Instance.ItemsInInventory);
            PlayerParty.Instance.InactiveCharacters.Remove(member);
            Assert.Empty(Host.Errors);
        }
    
        [Fact]
        public void EquipmentSelectOffersOnlyFreeFittingGearAndUnequipsOrRestoresAPreviewWhenAnotherSlotOpens()
        {
            GlobalLocalizer();
            EscapeToBack.uis.Clear();
            const Equipment.EquipmentCategory weapon = (Equipment.EquipmentCategory)1;
            Equipment Gear(string key, Equipment.EquipmentCategory category, int attack)
            {
                var gear = Item<Equipment>(key, 0, 0, 0, 0);
                Host.Set(gear, "category", category);
                gear.BaseBonusAttack = attack;
                return gear;
            }
            Equipment club = Gear("item.club", weapon, 4), axe = Gear("item.axe", weapon, 6), spear = Gear("item.spear", weapon, 8),
                helmet = Gear("item.helmet", (Equipment.EquipmentCategory)2, 0);
            var slot = Asset<EquipmentSlot>(("equipmentCategories", weapon), ("equipment", club));
            var member = Member(slot);
            var other = Member(Asset<EquipmentSlot>(("equipmentCategories", weapon), ("equipment", axe)));
            PlayerParty.Instance.InactiveCharacters.AddRange(new[] { member, other });
            InventoryObject.Instance.ItemsInInventory = new List<Item> { club, axe, helmet, spear };
            var ui = StatusScreen(member).gameObject;

            Find<Button>(ui, "slot").onClick.Invoke();
            var select = EscapeToBack.newestUiObject;
            Assert.Equal(new[] { "item.spear", null }, Listed(select));
            Host.PointerEnter(Element(select, "item.spear"));
            Assert.Equal(spear, slot.Equipment);
            Find<Button>(ui, "slot").onClick.Invoke();
            Host.Step();
            Assert.Equal(("9", club), (Text(ui, "attack"), slot.Equipment));

            Element(EscapeToBack.newestUiObject, null).GetComponent<Button>().onClick.Invoke();
            Host.Step();
            Assert.Equal(("5", null), (Text(ui, "attack"), slot.Equipment));
            slot.Equipment = helmet;
            Assert.Null(slot.Equipment);
            PlayerParty.Instance.InactiveCharacters.RemoveAll(m => m == member || m == other);
            Assert.Empty(Host.Errors);
        }
    }
}

/*
 * Builds inventory, equipment, gathering-node and loot scenes out of plain objects in the Host
 * world and drives them with clicks, key presses, hovers and steps. Helpers create assets and
 * components by setting their named fields through Host.Set. From these they assemble prefabs for
 * the item grid, the detail panel, the confirmation popup and a character status screen. A test
 * opens a UI, takes it from EscapeToBack.newestUiObject, and checks the listed item keys and the
 * texts of named fields. Each test sets the static game state it relies on (inventories, party,
 * difficulty, clock), and most finish by asserting that Host.Errors is empty.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AdventureParty;
using Characters;
using Characters.UI;
using CombatSystem;
using CombatSystem.Units.ActionEffects;
using CombatSystem.Units.PassiveEffects;
using GameTime;
using I2.Loc;
using Inventory;
using Inventory.DropTables;
using Inventory.Serialization;
using Inventory.UI;
using LevelSelect.Difficulty;
using Library.Localization;
using Library.UI;
using Overworld.OnZoneEnterEvents;
using Overworld.TopDownCharacterControls;
using Overworld.TopDownCharacterControls.Clickables;
using Overworld.UI;
using Synthesis;
using Synthesis.Recipes;
using Synthesis.Recipes.UI;
using Synthesis.Traits;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using Category = Synthesis.Equipment.EquipmentCategory;

namespace Game.Tests;

public class InventoryTests : HostTest
{
    /// <summary>
    /// Two distinct categories cast from numbers: the test slots take Weapon, and Armour gear is
    /// what they leave out or refuse.
    /// </summary>
    const Category Weapon = (Category)1, Armour = (Category)2;

    // Each scene has its GlobalLocalize; no menu is open and no text field typed in
    public InventoryTests()
    {
        var go = new GameObject("GlobalLocalize");
        go.AddComponent<Text>();
        go.AddComponent<Localize>();
        go.AddComponent<GlobalLocalize>();
        Host.Step();
        EscapeToBack.uis.Clear();
        UserTextField.IsTyping = false;
    }

    static GameObject Go(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        // Passing false keeps the local position, rotation and scale, so a child is laid out as if
        // it had been created under its parent; a null parent leaves the object at the scene root.
        go.transform.SetParent(parent, false);
        return go;
    }

    static T Go<T>(string name, Transform parent) where T : Component => Go(name, parent).AddComponent<T>();

    static Text Label(Transform parent, string name = "label")
    {
        var text = Go<Text>(name, parent);
        // Each label has a Localize beside its Text, as the fields of the game's UIs are given
        // here.
        text.gameObject.AddComponent<Localize>();
        return text;
    }

    /// <summary>
    /// Searches inactive children too and returns the first component whose object has that name,
    /// so duplicate names such as "label" resolve to the first one; First throws when nothing
    /// matches, failing the test at that lookup.
    /// </summary>
    static T Find<T>(GameObject root, string name) where T : Component => root.GetComponentsInChildren<T>(true).First(c => c.gameObject.name == name);

    static string Text(GameObject root, string name) => Find<Text>(root, name).text;

    /// <summary>
    /// Creates the asset, then sets each named field on it through Host.Set in the order given.
    /// </summary>
    static T Asset<T>(params (string field, object value)[] fields) where T : ScriptableObject
    {
        var asset = ScriptableObject.CreateInstance<T>();
        foreach (var (field, value) in fields)
            Host.Set(asset, field, value);
        return asset;
    }

    /// <summary>
    /// Traits that no serialization list holds keep the default id -1.
    /// </summary>
    static Trait Trait(string key, int id = -1) => Asset<Trait>(("nameKey", key), ("serializationId", id));

    /// <summary>
    /// Positional arguments go to quality, crafting value, item cost and base price in that order;
    /// for example Item&lt;Item&gt;("item.ore", 30, 5, 10, 20) has quality 30, value 5, cost 10 and
    /// price 20.
    /// </summary>
    static T Item<T>(string key, int quality = 0, int value = 0, int cost = 0, float price = 1, params Trait[] traits) where T : Item =>
        Asset<T>(("nameKey", key), ("quality", quality), ("craftingValue", value), ("itemCost", cost), ("basePrice", price), ("traits", traits));

    static Equipment Gear(string key, Category category, int attack, int quality = 0, int health = 0)
    {
        // All gear gets crafting value 9, cost 20 and base price 100; the detail test reads 9 and
        // 20 back, and for a sword of quality 10 it reads a price of 110.
        var gear = Item<Equipment>(key, quality, 9, 20, 100);
        Host.Set(gear, "category", category);
        (gear.BaseBonusAttack, gear.BaseBonusHealth) = (attack, health);
        return gear;
    }

    // An inventory element: a button with hover, its icon and price
    static GameObject ElementPrefab()
    {
        var prefab = Host.Prefab("element");
        var icon = prefab.AddComponent<Image>();
        prefab.AddComponent<OnHoverGeneric>();
        // The element's one Image serves as its selected icon.
        Host.Add<InventoryItemElement>(prefab, ("button", prefab.AddComponent<Button>()), ("selectedIcon", icon));
        Host.Add<PriceTextField>(prefab, ("priceField", Label(prefab.transform, "price")));
        return prefab;
    }

    static SearchBar SearchBar(Transform parent)
    {
        var input = Go<InputField>("search", parent);
        return Host.Add<SearchBar>(input.gameObject, ("searchBar", input));
    }

    // Types into the search bar of the UI, then leaves it
    static void Search(GameObject ui, string text)
    {
        var input = Find<InputField>(ui, "search");
        // A step follows each change (focus, typed text, focus moved to another button) so the
        // Host world handles each one before the next.
        input.Select();
        Host.Step();
        input.text = text;
        Host.Step();
        Go<Button>("elsewhere", null).Select();
        Host.Step();
    }

    static GeneralInventoryGridUI Grid(Transform parent, ItemDetailUI detail = null)
    {
        var grid = Go("grid", parent).transform;
        var sort = Go<TMP_Dropdown>("sort", grid);
        // Dropdown index 0 to 4 selects original order, quality, crafting value, cost and price;
        // the option texts are keys such as "sort.quality".
        sort.options = new[] { "original", "quality", "value", "cost", "price" }.Select(t => new TMP_Dropdown.OptionData("sort." + t)).ToList();
        // detailUI may be null, as it is for the gathering menu's grid.
        return Host.Add<GeneralInventoryGridUI>(grid.gameObject, ("searchBar", SearchBar(grid)), ("itemElement", ElementPrefab()),
            ("itemParent", Go("items", grid).transform), ("detailUI", detail), ("dropdown", sort));
    }

    static ItemDetailUI Detail(Transform parent)
    {
        var t = Go("detail", parent).transform;
        Transform traits = Go("traits", t).transform, materials = Go("materials", t).transform, gear = Go("gear", t).transform, misc = Go("misc", t).transform;
        // Each call builds a one-element array: a TraitUIElement whose label and button carry the
        // given name and sit in the traits page.
        TraitUIElement[] Field(string name) => new[] { Host.Add<TraitUIElement>(Go(name, traits), ("nameField", Label(traits, name)), ("button", Go<Button>(name, traits))) };
        var icon = Host.Prefab("materialIcon");
        Host.Add<MaterialIconElement>(icon, ("icon", icon.AddComponent<Image>()), ("nameField", Label(icon.transform, "material")));
        // The one material category, keyed material.weapon, requires the name "sword"; hovering
        // the sword in the detail test shows that key in the material field.
        var weapons = Asset<RecipeRequirement>(("descriptionKey", "material.weapon"));
        weapons.RequiredName = "sword";
        Host.Add<MaterialPage>(materials.gameObject, ("iconPrefab", icon), ("contentParent", materials), ("categories", new[] { weapons }));
        Host.Add<EquipmentDetailPage>(gear.gameObject, ("attackField", Label(gear, "bonusAttack")), ("defenseField", Label(gear)),
            ("speedField", Label(gear)), ("healthField", Label(gear)), ("manaField", Label(gear)));
        Host.Add<MiscDetailPage>(misc.gameObject, ("priceField", Label(misc, "storePrice")), ("icField", Label(misc, "cost")));
        return Host.Add<ItemDetailUI>(t.gameObject, ("parent", Go("shown", t)), ("nameField", Label(t, "name")), ("icon", Go<Image>("icon", t)),
            ("qualityField", Label(t, "quality")), ("craftingValueField", Label(t, "value")), ("redIcon", Go("red", t)), ("blueIcon", Go("blue", t)),
            ("yellowIcon", Go("yellow", t)), ("purpleIcon", Go("purple", t)), ("traitsPage", traits), ("inherentFields", Field("inherent")),
            ("traitFields", Field("trait")), ("materialPage", materials), ("equipmentPage", gear), ("miscPage", misc),
            ("pageNumberField", Label(t, "page")), ("pageButton", Go<Button>("next", t)));
    }

    static GameObject InventoryPrefab()
    {
        // The popup is built first because the inventory canvas takes it as the prefab it opens
        // when an item in the grid is picked.
        var confirm = Host.Prefab("confirm");
        Host.Add<EscapeToBack>(confirm);
        Host.Add<ConfirmationPopup>(confirm, ("textField", Label(confirm.transform)), ("yesButton", Go<Button>("yes", confirm.transform)),
            ("noButton", Go<Button>("no", confirm.transform)));
        var prefab = Host.Prefab("inventory");
        Host.Add<EscapeToBack>(prefab);
        Host.Add<InventoryCanvas>(prefab, ("grid", Grid(prefab.transform, Detail(prefab.transform))), ("confirmPrefab", confirm));
        return prefab;
    }

    // The status screen of a character with one equipment slot, as StatusUI opens it
    static GameObject StatusScreen(AdventurePartyMember member)
    {
        // The select screen is a prefab that the status screen opens under itself when the slot
        // button is clicked.
        var select = Host.Prefab("select");
        Host.Add<EscapeToBack>(select);
        Host.Add<EquipmentSelectUI>(select, ("searchBar", SearchBar(select.transform)), ("itemElement", ElementPrefab()),
            ("itemParent", Go("items", select.transform).transform), ("detailUI", Detail(select.transform)), ("unequipImage", Go("unequip", select.transform)));
        var t = Host.Prefab("status").transform;
        // Three passive elements, one for each of the three passives that Member gives the
        // character.
        var passives = Host.Add<PassivesPage>(Go("passives", t), ("elements", Enumerable.Range(0, 3).Select(i => Go("passive", t)).Select(e =>
        {
            e.AddComponent<OnHoverGeneric>();
            return Host.Add<StatusSkillElement>(e, ("nameField", Label(e.transform)), ("icon", e.AddComponent<Image>()), ("manaField", Label(e.transform)),
                ("descriptionParent", e.transform), ("descriptionField", Label(e.transform)));
        }).ToArray()));
        var slot = Go("slot", t);
        var slotElement = Host.Add<EquipmentSlotElement>(slot, ("icon", slot.AddComponent<Image>()), ("nameField", Label(slot.transform, "slotName")),
            ("button", slot.AddComponent<Button>()));
        Host.Add<CharacterStatusUI>(t.gameObject, ("pages", new[] { passives.transform }), ("passivesPage", passives), ("nameField", Label(t)),
            ("levelField", Go<TextMeshProUGUI>("level", t)), ("attackText", Label(t, "attack")), ("defenseText", Label(t)), ("speedText", Label(t)),
            ("healthText", Label(t, "health")), ("manaText", Label(t)), ("slots", new[] { slotElement }), ("equipmentSelectParent", t),
            ("equipmentSelectUIPrefab", select), ("pageField", Label(t)), ("pageButton", Go<Button>("page", t)),
            ("friendshipLevelIcons", new Image[0]), ("craftingLevelField", Go<TextMeshProUGUI>("crafting", t)));
        // The assembled template is instantiated, and the copy receives the member; the tests
        // click and read that returned copy.
        var status = Object.Instantiate(t.gameObject);
        status.GetComponent<CharacterStatusUI>().SetUI(member);
        return status;
    }

    static Stats Stats(int attack, int health) => Asset<Stats>(("attack", attack), ("health", health));

    // A party member whose skills are still locked, with three passives and one equipment slot holding the gear
    static AdventurePartyMember Member(Equipment gear)
    {
        // Four skills, each locked by the key "test.locked".
        var skills = Enumerable.Range(0, 4).Select(i => new Character.Skill()).ToList();
        skills.ForEach(s => Host.Set(s, "unlockKey", "test.locked"));
        var passive = Asset<DamageBonusPassive>(("nameKey", "passive.test"));
        // Base attack 5 and health 50 with no gain per level, so the shown stats are these plus
        // the slot's gear: with the club's 2 attack the screen reads 7.
        var character = Asset<Character>(("baseStats", Stats(5, 50)), ("statsPerLevel", Stats(0, 0)), ("skills", skills),
            ("passives", new[] { passive, passive, passive }), ("equipmentSlots", new[] { Asset<EquipmentSlot>(("equipmentCategories", Weapon), ("equipment", gear)) }));
        var member = Asset<AdventurePartyMember>(("character", character));
        // The member goes into the static party, so each test that calls Member removes it again
        // before it ends.
        PlayerParty.Instance.InactiveCharacters.Add(member);
        return member;
    }

    /// <summary>
    /// Reads the name key of each element's item in child order; an element with no item, the
    /// unequip entry, gives null, and hidden elements count unless activeOnly is set.
    /// </summary>
    static List<string> Listed(GameObject ui, bool activeOnly = false) => Find<Transform>(ui, "items").GetComponentsInChildren<InventoryItemElement>(true)
        .Where(e => !activeOnly || e.gameObject.activeSelf).Select(e => e.TargetInventoryItem?.NameKey).ToList();

    /// <summary>
    /// Passing null as the key finds the element with no item, which is how the unequip entry is
    /// picked.
    /// </summary>
    static GameObject Element(GameObject ui, string key) =>
        Find<Transform>(ui, "items").GetComponentsInChildren<InventoryItemElement>(true).First(e => e.TargetInventoryItem?.NameKey == key).gameObject;

    static void Pick(GameObject ui, string key)
    {
        // Invokes the button's onClick directly rather than through a pointer, then steps once so
        // the click's effects appear.
        Element(ui, key).GetComponent<Button>().onClick.Invoke();
        Host.Step();
    }

    [Fact]
    public void InventoryScreenSearchesSortsDetailsAndThrowsAway()
    {
        // Only the ore has the sharp trait, so searching "sharp" leaves it as the only active
        // element.
        var ore = Item<Item>("item.ore", 30, 5, 10, 20, Trait("trait.sharp"));
        var herb = Item<Item>("item.herb", 50, 2, 30, 8);
        var sword = Gear("item.sword", Weapon, 10, 10);
        ore.CraftingTypes = Synthesis.Item.CraftingType.Red;
        InventoryObject.Instance.ItemsInInventory = new List<Item> { ore, herb, sword };
        Host.Add<Pause>(new GameObject("pause"), ("inventoryUIPrefab", InventoryPrefab()));
        Host.PressKey(KeyCode.I);
        Host.Step();
        var ui = EscapeToBack.newestUiObject;
        Assert.Equal(new[] { "item.ore", "item.herb", "item.sword" }, Listed(ui));
        // Index 1 sorts by quality, highest first: herb 50, ore 30, sword 10.
        Find<TMP_Dropdown>(ui, "sort").value = 1;
        Assert.Equal(new[] { "item.herb", "item.ore", "item.sword" }, Listed(ui));
        Search(ui, "sharp");
        Assert.Equal(new[] { "item.ore" }, Listed(ui, true));
        Search(ui, "");

        // The sword has quality 10, attack 10, value 9, cost 20 and base price 100, and it shows
        // attack 11 and price 110, the same price its own element label reads.
        Host.PointerEnter(Element(ui, "item.sword"));
        Assert.Equal(("item.sword", "10", "9", "1/4"), (Text(ui, "name"), Text(ui, "quality"), Text(ui, "value"), Text(ui, "page")));
        Assert.Equal(("11", "110", "20", "material.weapon"), (Text(ui, "bonusAttack"), Text(ui, "storePrice"), Text(ui, "cost"), Text(ui, "material")));
        Assert.Equal("110", Text(Element(ui, "item.sword"), "price"));

        // With "s" typed the ore remains listed; picking it opens a confirmation popup, which
        // becomes the newest UI.
        Search(ui, "s");
        Pick(ui, "item.ore");
        var confirm = EscapeToBack.newestUiObject;
        Find<Button>(confirm, "yes").onClick.Invoke();
        Host.Step();
        Assert.Equal(new[] { "item.herb", "item.sword" }, Listed(ui, true));
        Assert.Equal("searchBar.search", Find<InputField>(ui, "search").text); // the whole list is shown, and so the search is cleared
        Assert.Equal(new Item[] { herb, sword }, InventoryObject.Instance.ItemsInInventory);
        // Unity's == reports a destroyed object as null, so this checks that the thrown-away item
        // and the popup were both destroyed.
        Assert.True(ore == null && confirm == null);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EquipmentPreviewsOnHoverEquipsOnClickEscRestores()
    {
        // Club: attack 2, quality 0. Sword: attack 10, quality 50, health 20. Axe: attack 4.
        Equipment club = Gear("item.club", Weapon, 2), sword = Gear("item.sword", Weapon, 10, 50, 20), axe = Gear("item.axe", Weapon, 4);
        var member = Member(club);
        var slot = member.Character.EquipmentSlots[0];
        // The club already sits in this slot and the helmet is the wrong category, so neither is
        // offered.
        InventoryObject.Instance.ItemsInInventory = new List<Item> { club, Gear("item.helmet", Armour, 0), sword, axe };
        var ui = StatusScreen(member);
        Assert.Equal(("7", "50/50"), (Text(ui, "attack"), Text(ui, "health")));

        Find<Button>(ui, "slot").onClick.Invoke();
        var select = EscapeToBack.newestUiObject;
        // The trailing null is the unequip entry.
        Assert.Equal(new[] { "item.sword", "item.axe", null }, Listed(select));
        Search(select, "axe");
        Assert.Equal(new[] { "item.axe" }, Listed(select, true));
        Search(select, "");
        Assert.Equal(new[] { "item.sword", "item.axe", null }, Listed(select, true));
        Host.PointerEnter(Element(select, "item.sword"));
        Host.Step();
        // Hovering previews the sword on the status screen: against 7 and 50 with the club, attack
        // reads 20 and health 80, so the sword adds 15 attack and 30 health over the base 5 and
        // 50.
        Assert.Equal(("20", "80/80", "item.sword"), (Text(ui, "attack"), Text(ui, "health"), Text(ui, "slotName")));
        // Escape closes the select screen without choosing; after two steps it is gone and the
        // club's stats are back.
        Host.PressKey(KeyCode.Escape);
        Host.Step(2);
        Assert.True(select == null);
        Assert.Equal(("7", "50/50", club), (Text(ui, "attack"), Text(ui, "health"), slot.Equipment));

        Find<Button>(ui, "slot").onClick.Invoke();
        select = EscapeToBack.newestUiObject;
        // Picking the sword equips it and closes the select screen.
        Pick(select, "item.sword");
        Assert.True(select == null);
        Assert.Equal(("20", "80/80", sword), (Text(ui, "attack"), Text(ui, "health"), slot.Equipment));
        PlayerParty.Instance.InactiveCharacters.Remove(member);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Turns an item into one tuple of the values that must survive saving, so that lists of items
    /// compare by value; the bonus group is default for non-equipment and Uses is null for
    /// non-consumables.
    /// </summary>
    static object Saved(Item i) => (i.GetType(), i.NameKey, i.Quality, i.CraftingValue, i.ItemCost, i.CraftingTypes, Keys(i.InherentTraits), Keys(i.Traits),
        i is Equipment e ? (e.BaseBonusAttack, e.BaseBonusDefense, e.BaseBonusHealth, e.BaseBonusMana, e.BaseBonusSpeed) : default, (i as CombatConsumableItem)?.Uses);

    /// <summary>
    /// Trait lists become joined keys, because a List inside a tuple would compare by reference.
    /// </summary>
    static string Keys(List<Trait> traits) => string.Join(",", traits.Select(t => t.NameKey));

    static List<Item> SaveAndLoad(List<Item> items, RecipeList recipes, TraitSerializationList traits)
    {
        string path = Path.GetTempFileName();
        InventoryObject.Instance.ItemsInInventory = items;
        using (var file = File.Create(path))
            InventoryObject.Instance.Save(file, recipes, traits);
        // Before loading, the inventory is cut to its first item, so the result shows whether Load
        // replaces the list instead of adding to it.
        InventoryObject.Instance.ItemsInInventory = new List<Item> { items[0] };
        using (var file = File.OpenRead(path))
            InventoryObject.Instance.Load(file, recipes, traits);
        File.Delete(path);
        return InventoryObject.Instance.ItemsInInventory;
    }

    static Recipe Recipe(Item item, int id) => Asset<Recipe>(("resultingItem", item), ("serializationId", id));

    [Fact]
    public void SavedItemsLoadBackTheSame()
    {
        var boost = Asset<NullEffect>();
        // Ids 0, 1 and 2 are spread over a list nested inside another, so traits must be found in
        // the inner list as well.
        Trait hard = Asset<ConsumableEffectTrait>(("nameKey", "trait.hard"), ("serializationId", 0), ("effect", boost)), sharp = Trait("trait.sharp", 1), light = Trait("trait.light", 2);
        var traits = Asset<TraitSerializationList>(("traits", new ScriptableObject[] { hard, Asset<TraitSerializationList>(("traits", new[] { sharp, light })) }));
        Item ore = Item<Item>("item.ore"), sword = Item<Equipment>("item.sword"), potion = Item<CombatConsumableItem>("item.potion");
        // Recipes are nested the same way, with ids 0 to 2 for ore, sword and potion.
        var recipes = Asset<RecipeList>(("recipes", new ScriptableObject[] { Recipe(ore, 0), Asset<RecipeList>(("recipes", new[] { Recipe(sword, 1), Recipe(potion, 2) })) }));
        // Copies are saved, so the changes below leave the recipes' own items untouched.
        var items = new[] { sword, ore, potion }.Select(i => Object.Instantiate(i)).ToList();
        // Item i gets quality 40+i, value 7+i and cost 12+i; its traits are sharp and hard from
        // index i on, so the sword gets sharp and hard, the ore gets hard and the potion gets none
        // until hard is added below.
        foreach (var (item, i) in items.Select((item, i) => (item, i)))
        {
            (item.Quality, item.CraftingValue, item.ItemCost) = (40 + i, 7 + i, 12 + i);
            item.CraftingTypes = Synthesis.Item.CraftingType.Red | Synthesis.Item.CraftingType.Purple;
            item.InherentTraits.Add(light);
            item.Traits.AddRange(new[] { sharp, hard }.Skip(i));
        }
        // Only the sword is equipment, so only it carries bonuses; only the potion is a consumable
        // with uses.
        var saved = (Equipment)items[0];
        (saved.BaseBonusAttack, saved.BaseBonusDefense, saved.BaseBonusHealth, saved.BaseBonusMana, saved.BaseBonusSpeed) = (9, 8, 30, 4, 2);
        ((CombatConsumableItem)items[2]).Uses = 3;
        items[2].Traits.Add(hard);
        var expected = items.Select(Saved).ToList();
        var loaded = SaveAndLoad(items, recipes, traits);
        Assert.Equal(expected, loaded.Select(Saved));
        Assert.Equal(new[] { boost }, ((CombatConsumableItem)loaded[2]).Action.Effects.Effects); // a regular trait's effect, as at its drop
    }

    [Fact]
    public void LoadLeavesOutUnlistedItemsAndTraitsAndMakesCopies()
    {
        // Id 5 is in no serialization list and the unlisted item has no recipe, so both the trait
        // and the item are dropped on load.
        Trait listed = Trait("trait.listed", 0), unknown = Trait("trait.unknown", 5);
        var ore = Item<Item>("item.ore");
        var copy = Object.Instantiate(ore);
        copy.Traits.AddRange(new[] { unknown, listed });
        var loaded = SaveAndLoad(new List<Item> { copy, Item<Item>("item.unlisted") }, Asset<RecipeList>(("recipes", new[] { Recipe(ore, 3) })),
            Asset<TraitSerializationList>(("traits", new[] { listed })));
        Assert.Equal(new[] { "item.ore" }, loaded.Select(i => i.NameKey));
        // The loaded ore is a new object, neither the recipe's item nor the copy that was saved.
        Assert.True(loaded[0] != ore && loaded[0] != copy);
        Assert.Equal(new[] { listed }, loaded[0].Traits);
    }

    static TraitList Traits(bool tiered, params (Trait trait, int minimumWorldLevel)[] elements)
    {
        // TraitListElement is a non-public nested type, so elements are created through reflection
        // and their Item and MinimumWorldLevel are set by name.
        var type = typeof(TraitList).GetNestedType("TraitListElement", System.Reflection.BindingFlags.NonPublic);
        return Asset<TraitList>(("tieredList", tiered), ("elements", elements.Select(e =>
        {
            var element = System.Activator.CreateInstance(type);
            Host.Set(element, "Item", e.trait);
            Host.Set(element, "MinimumWorldLevel", e.minimumWorldLevel);
            return element;
        })));
    }

    /// <summary>
    /// Each drop has chance 1 and its own minimum world level; the mandatory and random trait lists
    /// may be null.
    /// </summary>
    static DropTable Table(bool tiered, TraitList mandatory, TraitList random, params (Object element, int minimumWorldLevel)[] drops) =>
        Asset<DropTable>(("tieredList", tiered), ("mandatoryTraits", mandatory), ("randomTraits", random),
            ("drops", drops.Select(d => new DropTable.DropElement { Element = d.element, Chance = 1, MinimumWorldLevel = d.minimumWorldLevel })));

    /// <summary>
    /// Star level is fixed at 1 with no star modifiers; world modifiers are passed in, so a test
    /// can stack the same one several times.
    /// </summary>
    static void Difficulty(int worldLevel, params DifficultyModifier[] worldModifiers)
    {
        (DifficultyHandler.WorldLevel, DifficultyHandler.StarLevel) = (worldLevel, 1);
        DifficultyHandler.PossibleWorldModifiers = worldModifiers.ToList();
        DifficultyHandler.PossibleStarModifiers = new List<DifficultyModifier>();
    }

    // A gathering node at (5, 0) that drops two items for 3 hours, the player and the camera that aims the clicks
    static CreateCollectionNodeMenuOnClick Node(DropTable table)
    {
        // The clock is reset, so the 3 hours lost at the node read as hour 3.
        GameTimeHandler.CurrentDateTime = new GameTime.DateTime();
        var menu = Host.Prefab("nodeMenu");
        Host.Add<EscapeToBack>(menu, ("hide", true));
        Host.Add<CollectionNodeUI>(menu, ("grid", Grid(menu.transform)));
        var node = Go("node");
        // The node sits at x 5 with a collider, and the camera at z -10 is the one the player
        // controller aims clicks with.
        node.transform.position = new Vector3(5, 0, 0);
        node.AddComponent<BoxCollider>();
        var player = Go("player");
        player.AddComponent<NavMeshAgent>();
        player.AddComponent<Rigidbody>();
        var camera = Go<Camera>("camera", null);
        camera.transform.position = new Vector3(0, 0, -10);
        Host.Add<PlayerController>(player, ("aimCamera", camera));
        // Minimum and maximum drops are both 2, so the base number of drops is fixed before any
        // difficulty scaling.
        return Host.Add<CreateCollectionNodeMenuOnClick>(node, ("menuPrefab", menu), ("table", table), ("minimumDrops", 2), ("maximumDrops", 2), ("hoursLost", 3));
    }

    static GameObject ClickNode()
    {
        // The mouse goes to the node's x; the press is handled on the next step, and the UI it
        // opens is returned.
        Host.MousePosition = new Vector3(5, 0, 0);
        Host.PressMouse(0);
        Host.Step();
        return EscapeToBack.newestUiObject;
    }

    [Fact]
    public void GatheredLootGoesToAdventureInventoryThenIsDeposited()
    {
        Difficulty(0);
        PlayerParty.Instance.AdventureInventory.Items = new List<Item>();
        InventoryObject.Instance.ItemsInInventory = new List<Item>();
        Trait hard = Trait("trait.hard"), sharp = Trait("trait.sharp");
        var ore = Item<Item>("item.ore");
        // The gem needs world level 1, so at level 0 only ore drops; hard is the mandatory trait
        // and sharp the random one.
        var node = Node(Table(false, Traits(false, (hard, 0)), Traits(false, (sharp, 0)), (ore, 0), (Item<Item>("item.gem"), 1)));
        var menu = ClickNode();
        Assert.Equal(new[] { "item.ore", "item.ore" }, Listed(menu));
        Assert.Equal(3, GameTimeHandler.CurrentDateTime.Hours);
        var drops = menu.GetComponentsInChildren<InventoryItemElement>().Select(e => e.TargetInventoryItem).ToList();
        // Each drop is a new object with quality 10 to 20, hard as its first trait and sharp for
        // any further trait.
        Assert.All(drops, d => Assert.True(d != ore && d.Quality >= 10 && d.Quality <= 20 && d.Traits[0] == hard && d.Traits.Skip(1).All(t => t == sharp)));

        Pick(menu, "item.ore");
        Pick(menu, "item.ore");
        // Picking moves each ore into the adventure inventory in the order picked.
        Assert.Equal(drops, PlayerParty.Instance.AdventureInventory.Items);
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        // With nothing left to take, Escape destroys the node and hides the menu.
        Assert.True(node == null && !menu.activeSelf);
        // The event runs on start and moves the adventure inventory into the main inventory,
        // leaving the adventure inventory empty.
        Host.Add<GameEventHandler>(Go("town"), ("triggerKey", "town"), ("runOnStart", true),
            ("zoneEvents", new[] { ScriptableObject.CreateInstance<DepositAdventureInventoryEvent>() }));
        Assert.Equal(drops, InventoryObject.Instance.ItemsInInventory);
        Assert.Empty(PlayerParty.Instance.AdventureInventory.Items);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void InventoryLeavesOutEquippedItemsSortsByEachKeyKeepsItemOnNo()
    {
        Item ore = Item<Item>("item.ore", 30, 5, 10, 20), herb = Item<Item>("item.herb", 50, 2, 30, 40), gem = Item<Item>("item.gem", 40, 9, 20, 30);
        var sword = Gear("item.sword", Weapon, 1);
        // The sword sits in the member's slot, so the grid lists only the other three items.
        var member = Member(sword);
        InventoryObject.Instance.ItemsInInventory = new List<Item> { ore, sword, herb, gem };
        var ui = Object.Instantiate(InventoryPrefab());
        Assert.Equal(new[] { "item.ore", "item.herb", "item.gem" }, Listed(ui));
        var sort = Find<TMP_Dropdown>(ui, "sort");
        // Indices 2, 3, 4 and 0 give value highest first (gem 9, ore 5, herb 2), cost lowest first
        // (ore 10, gem 20, herb 30), price highest first (herb 40, gem 30, ore 20), then the
        // original order.
        var orders = new[] { 2, 3, 4, 0 }.Select(value => { sort.value = value; return string.Join(",", Listed(ui)).Replace("item.", ""); }).ToList();
        Assert.Equal(new[] { "gem,ore,herb", "ore,gem,herb", "herb,gem,ore", "ore,herb,gem" }, orders);

        Pick(ui, "item.ore");
        var confirm = EscapeToBack.newestUiObject;
        // Choosing no closes the popup and keeps the ore in its place in the inventory.
        Find<Button>(confirm, "no").onClick.Invoke();
        Host.Step();
        Assert.True(confirm == null && ore != null);
        Assert.Equal(new Item[] { ore, sword, herb, gem }, InventoryObject.Instance.ItemsInInventory);
        PlayerParty.Instance.InactiveCharacters.Remove(member);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EquipmentOffersFreeFittingGearUnequipsAndUndoesPreviewOnNewSlot()
    {
        Equipment club = Gear("item.club", Weapon, 4), axe = Gear("item.axe", Weapon, 6), spear = Gear("item.spear", Weapon, 8), helmet = Gear("item.helmet", Armour, 0);
        // The axe goes into the other member's slot, so it is not offered here.
        AdventurePartyMember member = Member(club), other = Member(axe);
        var slot = member.Character.EquipmentSlots[0];
        InventoryObject.Instance.ItemsInInventory = new List<Item> { club, axe, helmet, spear };
        var ui = StatusScreen(member);
        Find<Button>(ui, "slot").onClick.Invoke();
        var select = EscapeToBack.newestUiObject;
        // Only the spear is both free and the right category: the club is in this slot, the axe is
        // on the other member and the helmet is armour.
        Assert.Equal(new[] { "item.spear", null }, Listed(select));
        // The hover preview puts the spear in the slot itself.
        Host.PointerEnter(Element(select, "item.spear"));
        Assert.Equal(spear, slot.Equipment);
        // Clicking the slot again undoes the preview: the club returns, and base 5 plus the club's
        // 4 reads 9.
        Find<Button>(ui, "slot").onClick.Invoke();
        Host.Step();
        Assert.Equal(("9", club), (Text(ui, "attack"), slot.Equipment));

        // The unequip entry of the newly opened select screen empties the slot, and attack falls
        // to the base 5.
        Pick(EscapeToBack.newestUiObject, null);
        Assert.Equal(("5", null), (Text(ui, "attack"), slot.Equipment));
        // An armour piece set on the weapon slot is refused, and the slot stays empty.
        slot.Equipment = helmet;
        Assert.Null(slot.Equipment);
        PlayerParty.Instance.InactiveCharacters.RemoveAll(m => m == member || m == other);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LootTiersFollowWorldLevelQualityScalesTablesNestTraitsCapAtThree()
    {
        // A world modifier of 60 raises loot quality; with one modifier at level 0, the iron comes
        // out at quality 610 or more.
        var boost = Asset<DifficultyModifier>(("lootQualityModfier", 60f));
        Trait common = Trait("trait.common"), rare = Trait("trait.rare"), epic = Trait("trait.epic"), inner = Trait("trait.inner"), outer = Trait("trait.outer");
        var tiers = Traits(true, (common, 0), (rare, 0), (epic, 2));
        var copper = Item<Item>("item.copper");
        var table = Table(true, null, null, (copper, 0), (Item<Item>("item.iron"), 0), (Item<Item>("item.gold"), 2));
        Difficulty(0, boost);
        // At level 0 the tiered table gives iron, not copper or the level-2 gold, and the tiered
        // traits give rare for each of two draws.
        var item = table.MakeItem();
        Assert.True(item.NameKey == "item.iron" && item.Quality >= 610);
        Assert.Equal(new[] { rare, rare }, tiers.GetTraits(2));
        // At level 2 the gold and the epic trait become the results.
        Difficulty(2, boost, boost, boost);
        Assert.Equal("item.gold", table.MakeItem().NameKey);
        Assert.Equal(new[] { epic }, tiers.GetTraits(1));

        Difficulty(0);
        // The outer table's drop is itself a table; the item gets the inner table's trait first,
        // then the outer table's.
        var nested = Table(false, Traits(false, (outer, 0)), null, (Table(false, Traits(false, (inner, 0)), null, (copper, 0)), 0));
        Assert.Equal(new[] { inner, outer }, nested.MakeItem().Traits);
        // Four mandatory traits and one random trait: the item keeps three distinct traits, and
        // the random one is not among them.
        var crowded = Table(false, Traits(false, (common, 0), (rare, 0), (epic, 0), (inner, 0)), Traits(false, (outer, 0)), (copper, 0)).MakeItem();
        Assert.True(crowded.Traits.Count == 3 && crowded.Traits.Distinct().Count() == 3 && !crowded.Traits.Contains(outer));
    }

    [Fact]
    public void NodeScalesDropsRespectsCapacityKeepsMenuWhileItemsRemain()
    {
        // A quantity multiplier of 1.5 turns the node's 2 drops into 3.
        Difficulty(0, Asset<DifficultyModifier>(("lootQuantityMultiplier", 1.5f)));
        var adventure = PlayerParty.Instance.AdventureInventory;
        // The capacity is kept so it can be restored at the end; a capacity of 1 makes the second
        // pick fail.
        int capacity = adventure.Capacity;
        (adventure.Items, adventure.Capacity) = (new List<Item>(), 1);
        var node = Node(Table(false, null, null, (Item<Item>("item.ore"), 0)));
        var menu = ClickNode();
        Assert.Equal(3, Listed(menu).Count);
        Pick(menu, "item.ore");
        Pick(menu, "item.ore");
        // The second ore stays in the menu because the adventure inventory is full.
        Assert.Equal((2, 1), (Listed(menu).Count, adventure.Items.Count));
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        // Items remain, so Escape only hides the menu and the node survives.
        Assert.True(node != null && !menu.activeSelf);
        // Clicking again reopens the same menu with the two leftover items and no further hours
        // lost.
        Assert.Equal(menu, ClickNode());
        Assert.Equal((true, 2, 3), (menu.activeSelf, Listed(menu).Count, GameTimeHandler.CurrentDateTime.Hours));
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        // Once the node has the Interactable tag and a distance of 1, the click from the player at
        // the origin does not open the menu, and over ten steps the player moves toward positive
        // x.
        node.tag = "Interactable";
        Host.Set(node, "distance", 1f);
        ClickNode();
        Host.Step(10);
        Assert.True(!menu.activeSelf && PlayerController.Instance.transform.position.x > 0);
        // Restores the static capacity and difficulty that this test changed.
        adventure.Capacity = capacity;
        Difficulty(0);
        Assert.Empty(Host.Errors);
    }
}

/*
 * Builds a small crafting workshop in code and drives its menus as a player would, by invoking
 * clicks, toggles and hover events and stepping frames through Host, then checks shown texts,
 * inventory contents and item stats. The UI is put together by reflection: Ui walks a component's
 * serialized fields and hangs a new child on each one whose type Part knows, so tests can later
 * find parts by field name through Find. xUnit makes a new instance per test, so the constructor
 * rebuilds items, recipes, party and menus and resets the shared singletons each time. The UI
 * helpers build on one another: PickAll must run first because it sets syn, which Assist, Use,
 * Stack, CanContinue and Continue read. Several tests skip the menus and call SynthesisItem and
 * Trait directly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AdventureParty;
using AdventureParty.UI;
using Characters;
using Characters.UI;
using GameTime;
using I2.Loc;
using Inventory;
using Inventory.UI;
using Library.Localization;
using Library.UI;
using Synthesis;
using Synthesis.Affix.UI;
using Synthesis.Recipes;
using Synthesis.Recipes.CraftingAbilities;
using Synthesis.Recipes.CraftingAbilities.UI;
using Synthesis.Recipes.UI;
using Synthesis.Traits;
using TMPro;
using Unlocks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using C = Synthesis.Item.CraftingType;

namespace Game.Tests;

// A trait asset that works at crafting: on an ingredient it adds crafting value, on the made item quality.
public class Polish : Trait, ISynthesisIngredientTrait, ISynthesisTimeTrait
{
    /// <summary>
    /// As an ingredient trait it adds one crafting value; the herb's glow trait is a Polish, which
    /// matches made blades having value 6 on a recipe item of 5.
    /// </summary>
    public void ModifySynthesisItem(Item item) => item.CraftingValue += 1;
    /// <summary>
    /// On the made item it adds one quality: redHigh is a Polish, so a blade reaching 30 red ends
    /// one above the ingredients' average, 41 from 40, or 1 from 0 in the threshold test.
    /// </summary>
    public void ModifyItem(Item item) => item.Quality += 1;
}

// Each test starts in a workshop: ores and a herb in the inventory, a blade recipe in a nested recipe list, the main
// character with a smith and a cook to assist, and the crafting menus as their prefabs hold them.
public class CraftingTests : HostTest, System.IDisposable
{
    /// <summary>
    /// With a parent the object is attached keeping its local position; a null parent fails Unity's
    /// object truth check and leaves it at the scene root.
    /// </summary>
    static GameObject Go(GameObject parent, string name)
    {
        var go = new GameObject(name);
        if (parent) go.transform.SetParent(parent.transform, false);
        return go;
    }
    static Text Txt(GameObject p, string name) { var g = Go(p, name); g.AddComponent<Localize>(); return g.AddComponent<Text>(); }
    static Button Btn(GameObject p, string name) { var g = Go(p, name); g.AddComponent<Image>(); g.AddComponent<OnHoverGeneric>(); return g.AddComponent<Button>(); }
    /// <summary>
    /// Maps a serialized field's type to a new part under g named after the field; an unknown type
    /// yields null, which Ui treats as leaving that field alone. Two cases differ: an InputField is
    /// added to g itself, and a GeneralInventoryGridUI always sits on a child named grid with its
    /// own item element prefab, whatever the field is called.
    /// </summary>
    static object Part(GameObject g, string name, System.Type type) =>
        type == typeof(Text) ? Txt(g, name) : type == typeof(Image) ? Go(g, name).AddComponent<Image>() : type == typeof(Button) ? Btn(g, name)
        : type == typeof(GameObject) ? Go(g, name) : type == typeof(Transform) ? Go(g, name).transform : type == typeof(ItemDetailUI) ? Detail(g)
        : type == typeof(SynthesisItemPreviewUI) ? Preview(g) : type == typeof(GeneralInventoryGridUI) ? Ui<GeneralInventoryGridUI>(Go(g, "grid"), ("itemElement", ItemElement()))
        : type == typeof(SearchBar) ? Ui<SearchBar>(Go(g, name)) : type == typeof(InputField) ? g.AddComponent<InputField>()
        : type == typeof(TMP_Dropdown) ? Go(g, name).AddComponent<TMP_Dropdown>() : null;
    // Adds T with the given fields; every other serialized UI field gets a new child named after it.
    static T Ui<T>(GameObject g, params (string, object)[] given) where T : Component
    {
        // Starts from the explicitly given fields; reflected ones are added only when no given
        // pair already names them, so a given value always wins.
        var fields = given.ToList();
        // Walks from T up through its base classes with DeclaredOnly, so private serialized fields
        // of each base are seen too; T must derive from MonoBehaviour, since the loop only stops
        // on reaching that type.
        for (var t = typeof(T); t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && given.All(x => x.Item1 != f.Name) && Part(g, f.Name, f.FieldType) is object part)
                    fields.Add((f.Name, part));
        return Host.Add<T>(g, fields.ToArray());
    }
    static ItemDetailUI Detail(GameObject p)
    {
        var g = Go(p, "detail");
        var page = Go(g, "page");
        page.AddComponent<MaterialPage>();
        Ui<MiscDetailPage>(page);
        // Four inherent and three trait slots become children named inherent0 to inherent3 and
        // trait0 to trait2, the names the tests read through Shown; only inherent ones get
        // Inherent set to true, and one page object serves all four detail pages.
        List<TraitUIElement> Fields(string kind, int n) => Enumerable.Range(0, n).Select(i => Ui<TraitUIElement>(Go(g, kind + i), ("Inherent", kind == "inherent"))).ToList();
        return Ui<ItemDetailUI>(g, ("inherentFields", Fields("inherent", 4)), ("traitFields", Fields("trait", 3)), ("traitsPage", page.transform),
            ("materialPage", page.transform), ("equipmentPage", page.transform), ("miscPage", page.transform));
    }
    static GameObject ItemElement()
    {
        var e = Host.Prefab("item");
        // The selected icon starts hidden; the ingredient test reads its enabled flag to see which
        // offered items are picked.
        Find<Image>(Ui<InventoryItemElement>(e), "selectedIcon").enabled = false;
        return e;
    }
    static SynthesisItemInherentElement Bar(GameObject p, string name)
    {
        var marker = Host.Prefab("marker");
        marker.AddComponent<Image>();
        // Four bar colours and a marker prefab with an Image are given; the remaining serialized
        // fields are made by Ui.
        return Ui<SynthesisItemInherentElement>(Go(p, name), ("BarColors", new[] { Color.red, Color.blue, Color.yellow, Color.white }), ("markerPrefab", marker));
    }
    static SynthesisItemPreviewUI Preview(GameObject p)
    {
        var g = Go(p, "preview");
        // The two bars are named bar0 and bar1; the ingredient test reads bar0's current and next
        // values, 0 and 10 for the blade's red option.
        return Ui<SynthesisItemPreviewUI>(g, ("itemInherentElements", new[] { Bar(g, "bar0"), Bar(g, "bar1") }));
    }
    /// <summary>
    /// Every menu root gets an EscapeToBack; the trait test later reads the static EscapeToBack.uis
    /// list by object name.
    /// </summary>
    static GameObject Menu(string name) { var menu = Host.Prefab(name); menu.AddComponent<EscapeToBack>(); return menu; }
    static GameObject Prefab<T>(params (string, object)[] fields) where T : Component => Ui<T>(Host.Prefab(typeof(T).Name), fields).gameObject;
    // The nearest object of that name under root
    static T Find<T>(Component root, string name) => root.GetComponentsInChildren<Transform>(true).Where(t => t.gameObject.name == name)
        .OrderBy(t => { int depth = 0; for (var p = t; p != root.transform; p = p.parent) depth++; return depth; }).First().GetComponentInChildren<T>(true);
    /// <summary>
    /// Joins the named parts' texts with single spaces in the order given, so one assert checks
    /// several fields, as in "0 10".
    /// </summary>
    static string Shown(Component root, params string[] names) => string.Join(" ", names.Select(n => Find<Text>(root, n).text));
    /// <summary>
    /// Invokes onClick directly, bypassing the button's interactable state and any pointer raycast;
    /// whether a click is refused rests with the handler.
    /// </summary>
    static void Click(Component root, string name) => Find<Button>(root, name).onClick.Invoke();

    /// <summary>
    /// Sets each named field through Host.Set in order and returns the target, so calls chain
    /// inside expressions.
    /// </summary>
    static T Set<T>(T target, params (string, object)[] fields) { foreach (var (f, v) in fields) Host.Set(target, f, v); return target; }
    static T Asset<T>(params (string, object)[] fields) where T : ScriptableObject => Set(ScriptableObject.CreateInstance<T>(), fields);
    /// <summary>
    /// The description key is always the name key plus ".desc".
    /// </summary>
    static Trait NewTrait<T>(string key) where T : Trait => Asset<T>(("nameKey", key), ("descriptionKey", key + ".desc"));
    /// <summary>
    /// colours is a flags value, so an item may carry several crafting types, as the gold ore is
    /// red and blue.
    /// </summary>
    static Item NewItem(string key, int quality, C colours, int value, int cost, params Trait[] traits) => Asset<Item>(("nameKey", key), ("quality", quality),
        ("craftingTypes", colours), ("craftingValue", value), ("itemCost", cost), ("traits", traits));
    static T Ability<T>(string key, params (string, object)[] fields) where T : CraftingAbility => Set(Asset<T>(("nameKey", key)), fields);
    /// <summary>
    /// The tests expect "ore" to take every item.ore key, so item.ore.herb meets both the ore and
    /// the herb requirement.
    /// </summary>
    static RecipeRequirement Named(string name) => Asset<RecipeRequirement>(("RequiredName", name));
    /// <summary>
    /// The resulting item is always quality 0, red, crafting value 5 and cost 10; material 1 is
    /// what the weapons toggle filters on, 2 the potions toggle.
    /// </summary>
    static Recipe NewRecipe(string key, int material, string unlockKey, params (string, int)[] requirements) => Asset<Recipe>(("unlockKey", unlockKey),
        ("resultingItem", Set(NewItem(key, 0, C.Red, 5, 10), ("materialTypes", (Item.MaterialType)material))),
        ("requirements", requirements.Select(q => new Recipe.RequirementPair { Requirement = Named(q.Item1), Quantity = q.Item2 })));
    static Recipe.InherentTraitOption Option(C colour, int[] thresholds, params Trait[] results) =>
        Set(new Recipe.InherentTraitOption(), ("requiredCraftingType", colour), ("valueThresholds", thresholds), ("inherentResults", results));
    /// <summary>
    /// Each ability unlocks at its friendship level: the smith at level 2 offers the abilities
    /// needing 0 and 1 but not the quality ability needing 5.
    /// </summary>
    static AdventurePartyMember Member(string key, int friendship, params (CraftingAbility, int)[] abilities) => Asset<AdventurePartyMember>(
        ("character", Asset<Character>(("characterNameKey", key))), ("friendshipLevel", friendship), ("faceIcon", new Sprite()),
        ("abilities", abilities.Select(a => new AdventurePartyMember.CraftingAbilityUnlock { ability = a.Item1, requiredFriendshipLevel = a.Item2 })));

    /// <summary>
    /// Trait assets shared by items and the blade recipe; redHigh is a Polish, so reaching it also
    /// adds quality.
    /// </summary>
    readonly Trait sharp = NewTrait<Trait>("trait.sharp"), sturdy = NewTrait<Trait>("trait.sturdy"), light = NewTrait<Trait>("trait.light"),
        keen = NewTrait<Trait>("trait.keen"), redLow = NewTrait<Trait>("trait.redLow"), redHigh = NewTrait<Polish>("trait.redHigh");
    readonly Item ore1, ore2, ore3, herb;
    readonly Recipe blade, axe;
    readonly AdventurePartyMember mc, smith, cook;
    readonly GameObject menu;

    public CraftingTests()
    {
        // The list is static and would otherwise keep entries from an earlier test; the trait test
        // asserts its exact contents.
        EscapeToBack.uis.Clear();
        // The global localizer is created and stepped once before any menu exists.
        Txt(null, "localize").gameObject.AddComponent<GlobalLocalize>();
        Host.Step();
        // These values feed the synthesis sums: red 10 + 20 = 30, blue 20, yellow and purple 15
        // from the herb, quality (40 + 60 + 20) / 3 = 40, and each ingredient costs 5.
        ore1 = NewItem("item.ore.iron", 40, C.Red, 10, 5, sharp, sturdy);
        ore2 = NewItem("item.ore.gold", 60, C.Red | C.Blue, 20, 5, light);
        ore3 = NewItem("item.ore.silver", 80, C.Blue, 30, 5);
        ore3.InherentTraits.Add(redLow);
        herb = NewItem("item.herb", 20, C.Yellow | C.Purple, 15, 5, keen, sharp);
        herb.InherentTraits.Add(NewTrait<Polish>("trait.glow"));
        // The asserts expect matching items offered in this inventory order, skipping the herb:
        // ore1, ore2, ore3.
        InventoryObject.Instance.ItemsInInventory = new List<Item> { ore1, ore2, herb, ore3 };
        // The blade needs two ores and one herb, takes 6 hours and makes 2 items; its red option
        // yields redLow from 10 red and redHigh from 30, as the threshold test traces.
        blade = Set(NewRecipe("item.blade", 1, "default", ("ore", 2), ("herb", 1)), ("hoursSpent", 6), ("itemsProduced", 2),
            ("inherentTraits", new[] { Option(C.Red, new[] { 10, 30 }, redLow, redHigh) }));
        // A new unlock key per test instance keeps the axe out of the weapons list until the
        // category test unlocks that exact key.
        axe = NewRecipe("item.axe", 1, "recipe.axe." + System.Guid.NewGuid(), ("ore", 3));
        // The blade sits in a nested RecipeList while the potion and axe sit at the top, so
        // listing has to reach into inner lists.
        var recipes = Asset<RecipeList>(("recipes", new ScriptableObject[] { Asset<RecipeList>(("recipes", new[] { blade })), NewRecipe("item.potion", 2, "default", ("herb", 1)), axe }));

        // The menus refer to each other as prefabs: recipes open ingredient selection, which opens
        // synergy, then traits, then the final result, which refers back to the recipe menu.
        GameObject final = Menu("final"), traits = Menu("traits"), synergy = Menu("synergy"), ingredient = Prefab<IngredientElementForSynergy>();
        Ui<TraitUI>(traits, ("traitElementPrefab", Prefab<TraitUIElement>()), ("completedItemUIPrefab", final));
        Btn(ingredient, "button");
        GameObject abilities = Go(synergy, "abilities"), assistants = Go(synergy, "assistants");
        Ui<CraftingSynergyUI>(synergy, ("ingredientElementPrefab", ingredient), ("traitUIPrefab", traits),
            ("abilityUI", Ui<CraftingAbilityUI>(abilities, ("craftingAbilityElement", Prefab<CraftingAbilityElement>()), ("craftingAbilityParent", abilities.transform))),
            ("assistantGridSelect", Ui<CharacterGridSelect>(assistants, ("elementPrefab", Prefab<CharacterIcon>().GetComponent<CharacterIcon>()), ("elementParent", assistants.transform))));
        var select = Menu("ingredients");
        // Three requirement toggles with only the first on, so selection starts at the blade's ore
        // requirement.
        Ui<IngredientSelectionUI>(select, ("craftingSynergyUI", synergy), ("toggles",
            Enumerable.Range(0, 3).Select(i => Ui<IngredientRequirementToggle>(Host.Add<Toggle>(Go(select, "toggle" + i), ("m_IsOn", i == 0)).gameObject)).ToList()));
        menu = Menu("recipes");
        Go(menu, "content");
        var element = Prefab<RecipeSelectElementUI>();
        element.AddComponent<Button>();
        element.AddComponent<OnHoverGeneric>();
        var viewer = Go(menu, "viewer");
        Ui<RecipeSelectUI>(menu, ("recipes", recipes), ("elementPrefab", element), ("IngredientSelectUI", select), ("viewer", Ui<RecipeViewer>(viewer,
            ("ingredientRequirements", Enumerable.Range(0, 3).Select(i => Ui<IngredientRequirementUI>(Go(viewer, "requirement" + i))).ToList()))));
        // The weapons toggle starts on, so a freshly opened recipe menu lists weapons only.
        foreach (var (name, material) in new[] { ("weapons", 1), ("potions", 2) })
            Host.Add<RecipeCategoryToggle>(Go(menu, name).AddComponent<Toggle>().gameObject,
                ("category", Asset<RecipeRequirement>(("materialTypeRequirement", (Item.MaterialType)material))), ("startsOn", material == 1));
        Ui<FinalResultUI>(final, ("recipeSelectUI", menu));

        var extra = Host.Prefab("extra");
        Ui<ExtraIngredientSelectionUI>(extra, ("ingredientListElementPrefab", ItemElement()), ("searchBar", Txt(extra, "searchBar").gameObject.AddComponent<InputField>()));
        // The prefab root, not the detail object itself, becomes the inherit ability's selection
        // UI.
        var inherent = Detail(Host.Prefab("inherent")).transform.parent.gameObject;
        mc = Member("characterName.MC", 0);
        smith = Member("characterName.smith", 2, (Ability<AddOtherColor>("ability.red", ("yellowCost", 10), ("redBoost", 10)), 0),
            (Ability<AdditionalQuantity>("ability.more", ("bonusQuanity", 1)), 1), (Ability<IncreaseQuality>("ability.quality"), 5));
        // All three cook abilities need friendship 0 and so are offered; the two that open menus
        // share the extra ingredient prefab and take only ore items.
        cook = Member("characterName.cook", 0, (Ability<ChangeAssistant>("ability.change", ("assistantChangeValue", 1)), 0),
            (Ability<AddExtraIngredientAbility>("ability.addOre", ("extraIngedientSelectionUIPrefab", extra), ("requiredItemType", Named("ore"))), 0),
            (Ability<InheritInherentAbility>("ability.inherit", ("extraIngedientSelectionUIPrefab", extra), ("requiredItemType", Named("ore")), ("inherentSelectUI", inherent)), 0));
        var party = PlayerParty.Instance;
        // Active slots are nulled in place and inactive characters cleared, so the party holds
        // only the three members unlocked next.
        for (int i = 0; i < party.ActiveCharacters.Count; i++) party.ActiveCharacters[i] = null;
        party.InactiveCharacters.Clear();
        foreach (var member in new[] { smith, mc, cook }) party.UnlockCharacter(member);
    }

    static RecipeSelectElementUI[] Listed(GameObject recipes) => recipes.GetComponentsInChildren<RecipeSelectElementUI>();
    static InventoryItemElement[] Offered(Component ui) => ui.GetComponentsInChildren<InventoryItemElement>();
    static Item[] OfferedItems(Component ui) => Offered(ui).Select(e => e.TargetInventoryItem).ToArray();
    /// <summary>
    /// Offered is queried again for each item because a pick may rebuild the list; First throws if
    /// the item is not offered.
    /// </summary>
    static void Pick(Component ui, params Item[] items) { foreach (var item in items) Offered(ui).First(e => e.TargetInventoryItem == item).Button.onClick.Invoke(); }
    IngredientSelectionUI Open()
    {
        // A clone keeps clicks from touching the menu prefab; the first listed recipe is the
        // blade, the only unlocked weapon recipe.
        var recipes = Object.Instantiate(menu);
        Listed(recipes)[0].GetComponent<Button>().onClick.Invoke();
        Host.Step();
        return recipes.GetComponentInChildren<IngredientSelectionUI>();
    }

    // No Unity message or coroutine may have thrown
    public void Dispose() => Assert.Empty(Host.Errors);

    /// <summary>
    /// Set by PickAll; the assistant, ability, stacking and continue helpers read it, so a test
    /// calls PickAll before them.
    /// </summary>
    CraftingSynergyUI syn;
    void PickAll()
    {
        var ui = Open();
        // Two ores fill the first requirement; the step lets the menu move to the herb
        // requirement, and picking the herb completes the recipe so the synergy menu opens.
        Pick(ui, ore1, ore2);
        Host.Step();
        Pick(ui, herb);
        Host.Step();
        syn = ui.GetComponentInChildren<CraftingSynergyUI>();
    }
    void Assist(int index)
    {
        // Buttons follow the grid order asserted in the synergy test: 0 is the smith, 1 the cook.
        syn.GetComponentInChildren<CharacterGridSelect>().GetComponentsInChildren<Button>()[index].onClick.Invoke();
        Host.Step();
    }
    IEnumerable<string> Abilities() => syn.GetComponentsInChildren<CraftingAbilityElement>().Select(a => Shown(a, "nameField"));
    void Use(string ability)
    {
        // Finds the ability by its shown name; a second use removes it, as the synergy test shows
        // the red boost undone.
        Click(syn.GetComponentsInChildren<CraftingAbilityElement>().First(a => Shown(a, "nameField") == ability), "button");
        Host.Step();
    }
    void Stack(params Item[] items)
    {
        var elements = syn.GetComponentsInChildren<IngredientElementForSynergy>();
        // Element i is taken to show ingredient i, so the button is found by the item's index in
        // Ingredients; click order becomes stack order.
        foreach (var item in items) elements[syn.CurrentItem.Ingredients.IndexOf(item)].GetComponentInChildren<Button>().onClick.Invoke();
        Host.Step();
    }
    bool CanContinue => Find<Button>(syn, "continueButton").gameObject.activeSelf;
    TraitUI Continue()
    {
        Click(syn, "continueButton");
        Host.Step();
        return syn.transform.parent.GetComponentInChildren<TraitUI>();
    }
    /// <summary>
    /// Only elements under traitElementParent are choices; the item detail's trait slots are
    /// TraitUIElements too and are left out.
    /// </summary>
    static TraitUIElement[] Options(TraitUI traits) => traits.GetComponentsInChildren<TraitUIElement>().Where(e => e.transform.parent.gameObject.name == "traitElementParent").ToArray();
    SynthesisItem Synthesis(int maxCost = 999)
    {
        // Builds the blade synthesis without menus: ore1, ore2 and the herb are stacked in that
        // order before Calculate, which the expected sums rely on.
        var s = new SynthesisItem { Recipe = blade, MaxCost = maxCost };
        s.Ingredients.AddRange(new[] { ore1, ore2, herb });
        s.IngredientsAsStack();
        s.Calculate();
        return s;
    }

    [Fact]
    public void CategoryListsUnlockedMatchingRecipesHoverShowsOneAndAClickOpensItsIngredients()
    {
        var recipes = Object.Instantiate(menu);
        string Names() => string.Join(" ", Listed(recipes).Select(e => Shown(e, "NameField")));
        // Weapons start on and the axe is locked, so only the blade shows; switching to potions
        // replaces the list.
        Assert.Equal("item.blade", Names());
        Find<Toggle>(recipes.transform, "potions").isOn = true;
        Host.Step();
        Assert.Equal("item.potion", Names());
        // Once the axe's key is unlocked and weapons chosen again, both weapon recipes list, the
        // nested blade first.
        UnlockManager.Unlock(axe.UnlockKey);
        Find<Toggle>(recipes.transform, "weapons").isOn = true;
        Host.Step();
        Assert.Equal("item.blade item.axe", Names());

        var first = Listed(recipes)[0];
        Host.PointerEnter(first.gameObject);
        var viewer = recipes.GetComponentInChildren<RecipeViewer>();
        Assert.Equal("item.blade menu.quantityCrafted2 ore", Shown(viewer, "nameField", "quantityField", "ingredientNameField"));
        first.GetComponent<Button>().onClick.Invoke();
        Host.Step();
        // Clicking a recipe opens ingredient selection for that recipe as the recipe menu's first
        // child.
        Assert.Same(blade, recipes.transform.GetChild(0).GetComponentInChildren<IngredientSelectionUI>().SynthesisItem.Recipe);
    }

    [Fact]
    public void EachRequirementListsItsUnequippedItemsAndTheSynergyOpensOnceAllArePicked()
    {
        // The sword's key holds "ore", so it meets the ore requirement by name; only being
        // equipped by the main character keeps it off the list.
        var sword = Asset<Equipment>(("nameKey", "item.ore.sword"), ("category", (Equipment.EquipmentCategory)1));
        mc.Character.EquipmentSlots.Add(Asset<EquipmentSlot>(("equipmentCategories", (Equipment.EquipmentCategory)1), ("equipment", sword)));
        InventoryObject.Instance.ItemsInInventory.Add(sword);

        var ui = Open();
        Assert.Equal(new[] { ore1, ore2, ore3 }, OfferedItems(ui));
        // Nothing is picked yet, so the red bar shows 0 against the next threshold 10.
        Assert.Equal("0 10", Shown(Find<Transform>(ui, "bar0"), "currentValueField", "nextValueField"));
        Host.PointerEnter(Offered(ui)[1].Button.gameObject); // the preview adds the hovered gold ore
        Assert.Equal("60 20 20 20", Shown(Find<Transform>(ui, "preview"), "qualityField", "redAmountField", "blueAmountField", "currentValueField"));
        // Picking an item again unpicks it, so two clicks on ore1 leave the count at 0/2.
        Pick(ui, ore1, ore1);
        Assert.Equal("0/2", Shown(ui, "requirementText"));
        Pick(ui, ore1, ore3);
        Assert.Equal("2/2", Shown(ui, "requirementText"));
        // With the ore requirement full, the step moves selection to the herb requirement, whose
        // only match is the herb.
        Host.Step();
        Assert.Equal(new[] { herb }, OfferedItems(ui));

        var ores = Find<Toggle>(ui, "toggle0");
        // Turning the ore toggle off and on returns to the ore list, drawn with ore1 and ore3
        // picked.
        ores.isOn = false;
        ores.isOn = true;
        Host.Step();
        string Drawn() => string.Join(" ", Offered(ui).Select(e => Find<Image>(e, "selectedIcon").enabled));
        Assert.Equal("True False True", Drawn());
        Pick(ui, ore3);
        Assert.Equal("True False False", Drawn());
        // Swapping ore3 for ore2 fills the ores again, but the synergy menu waits until the herb
        // is picked too.
        Pick(ui, ore2);
        Host.Step();
        Assert.Null(ui.GetComponentInChildren<CraftingSynergyUI>());
        Pick(ui, herb);
        // Ingredients keep requirement order, ores first.
        Assert.Equal(new[] { ore1, ore2, herb }, ui.GetComponentInChildren<CraftingSynergyUI>().CurrentItem.Ingredients);
    }

    [Fact]
    public void AnItemMeetingTwoRequirementsIsTakenBackFromTheOneItCountsFor()
    {
        var both = NewItem("item.ore.herb", 50, C.Red, 10, 5);
        InventoryObject.Instance.ItemsInInventory.Add(both);
        var ui = Open();
        Pick(ui, both);
        Find<Toggle>(ui, "toggle1").isOn = true;
        Host.Step();
        // The first pick counted the item for ore; picking it again under the herb toggle takes it
        // back from ore instead of adding it, leaving both counts at zero.
        Pick(ui, both);
        Assert.Equal("0/2 0/1", string.Join(" ", new[] { "toggle0", "toggle1" }.Select(t => Shown(Find<Transform>(ui, t), "requirementText"))));
    }

    [Fact]
    public void SynergyStacksTheIngredientsAndTheAbilitiesOfTheChosenAssistant()
    {
        PickAll();
        var grid = syn.GetComponentInChildren<CharacterGridSelect>();
        // Only the smith and the cook are offered as assistants, in party order.
        Assert.Equal(new[] { smith.FaceIcon, cook.FaceIcon }, grid.GetComponentsInChildren<CharacterIcon>().Select(c => c.GetComponentInChildren<Image>().sprite));
        Assist(0);
        // Choosing an assistant hides the grid; the smith's friendship 2 allows the abilities
        // needing 0 and 1.
        Assert.False(grid.gameObject.activeSelf);
        Assert.Equal(new[] { "ability.red", "ability.more" }, Abilities());

        Stack(herb, ore1);
        // Indices follow click order: the herb, stacked first, shows 1, ore1 shows 2 and unstacked
        // ore2 nothing.
        Assert.Equal(new[] { "2", "", "1" }, syn.GetComponentsInChildren<IngredientElementForSynergy>().Select(e => Shown(e, "selectionIndexField")));
        string Colours() => Shown(syn.GetComponentInChildren<SynthesisItemPreviewUI>(), "qualityField", "redAmountField", "blueAmountField", "yellowAmountField", "purpleAmountField");
        Use("ability.red");
        // Quality averages over all three ingredients with unstacked ones as 0, (20 + 40 + 0) / 3
        // = 20; the red ability moves 10 yellow into red, red 10 to 20 and yellow 15 to 5.
        Assert.Equal("20 20 0 5 15", Colours());
        Use("ability.red");
        // The second use removes the ability, restoring red 10 and yellow 15.
        Assert.Equal("20 10 0 15 15", Colours());
        // Continue stays hidden while an ingredient is unstacked.
        Assert.False(CanContinue);
        Stack(ore2);
        // With ore2 stacked, quality is (20 + 40 + 60) / 3 = 40 and red 10 + 20 = 30.
        Assert.Equal(("40 30 20 15 15", "CP: 6", true), (Colours(), Shown(syn, "itemCostField"), CanContinue));
    }

    [Fact]
    public void ChosenTraitsGoOnTheMadeItemsWhichTakeTheIngredientsAndTheRecipesHours()
    {
        // A menu already open before crafting, to check that finishing returns to it and leaves it
        // alive.
        var workshopMenu = new GameObject("workshop menu").AddComponent<EscapeToBack>();
        // Resets the clock so the recipe's 6 hours can be read back as the hour.
        GameTimeHandler.CurrentDateTime = new GameTime.DateTime();
        PickAll();
        Assist(0);
        Stack(ore1, ore2, herb);
        // The smith's extra quantity ability adds one blade to the recipe's two.
        Use("ability.more");
        var traits = Continue();
        var options = Options(traits);
        // Options are the ingredient traits without repeats: the herb's sharp already came from
        // ore1.
        Assert.Equal(new[] { sharp, sturdy, light, keen }, options.Select(o => o.TargetTrait));
        // Clicking in reverse picks keen, light, sturdy, then sharp; the detail shows only the
        // first three.
        foreach (var option in options.Reverse()) Click(option, "button");
        // 30 red meets the 30 threshold, so redHigh is the only inherent and inherent1 stays
        // empty, giving the trailing space.
        Assert.Equal("trait.keen trait.light trait.sturdy trait.redHigh ", Shown(traits.GetComponentInChildren<ItemDetailUI>(), "trait0", "trait1", "trait2", "inherent0", "inherent1"));

        Click(traits, "continueButton");
        var made = InventoryObject.Instance.ItemsInInventory;
        // Used ingredients leave the inventory, ore3 stays and three blades are added.
        Assert.Equal(new[] { "item.ore.silver", "item.blade", "item.blade", "item.blade" }, made.Select(i => i.NameKey));
        // Quality 41 is the ingredients' average 40 plus redHigh's Polish, crafting value 6 the
        // recipe's 5 plus one, and cost 10 the recipe item's.
        Assert.All(made.Skip(1), i => Assert.Equal((41, 6, 10), (i.Quality, i.CraftingValue, i.ItemCost)));
        Assert.Equal(new[] { keen, light, sturdy, redHigh }, made[1].Traits.Concat(made[1].InherentTraits));
        Assert.Equal(6, GameTimeHandler.CurrentDateTime.Hours);
        Host.Step();
        // After a step the consumed ingredient assets are destroyed and compare false through
        // Unity's null check.
        Assert.False(ore1 || ore2 || herb);
        var final = traits.transform.parent.GetComponentInChildren<FinalResultUI>();
        Assert.Equal("item.blade", Shown(final, "nameField"));
        Click(final, "continueButton");
        Host.Step();
        // Closing the final result leaves the workshop menu and the cloned recipe menu open, in
        // that order.
        Assert.Equal(new[] { "workshop menu", "recipes(Clone)" }, EscapeToBack.uis.Select(u => u.gameObject.name));
        Assert.True(workshopMenu);
    }

    [Fact]
    public void AffixMaterialsAddTheirTraitsToTheChosenWeaponUpToFourInherents()
    {
        // The sword already has two inherents, leaving room for two affixes under the
        // four-inherent cap.
        var sword = NewItem("item.sword", 50, C.Red, 10, 10);
        sword.InherentTraits.AddRange(new[] { redLow, redHigh });
        Item Gem(string key, Trait affix) => Set(NewItem(key, 10, C.Blue, 5, 5), ("affixTrait", affix));
        // The rock has no affix trait and is expected not to be offered.
        Item gem1 = Gem("item.gem.red", sharp), gem2 = Gem("item.gem.blue", keen), gem3 = Gem("item.gem.green", light), rock = Gem("item.rock", null);
        InventoryObject.Instance.ItemsInInventory = new List<Item> { sword, gem1, rock, gem2, gem3 };
        var materials = Host.Prefab("materials");
        Ui<AffixIngredientSelectUI>(materials, ("hasAffixTraitRequirement", Asset<RecipeRequirement>(("HasAffixTrait", true))));
        var prefab = Host.Prefab("affix");
        Ui<AffixWeaponSelectUI>(prefab, ("affixableWeaponRequirement", Named("sword")), ("affixIngredientSelectPrefab", materials));

        var affix = Object.Instantiate(prefab).transform;
        Assert.Equal(new[] { sword }, OfferedItems(affix));
        Pick(affix, sword);
        var select = affix.GetComponentInChildren<AffixIngredientSelectUI>();
        Assert.Equal(new[] { gem1, gem2, gem3 }, OfferedItems(select));
        // gem1 and gem2 fill both free slots, so the first gem3 pick is ignored; unpicking gem1
        // frees a slot for the second gem3 pick, leaving gem2 and gem3.
        Pick(select, gem1, gem2, gem3, gem1, gem3);
        Assert.Equal("trait.redLow trait.redHigh trait.keen trait.light", Shown(Find<ItemDetailUI>(affix, "detail"), "inherent0", "inherent1", "inherent2", "inherent3"));
        // The detail only previews; the sword is unchanged until confirm.
        Assert.Equal(2, sword.InherentTraits.Count);
        Click(select, "confirmButton");
        Host.Step();
        Assert.Equal(new[] { redLow, redHigh, keen, light }, sword.InherentTraits);
        // The affixed gems are used up; the unpicked gem1 and the rock stay.
        Assert.Equal(new[] { sword, gem1, rock }, InventoryObject.Instance.ItemsInInventory);
        Assert.False(affix);
    }

    [Fact]
    public void ColoursAddUpQualityAveragesAndItemsPastTheCostBudgetCountForNothing()
    {
        // With budget 12, ore1 and ore2 cost 10 but the herb would make 15, so it counts for
        // nothing: no yellow or purple, quality (40 + 60 + 0) / 3 = 33 truncated, and 12 − 15 = −3
        // left.
        var s = Synthesis(maxCost: 12);
        Assert.Equal((30, 20, 0, 0, 33, -3), (s.RedAmount, s.BlueAmount, s.YellowAmount, s.PurpleAmount, s.Quality, s.CostRemaining));
        s = Synthesis();
        // Within the default budget all three count: 999 − 15 = 984 left.
        Assert.Equal((30, 20, 15, 15, 40, 984), (s.RedAmount, s.BlueAmount, s.YellowAmount, s.PurpleAmount, s.Quality, s.CostRemaining));
    }

    [Fact]
    public void EachCraftingAbilityChangesTheItemOnceAndOnlyWhileStacked()
    {
        var s = Synthesis();
        string State()
        {
            // Reads the sums and a made item together; at base the made item has crafting value 6
            // and cost 10.
            var made = s.MakeAResultItem(null);
            return $"{s.RedAmount} {s.BlueAmount} {s.YellowAmount} {s.PurpleAmount} {s.Quality} {s.CostRemaining} {s.BonusItems} {made.CraftingValue} {made.ItemCost}";
        }
        string With(CraftingAbility ability)
        {
            // Adding the same ability a second time takes it away again, so each case leaves the
            // synthesis as found; the final State assert expects base values.
            s.AddOrRemoveItem(ability);
            s.Calculate();
            var state = State();
            s.AddOrRemoveItem(ability);
            return state;
        }
        Assert.Equal("30 20 15 15 40 984 0 6 10", State());
        // Moves 10 yellow into red: 30 to 40 red, 15 to 5 yellow.
        Assert.Equal("40 20 5 15 40 984 0 6 10", With(Ability<AddOtherColor>("", ("yellowCost", 10), ("redBoost", 10))));
        // Spends 5 purple to add 5 to each other colour: 30, 20, 15 become 35, 25, 20 and purple
        // drops to 10.
        Assert.Equal("35 25 20 10 40 984 0 6 10", With(Ability<ConvertPurpleToOthers>("", ("purpleCost", 5))));
        Assert.Equal("30 20 15 15 40 984 2 6 10", With(Ability<AdditionalQuantity>("", ("bonusQuanity", 2))));
        // Lowers only the made item's cost, 10 − 4 = 6; the remaining budget stays 984.
        Assert.Equal("30 20 15 15 40 984 0 6 6", With(Ability<CostReduction>("", ("amount", 4))));
        // Raises the budget by 10: 984 to 994.
        Assert.Equal("30 20 15 15 40 994 0 6 10", With(Ability<ExtraCostAvailable>("", ("extraCost", 10))));
        Assert.Equal("30 20 15 15 40 984 0 12 10", With(Ability<IncreaseCraftingValue>("", ("flatCraftingValue", 4), ("multiplierCraftingValue", 1.5f))));
        // The expected 67 matches (40 + 5) × 1.5 = 67.5 truncated.
        Assert.Equal("30 20 15 15 67 984 0 6 10", With(Ability<IncreaseQuality>("", ("flatQualityIncrease", 5), ("multiplierQualityIncrease", 1.5f))));
        Assert.Equal("30 20 15 15 40 984 0 6 10", State());
        // The check is expected to fail with a purple cost of 16 while the synthesis holds 15
        // purple.
        Assert.False(Ability<AddOtherColor>("", ("purpleCost", 16)).CheckCraftingAbility(s, null));
    }

    [Fact]
    public void AbilitiesWithMenusBringAnotherIngredientOrAnInheritedTraitOrTheNextAssistant()
    {
        PickAll();
        // The cook's abilities open menus: an extra ingredient, an inherited trait and a change of
        // assistant.
        Assist(1);
        Use("ability.addOre");
        // Only ore3 is offered, the one ore not already an ingredient.
        Assert.Equal(new[] { ore3 }, OfferedItems(syn.GetComponentInChildren<ExtraIngredientSelectionUI>()));
        Pick(syn.GetComponentInChildren<ExtraIngredientSelectionUI>(), ore3);
        Host.Step();
        Assert.Equal(new[] { ore1, ore2, herb, ore3 }, syn.CurrentItem.Ingredients);
        Stack(ore3);
        // Using the ability again removes the extra ingredient it added, even after stacking it.
        Use("ability.addOre");
        Assert.Equal(new[] { ore1, ore2, herb }, syn.CurrentItem.Ingredients);

        Use("ability.inherit");
        Pick(syn.GetComponentInChildren<ExtraIngredientSelectionUI>(), ore3);
        Host.Step();
        // ore3's first inherent is redLow; picking it records it as inherited.
        Click(Find<Transform>(syn, "inherent0"), "button");
        Assert.Equal(new[] { redLow }, syn.CurrentItem.InheritedTraits);
        // Changing assistant moves on to the smith, whose abilities replace the cook's.
        Use("ability.change");
        Assert.Equal(new[] { "ability.red", "ability.more" }, Abilities());
        Stack(ore1, ore2, herb);
        Assert.True(CanContinue);
        // The inherited trait is offered after the ingredient traits.
        Assert.Equal(redLow, Options(Continue()).Last().TargetTrait);
    }

    [Fact]
    public void InherentTraitsFollowTheColourThresholdsAndStatsStayInBounds()
    {
        // Adds a purple option with a null result beside the blade's red option; the blade asset
        // belongs to this test instance.
        var s = new SynthesisItem { Recipe = Set(blade, ("inherentTraits", new[] { blade.InherentTraits[0], Option(C.Purple, new[] { 5 }, new Trait[] { null }) })) };
        string Made(int red, int purple = 0, int quality = 0, int cost = 0)
        {
            (s.RedAmount, s.PurpleAmount, s.AbilityQuality, s.Cost) = (red, purple, quality, cost);
            // Builds from the values just set, with no Calculate call.
            var made = s.MakeAResultItem(null);
            return string.Join(" ", made.InherentTraits.Select(t => t.NameKey).Append(made.Quality + " " + made.ItemCost));
        }
        // 9 red is below the first threshold; the purple option is met but its null result adds no
        // trait.
        Assert.Equal("0 10", Made(9, purple: 5));
        Assert.Equal("trait.redLow 0 10", Made(10));
        Assert.Equal("trait.redLow 0 10", Made(29));
        // 30 reaches the second threshold, so redHigh replaces redLow and its Polish lifts quality
        // from 0 to 1.
        Assert.Equal("trait.redHigh 1 10", Made(30));
        // Quality 150 is expected to cap at 100 and cost 10 − 30 to stop at 0.
        Assert.Equal("100 0", Made(0, quality: 150, cost: 30));
    }

    [Fact]
    public void TraitsThatCombineBecomeOneAndEachOptionIsOfferedOnce()
    {
        Trait a = NewTrait<Trait>("a"), b = NewTrait<Trait>("b"), c = NewTrait<Trait>("c"), ab = NewTrait<Trait>("ab");
        // a combines with b into ab, and ab with another ab into ab+.
        Set(a, ("combinesWith", b), ("combinedTrait", ab));
        Set(ab, ("combinesWith", ab), ("combinedTrait", NewTrait<Trait>("ab+")));
        string Names(List<Trait> traits) => string.Join(" ", traits.Select(t => t.NameKey));
        string Combined(params Trait[] traits) => Names(Trait.TraitCombining(traits.ToList()));
        Assert.Equal("a c", Combined(a, c));
        // A combined trait goes to the end, after the traits left alone.
        Assert.Equal("c ab", Combined(a, c, b));
        Assert.Equal("ab", Combined(b, a));
        // Each trait combines at most once: one a pairs with b and the other stays.
        Assert.Equal("a ab", Combined(a, a, b));
        // Two a-b pairs give two ab, which combine again into ab+.
        Assert.Equal("ab+", Combined(a, b, b, a));
        // RemoveDuplicates keeps the first of each trait, in order.
        Assert.Equal("c a", Names(Trait.RemoveDuplicates(new List<Trait> { c, c, a })));
    }
}

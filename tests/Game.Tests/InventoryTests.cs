using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using Inventory;
using Inventory.UI;
using Library.Localization;
using Library.UI;
using Synthesis;
using Synthesis.Recipes;
using Synthesis.Recipes.UI;
using Synthesis.Traits;
using TMPro;
using UnityEngine;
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

        static GeneralInventoryGridUI Grid(Transform parent, ItemDetailUI detail = null)
        {
            var grid = Go("grid", parent);
            var input = Go("search", grid.transform).AddComponent<InputField>();
            var dropdown = Go("sort", grid.transform).AddComponent<TMP_Dropdown>();
            dropdown.options = new[] { "sort.original", "sort.quality", "sort.value", "sort.cost", "sort.price" }
                .Select(t => new TMP_Dropdown.OptionData(t)).ToList();
            return Host.Add<GeneralInventoryGridUI>(grid, ("searchBar", Host.Add<SearchBar>(input.gameObject, ("searchBar", input))),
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

        static T Item<T>(string key, int quality, int value, int cost, float price, Item.CraftingType types = 0, params Trait[] traits) where T : Item =>
            Asset<T>(("nameKey", key), ("quality", quality), ("craftingValue", value), ("itemCost", cost), ("basePrice", price),
                ("craftingTypes", types), ("traits", traits));

        static List<string> Listed(GameObject ui, bool activeOnly = false)
        {
            var items = Find<Transform>(ui, "items");
            return Enumerable.Range(0, items.childCount).Select(i => items.GetChild(i).gameObject)
                .Where(e => !activeOnly || e.activeSelf).Select(e => e.GetComponent<InventoryItemElement>().TargetInventoryItem.NameKey).ToList();
        }

        static GameObject Element(GameObject ui, string key) => Find<Transform>(ui, "items").GetComponentsInChildren<InventoryItemElement>(true)
            .First(e => e.TargetInventoryItem.NameKey == key).gameObject;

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

            var search = Find<InputField>(ui, "search");
            search.Select();
            Host.Step();
            search.text = "sharp";
            Host.Step();
            Assert.Equal(new[] { "item.ore" }, Listed(ui, true));
            search.text = "";
            Find<Button>(ui, "next").Select();
            Host.Step();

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
    }
}

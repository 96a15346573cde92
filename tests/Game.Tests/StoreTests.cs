/*
 * Tests stores by building the scene objects a store NPC needs out of components, through Host
 * helpers. The tests cover buying, refused purchases, saving and loading, restocking over game
 * days, and the inherit screen. The helpers build items, stores, an item grid, the NPC with its
 * click menu and store menu, and they choose a menu button and close the newest menu. Tests share
 * static game state: Currencies.Money, InventoryObject.Instance, GameTimeHandler.CurrentDateTime,
 * the store registry behind StoreInventorySerialization.GetStore, and EscapeToBack.newestUiObject.
 * After building an NPC, each test calls Host.Step so that its first frame runs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AdventureParty;
using GameTime;
using I2.Loc;
using Inventory;
using Inventory.Serialization;
using Inventory.UI;
using Library.Localization;
using Library.UI;
using Overworld.TopDownCharacterControls.Clickables;
using Overworld.UI;
using Stores;
using Stores.UI;
using Synthesis;
using Synthesis.Affix.UI;
using Synthesis.Recipes;
using Synthesis.Traits;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class StoreTests : HostTest
    {
        /// <summary>
        /// Suffix for StoreKey, giving "store0", "store1" and so on. It is static, so keys stay
        /// distinct across tests. A repeated key would make a new NPC adopt an earlier registered
        /// store, as the restock test shows on purpose.
        /// </summary>
        static int keys;

        /// <summary>
        /// Writes the item's serialized fields by name through Host.Set. Quality goes through its
        /// property. By default an item costs 10, has quality 0 and has no affix trait.
        /// </summary>
        static Item NewItem(string name, float price = 10, int quality = 0, Trait affix = null)
        {
            var item = ScriptableObject.CreateInstance<Item>();
            Host.Set(item, "nameKey", name);
            Host.Set(item, "basePrice", price);
            Host.Set(item, "affixTrait", affix);
            item.Quality = quality;
            return item;
        }

        /// <summary>
        /// Each (item, count) tuple becomes one StoreItem, in the order given.
        /// </summary>
        static Store NewStore(int daysPerRestock, params (Item item, int count)[] stock) => new Store
        {
            StoreKey = "store" + keys++,
            DaysPerRestock = daysPerRestock,
            storeItems = stock.Select(s => new Store.StoreItem { item = s.item, count = s.count }).ToList()
        };

        // An item grid as the inventory screens hold it; each element shows its price.
        static GeneralInventoryGridUI Grid(GameObject menu)
        {
            var element = Host.Prefab("element");
            var icon = new GameObject("selected").AddComponent<Image>();
            icon.transform.SetParent(element.transform, false);
            var price = new GameObject("price").AddComponent<Text>();
            price.transform.SetParent(element.transform, false);
            Host.Add<Image>(element);
            Host.Add<OnHoverGeneric>(element);
            Host.Add<InventoryItemElement>(element, ("button", Host.Add<Button>(element)), ("selectedIcon", icon));
            // The price Text is the only Text under the element, so GetComponentInChildren<Text>
            // in the tests reads the price.
            Host.Add<PriceTextField>(element, ("priceField", price));
            var grid = new GameObject("grid");
            grid.transform.SetParent(menu.transform, false);
            var search = Host.Add<SearchBar>(grid, ("searchBar", Host.Add<InputField>(grid)));
            return Host.Add<GeneralInventoryGridUI>(grid, ("searchBar", search), ("itemElement", element),
                ("itemParent", grid.transform), ("dropdown", Host.Add<TMP_Dropdown>(grid)));
        }

        // A store NPC as the scene holds it: the click menu and the store, after its first frame.
        static (GameObject npc, CreateOverworldInteractableMenuOnClick click) Npc(Store store)
        {
            var localize = new GameObject("localize");
            Host.Add<Localize>(localize);
            Host.Add<Text>(localize);
            Host.Add<GlobalLocalize>(localize);
            // Button prefab for the click menu. Its child label carries Text and Localize, which
            // Choose reads: the Localize term of the first button and the plain text of the last.
            var button = Host.Prefab("button");
            Host.Add<Button>(button);
            var label = new GameObject("label");
            label.transform.SetParent(button.transform, false);
            Host.Add<Text>(label);
            Host.Add<Localize>(label);
            // The click menu spawns its option buttons from buttonPrefab under its own transform.
            // EscapeToBack makes it the newestUiObject that Choose inspects.
            var menu = Host.Prefab("menu");
            Host.Add<EscapeToBack>(menu);
            Host.Add<OverworldInteractableMenu>(menu, ("buttonPrefab", button.GetComponent<Button>()), ("buttonParent", menu.transform));
            var storeMenu = Host.Prefab("storeMenu");
            Host.Add<EscapeToBack>(storeMenu);
            // Store menu prefab, with StoreUI listing the stock in its own grid.
            Host.Add<StoreUI>(storeMenu, ("grid", Grid(storeMenu)));

            var npc = new GameObject("npc");
            var click = Host.Add<CreateOverworldInteractableMenuOnClick>(npc, ("menuPrefab", menu));
            // StoreNPC receives the click menu to add its option to, the store data, and the store
            // menu to open. If a store with the same key is already registered, StoreNPC.Store
            // ends up as that one, not this argument.
            Host.Add<StoreNPC>(npc, ("menu", click), ("store", store), ("menuPrefab", storeMenu));
            // Returns before any frame runs. Every caller steps once itself, which is the "first
            // frame" in the comment above.
            return (npc, click);
        }

        // Clicks the NPC and chooses the menu button labelled with the term; gives the menu it opened.
        static GameObject Choose(CreateOverworldInteractableMenuOnClick click, string term)
        {
            // Click returns true once the menu has opened.
            Assert.True(click.Click(new GameObject("player"), () => { }));
            var buttons = EscapeToBack.newestUiObject.GetComponentsInChildren<Button>();
            Assert.Equal(term, buttons[0].GetComponentInChildren<Localize>().Term);
            // The exit button's Text holds the bare term "menu.exit".
            Assert.Equal("menu.exit", buttons.Last().GetComponentInChildren<Text>().text);
            // Opening the chosen menu makes it the newest EscapeToBack, which is returned.
            buttons[0].onClick.Invoke();
            return EscapeToBack.newestUiObject;
        }

        static InventoryItemElement[] Elements(GameObject menu) => menu.GetComponentsInChildren<InventoryItemElement>();

        /// <summary>
        /// Escape closes only the newest menu, and only once a frame runs to handle the key.
        /// </summary>
        static void Close()
        {
            Host.PressKey(KeyCode.Escape);
            Host.Step();
        }

        [Fact]
        public void BuyingFromTheNpcsMenuPaysPutsTheItemInTheInventoryAndLowersTheStock()
        {
            var potion = NewItem("potion", 10, 50);
            // The store restocks every 3 days and holds two potions.
            var store = NewStore(3, (potion, 2));
            var (_, click) = Npc(store);
            Host.Step();
            Currencies.Money = 40;

            var storeMenu = Choose(click, "menu.store");
            Host.Step();
            var elements = Elements(storeMenu);
            // One element per unit of stock.
            Assert.Equal(2, elements.Length);
            // Base price 10 at quality 50 is shown and charged as 15, so 40 - 15 leaves 25 below.
            Assert.Equal("15", elements[0].GetComponentInChildren<Text>().text);
            var bought = elements[0].TargetInventoryItem;
            var unbought = elements[1].TargetInventoryItem;
            elements[0].Button.onClick.Invoke();
            Assert.Equal(25, Currencies.Money);
            Assert.Contains(bought, InventoryObject.Instance.ItemsInInventory);
            // The bought element leaves the grid only after a frame.
            Host.Step();
            Assert.Single(Elements(storeMenu));

            Close();
            Host.Step();
            Assert.Equal(1, store.storeItems[0].count);
            // Closing destroys the menu and the unbought item shown in it. The bought item
            // survives because it now sits in the inventory. Stock drops from 2 to 1.
            Assert.False(storeMenu);
            Assert.False(unbought);
            Assert.True(bought);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void StoresAndMoneyAreSavedAndLoaded()
        {
            // Serialization ids by which the trait and the recipe are written and found again on
            // load.
            var trait = ScriptableObject.CreateInstance<Trait>();
            trait.SerializationId = 7;
            var sword = NewItem("sword", 10, 20);
            sword.Traits.Add(trait);
            var recipe = ScriptableObject.CreateInstance<Recipe>();
            Host.Set(recipe, "resultingItem", sword);
            recipe.SerializationId = 4;
            var recipes = ScriptableObject.CreateInstance<RecipeList>();
            Host.Set(recipes, "recipes", new List<ScriptableObject> { recipe });
            var traits = ScriptableObject.CreateInstance<TraitSerializationList>();
            Host.Set(traits, "traits", new List<ScriptableObject> { trait });
            string path = Path.GetTempFileName();

            // A new game: no stores known yet.
            File.WriteAllBytes(path, new byte[4]);
            using (var file = File.OpenRead(path))
                StoreInventorySerialization.Load(file, recipes, traits);
            // 24 * 6 hours puts the game at day 6. The NPC registers the store on that day, which
            // is the LastRestockedDay expected after loading.
            GameTimeHandler.CurrentDateTime = new GameTime.DateTime();
            GameTimeHandler.CurrentDateTime.Hours += 24 * 6;
            var store = NewStore(4, (sword, 3));
            Npc(store);
            Host.Step();
            Currencies.Money = 123.5f;
            // Stores and money share one stream. Load below reads them back in the same order.
            using (var file = File.Create(path))
            {
                StoreInventorySerialization.Save(file, recipes, traits);
                Currencies.Save(file);
            }

            // The file is changed after saving and the clock is moved 3 days on, so only values
            // read back from the file can pass the checks. LastRestockedDay stays 6 despite day 9,
            // so loading does not restock.
            store.storeItems[0].count = 0;
            Currencies.Money = 0;
            GameTimeHandler.CurrentDateTime.Hours += 24 * 3;
            using (var file = File.OpenRead(path))
            {
                StoreInventorySerialization.Load(file, recipes, traits);
                Currencies.Load(file);
            }
            File.Delete(path);

            // Load builds a new Store object, finding the sword through the recipe list and its
            // trait by id 7.
            var loaded = StoreInventorySerialization.GetStore(store.StoreKey);
            Assert.NotSame(store, loaded);
            var stock = Assert.Single(loaded.storeItems);
            Assert.Equal(("sword", 20, trait, 3), (stock.item.NameKey, stock.item.Quality, stock.item.Traits.Single(), stock.count));
            Assert.Equal(6, loaded.LastRestockedDay);
            Assert.Equal(123.5f, Currencies.Money);
        }

        [Fact]
        public void InheritanceOpensTheAffixScreenForTheItemsTheStoreServes()
        {
            var affix = ScriptableObject.CreateInstance<Trait>();
            Item sword = NewItem("sword"), axe = NewItem("axe"), gem = NewItem("gem", affix: affix);
            InventoryObject.Instance.ItemsInInventory = new List<Item> { sword, axe, gem };
            // Only items named "sword" qualify for this store's inheritance. The second
            // requirement picks ingredients that carry an affix trait.
            var served = ScriptableObject.CreateInstance<RecipeRequirement>();
            served.RequiredName = "sword";
            var hasAffix = ScriptableObject.CreateInstance<RecipeRequirement>();
            hasAffix.HasAffixTrait = true;

            var ingredients = Host.Prefab("ingredients");
            var confirm = new GameObject("confirm");
            confirm.transform.SetParent(ingredients.transform, false);
            // The ingredient screen is spawned from this prefab once a weapon is chosen.
            Host.Add<AffixIngredientSelectUI>(ingredients, ("hasAffixTraitRequirement", hasAffix), ("grid", Grid(ingredients)),
                ("confirmButton", confirm.AddComponent<Button>()));
            var inheritMenu = Host.Prefab("inherit");
            Host.Add<EscapeToBack>(inheritMenu);
            Host.Add<AffixWeaponSelectUI>(inheritMenu, ("affixableWeaponRequirement", ScriptableObject.CreateInstance<RecipeRequirement>()),
                ("grid", Grid(inheritMenu)), ("affixIngredientSelectPrefab", ingredients));
            Host.Add<StoreInheritUI>(inheritMenu);
            var (npc, click) = Npc(NewStore(1));
            // A second component on the same NPC adds "menu.inherit" between the store option and
            // exit.
            Host.Add<StoreInherit>(npc, ("menu", click), ("store", npc.GetComponent<StoreNPC>()), ("menuPrefab", inheritMenu), ("requirement", served));
            Host.Step();

            click.Click(new GameObject("player"), () => { });
            var buttons = EscapeToBack.newestUiObject.GetComponentsInChildren<Button>();
            // Unlocalized labels show their terms as text.
            Assert.Equal(new[] { "menu.store", "menu.inherit", "menu.exit" }, buttons.Select(b => b.GetComponentInChildren<Text>().text));
            buttons[1].onClick.Invoke();
            var menu = EscapeToBack.newestUiObject;
            var element = Assert.Single(Elements(menu));
            Assert.Same(sword, element.TargetInventoryItem);

            // Choosing the sword opens the ingredient list. Only the gem has an affix trait, so it
            // is the only choice.
            element.Button.onClick.Invoke();
            var materials = menu.GetComponentInChildren<AffixIngredientSelectUI>().GetComponentsInChildren<InventoryItemElement>();
            Assert.Same(gem, Assert.Single(materials).TargetInventoryItem);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void EachVisitRestocksPerDaysPassedUpToFive()
        {
            GameTimeHandler.CurrentDateTime = new GameTime.DateTime();
            Item potion = NewItem("potion"), ether = NewItem("ether");
            // The store restocks every 2 days, starting with 1 potion and 4 ethers.
            var store = NewStore(2, (potion, 1), (ether, 4));
            Npc(store);
            Host.Step();
            Assert.Same(store, StoreInventorySerialization.GetStore(store.StoreKey));
            Assert.Equal(0, store.LastRestockedDay);

            GameTimeHandler.CurrentDateTime.Hours += 24 * 5;
            var scene = NewStore(2, (potion, 1), (ether, 4));
            // Same key, different object. The visit must keep using the first registered store,
            // not this scene copy.
            scene.StoreKey = store.StoreKey;
            var (npc, _) = Npc(scene);
            Host.Step();
            Assert.Same(store, npc.GetComponent<StoreNPC>().Store);
            // Day 5 gives two restocks, on days 2 and 4, so potions go from 1 to 3 and ethers from
            // 4 to 5, capped at five. LastRestockedDay becomes 4.
            Assert.Equal((3, 5), (store.storeItems[0].count, store.storeItems[1].count));
            Assert.Equal(4, store.LastRestockedDay);

            // Day 6 completes one more 2-day period: potions rise to 4, ethers stay at 5, and the
            // day becomes 6.
            GameTimeHandler.CurrentDateTime.Hours += 24;
            Npc(scene);
            Host.Step();
            Assert.Equal((4, 5, 6), (store.storeItems[0].count, store.storeItems[1].count, store.LastRestockedDay));
        }

        [Fact]
        public void BuyingIsRefusedWithoutTheMoneyAndLowersOnlyTheEquivalentStock()
        {
            // Quality 0, so the prices are 10 and 30 against 20 money.
            Item potion = NewItem("potion", 10), ether = NewItem("ether", 30);
            var store = NewStore(1, (potion, 1), (ether, 1));
            var (_, click) = Npc(store);
            Host.Step();
            Currencies.Money = 20;
            // Copy of the inventory, used to prove the refused purchase added nothing.
            var inventory = new List<Item>(InventoryObject.Instance.ItemsInInventory);

            var storeMenu = Choose(click, "menu.store");
            var elements = Elements(storeMenu);
            // The 30 ether costs more than the 20 money, so money, inventory and grid all stay
            // unchanged.
            elements[1].Button.onClick.Invoke();
            Assert.Equal(20, Currencies.Money);
            Assert.Equal(inventory, InventoryObject.Instance.ItemsInInventory);
            Assert.Equal(2, Elements(storeMenu).Length);
            // The 10 potion is affordable: 20 - 10 = 10.
            elements[0].Button.onClick.Invoke();
            Assert.Equal(10, Currencies.Money);
            Close();
            // Only the potion's stock drops; the ether stays at 1.
            Assert.Equal((0, 1), (store.storeItems[0].count, store.storeItems[1].count));
        }
    }
}

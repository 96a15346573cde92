/*
 * Builds the combat test scene in code: localization, a camera, floating combat text, a HUD with
 * two frontline status panels and an inspect panel, a four-face turn order strip, a
 * TurnOrderHandler with three spawn points per side and one synergy element, and a TestCombatStart
 * holding the given character lists. The public fields keep the parts tests read back, and the
 * static helpers build characters, skills, actions, damage effects and the player, item-menu and
 * enemy prefabs as assets. A test constructs a scene, steps the host, then drives it with Click
 * and Press, each of which runs one frame.
 */
using System.Collections.Generic;
using System.Linq;
using Characters;
using CombatSystem;
using CombatSystem.UI;
using CombatSystem.Units;
using CombatSystem.Units.ActionEffects;
using CombatSystem.Units.ActionRequirements;
using CombatSystem.Units.BehaviourTreeComponents;
using CombatSystem.Units.EnemyLogic;
using CombatSystem.Units.PlayerLogic;
using CombatSystem.Units.UnitComponents;
using I2.Loc;
using Inventory.UI;
using Library.Art;
using Library.Localization;
using Library.UI;
using NodeCanvas.BehaviourTrees;
using NodeCanvas.Framework;
using Synthesis.Recipes;
using Synthesis.Recipes.UI;
using UnityEngine;
using UnityEngine.UI;
using static Start.CombatTestScene;

namespace Game.Tests
{
    // The author's combat test scene (TestCombatStart: press B) as Unity loads it, and the unit prefabs and
    // character, action and behaviour-tree assets its characters hold.
    public class BattleScene
    {
        public readonly TurnOrderHandler Handler;
        public readonly CombatCanvasHUD Hud;
        public readonly List<Image> TurnOrder;
        public readonly List<UnitCombatStatusUI> Frontline;
        public readonly UnitCombatStatusUI Inspect;
        /// <summary>
        /// One Text stands behind all five FloatingCombatText fields set below, so it holds
        /// whatever combat text was written last; tests read damage such as "-7 HP" from it.
        /// </summary>
        public readonly Text FloatingText = Make<Text>("FloatingText");
        public readonly Image SynergyIcon;

        public BattleScene(List<Character> players, List<Character> enemies)
        {
            // HighlightedUnits is reached through the type, so it is static and outlives a scene;
            // clearing it first keeps highlights from an earlier test's battle out of this one.
            PlayerTargetting.HighlightedUnits.Clear();
            var localize = Make<Localize>("GlobalLocalize").gameObject;
            Host.Add<Text>(localize);
            Host.Add<GlobalLocalize>(localize);
            var camera = Make<Camera>("Camera");
            camera.transform.position = new Vector3(0, 0, -10);
            Host.Add<CombatCamera>(camera.gameObject);
            var text = Host.Prefab("FloatingCombatText");
            // The floating-text prefab's primary text and its four secondary text fields all point
            // at the shared FloatingText.
            Host.Add<FloatingCombatText>(text, new[] { "primaryText", "secondaryText1", "secondaryText2", "secondaryText3", "secondaryText4" }
                .Select(f => (f, (object)FloatingText)).ToArray());
            Host.Add<FloatingCombatTextMaker>(new GameObject("FloatingCombatTextMaker"), ("prefab", text));

            var hud = new GameObject("CombatCanvas");
            // Two frontline status panels, Status0 and Status1; each later gets a child named
            // Slot, and those slots are handed to the HUD as the frontline unit parents.
            Frontline = Enumerable.Range(0, 2).Select(i => Status(Child("Status" + i, hud.transform))).ToList();
            var inspect = Child("Inspect", hud.transform);
            var buffIcon = Host.Prefab("BuffIcon");
            Host.Add<OnHoverGeneric>(buffIcon);
            // The inspect panel gets one labelled Text per stat field, and its own transform
            // becomes the parent for buff icons made from the BuffIcon prefab.
            Host.Add<ExpandedUnitCombatStatusUI>(inspect, new[] { "nameField", "totalHealth", "totalMana", "totalAtk", "totalDef", "totalSpd", "buffHealth",
                "buffMana", "buffAtk", "buffDef", "buffSpd", "detailHeaderField", "detailDetailField" }.Select(f => (f, (object)Label(f, inspect.transform)))
                .Append(("buffIconParent", inspect.transform)).Append(("buffIconPrefab", buffIcon)).ToArray());
            Inspect = Status(inspect);
            Hud = Host.Add<CombatCanvasHUD>(hud, ("inspectUI", Inspect),
                ("frontlineUnitParentObjects", Frontline.Select(status => Child("Slot", status.transform))));

            var turnOrder = new GameObject("TurnOrder");
            // Four face slots; the tests expect the spare ones to be disabled when fewer units are
            // in the order, and later units to be left off when there are more.
            TurnOrder = Enumerable.Range(0, 4).Select(i => Make<Image>("Face" + i, turnOrder.transform)).ToList();
            Host.Add<TurnOrderUI>(turnOrder, ("faceIcons", TurnOrder.Select(face =>
                Host.Add<TurnOrderFaceIcon>(Host.Add<BlinkIconColors>(face.gameObject).gameObject, ("faceIcon", face)))));

            var handler = new GameObject("TurnOrderHandler");
            // For i = 1..3 the points are named name0..name2 at x times i, so players stand at -2,
            // -4 and -6 and enemies at 2, 4 and 6; the tests rely on PlayerSpawn0 being at -2 and
            // on the foes being 2 apart.
            List<Transform> Spawns(string name, float x) =>
                Enumerable.Range(1, 3).Select(i => Child(name + (i - 1), handler.transform, new Vector3(x * i, 0, 0)).transform).ToList();
            Handler = Host.Add<TurnOrderHandler>(handler, ("playerSpawnPositions", Spawns("PlayerSpawn", -2)), ("enemySpawnPositions", Spawns("EnemySpawn", 2)));
            SynergyIcon = Make<Image>("Red", handler.transform);
            // A single synergy element, for Red, shown black while inactive and red while active;
            // tests read its color through SynergyIcon.
            Host.Add<PlayerSynergyUI>(handler, ("elements", new[] { Host.Add<PlayerSynergyUIElement>(SynergyIcon.gameObject, ("synergy", Synergy.Red),
                ("activeColor", Color.red), ("inactiveColor", Color.black), ("icon", SynergyIcon), ("speed", 1f)) }));
            // TestCombatStart gets the handler and both character lists; the tests pass null
            // entries in these lists as empty slots.
            Host.Add<TestCombatStart>(new GameObject("TestCombatStart"), ("handler", Handler), ("PlayerCharacters", players), ("EnemyChracters", enemies));
        }

        // The command menu on screen, if any.
        public PlayerCombatUI Menu => Hud.GetComponentInChildren<PlayerCombatUI>();

        /// <summary>
        /// Player and Enemy are valid only once the handler has spawned its units, which happens
        /// after B is pressed.
        /// </summary>
        public GameObject Player(int i) => Handler.Players.UnitInstances[i];

        public GameObject Enemy(int i) => Handler.Enemies.UnitInstances[i];

        public static int Health(GameObject unit) => unit.GetComponent<HealthComponent>().CurrentHealth;

        /// <summary>
        /// The mouse is placed on the unit's world position and button 0 is pressed before the
        /// step, so the click is handled within that single frame.
        /// </summary>
        public static void Click(GameObject unit)
        {
            Host.MousePosition = unit.transform.position;
            Host.PressMouse(0);
            Host.Step();
        }

        public static void Press(KeyCode key)
        {
            Host.PressKey(key);
            Host.Step();
        }

        /// <summary>
        /// The name key is "characterName." plus the name, while the face sprite takes the bare
        /// name, which is what the turn order strip shows. Base mana is fixed at 20, and
        /// statsPerLevel is an empty Stats asset.
        /// </summary>
        public static Character NewCharacter(string name, int speed, int health, GameObject prefab, Object attack = null, params Character.Skill[] skills)
        {
            return Asset<Character>(("characterNameKey", "characterName." + name), ("combatFaceIcon", new Sprite { name = name }), ("combatPrefab", prefab),
                ("baseStats", Asset<Stats>(("speed", speed), ("health", health), ("mana", 20))), ("statsPerLevel", Asset<Stats>()),
                ("basicAttack", attack), ("skills", skills));
        }

        /// <summary>
        /// unlockKey defaults to "default"; the tests expect a skill given another key, such as
        /// battle.secret, to stay out of the skill menu.
        /// </summary>
        public static Character.Skill Skill(Object action, string unlockKey = "default")
        {
            var skill = new Character.Skill();
            Host.Set(skill, "targetUnitAction", action);
            Host.Set(skill, "unlockKey", unlockKey);
            return skill;
        }

        // Its turn delay is (the unit's default delay + modifier) * multiplier.
        public static SimpleUnitAction Action(string name, TargetRestriction.TargetType type, ActionEffectScriptableObject effect, int manaCost = 0,
            float range = 0, int modifier = 0, float multiplier = 1)
        {
            // Example: fire in the tests uses modifier 1000 and multiplier 2, so its delay is
            // (default + 1000) * 2, long enough for a slower foe to act twice.
            var info = new UnitActionInfo();
            Host.Set(info, "nameKey", name);
            var action = Asset<SimpleUnitAction>(("info", info), ("targettingRestriction", new TargetRestriction { Type = type, Range = range }),
                ("turnOrderModifier", modifier), ("turnOrderMultiplier", multiplier), ("effects", Asset<EffectList>(("effects", new[] { effect }))));
            // A requirement list is set only for a positive mana cost; an action with cost 0 keeps
            // whatever requirements the asset already has.
            if (manaCost > 0)
                Host.Set(action, "requirements", Asset<ActionRequirementList>(("requirements", new[] { Asset<ManaRequirement>(("manaNeeded", manaCost)) })));
            return action;
        }

        /// <summary>
        /// The effect always hits the primary target; secondary adds the secondary targets, which
        /// area and all-unit skills need. The damage type is Physical, so physical damage passives
        /// apply to it.
        /// </summary>
        public static DamageEffect Damage(int damage, bool secondary = false) =>
            Asset<DamageEffect>(("PrimaryTarget", true), ("SecondaryTargets", secondary), ("damageType", Attack.DamageType.Physical), ("baseDamage", damage));

        // The start program's player prefab, with the Run and Items actions and the ItemUsingComponent they use.
        public static GameObject PlayerPrefabWithItems()
        {
            var prefab = Start.CombatTestScene.PlayerPrefab();
            Host.Add<ItemUsingComponent>(prefab);
            // Run is a no-target action carrying a FleeEffect, and Items opens the menu built by
            // ItemMenuPrefab.
            Host.Set(prefab.GetComponent<CreateMenuOnPlayerTurn>(), "runAction", Action("button.run", TargetRestriction.TargetType.None, Asset<FleeEffect>()));
            Host.Set(prefab.GetComponent<CreateMenuOnPlayerTurn>(), "itemAction", Host.Add<CreateItemMenuAction>(prefab, ("itemMenuPrefab", ItemMenuPrefab())));
            return prefab;
        }

        // The Items menu lists the inventory's battle items (their names start with "item.") and shows the hovered one's details.
        public static GameObject ItemMenuPrefab()
        {
            var menu = Host.Prefab("ItemMenu");
            var detail = Child("Detail", menu.transform);
            var t = detail.transform;
            Host.Add<ItemDetailUI>(detail, ("parent", Child("Shown", t)), ("nameField", Label("Name", t)), ("icon", Make<Image>("Icon", t)),
                ("qualityField", Label("Quality", t)), ("pageButton", Make<Button>("Page", t)), ("inherentFields", new TraitUIElement[0]),
                ("traitFields", new TraitUIElement[0]));
            var element = Host.Prefab("ItemElement");
            // Each listed item is an Image with a Button and hover handling, with
            // InventoryItemElement wired to that button.
            Host.Add<Image>(element);
            Host.Add<OnHoverGeneric>(element);
            Host.Add<InventoryItemElement>(element, ("button", Host.Add<Button>(element)));
            Host.Add<EscapeToBack>(menu);
            var usable = Asset<RecipeRequirement>();
            usable.RequiredName = "item.";
            Host.Add<CombatItemUI>(menu, ("itemMatchRequirement", usable), ("ingredientElementParent", Child("Items", menu.transform).transform),
                ("ingredientListElementPrefab", element), ("detailUI", detail.GetComponent<ItemDetailUI>()));
            return menu;
        }

        // Its behaviour tree picks a random living player (the others too when allPlayers), or itself, and takes the action.
        public static GameObject EnemyPrefab(SimpleUnitAction action, bool allPlayers = false, bool self = false)
        {
            var prefab = UnitPrefab("Enemy", typeof(DeathComponent), typeof(Blackboard), typeof(EnemyBehaviourTreeLogic));
            // The tree runs while the blackboard's myTurn variable is true; the tests check that
            // it turns on at the enemy's turn and off once the enemy has acted.
            var tree = Asset<BehaviourTree>(("RunWhile", "myTurn"));
            // Targets are picked first and BeginAction then takes the given action on them. With
            // self set, the enemy targets only itself, as the waiting foes in the targeting test
            // do.
            tree.Tasks.Add(self ? new SelectSelfAsTarget() : new SelectTargets { PrimaryAtRandom = new BBParameter<bool> { value = true },
                AllOthersAsSecondary = new BBParameter<bool> { value = allPlayers } });
            tree.Tasks.Add(new BeginAction { UnitAction = new BBParameter<Object> { value = action } });
            Host.Add<BehaviourTreeOwner>(prefab, ("behaviour", tree));
            return prefab;
        }
    }
}

/*
 * Builds a whole combat scene in code: objects come from new GameObject or the helpers below, get
 * components through Host.Add and have serialized fields filled from (name, value) pairs, which
 * Asset does through Host.Set for ScriptableObjects. The constructor goes from shared services
 * (localization, camera, floating combat text) to the canvas slots, turn order bar and turn
 * handler, then hands four characters to TestCombatStart. Each helper call makes fresh objects, so
 * prefabs share only assets passed in, such as the fire skill.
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
using Library.Art;
using Library.Localization;
using Library.UI;
using NodeCanvas.BehaviourTrees;
using NodeCanvas.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    // The author's combat test scene (TestCombatStart: press B) as Unity loads it, with the unit prefabs and the
    // character, skill and behaviour-tree assets of its two players and two enemies. The tests build their battles
    // from the same unit prefab and UI pieces.
    public class CombatTestScene
    {
        /// <summary>
        /// Program reads both teams from this handler and steps frames until it compares equal to
        /// null, which it takes as the battle's end.
        /// </summary>
        public readonly TurnOrderHandler Handler;
        public readonly CombatCanvasHUD Hud;

        public CombatTestScene()
        {
            var localize = new GameObject("GlobalLocalize");
            Host.Add<Localize>(localize);
            Host.Add<Text>(localize);
            Host.Add<GlobalLocalize>(localize);

            // A null parent leaves the camera at the root; at z -10 it stands back from the spawn
            // points, which are all at z 0.
            var camera = Make<Camera>("CombatCamera", null);
            camera.transform.position = new Vector3(0, 0, -10);
            Host.Add<CombatCamera>(camera.gameObject);

            var floatingText = Host.Prefab("FloatingCombatText");
            // Each text field gets a child named after it and image gets an Icon child; the
            // (object) cast types the pairs as (string, object) so the Image pair can be appended
            // to the same sequence.
            Host.Add<FloatingCombatText>(floatingText, new[] { "primaryText", "secondaryText1", "secondaryText2", "secondaryText3", "secondaryText4" }
                .Select(field => (field, (object)Make<Text>(field, floatingText.transform))).Append(("image", Make<Image>("Icon", floatingText.transform))).ToArray());
            Host.Add<FloatingCombatTextMaker>(new GameObject("FloatingCombatTextMaker"), ("prefab", floatingText));

            var canvas = new GameObject("CombatCanvas");
            // For i = 0 and 1 this makes Status0 and Status1 under the canvas, each a status
            // display with a Slot child; the list holds the Slot objects, not the status ones.
            var frontline = Enumerable.Range(0, 2).Select(i => Child("Slot", Status(Child("Status" + i, canvas.transform)).transform)).ToList();
            Hud = Host.Add<CombatCanvasHUD>(canvas, ("frontlineUnitParentObjects", frontline), ("inspectUI", Status(Child("Inspect", canvas.transform))));

            var turnOrder = new GameObject("TurnOrder");
            var faceIcons = new List<TurnOrderFaceIcon>();
            for (int i = 0; i < 4; i++)
            {
                var face = Child("Face" + i, turnOrder.transform);
                Host.Add<BlinkIconColors>(face);
                faceIcons.Add(Host.Add<TurnOrderFaceIcon>(face, ("faceIcon", Host.Add<Image>(face))));
            }
            Host.Add<TurnOrderUI>(turnOrder, ("faceIcons", faceIcons));

            var handler = new GameObject("TurnOrderHandler");
            List<Transform> Spawns(string name, float x) =>
                Enumerable.Range(1, 2).Select(i => Child(name + i, handler.transform, new Vector3(x * i, 0, 0)).transform).ToList();
            Handler = Host.Add<TurnOrderHandler>(handler, ("playerSpawnPositions", Spawns("PlayerSpawn", -2)), ("enemySpawnPositions", Spawns("EnemySpawn", 2)));

            // Both players share this one fire asset: 20 damage, needing 8 mana against the base
            // mana of 20 that every character gets.
            var fire = Action("skill.fire", Damage(20), Asset<ActionRequirementList>(("requirements", new[] { Asset<ManaRequirement>(("manaNeeded", 8)) })));
            // After the name come speed and health, so Hero has speed 120, 60 health and a
            // 12-damage basic attack.
            var players = new List<Character>
            {
                NewCharacter("Hero", 120, 60, PlayerPrefab(), Action("skill.attack", Damage(12)), fire),
                NewCharacter("Mage", 100, 45, PlayerPrefab(), Action("skill.attack", Damage(8)), fire),
            };
            // Enemies get no basic attack or skills; each one's action lives in its prefab's
            // behaviour tree.
            var enemies = new List<Character>
            {
                NewCharacter("Slime", 90, 40, EnemyPrefab(Action("skill.bite", Damage(6)))),
                NewCharacter("Goblin", 110, 50, EnemyPrefab(Action("skill.slash", Damage(9)))),
            };
            Host.Add<TestCombatStart>(new GameObject("TestCombatStart"), ("handler", Handler), ("PlayerCharacters", players), ("EnemyChracters", enemies));
        }

        /// <summary>
        /// Name keys take the form characterName.Hero, statsPerLevel is a Stats asset with no
        /// fields set, and each skill action is wrapped in a new Character.Skill through
        /// targetUnitAction.
        /// </summary>
        static Character NewCharacter(string name, int speed, int health, GameObject prefab, Object basicAttack = null, params Object[] skills)
        {
            return Asset<Character>(("characterNameKey", "characterName." + name), ("combatPrefab", prefab),
                ("baseStats", Asset<Stats>(("speed", speed), ("health", health), ("mana", 20))), ("statsPerLevel", Asset<Stats>()),
                ("basicAttack", basicAttack), ("skills", skills.Select(action =>
                {
                    var skill = new Character.Skill();
                    Host.Set(skill, "targetUnitAction", action);
                    return skill;
                })));
        }

        /// <summary>
        /// The object name is set to the name key too, so fire's asset is named skill.fire;
        /// requirements stays null for the plain damage actions.
        /// </summary>
        static SimpleUnitAction Action(string name, ActionEffectScriptableObject effect, ActionRequirementList requirements = null)
        {
            var info = new UnitActionInfo();
            Host.Set(info, "nameKey", name);
            var action = Asset<SimpleUnitAction>(("info", info), ("targettingRestriction", new TargetRestriction { Type = TargetRestriction.TargetType.SingleEnemy }),
                ("requirements", requirements), ("effects", Asset<EffectList>(("effects", new[] { effect }))));
            action.name = name;
            return action;
        }

        static DamageEffect Damage(int damage) =>
            Asset<DamageEffect>(("PrimaryTarget", true), ("damageType", Attack.DamageType.Physical), ("baseDamage", damage));

        public static GameObject PlayerPrefab()
        {
            var prefab = UnitPrefab("Player", typeof(PlayerDeathComponent));
            Host.Add<PlayerTargetting>(prefab, ("highlightZonePrefab", Host.Prefab("HighlightZone")));

            var skillButton = Host.Prefab("SkillButton");
            Host.Add<OnHoverGeneric>(skillButton);
            Host.Add<PlayerSkillUIElement>(skillButton, ("nameField", Label("Name", skillButton.transform)), ("costField", Label("Cost", skillButton.transform)),
                ("button", Host.Add<Button>(skillButton)));
            var skillMenu = Host.Prefab("SkillMenu");
            Host.Add<PlayerSkillUI>(skillMenu, ("skillButtonPrefab", skillButton), ("elementParent", Child("Skills", skillMenu.transform).transform),
                ("skillBackground", Make<Image>("Background", skillMenu.transform)), ("skillDescriptionField", Label("Description", skillMenu.transform)));

            var menu = Host.Prefab("PlayerCombatUI");
            // As with the floating text, each button gets a child named after its field; this Name
            // is a plain Text without Localize, unlike a Label.
            Host.Add<PlayerCombatUI>(menu, new[] { "attackButton", "skillsButton", "itemsButton", "runButton" }
                .Select(field => (field, (object)Make<Button>(field, menu.transform))).Append(("faceIcon", Make<Image>("Face", menu.transform)))
                .Append(("nameField", Make<Text>("Name", menu.transform))).ToArray());
            // The inner Host.Add puts CreateSkillMenuAction on the unit prefab itself, and that
            // component becomes skillAction.
            Host.Add<CreateMenuOnPlayerTurn>(prefab, ("menuPrefab", menu), ("skillAction", Host.Add<CreateSkillMenuAction>(prefab, ("skillMenuPrefab", skillMenu))));
            Host.Add<BasicAttackComponent>(prefab);
            return prefab;
        }

        // Its behaviour tree picks a random living player and takes the action.
        static GameObject EnemyPrefab(SimpleUnitAction action)
        {
            var prefab = UnitPrefab("Enemy", typeof(DeathComponent), typeof(Blackboard), typeof(EnemyBehaviourTreeLogic));
            var tree = Asset<BehaviourTree>(("RunWhile", "myTurn"));
            tree.Tasks.Add(new SelectTargets { PrimaryAtRandom = new BBParameter<bool> { value = true }, AllOthersAsSecondary = new BBParameter<bool>() });
            tree.Tasks.Add(new BeginAction { UnitAction = new BBParameter<Object> { value = action } });
            Host.Add<BehaviourTreeOwner>(prefab, ("behaviour", tree));
            return prefab;
        }

        /// <summary>
        /// The fourteen shared components go on first and the extra types after them, so an enemy
        /// ends with DeathComponent, Blackboard and EnemyBehaviourTreeLogic.
        /// </summary>
        public static GameObject UnitPrefab(string name, params System.Type[] extra)
        {
            var prefab = Host.Prefab(name);
            foreach (var type in new[] { typeof(TeamComponent), typeof(CharacterComponent), typeof(StatsComponent), typeof(TurnTakingComponent),
                typeof(HealthComponent), typeof(ManaComponent), typeof(AttackFactoryComponent), typeof(HealFactoryComponent), typeof(StatBuffFactoryComponent),
                typeof(ReceiveAttackComponent), typeof(ReceiveHealComponent), typeof(BuffManager), typeof(ModelComponent), typeof(BoxCollider) }.Concat(extra))
            {
                prefab.AddComponent(type);
            }
            Host.Add<MaterialColorWithFlash>(Make<MeshRenderer>("Body", prefab.transform).gameObject, ("interpolateTimer", 1f));
            return prefab;
        }

        public static UnitCombatStatusUI Status(GameObject go) => Host.Add<UnitCombatStatusUI>(go, ("nameField", Label("Name", go.transform)),
            ("healthField", Label("Health", go.transform)), ("manaField", Label("Mana", go.transform)));

        /// <summary>
        /// UnitCombatStatusUI.SetUI looks up this Localize on its nameField to set the unit's name
        /// term.
        /// </summary>
        public static Text Label(string name, Transform parent) => Host.Add<Localize>(Make<Text>(name, parent).gameObject).GetComponent<Text>();

        public static T Make<T>(string name, Transform parent = null) where T : Component => Host.Add<T>(Child(name, parent));

        /// <summary>
        /// SetParent with false keeps local values, then localPosition is set, zero by default; a
        /// null parent leaves the object at the root.
        /// </summary>
        public static GameObject Child(string name, Transform parent, Vector3 position = default)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            return go;
        }

        public static T Asset<T>(params (string field, object value)[] fields) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            foreach (var (field, value) in fields)
            {
                Host.Set(asset, field, value);
            }
            return asset;
        }
    }
}

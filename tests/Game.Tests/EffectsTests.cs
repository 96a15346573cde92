/*
 * Tests combat effects, buffs, passives and item traits in small battles built with statically
 * imported helpers such as Battle, Hero, Foe and Action. Lab sets up a started four-unit battle,
 * and Run starts one effect's coroutine on its source unit, steps a frame and hands back a check
 * for completion, so most tests call effects directly and read health, mana, stats and buff names.
 * A few go through the battle menu buttons and target clicks instead. Many assets are shared by
 * several units or reused across cases to check they keep no per-unit state. Every test ends by
 * asserting that Host recorded no errors.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CombatSystem;
using CombatSystem.UI;
using CombatSystem.Units;
using CombatSystem.Units.ActionEffects;
using CombatSystem.Units.ActionRequirements;
using CombatSystem.Units.PassiveEffects;
using CombatSystem.Units.UnitComponents;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using Inventory;
using Inventory.UI;
using Synthesis;
using Synthesis.Traits;
using Synthesis.Traits.EquipmentTraits;
using UnityEngine;
using Xunit;
using static Game.Tests.BattleScene;
using static Start.CombatTestScene;
using static Game.Tests.BattleTests;
using DT = CombatSystem.Attack.DamageType;
using Merge = CombatSystem.Units.UnitComponents.Buff.MergeType;
using RT = CombatSystem.ResourceTarget;
using Stat = Characters.Stats.Stat;
using Turns = CombatSystem.Units.UnitComponents.Buff.BuffDurationType;
using Target = CombatSystem.Units.TargetRestriction.TargetType;

namespace Game.Tests
{
    public class EffectsTests : HostTest
    {
        /// <summary>
        /// Wraps effects into one EffectList asset, in the order given.
        /// </summary>
        static EffectList Effects(params ActionEffectScriptableObject[] effects) => Asset<EffectList>(("effects", effects));

        /// <summary>
        /// A venom dealing its amount to health each turn for the given number of turns.
        /// </summary>
        static DamageOverTime Dot(int damage, int turns) => new DamageOverTime { DamageAmount = damage, Duration = turns,
            DurationType = Turns.Turn, ResourceTarget = RT.Health, BuffNameKey = "buff.venom" };

        static int Mana(GameObject unit) => unit.GetComponent<ManaComponent>().CurrentMana;

        static CombatSystem.Stats Stats(GameObject unit) => unit.GetComponent<StatsComponent>().UnitStats;

        static List<string> Buffs(GameObject unit) => unit.GetComponent<BuffManager>().GetBuffsAndDebuffs().Select(b => b.BuffNameKey).ToList();

        static void SetHealth(GameObject unit, int health) => unit.GetComponent<HealthComponent>().CurrentHealth = health;

        /// <summary>
        /// Hits only the primary target; by default physical, unscaled and on health, so defense
        /// reduces it and attack does not raise it.
        /// </summary>
        static DamageEffect Hit(int damage, DT type = DT.Physical, Stat scaling = Stat.None,
            RT resource = RT.Health) =>
            Asset<DamageEffect>(("PrimaryTarget", true), ("baseDamage", damage), ("damageType", type), ("scaling", scaling), ("resourceTarget", resource));

        /// <summary>
        /// With percent the amount is a percentage of the target's maximum: 10 restores 10 of the
        /// golem's 100.
        /// </summary>
        static HealEffect Heal(int amount, RT resource = RT.Health, bool percent = false) =>
            Asset<HealEffect>(("PrimaryTarget", true), ("baseHealing", amount), ("resourceTarget", resource), ("AsMaxPercent", percent));

        /// <summary>
        /// A two-turn attack buff that cleanses can remove; merge decides what a second apply does.
        /// </summary>
        static StatBuff Might(float amount, Merge merge = Merge.Stack) => new StatBuff { Amount = amount,
            Stats = Stat.attack, BuffMergeType = merge, BuffNameKey = "buff.might", Duration = 2, Cleanseable = true };

        // Ann and Bob against a slime and a golem, 100 HP and 20 MP each, started; Ann's menu waits.
        static (BattleScene, GameObject, GameObject, GameObject, GameObject) Lab()
        {
            var scene = Battle(new[] { Hero("Ann", 300, 100), Hero("Bob", 200, 100) }, Foe("Slime", 50, 100), Foe("Golem", 40, 100));
            Host.Step();
            return (scene, scene.Player(0), scene.Player(1), scene.Enemy(0), scene.Enemy(1));
        }

        /// <summary>
        /// Doubles physical damage dealt; also worn as a buff's passive below.
        /// </summary>
        static DamageBonusPassive Doubler() => Asset<DamageBonusPassive>(("damageType", DT.Physical), ("multiplier", 2f));

        // Starts the effect as an action does, runs a frame, tells whether it completed.
        static System.Func<bool> Run(ActionEffectScriptableObject effect, GameObject source, GameObject primary, Item item = null, params GameObject[] others)
        {
            // Only the completion callback sets the flag, and the returned function reads it
            // later, so a delayed effect can be polled after more steps. The routine runs on the
            // source's first MonoBehaviour and stops if that object is destroyed.
            bool done = false;
            source.GetComponent<MonoBehaviour>().StartCoroutine((effect as IActionEffect).Action(source, primary, others.ToList(), () => done = true, item));
            Host.Step();
            return () => done;
        }

        [Fact]
        public void ASkillPaysItsManaHitsKillsPoisonsAndEndsTheTurn()
        {
            var venom = Asset<DamageOverTimeEffect>(("PrimaryTarget", true), ("SecondaryTargets", true), ("damageOverTime", Dot(4, 2)));
            // Costs 15 mana, hits every enemy for 10 and poisons each.
            var blast = Action("skill.blast", Target.AllEnemies, Effects(Damage(10, secondary: true), venom), manaCost: 15);
            var scene = Battle(new[] { Hero("Hero", 100, 50, Skill(blast)) }, Foe("Slime", 50, 10), Foe("Golem", 40, 50));
            GameObject hero = scene.Player(0), slime = scene.Enemy(0), golem = scene.Enemy(1);

            UseSkill(scene, hero, "skill.blast");
            Click(slime); // the golem's turn begins: the venom ticks
            Assert.Equal((36, 5), (Health(golem), Mana(hero)));
            // The 10-point hit kills the slime, leaving only the golem listed.
            Assert.Equal(new[] { golem }, scene.Handler.Enemies.UnitInstances);
            Host.Step();
            // The dead slime's object is gone after a step.
            Assert.True(slime == null);
            Assert.Equal(43, Health(hero));

            scene.Menu.SkillsButton.onClick.Invoke();
            var skill = hero.GetComponentInChildren<PlayerSkillUIElement>();
            // With 5 mana against a cost of 15 the button is not interactable; invoking it anyway
            // and clicking the golem must change nothing.
            Assert.False(skill.Button.interactable);
            skill.Button.onClick.Invoke();
            Click(golem);
            Assert.Equal((36, 5), (Health(golem), Mana(hero)));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void APoisonKeepsTickingOnceItsCasterIsDead()
        {
            var venom = Asset<DamageOverTimeEffect>(("PrimaryTarget", true), ("damageOverTime", Dot(4, 3)));
            var viperCharacter = NewCharacter("Viper", 200, 5, EnemyPrefab(Action("skill.spit", Target.SingleEnemy, Effects(venom))));
            var scene = Battle(new[] { Hero("Hero", 100, 50) }, viperCharacter, Foe("Golem", 40, 100));
            GameObject hero = scene.Player(0), viper = scene.Enemy(0);
            Host.Step(3);
            scene.Menu.AttackButton.onClick.Invoke();
            Click(viper);
            Host.Step(5);
            scene.Menu.AttackButton.onClick.Invoke();
            Click(scene.Enemy(0));
            Host.Step(10);
            Assert.True(viper == null && scene.Menu != null);
            // Three ticks of 4 and two hits of 7 off the hero's 50: the venom keeps dealing damage
            // after the viper is gone.
            Assert.Equal(50 - 3 * 4 - 2 * 7, Health(hero));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void AStatBuffRaisesTheStatWhileItLastsAndGivesItBack()
        {
            // One buff of 30 on five stats, refreshed on reapply, lasting two turns.
            var rally = Asset<StatBuffEffect>(("buffNameKey", "buff.rally"), ("Source", true), ("stats", Stat.attack | Stat.defense | Stat.health | Stat.mana |
                Stat.speed), ("baseValue", 30f), ("duration", 2), ("durationType", Turns.Turn), ("mergeType", Merge.Refresh));
            var scene = Battle(new[] { Hero("Hero", 100, 50, Skill(Action("skill.rally", Target.Self, rally))) }, Foe("Slime", 50, 100, 1));
            var hero = scene.Player(0);
            var delay = hero.GetComponent<TurnTakingComponent>().DefaultTurnDelay;

            UseSkill(scene, hero, "skill.rally");
            // Health and mana gain 30 in current and maximum, 50 to 80 and 20 to 50, and speed
            // shortens the turn delay.
            Assert.Equal((30, 30), (Stats(hero).Attack, Stats(hero).Defense));
            Assert.Equal((80, 80, 50, 50, true), (Health(hero), hero.GetComponent<HealthComponent>().CurrentMaxHealth, Mana(hero),
                hero.GetComponent<ManaComponent>().CurrentMaxMana, hero.GetComponent<TurnTakingComponent>().DefaultTurnDelay < delay));
            // Two steps do not end the buff; it is still the only one.
            Host.Step(2);
            Assert.Equal((30, "buff.rally"), (Stats(hero).Attack, Buffs(hero).Single()));
            scene.Menu.AttackButton.onClick.Invoke();
            Click(scene.Enemy(0)); // the slime acts, the hero's turn begins
            Assert.Equal("characterName.Hero", scene.Menu.NameField.text);
            Assert.Equal((0, 0), (Stats(hero).Attack, Stats(hero).Defense));
            // Once the hero's next turn begins the buff is gone: maximum health returns to 50 and
            // 30 is taken from current health too, 80 − 2 − 30 = 48 after the slime's 2 damage;
            // mana and delay return.
            Assert.Equal((80 - 2 - 30, 50, 20, delay), (Health(hero), hero.GetComponent<HealthComponent>().CurrentMaxHealth, Mana(hero),
                hero.GetComponent<TurnTakingComponent>().DefaultTurnDelay));
            Assert.Empty(Buffs(hero));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TheCharactersAndItsEquipmentsPassivesWorkFromTheStart()
        {
            var hero = Hero("Hero", 100, 50);
            // Heals on each turn and jabs a random enemy for 3 after each turn.
            hero.Passives.Add(Asset<HealOnTurn>(("multiplier", 3f), ("resourceTarget", RT.Health)));
            hero.Passives.Add(Asset<TakeActionAfterTurnPassive>(("unitAction", Action("skill.jab", Target.SingleEnemy, Hit(3))), ("targetIsRandomEnemy", true)));
            // The armour's inherent trait grants a passive halving physical damage taken, in place
            // from the battle's start.
            var armour = Asset<Equipment>(("nameKey", "gear.armour"), ("inherentTraits", new Trait[] { Asset<PassiveGrantingTrait>(("passive",
                Asset<ModifyDamageTaken>(("damageMultiplier", 0.5f), ("affectedTypes", DT.Physical)))) }));
            hero.EquipmentSlots.Add(Asset<EquipmentSlot>(("equipment", armour)));
            var scene = Battle(new[] { hero }, Foe("Slime", 50, 100, 10));
            var unit = scene.Player(0);

            scene.Menu.AttackButton.onClick.Invoke();
            Click(scene.Enemy(0));
            Host.Step();
            // The hero takes 5 and heals 3; the slime loses 10 to the attack and 3 to the jab.
            Assert.Equal((50 - 5 + 3, 100 - 10 - 3), (Health(unit), Health(scene.Enemy(0))));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void ABattleItemIsPickedFromTheItemsMenuUsedOnItsTargetAndUsedUp()
        {
            var bomb = Asset<CombatConsumableItem>(("nameKey", "item.bomb"), ("uses", 3), ("effects", Effects(Damage(8))));
            // The bomb's own action gets a single-enemy target and a NullEffect animation list.
            Host.Set(bomb.Action, "target", new TargetRestriction { Type = Target.SingleEnemy });
            Host.Set(bomb.Action, "animEffects", Effects(Asset<NullEffect>()));
            var sword = Asset<Equipment>(("nameKey", "gear.sword"));
            InventoryObject.Instance.ItemsInInventory = new List<Item> { sword, bomb };
            var info = new UnitActionInfo();
            Host.Set(info, "nameKey", "skill.throw");
            // The skill opens an item menu; consumeItemUses and its UseItemEffect both spend uses.
            var throwing = Asset<ItemUsingAction>(("info", info), ("itemMenuPrefab", ItemMenuPrefab()), ("consumeItemUses", true),
                ("effects", Effects(Asset<UseItemEffect>())));
            var scene = Battle(new[] { Hero("Hero", 100, 50, Skill(throwing)) }, Foe("Slime", 50, 100, 1));
            GameObject hero = scene.Player(0), slime = scene.Enemy(0);

            UseSkill(scene, hero, "skill.throw"); // its UseItemEffect takes the one use: the bomb's effects run twice
            // The opened menu is held in a private field and read by reflection to pick the bomb.
            var menu = (GameObject)typeof(ItemUsingAction).GetField("itemMenuInstance", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(throwing);
            menu.GetComponentInChildren<InventoryItemElement>().Button.onClick.Invoke();
            Click(slime);
            Host.Step(2);
            Assert.Equal((100 - 16, 2), (Health(slime), bomb.Uses));
            // Later throws go through the items menu: each deals 8 and spends one use, and the
            // sword is never listed.
            for (int uses = 1; uses >= 0; uses--)
            {
                scene.Menu.ItemsButton.onClick.Invoke();
                var element = hero.GetComponentsInChildren<InventoryItemElement>().Single();
                Assert.Same(bomb, element.TargetInventoryItem);
                element.Button.onClick.Invoke();
                Click(slime);
                Assert.Equal((100 - 16 - 8 * (2 - uses), uses), (Health(slime), bomb.Uses));
                Host.Step(2);
            }
            // At 0 uses the bomb leaves the inventory.
            Assert.Equal(new Item[] { sword }, InventoryObject.Instance.ItemsInInventory);
            Assert.Empty(Host.Errors);
        }
    
        [Fact]
        public void DamageAndHealsFollowScalingTypeDefenseHitsResourceAndTargets()
        {
            var (scene, ann, bob, slime, golem) = Lab();
            (Stats(ann).Attack, Stats(golem).Defense) = (100, 100);
            Run(Hit(10, scaling: Stat.attack), ann, slime); // 10 * 1.5 ^ (attack / 100)
            Run(Hit(12), ann, golem); // 12 / 1.5 ^ (defense / 100)
            Run(Hit(10, DT.Holy), ann, golem); // holy ignores defense
            // Damage on mana: the slime's 20 drops to 14.
            Run(Hit(6, resource: RT.Mana), ann, slime);
            // Two hits of 3 and 4 on Bob, 100 to 93.
            Run(Asset<MultiHitDamageEffect>(("PrimaryTarget", true), ("hits", new[] { new Attack.AttackHit { Damage = 3, ResourceTargetType = RT.Health,
                DamageType = DT.Physical }, new Attack.AttackHit { Damage = 4, ResourceTargetType = RT.Health }, })), ann, bob);
            // Source and SourceTeam hit the slime's own team, each foe losing 1.
            Run(Asset<DamageEffect>(("Source", true), ("SourceTeam", true), ("baseDamage", 1), ("resourceTarget", RT.Health)), slime, null);
            // Slime 100 − 15 − 1 = 84; golem 100 − 8 − 10 − 1 = 81, where 12 / 1.5 = 8 and the
            // holy 10 is unreduced.
            Assert.Equal((84, 14, 81, 93), (Health(slime), Mana(slime), Health(golem), Health(bob)));

            Run(Heal(5), ann, bob);
            // Mana healing stops at the maximum: 14 + 10 gives 20.
            Run(Heal(10, RT.Mana), ann, slime);
            // 10% of the golem's maximum 100 restores 10, 81 to 91.
            Run(Heal(10, percent: true), ann, golem);
            Assert.Equal((98, 20, 91), (Health(bob), Mana(slime), Health(golem)));
            SetHealth(bob, 0);
            // Healing a unit at 0 health does nothing; it stays among the dead.
            Run(Heal(50), ann, bob);
            Assert.Equal((0, bob), (Health(bob), scene.Handler.Players.DeadUnitInstances.Single()));

            // A NullEffect completes within the frame it starts.
            Assert.True(Run(Asset<NullEffect>(), ann, null)());
            Run(Asset<FloatingCombatTextEffect>(("textId", "text.dodge")), ann, null);
            Assert.Equal("text.dodge", scene.FloatingText.text);
            var delayed = Run(Asset<DelayedEffect>(("delay", 0.5f), ("effect", Hit(5))), ann, slime);
            // A half-second delay has not run after one frame; after 40 more it has, 84 to 79.
            Assert.Equal((false, 84), (delayed(), Health(slime)));
            Host.Step(40);
            Assert.Equal((true, 79), (delayed(), Health(slime)));
            var list = Effects(Asset<DelayedEffect>(("delay", 0.1f), ("effect", Hit(5))));
            System.Func<bool> first = Run(list, ann, slime), second = Run(list, bob, golem); // one list used by two units at once
            Host.Step(20);
            // Both runs of the shared list complete: the golem's 100 defense cuts Bob's 5 to 3, 91
            // to 88, and the slime goes 79 to 74.
            Assert.Equal((true, true, 74, 88), (first(), second(), Health(slime), Health(golem)));
            var nested = Asset<Nested>(("Effect", Hit(5)));
            // Both wrappers run Nested, so each must pass on the inner routine for its hit to
            // land; two hits of 5 take the slime to 64.
            foreach (var wrapper in new ActionEffectScriptableObject[] { Asset<SynergyRequiringEffect>(("inverse", true), ("effect", nested)),
                Asset<DelayedEffect>(("effect", nested)) })
                Run(wrapper, ann, slime);
            Assert.Equal(64, Health(slime)); // a wrapper passes on what its effect yields
            Assert.Empty(Host.Errors);
        }

        // Runs its effect as a nested routine.
        class Nested : ActionEffectScriptableObject, IActionEffect
        {
            public ActionEffectScriptableObject Effect;

            public System.Collections.IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets,
                System.Action OnComplete, Item sourceItem)
            {
                // Yields the inner effect's enumerator without running it; whatever drives this
                // routine has to run the nested one.
                yield return (Effect as IActionEffect).Action(Source, PrimaryTarget, SecondaryTargets, OnComplete, sourceItem);
            }
        }

        [Fact]
        public void SynergyAndManaDecideWhetherAnEffectOrSkillHappens()
        {
            var (scene, ann, _, slime, _) = Lab();
            var team = scene.Handler.Players;
            // Starts at red; the additive change adds blue instead of replacing.
            team.CurrentSynergy = Synergy.Red;
            Run(Asset<ChangeTeamSynergyEffect>(("targetSynergy", Synergy.Blue), ("Additive", true)), ann, null);
            Assert.Equal(Synergy.Red | Synergy.Blue, team.CurrentSynergy);
            // Without exact one shared flag is enough, with exact the sets must be equal, and
            // inverse flips the outcome; the team holds red and blue.
            foreach (var (required, exact, inverse, happens) in new[] { (Synergy.Red, false, false, true), (Synergy.Yellow, false, false, false),
                (Synergy.Red, true, false, false), (Synergy.Red | Synergy.Blue, true, false, true), (Synergy.Red, false, true, false),
                (Synergy.Yellow, false, true, true), (Synergy.Red, true, true, true), (Synergy.Red | Synergy.Blue, true, true, false) })
            {
                SetHealth(slime, 100);
                var done = Run(Asset<SynergyRequiringEffect>(("requiredSynergy", required), ("exact", exact), ("inverse", inverse), ("effect", Hit(5))), ann, slime);
                // The effect completes whether or not its hit happens.
                Assert.Equal((true, happens ? 95 : 100), (done(), Health(slime)));
            }
            // Without Additive the synergy is replaced.
            Run(Asset<ChangeTeamSynergyEffect>(("targetSynergy", Synergy.Yellow)), ann, null);
            Assert.Equal(Synergy.Yellow, team.CurrentSynergy);
            Run(Asset<AddRandomTeamSynergyEffect>(("Additive", true)), ann, null);
            // An additive random synergy keeps yellow, whatever it adds.
            Assert.Equal(Synergy.Yellow, team.CurrentSynergy & Synergy.Yellow);

            ManaRequirement Cost(int mana, bool current, bool max) =>
                Asset<ManaRequirement>(("manaNeeded", mana), ("asCurrentManaPercent", current), ("asMaximumManaPercent", max));
            // Half of current mana, 10 of Ann's 20.
            var half = Cost(50, true, false);
            // A list fails when any requirement fails; 150% of maximum mana exceeds what Ann
            // holds.
            Assert.False(Asset<ActionRequirementList>(("requirements", new[] { half, Cost(150, false, true) })).RequirementsMet(ann));
            Assert.True(half.RequirementsMet(ann));
            // Paying takes 50% of the current 20, leaving 10.
            half.PayRequirements(ann);
            Assert.Equal(10, Mana(ann));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void BuffsMergeTickOnTheirEventsAndEndOnCleanseOrPurge()
        {
            var (scene, ann, bob, slime, golem) = Lab();
            // Each case applies 10, ticks once, then applies the second amount: Stack adds to 15,
            // TakeHighest and TakeLowest keep 20 or 5, Ignore keeps 10, and Stack and Refresh
            // leave duration at 2.
            foreach (var (merge, second, attack, duration) in new[] { (Merge.Stack, 5, 15, 2), (Merge.TakeHighest, 20, 20, 1),
                (Merge.TakeLowest, 5, 5, 1), (Merge.Ignore, 20, 10, 1), (Merge.Refresh, 20, 10, 2) })
            {
                var buff = Might(10, merge);
                buff.Apply(ann, slime);
                buff.Tick(slime);
                Might(second, merge).Apply(ann, slime);
                Assert.Equal((attack, duration), (Stats(slime).Attack, buff.Duration));
                // Ending the first buff clears the attack and the buff list whatever the merge.
                buff.OnBuffEnd(slime);
                Assert.Equal((0, 0), (Stats(slime).Attack, Buffs(slime).Count));
            }

            var dot = Dot(3, 2);
            // The venom ticks when the golem attacks, and the shell ends when Bob receives an
            // attack.
            dot.DurationType = Turns.Attack;
            dot.Apply(ann, golem);
            new StatBuff { Stats = Stat.defense, Amount = 50, Duration = 1, DurationType = Turns.AttackReceive, BuffNameKey = "buff.shell" }
                .Apply(ann, bob);
            // The golem's attack ticks its venom, 100 to 97, and Bob's 50 defense cuts the 10 to
            // 8.
            Run(Hit(10), golem, bob);
            Assert.Equal((97, 92, 0), (Health(golem), Health(bob), Stats(bob).Defense)); // softened, then the shell broke
            // A second attack uses up the venom's two attacks, leaving the golem without buffs.
            Run(Hit(1), golem, slime);
            Assert.Empty(Buffs(golem));

            // Bob guards Ann: half of each hit on her goes to him, 5 each from 10.
            new DamageRedirect { DamageReductionPercent = 0.5f, BuffNameKey = "buff.guard", Cleanseable = true }.Apply(bob, ann);
            Run(Hit(10), slime, ann);
            Assert.Equal((95, 87), (Health(ann), Health(bob)));
            Might(10).Apply(ann, ann);
            // Might is cleanseable, armour purgeable, haste neither.
            new StatBuff { Stats = Stat.defense, Amount = 10, BuffNameKey = "buff.armour", Purgeable = true }.Apply(ann, ann);
            new StatBuff { Stats = Stat.speed, Amount = 10, BuffNameKey = "buff.haste" }.Apply(ann, ann);
            // A purge removes only purgeable buffs, here the armour.
            Run(Asset<PurgeEffect>(("PrimaryTarget", true), ("count", 5)), slime, ann);
            Assert.Equal(new[] { "buff.guard", "buff.might", "buff.haste" }, Buffs(ann));
            // Cleansing 1 removes one of the two cleanseable buffs.
            Run(Asset<CleanseEffect>(("Source", true), ("count", 1)), ann, null);
            Assert.Equal(2, Buffs(ann).Count);
            Run(Asset<CleanseEffect>(("Source", true), ("count", 5)), ann, null);
            // The second cleanse takes the rest; haste stays, attack and defense return to 0.
            Assert.Equal(("buff.haste", 0, 0), (Buffs(ann).Single(), Stats(ann).Attack, Stats(ann).Defense));
            Run(Hit(10), slime, ann);
            // Without the guard Ann takes the full 10.
            Assert.Equal((85, 87), (Health(ann), Health(bob)));

            // A passive worn as a buff for one attack.
            var fury = new PassiveAsBuff { Passive = Doubler(),
                BuffNameKey = "buff.fury", Duration = 1, DurationType = Turns.Attack };
            Run(Asset<PassiveBuffEffect>(("Source", true), ("passiveBuff", fury)), ann, null);
            Run(Hit(10), ann, slime);
            Run(Hit(10), ann, slime);
            // The first hit is doubled, the second not, 99 − 20 − 10, and fury has ended.
            Assert.Equal((99 - 20 - 10, "buff.haste"), (Health(slime), Buffs(ann).Single()));
            Assert.Empty(Host.Errors);
        }
    
        [Fact]
        public void AttackPassivesChangeTheHitsTheUnitDeals()
        {
            var (scene, ann, _, slime, _) = Lab();
            var bomb = Asset<Item>(("quality", 50));
            var scaled = Asset<ItemDamagePassive>(("multiplier", 2f));
            // Scales an item rather than a unit: with the quality-50 bomb the hit deals 30,
            // without an item 10.
            scaled.ApplyItemBuff(bomb);
            var doubled = Doubler();
            var extra = Asset<ExtraHitPassive>(("damage", 5f), ("resourceTarget", RT.Health));
            // Ann has 100 health and 20 mana: one extra hit of 1 per 25 health gives 4, two of 2
            // per 10 mana give 4, so both deal 14; Doubler plus the extra hit gives 10 × 2 + 5 =
            // 25; the conversion spends 5 mana for 7 more.
            foreach (var (passive, item, dealt) in new (PassiveEffect, Item, int)[] { (doubled, null, 20), (extra, null, 15),
                (Asset<MultiHitDamageBonusPassive>(("perMultiHit", 0.5f)), null, 15), (Asset<DamageBuffOverTurns>(("startingPercent", 2f)), null, 20),
                (Asset<ExtraHitsPerHealthPassive>(("damage", 1f), ("healthPerHit", 25f), ("resourceTarget", RT.Health)), null, 14),
                (Asset<ExtraHitsPerManaPassive>(("damage", 2f), ("manaPerHit", 10f), ("resourceTarget", RT.Health)), null, 14),
                (scaled, null, 10), (scaled, bomb, 30), (Asset<MultiEffectPassive>(("passives", new PassiveEffect[] { doubled, extra })), null, 25),
                (Asset<ConvertResourceToExtraHitPassive>(("damage", 7f), ("resourceCost", RT.Mana), ("cost", 5f),
                    ("resourceTarget", RT.Health)), null, 17) })
            {
                SetHealth(slime, 100);
                passive.ApplyToUnit(ann);
                Run(Hit(10), ann, slime, item);
                // Each passive comes off before the next case, so one acts per hit.
                passive.RemoveFromUnit(ann);
                Assert.Equal(100 - dealt, Health(slime));
            }
            // Only the conversion spent mana: 20 − 5 = 15.
            Assert.Equal(15, Mana(ann));

            Asset<FireAttacksMakeDoTsPassive>(("multiplier", 0.5f), ("durationType", Turns.Turn), ("duration", 1), ("buffNameKey", "buff.burn"))
                .ApplyToUnit(ann);
            Run(Hit(10, DT.Fire), ann, slime);
            // The fire hit deals 10, 83 to 73, and leaves a one-turn burn.
            Assert.Equal((73, "buff.burn"), (Health(slime), Buffs(slime).Single()));
            Asset<ConvertResourceToExtraHitPassive>(("resourceCost", RT.Mana), ("cost", 5f)).ApplyToUnit(ann);
            // Starting the slime's turn ticks the burn for half the hit, 5, and then it ends.
            slime.GetComponent<TurnTakingComponent>().OnTurnStart(slime);
            Assert.Equal((68, 0, 15), (Health(slime), Buffs(slime).Count, Mana(ann))); // the burn's tick gets no extra hit and costs nothing
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void HealingPassivesChangeHealsAndAnswerHealsSpendingAttacksAndItems()
        {
            var (scene, ann, bob, slime, _) = Lab();
            SetHealth(ann, 50);
            SetHealth(bob, 50);
            var bonus = Asset<HealingBonus>(("multiplier", 2f));
            foreach (var passive in new PassiveEffect[] { bonus, Asset<CleanseOnHeal>(("count", 1)),
                Asset<StatBuffOnHealMade>(("multiplier", 1f), ("statsToBuff", Stat.defense), ("buffNameKey", "buff.glow")) })
                passive.ApplyToUnit(ann);
            Might(10).Apply(slime, bob);
            Run(Heal(10), ann, bob);
            // The doubled heal gives Bob 20, 50 to 70; Ann gains 20 defense and Bob's might is
            // cleansed.
            Assert.Equal((70, 20, 0), (Health(bob), Stats(ann).Defense, Buffs(bob).Count));
            bonus.RemoveFromUnit(ann);

            // Bob's mana restores double plus 1: 5 becomes 11, 5 + 11 = 16.
            Asset<ManaRestoreBoost>(("multiplier", 2f), ("additiveModifier", 1)).ApplyToUnit(bob);
            bob.GetComponent<ManaComponent>().CurrentMana = 5;
            Run(Heal(5, RT.Mana), ann, bob);
            Asset<HealOnManaSpent>(("multiplier", 1f)).ApplyToUnit(ann);
            // Ann heals what she spends: 6 mana back as 6 health, 50 to 56.
            ann.GetComponent<ManaComponent>().CurrentMana -= 6;
            Assert.Equal((16, 56), (Mana(bob), Health(ann)));
            SetHealth(bob, 100);
            Asset<HealRandomAllyOnAttackPassive>(("baseHealRatio", 4f), ("resourceTarget", RT.Health)).ApplyToUnit(bob);
            // Bob's hit heals a random ally for 4; the expected 60 shows Ann received it.
            Run(Hit(1), bob, slime);
            // These item passives scale with item quality, reaching their full values at 100.
            Asset<HealOnItemUse>(("healAtMaxQuality", 10f)).ApplyToUnit(ann);
            Asset<ItemsReduceDamageReceived>(("reductionAtMaxQuality", 0.5f)).ApplyToUnit(ann);
            var convert = Asset<ConvertResourceToExtraHitPassive>(("resourceCost", RT.Mana), ("cost", 5f));
            convert.ApplyToUnit(ann);
            var burn = Dot(2, 1);
            (burn.ItemSource, burn.BuffDescriptionKey) = (Asset<Item>(("quality", 100)), "buff.venom.info");
            burn.Apply(ann, slime);
            Assert.Equal("buff.venom.info", burn.BuffDescription); // its preview attack neither pays, heals nor guards
            convert.RemoveFromUnit(ann);
            // Ann keeps 60 health, 14 mana after spending 6, and one buff, the glow from her heal.
            Assert.Equal((60, 14, 1), (Health(ann), Mana(ann), Buffs(ann).Count));
            // The full-quality item heals Ann 10 and guards her.
            Run(Hit(1), ann, slime, Asset<Item>(("quality", 100)));
            Run(Hit(1), ann, slime, Asset<Item>(("quality", 50))); // a second item this turn: one guard, 1 - 0.5 * 50% of the damage
            Run(Hit(10), slime, bob);
            Assert.Equal((75, 93), (Health(ann), Health(bob))); // 60 + 10 + 5; 10 * (1 - 0.5 * 50%)
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void PassivesAnswerHitsHealthThresholdsAndStanceSwitches()
        {
            var (scene, ann, bob, slime, golem) = Lab();
            // Bob starts at 10 mana.
            bob.GetComponent<ManaComponent>().CurrentMana = 10;
            // Bob gains half of damage taken as mana, all of it as defense, and counters the
            // attacker at once.
            foreach (var passive in new PassiveEffect[] { Asset<ManaOnDamageTaken>(("multiplier", 0.5f)),
                Asset<StatBuffOnDamageTaken>(("multiplier", 1f), ("statsToBuff", Stat.defense), ("buffNameKey", "buff.spite")),
                Asset<TakeActionOnBeingHitPassive>(("unitAction", Action("skill.counter", Target.SingleEnemy, Hit(5))), ("targetIsAttackingEnemy", true), ("instant", true)) })
                passive.ApplyToUnit(bob);
            Run(Hit(10), slime, bob);
            // 10 damage gives 5 mana and 10 defense, and the counter deals 5 to the slime.
            Assert.Equal((90, 15, 10, 95), (Health(bob), Mana(bob), Stats(bob).Defense, Health(slime)));

            // Attack buff of 20 while health is between 0 and 50 percent.
            var rage = Asset<StatBuffAtDamageOrManaThreshold>(("amount", 20f), ("statsToBuff", Stat.attack), ("minimumPercent", 0), ("maximumPercent", 50),
                ("buffNameKey", "buff.rage"));
            var gem = Asset<Item>(("quality", 50));
            rage.ApplyToUnit(ann, gem);
            rage.RemoveFromUnit(ann);
            rage.ApplyToUnit(ann, gem); // the asset keeps its amount: 20 * 1.5
            Run(Hit(60), golem, ann);
            // 60 damage drops Ann to 40, inside the range, so the buff of 30 is on.
            Assert.Equal((40, 30), (Health(ann), Stats(ann).Attack));
            Run(Heal(30), bob, ann);
            // Healing to 70 leaves the range and the buff comes off.
            Assert.Equal((70, 0), (Health(ann), Stats(ann).Attack));

            // The golem gains flow, a doubling passive, whenever it switches stance.
            Asset<BuffOnStanceSwitchPassive>(("buff", new PassiveAsBuff { BuffNameKey = "buff.flow",
                Passive = Doubler() })).ApplyToUnit(golem);
            // Applying a stance buff counts as a switch.
            new Buff { Stance = true, BuffNameKey = "stance.fire" }.Apply(golem, golem);
            var halve = Asset<ModifyDamageTaken>(("damageMultiplier", 0.5f), ("affectedTypes", DT.Physical));
            halve.ApplyToUnit(slime);
            halve.ApplyToUnit(golem);
            halve.RemoveFromUnit(slime); // one asset on two units, taken off the first
            Run(Hit(10), golem, slime);
            Assert.Equal((75, "buff.flow,stance.fire"), (Health(slime), string.Join(",", Buffs(golem))));
            Assert.Empty(Host.Errors);
        }
    
        // Doubles heals and buffs, turns the item on its user.
        class Doubling : Trait, IItemHealModifyingTrait, IItemStatBuffModifyingTrait, IUsableItemActionModifyingTrait
        {
            /// <summary>
            /// Doubles each hit amount of every heal in place.
            /// </summary>
            public void ModifyHeals(List<Heal> heals) => heals.ForEach(heal => heal.Hits.ForEach(hit => hit.Amount *= 2));
            public void ModifyBuffs(List<StatBuff> buffs) => buffs.ForEach(buff => buff.Amount *= 2);
            /// <summary>
            /// Replaces the item action's target so the item acts on its user.
            /// </summary>
            public void ModifyAction(ItemAction action) => action.Target = new TargetRestriction { Type = Target.Self };
        }

        [Fact]
        public void TraitsChangeWhatAnItemDoesAndUseItemEffectUsesItUp()
        {
            var (scene, ann, bob, _, _) = Lab();
            var buff = Asset<StatBuffEffect>(("PrimaryTarget", true), ("stats", Stat.attack), ("baseValue", 5f), ("buffNameKey", "buff.tonic"));
            var tonic = Asset<CombatConsumableItem>(("nameKey", "item.tonic"), ("effects", Effects(Heal(10), buff)), ("inherentTraits", new Trait[] {
                Asset<ConsumableEffectTrait>(("effect", Hit(1, resource: RT.Mana))), Asset<ItemDamageTrait>(("damageModifier", 2), ("damageMultiplier", 2f)),
                Asset<Doubling>() }));
            // Applies the traits to the tonic before it is listed.
            tonic.ApplyTraits();
            InventoryObject.Instance.ItemsInInventory = new List<Item> { tonic };
            scene.Menu.ItemsButton.onClick.Invoke();
            Assert.Single(ann.GetComponentInChildren<CombatItemUI>().GetComponent<Library.UI.EscapeToBack>().OnEscape.GetInvocationList()); // undone once
            // Escape closes the item menu and leaves the battle menu open.
            Press(KeyCode.Escape);
            Assert.True(scene.Menu != null && ann.GetComponentInChildren<CombatItemUI>() == null);

            SetHealth(bob, 50);
            // The temporary copy carries the traits' changes: its target is the user, while the
            // tonic's own action keeps its target.
            var copy = ann.GetComponent<ItemUsingComponent>().GetTempConsumableItem(tonic);
            Assert.True(copy.Action.Target.Type == Target.Self && tonic.Action.Target?.Type != Target.Self);
            // With useItemUses false the item runs but its single use stays.
            Run(Asset<UseItemEffect>(("useItemUses", false)), ann, bob, copy);
            Host.Step(3);
            Assert.Equal(1, tonic.Uses);
            // The second run spends the use, so the tonic leaves the inventory.
            Run(Asset<UseItemEffect>(), ann, bob, copy);
            Host.Step(3);
            // Two runs of a doubled 10 heal take Bob 50 to 90, and the doubled buff gives attack
            // 10.
            Assert.Equal((90, 20 - 2 * 6, 10), (Health(bob), Mana(bob), Stats(bob).Attack)); // (1 + 2) * 2 mana a use
            Assert.Empty(InventoryObject.Instance.ItemsInInventory);
            Assert.Empty(Host.Errors);
        }
    }
}

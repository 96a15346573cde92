using System.Collections.Generic;
using System.Linq;
using Characters;
using CombatSystem;
using CombatSystem.UI;
using CombatSystem.Units;
using CombatSystem.Units.ActionEffects;
using CombatSystem.Units.PassiveEffects;
using CombatSystem.Units.UnitComponents;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using Inventory;
using Inventory.UI;
using Synthesis;
using Synthesis.Traits;
using Synthesis.Traits.EquipmentTraits;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.BattleScene;
using static Game.Tests.BattleTests;
using Stat = Characters.Stats.Stat;
using Target = CombatSystem.Units.TargetRestriction.TargetType;

namespace Game.Tests
{
    public class EffectsTests : HostTest
    {
        static EffectList Effects(params ActionEffectScriptableObject[] effects) => Asset<EffectList>(("effects", effects));

        static DamageOverTime Dot(int damage, int turns) => new DamageOverTime { DamageAmount = damage, Duration = turns,
            DurationType = Buff.BuffDurationType.Turn, ResourceTarget = ResourceTarget.Health, BuffNameKey = "buff.venom", Cleanseable = true };

        static int Mana(GameObject unit) => unit.GetComponent<ManaComponent>().CurrentMana;

        static CombatSystem.Stats Stats(GameObject unit) => unit.GetComponent<StatsComponent>().UnitStats;

        static List<string> Buffs(GameObject unit) => unit.GetComponent<BuffManager>().GetBuffsAndDebuffs().Select(b => b.BuffNameKey).ToList();

        [Fact]
        public void ASkillPaysItsManaHitsKillsPoisonsAndEndsTheTurn()
        {
            var venom = Asset<DamageOverTimeEffect>(("PrimaryTarget", true), ("SecondaryTargets", true), ("damageOverTime", Dot(4, 2)));
            var blast = Action("skill.blast", Target.AllEnemies, Effects(Damage(10, secondary: true), venom), manaCost: 15);
            var scene = Battle(new[] { Hero("Hero", 100, 50, Skill(blast)) }, Foe("Slime", 50, 10), Foe("Golem", 40, 50));
            GameObject hero = scene.Player(0), slime = scene.Enemy(0), golem = scene.Enemy(1);

            UseSkill(scene, hero, "skill.blast");
            Click(slime); // the turn ends and the golem's begins: the venom ticks
            Assert.Equal((36, 5), (Health(golem), Mana(hero)));
            Assert.Equal(new[] { golem }, scene.Handler.Enemies.UnitInstances);
            Host.Step();
            Assert.True(slime == null);
            Assert.Equal(43, Health(hero));

            scene.Menu.SkillsButton.onClick.Invoke();
            var skill = hero.GetComponentInChildren<PlayerSkillUIElement>();
            Assert.False(skill.Button.interactable);
            skill.Button.onClick.Invoke();
            Click(golem);
            Assert.Equal((36, 5), (Health(golem), Mana(hero)));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void AStatBuffRaisesTheStatWhileItLastsAndGivesItBack()
        {
            var rally = Asset<StatBuffEffect>(("buffNameKey", "buff.rally"), ("Source", true), ("stats", Stat.attack | Stat.defense), ("baseValue", 30f),
                ("duration", 2), ("durationType", Buff.BuffDurationType.Turn), ("mergeType", Buff.MergeType.Refresh));
            var scene = Battle(new[] { Hero("Hero", 100, 50, Skill(Action("skill.rally", Target.Self, rally))) }, Foe("Slime", 50, 100, 1));
            var hero = scene.Player(0);

            UseSkill(scene, hero, "skill.rally");
            Assert.Equal((30, 30), (Stats(hero).Attack, Stats(hero).Defense));
            Host.Step(2);
            Assert.Equal((30, "buff.rally"), (Stats(hero).Attack, Buffs(hero).Single())); // one turn on, it lasts
            scene.Menu.AttackButton.onClick.Invoke();
            Click(scene.Enemy(0)); // the slime acts at once and the hero's next turn begins
            Assert.Equal("characterName.Hero", scene.Menu.NameField.text);
            Assert.Equal((0, 0), (Stats(hero).Attack, Stats(hero).Defense));
            Assert.Empty(Buffs(hero));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TheCharactersAndItsEquipmentsPassivesWorkFromTheStart()
        {
            var hero = Hero("Hero", 100, 50);
            hero.Passives.Add(Asset<HealOnTurn>(("multiplier", 3f), ("resourceTarget", ResourceTarget.Health)));
            var armour = Asset<Equipment>(("nameKey", "gear.armour"), ("inherentTraits", new Trait[] { Asset<PassiveGrantingTrait>(("passive",
                Asset<ModifyDamageTaken>(("damageMultiplier", 0.5f), ("affectedTypes", Attack.DamageType.Physical)))) }));
            hero.EquipmentSlots.Add(Asset<EquipmentSlot>(("equipment", armour)));
            var scene = Battle(new[] { hero }, Foe("Slime", 50, 100, 10));
            var unit = scene.Player(0);

            scene.Menu.AttackButton.onClick.Invoke();
            Click(scene.Enemy(0));
            Host.Step();
            Assert.Equal(50 - 5 + 3, Health(unit));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void ABattleItemIsPickedFromTheItemsMenuUsedOnItsTargetAndUsedUp()
        {
            var bomb = Asset<CombatConsumableItem>(("nameKey", "item.bomb"), ("uses", 2), ("effects", Effects(Damage(8))));
            Host.Set(bomb.Action, "target", new TargetRestriction { Type = Target.SingleEnemy });
            Host.Set(bomb.Action, "animEffects", Effects(Asset<NullEffect>()));
            var sword = Asset<Equipment>(("nameKey", "gear.sword"));
            InventoryObject.Instance.ItemsInInventory = new List<Item> { sword, bomb };
            var scene = Battle(new[] { Hero("Hero", 100, 50) }, Foe("Slime", 50, 100, 1));
            GameObject hero = scene.Player(0), slime = scene.Enemy(0);

            for (int uses = 1; uses >= 0; uses--)
            {
                scene.Menu.ItemsButton.onClick.Invoke();
                var element = hero.GetComponentsInChildren<InventoryItemElement>().Single();
                Assert.Same(bomb, element.TargetInventoryItem);
                element.Button.onClick.Invoke();
                Click(slime);
                Assert.Equal(100 - 8 * (2 - uses), Health(slime));
                Assert.Equal(uses, bomb.Uses);
                Host.Step(2);
            }
            Assert.Equal(new Item[] { sword }, InventoryObject.Instance.ItemsInInventory);
            Assert.Empty(Host.Errors);
        }
    }
}

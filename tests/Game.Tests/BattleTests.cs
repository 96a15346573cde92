/*
 * Plays whole battles through BattleScene. Each test makes heroes and foes, presses B through
 * Battle, acts through menu buttons, clicks and keys, and steps the host frame by frame while it
 * checks health, mana, menus, the turn strip and texts. Heroes made by Hero carry the Run and
 * Items actions and a 10-damage basic attack; foes run a behaviour tree that hits a random player.
 * Every test ends by asserting that Host.Errors is empty.
 */
using System.Collections.Generic;
using System.Linq;
using Characters;
using CombatSystem;
using CombatSystem.Encounters;
using CombatSystem.UI;
using CombatSystem.Units;
using CombatSystem.Units.ActionEffects;
using CombatSystem.Units.PassiveEffects;
using CombatSystem.Units.UnitComponents;
using NodeCanvas.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.BattleScene;
using static Start.CombatTestScene;
using Target = CombatSystem.Units.TargetRestriction.TargetType;

namespace Game.Tests
{
    public class BattleTests : HostTest
    {
        /// <summary>
        /// A single-enemy physical attack of the given damage; Hero uses Hit(10) as its basic
        /// attack.
        /// </summary>
        internal static SimpleUnitAction Hit(int damage) => Action("skill.attack", Target.SingleEnemy, Damage(damage));

        internal static Character Hero(string name, int speed, int health, params Character.Skill[] skills) =>
            NewCharacter(name, speed, health, PlayerPrefabWithItems(), Hit(10), skills);

        /// <summary>
        /// The default of 7 damage is what the enemy-tree test checks: 50 - 7 = 43.
        /// </summary>
        internal static Character Foe(string name, int speed, int health, int damage = 7) => NewCharacter(name, speed, health, EnemyPrefab(Hit(damage)));

        // Builds the scene, lets it run a frame and presses B.
        internal static BattleScene Battle(Character[] players, params Character[] enemies)
        {
            var scene = new BattleScene(players.ToList(), enemies.ToList());
            // Press steps a frame of its own, so B is read in the second frame, after the scene's
            // behaviours have had a first frame.
            Host.Step();
            Press(KeyCode.B);
            return scene;
        }

        static string[] Texts(Component ui) => ui.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();

        /// <summary>
        /// Subscribing here records only turns that start afterwards, by unit name and in order; a
        /// turn already under way is not counted.
        /// </summary>
        static List<string> CountTurns(params GameObject[] units)
        {
            var turns = new List<string>();
            foreach (var unit in units)
                unit.GetComponent<TurnTakingComponent>().OnTurnStart += u => turns.Add(u.name);
            return turns;
        }

        /// <summary>
        /// Single throws unless exactly one listed skill has that name, so a wrong or hidden name
        /// fails the test at this call.
        /// </summary>
        internal static void UseSkill(BattleScene scene, GameObject unit, string name)
        {
            scene.Menu.SkillsButton.onClick.Invoke();
            unit.GetComponentsInChildren<PlayerSkillUIElement>().Single(e => e.NameField.text == name).Button.onClick.Invoke();
        }

        [Fact]
        public void PressingBSpawnsBothTeamsAndStartsTheRoundsWithTheFasterUnit()
        {
            // The hero's speed of 100 beats the slime's 50, so the hero's menu is open at once and
            // his face leads the strip.
            var scene = Battle(new[] { Hero("Hero", 100, 50), null }, null, Foe("Slime", 50, 30)); // empty slots are skipped
            GameObject hero = scene.Player(0), slime = scene.Enemy(0);
            Assert.Equal(("characterName.Hero", "PlayerSpawn0", new Vector3(-2, 0, 0)), (hero.name, hero.transform.parent.gameObject.name, hero.transform.position));
            Assert.Equal(("characterName.Slime", "EnemySpawn0", 30), (slime.name, slime.transform.parent.gameObject.name, Health(slime)));
            Assert.Equal("characterName.Hero", scene.Menu.NameField.text);
            Assert.Equal(new[] { "Hero", "Slime" }, scene.TurnOrder.Take(2).Select(icon => icon.sprite.name));
            // There are only two units, so the third face slot is off.
            Assert.False(scene.TurnOrder[2].enabled);
            // The mana shows 20/20 because NewCharacter fixes base mana at 20.
            Assert.Equal(new[] { "characterName.Hero", "50/50", "20/20" }, Texts(scene.Frontline[0]));

            Host.Step();
            Assert.Equal(Color.black, scene.SynergyIcon.color);
            scene.Handler.Players.CurrentSynergy = Synergy.Red | Synergy.Blue;
            // Ten frames are allowed for the Red element's color to move off black once Red is
            // part of the team synergy.
            Host.Step(10);
            Assert.NotEqual(Color.black, scene.SynergyIcon.color);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void PlayerPicksSkillsAndTargetsFromTheMenuGoesBackWithEscAndRuns()
        {
            var fire = Action("skill.fire", Target.SingleEnemy, Damage(5), manaCost: 6, modifier: 1000, multiplier: 2);
            var hero = Hero("Hero", 100, 50, Skill(fire), Skill(Hit(99), "battle.secret"));
            // The passive doubles physical damage, so fire's 5 becomes 10 on the slime: 100 - 10 =
            // 90. Mana drops by the skill's cost: 20 - 6 = 14.
            var doubler = Asset<DamageBonusPassive>(("damageType", Attack.DamageType.Physical), ("multiplier", 2f));
            hero.Passives.Add(doubler);
            var scene = Battle(new[] { hero }, Foe("Slime", 50, 100, 3));
            GameObject unit = scene.Player(0), slime = scene.Enemy(0);

            scene.Menu.SkillsButton.onClick.Invoke();
            // Opening the skill list replaces the command menu, so Menu stays null until Escape is
            // pressed.
            Assert.Null(scene.Menu);
            // Hit(99) sits under battle.secret and is not listed, so only fire shows.
            var skill = Assert.Single(unit.GetComponentsInChildren<PlayerSkillUIElement>());
            Assert.Equal(("skill.fire", "6"), (skill.NameField.text, skill.CostField.text));
            Press(KeyCode.Escape);
            Assert.Null(unit.GetComponentInChildren<PlayerSkillUI>());
            scene.Menu.AttackButton.onClick.Invoke();
            Press(KeyCode.Escape);
            Assert.NotNull(scene.Menu);

            UseSkill(scene, unit, "skill.fire");
            // Hovering over the slime for one frame fills the inspect panel with its name, health
            // and mana.
            Host.MousePosition = slime.transform.position;
            Host.Step();
            Assert.Equal(new[] { "characterName.Slime", "100/100", "20/20" }, Texts(scene.Inspect).Take(3));
            Click(slime);
            Assert.Equal((90, 14), (Health(slime), unit.GetComponent<ManaComponent>().CurrentMana));
            Assert.Null(unit.GetComponentInChildren<PlayerSkillUI>());
            Assert.Null(doubler.PassiveSource);
            Host.Step(5);
            Assert.Equal(50 - 2 * 3, Health(unit)); // the skill's doubled delay gave the slime two turns

            var turns = CountTurns(unit, slime);
            scene.Menu.RunButton.onClick.Invoke();
            Host.Step(2);
            // Destroyed Unity objects compare equal to null, so this checks that fleeing destroyed
            // the handler, both units and the menu.
            Assert.True(scene.Handler == null && unit == null && slime == null && scene.Menu == null);
            Assert.Empty(turns);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void AnUnusableOrMissingActionLeavesTheMenuOpen()
        {
            // This hero has 20 mana against a cost of 99, so Attack cannot be used, and the plain
            // PlayerPrefab has no Run action.
            var scene = Battle(new[] { NewCharacter("Hero", 100, 50, PlayerPrefab(), Action("skill.attack", Target.SingleEnemy, Damage(5), manaCost: 99)) },
                Foe("Slime", 50, 30));
            scene.Menu.AttackButton.onClick.Invoke();
            scene.Menu.RunButton.onClick.Invoke(); // the start program's player has no Run action
            Assert.NotNull(scene.Menu);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void EnemyBehaviourTreePicksAPlayerAndActsOnItsTurn()
        {
            // The slime's speed of 200 beats the hero's 100, so the battle opens on the enemy's
            // turn with no menu shown.
            var scene = Battle(new[] { Hero("Hero", 100, 50) }, Foe("Slime", 200, 30));
            var blackboard = scene.Enemy(0).GetComponent<Blackboard>();
            Assert.True(blackboard.GetVariableValue<bool>("myTurn"));
            Assert.Null(scene.Menu);

            Host.Step();
            Assert.False(blackboard.GetVariableValue<bool>("myTurn"));
            // One frame lets the tree act: 50 - 7 = 43, and the floating text shows that damage.
            Assert.Equal((43, "-7 HP"), (Health(scene.Player(0)), scene.FloatingText.text));
            Assert.Equal("characterName.Hero", scene.Menu.NameField.text);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void DefeatingTheLastEnemyEndsTheBattle()
        {
            // The hero's basic Hit(10) exactly empties the slime's 10 health.
            var scene = Battle(new[] { Hero("Hero", 100, 50) }, Foe("Slime", 50, 10));
            GameObject hero = scene.Player(0), slime = scene.Enemy(0);
            var turns = CountTurns(hero);

            scene.Menu.AttackButton.onClick.Invoke();
            Click(slime);
            Host.Step();
            Assert.True(slime == null && hero == null && scene.Handler == null && scene.Menu == null);
            Assert.Equal("-10 HP", scene.FloatingText.text);
            Assert.Empty(turns);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TurnsGoByIndexThenSpeedAndADeadUnitIsSkippedOnce()
        {
            TurnTakingComponent fast = Host.Add<TurnTakingComponent>(new GameObject()), slow = Host.Add<TurnTakingComponent>(new GameObject()),
                same = Host.Add<TurnTakingComponent>(new GameObject());
            // Equal speeds put neither unit before the other, and the faster unit's default delay
            // is the shorter one.
            fast.Speed = same.Speed = 100;
            slow.Speed = 50;
            Assert.True(fast.IsBefore(slow) && !slow.IsBefore(fast) && !fast.IsBefore(same) && !same.IsBefore(fast));
            Assert.True(fast.DefaultTurnDelay < slow.DefaultTurnDelay && !fast.PreviewIsBefore(fast.DefaultTurnDelay, slow) && fast.IsBefore(slow));
            // A lower turn index wins over speed, so slow now comes before fast.
            slow.CurrentTurnIndex = -1;
            Assert.True(slow.IsBefore(fast));

            var sweep = Action("skill.sweep", Target.AllEnemies, Damage(5, secondary: true));
            // The Golem (speed 300) acts first and sweeps both players for 5: Ann goes from 50 to
            // 45, and Bob from 5 to 0, which kills him.
            var scene = Battle(new[] { Hero("Ann", 200, 50), Hero("Bob", 100, 5) }, NewCharacter("Golem", 300, 100, EnemyPrefab(sweep, allPlayers: true)));
            GameObject ann = scene.Player(0), bob = scene.Player(1), golem = scene.Enemy(0);
            // The Golem's turn began with the battle, before these subscriptions, so the recorded
            // list starts with Ann.
            var turns = CountTurns(ann, bob, golem);
            Host.Step();
            Assert.Equal((45, 0), (Health(ann), Health(bob)));
            Assert.Contains(bob, scene.Handler.Players.DeadUnitInstances);

            scene.Menu.AttackButton.onClick.Invoke();
            Click(golem); // Bob's turn passes once, the Golem sweeps, then it is Ann's turn again
            Assert.Equal(new[] { "characterName.Ann", "characterName.Bob", "characterName.Golem", "characterName.Ann" }, turns);
            // After Ann's attack comes the Golem's second sweep: 45 - 5 = 40.
            Assert.Equal(40, Health(ann));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TargetingKeepsToTheRestrictionsTeamAndRange()
        {
            var skills = new[] { Skill(Action("skill.ally", Target.SingleAlly, Damage(3))), Skill(Action("skill.self", Target.Self, Damage(4))),
                Skill(Action("skill.area", Target.EnemyArea, Damage(10, secondary: true), range: 3)), Skill(Action("skill.all", Target.All, Damage(2, secondary: true))) };
            var wait = Action("skill.wait", Target.Self, Asset<NullEffect>());
            // The speed order is Ann 300, Bob 200, then the foes at 100, 90 and 80; each foe only
            // waits on itself.
            var scene = Battle(new[] { Hero("Ann", 300, 50, skills), Hero("Bob", 200, 50, skills) },
                new[] { 100, 90, 80 }.Select(speed => NewCharacter("Foe" + speed, speed, 100, EnemyPrefab(wait, self: true))).ToArray());
            GameObject ann = scene.Player(0), bob = scene.Player(1);
            var foes = scene.Handler.Enemies.UnitInstances.ToArray();

            scene.Menu.AttackButton.onClick.Invoke();
            Assert.Equal(new[] { "Ann", "Bob", "Foe100", "Foe90" }, scene.TurnOrder.Select(face => face.sprite.name)); // Ann acts now, once
            // Attack targets a single enemy, so clicking the ally Bob does nothing.
            Click(bob);
            Assert.Equal(50, Health(bob));
            Press(KeyCode.Escape);
            UseSkill(scene, ann, "skill.ally");
            // The ally skill ignores a foe but hits Bob: 50 - 3 = 47.
            Click(foes[0]);
            Assert.Equal(100, Health(foes[0]));
            Click(bob);
            Assert.Equal((47, "Bob"), (Health(bob), scene.TurnOrder[0].sprite.name)); // the strip shows the order once the click is over

            Host.Step();
            UseSkill(scene, bob, "skill.area");
            // The area is centred on foes[0] at x 2 with range 3, so foes[1] at 4 is hit and
            // foes[2] at 6 is not.
            Click(foes[0]);
            Assert.Equal(new[] { 90, 90, 100 }, foes.Select(Health)); // the third foe is 4 away, out of range


            // Five frames let the three foes wait out their turns until Ann's comes round again;
            // the self skill then needs no click, and it takes Ann from 50 to 46.
            Host.Step(5);
            UseSkill(scene, ann, "skill.self");
            Host.Step();
            Assert.Equal((46, 47), (Health(ann), Health(bob)));
            Assert.Equal("characterName.Bob", scene.Menu.NameField.text);
            // skill.all deals 2 to every unit, players included: 46 to 44, 47 to 45, 90 to 88, 90
            // to 88 and 100 to 98.
            UseSkill(scene, bob, "skill.all");
            Click(foes[0]);
            Assert.Equal(new[] { 44, 45, 88, 88, 98 }, new[] { ann, bob }.Concat(foes).Select(Health)); // each unit is hit once
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void EncounterHearsHowTheBattleEndedAndNoTurnFollows()
        {
            foreach (var ending in new[] { "Win", "Defeat", "Flee" })
            {
                // Host.Reset runs at the start of each pass, so every ending plays its own battle.
                Host.Reset();
                // In Defeat the slime (speed 200) goes first, and its 10 damage matches the hero's
                // 10 health. In the other two endings the hero goes first, and in Win his Hit(10)
                // kills the 10-health slime.
                Character hero = Hero("Hero", 100, 10), slime = Foe("Slime", ending == "Defeat" ? 200 : 50, 10, 10);
                var scene = new BattleScene(new List<Character> { hero }, new List<Character> { slime });
                Host.Step();
                // Combat starts here without the B press: current stats are set, both teams are
                // assigned as Team assets, and InitCombat gets an encounter whose returnScene the
                // test expects to become the active scene.
                hero.SetCurrentStats();
                slime.SetCurrentStats();
                scene.Handler.Players = Asset<Team>(("unitCharacters", new List<Character> { hero }));
                scene.Handler.Enemies = Asset<Team>(("unitCharacters", new List<Character> { slime }));
                scene.Handler.InitCombat(Asset<EncounterObject>(("returnScene", "After" + ending)));
                scene.Handler.StartCombat();
                GameObject unit = scene.Player(0), foe = scene.Enemy(0);
                var turns = CountTurns(unit, foe);

                if (ending == "Win")
                {
                    scene.Menu.AttackButton.onClick.Invoke();
                    Click(foe);
                }
                else if (ending == "Flee")
                    scene.Menu.RunButton.onClick.Invoke();
                // Two frames let the ending play out; in Defeat the slime's turn alone ends the
                // battle.
                Host.Step(2);
                Assert.Equal("After" + ending, SceneManager.GetActiveScene().name);
                Assert.True(scene.Handler == null && unit == null && foe == null && scene.Hud == null);
                Assert.Empty(turns);
                Assert.Empty(Host.Errors);
            }
        }
    }
}

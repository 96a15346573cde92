/*
 * Checks the level-select flow and the systems it feeds: difficulty modifiers, the world-level
 * event, zone changes, doors, the day/night switch and the game clock. Each test builds its scene
 * objects in code through the small helpers below. Private serialized fields are filled by name
 * through Host.Add and Host.Set. Host.Step and Host.Touch drive frames and contacts.
 * DifficultyHandler and GameTimeHandler hold static state that carries from one test to the next,
 * so tests set the levels and clock they depend on, and Dispose puts them back.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Characters;
using GameTime;
using GameTime.UI;
using I2.Loc;
using LevelSelect.Difficulty;
using LevelSelect.Difficulty.DifficultyModifiers;
using LevelSelect.Difficulty.Serialization;
using LevelSelect.Difficulty.UI;
using LevelSelect.UI;
using Overworld.EnvironmentBehaviour;
using Overworld.OnZoneEnterEvents;
using Overworld.UI;
using Unlocks;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test and calls Dispose after it, so the reset below runs
    /// once per test.
    /// </summary>
    public class LevelSelectTests : HostTest, System.IDisposable
    {
        // Leaves difficulty and time as a new game has them, for the tests that run next.
        public void Dispose()
        {
            // Empty lists mean no modifier is picked at any level; the later tests expect loot
            // quality and quantity of 1 and an unchanged enemy level in that case.
            LoadModifiers(new List<DifficultyModifier>(), new List<DifficultyModifier>());
            (DifficultyHandler.WorldLevel, DifficultyHandler.StarLevel) = (0, 1);
            GameTimeHandler.CurrentDateTime = new GameTime.DateTime();
        }

        static GameTime.DateTime Now => GameTimeHandler.CurrentDateTime;

        static string Scene => SceneManager.GetActiveScene().name;

        /// <summary>
        /// SetParent with worldPositionStays false keeps the child's default local transform.
        /// Children are numbered in creation order, which GetChild relies on in the tests.
        /// </summary>
        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>
        /// The loot values are set on every modifier, and each named field after that. This lets
        /// the subclasses take their extra settings, such as a level step or a floor.
        /// </summary>
        static DifficultyModifier Modifier<T>(float quality, float quantity, params (string, object)[] fields) where T : DifficultyModifier
        {
            var modifier = ScriptableObject.CreateInstance<T>();
            (modifier.LootQualityModifier, modifier.LootQuantityMultiplier) = (quality, quantity);
            foreach (var (field, value) in fields)
                Host.Set(modifier, field, value);
            return modifier;
        }

        // The scene object that hands the modifier assets to DifficultyHandler; no additive modifiers.
        static void LoadModifiers(List<DifficultyModifier> world, List<DifficultyModifier> stars)
        {
            Host.Add<DifficultyModifierLoader>(new GameObject("Difficulty"), ("worldModifiers", world), ("starModifiers", stars));
            // A new DifficultyHandler is used only to reach the additive list. The tests add to it
            // and clear it the same way and expect the static values to change.
            new DifficultyHandler().AdditiveModifiers = new List<DifficultyModifier>();
        }

        /// <summary>
        /// The BoxCollider gives Host.Touch a collider for doors and zones.
        /// </summary>
        static GameObject Body(string name, string tag, Vector3 at)
        {
            var go = new GameObject(name) { tag = tag };
            go.transform.position = at;
            go.AddComponent<BoxCollider>();
            return go;
        }

        /// <summary>
        /// The NavMeshAgent is there so a door's effect on the walker can be checked through
        /// isStopped.
        /// </summary>
        static GameObject Walker(string name, string tag)
        {
            var go = Body(name, tag, Vector3.zero);
            go.AddComponent<Rigidbody>();
            go.AddComponent<NavMeshAgent>();
            return go;
        }

        static (GameObject, GameObject) Doors()
        {
            // The doors are 18 units apart on x, far enough that arriving at one never touches the
            // other.
            GameObject a = Body("DoorA", "Untagged", new Vector3(2, 0, 0)), b = Body("DoorB", "Untagged", new Vector3(20, 0, 4));
            Host.Add<SameLevelDoors>(a, ("target", b.transform));
            Host.Add<SameLevelDoors>(b, ("target", a.transform));
            Host.Step(3, 1f); // the doors' shared rest after any earlier use runs out
            return (a, b);
        }

        static (GameObject, GameObject) DayNight()
        {
            var root = new GameObject("DayNight");
            GameObject day = Child(root, "Day"), night = Child(root, "Night");
            // DayNightObjects gets the two parents to toggle; which one is active depends on the
            // hour when it starts.
            Host.Add<DayNightObjects>(root, ("DayParent", day), ("NightParent", night));
            return (day, night);
        }

        /// <summary>
        /// Child order in the difficulty select is: Forest and Cave portraits 0 and 1, name 2, star
        /// buttons 3 to 5, then Begin 6, Quantity 7 and Quality 8. Part(i) depends on that order.
        /// </summary>
        [Fact]
        public void LevelSelectGoesToALevelAtOnceOrThroughTheDifficultySelect()
        {
            (DifficultyHandler.WorldLevel, DifficultyHandler.StarLevel) = (0, 1);
            GameTimeHandler.CurrentDateTime = new GameTime.DateTime();
            // The world level picks from the first list and the star level from the second; stars
            // 1, 2 and 3 map to indexes 0, 1 and 2.
            LoadModifiers(new List<DifficultyModifier> { Modifier<DifficultyModifier>(0, 1) },
                new List<DifficultyModifier> { Modifier<DifficultyModifier>(0, 1), Modifier<DifficultyModifier>(0.5f, 1.25f), Modifier<DifficultyModifier>(1, 1.5f) });

            var select = Host.Prefab("DifficultySelect");
            var portraits = new List<GameObject> { Child(select, "levelSelect.Forest"), Child(select, "levelSelect.Cave") };
            portraits.ForEach(p => p.SetActive(false));
            var levelName = Host.Add<Text>(Child(select, "Name"));
            Host.Add<Localize>(levelName.gameObject);
            var stars = new List<Image>();
            for (int i = 0; i < 3; i++)
                stars.Add(Host.Add<Image>(Child(Host.Add<Button>(Child(select, "Star")).gameObject, "Image")));
            Host.Add<StarDifficultyUI>(select, ("starImages", stars));
            Host.Add<DifficultySelectUI>(select, ("levelPortraits", portraits), ("levelNameField", levelName),
                ("beginLevelButton", Host.Add<Button>(Child(select, "Begin"))),
                ("quantityField", Host.Add<Text>(Child(select, "Quantity"))), ("qualityField", Host.Add<Text>(Child(select, "Quality"))));

            var levelSelect = Host.Prefab("LevelSelect");
            Host.Add<LevelSelectUI>(levelSelect, ("difficultySelectPrefab", select));
            // Town skips the difficulty select. Cave needs world level 1, so at world level 0 only
            // its button is not interactable.
            foreach (var (id, noDifficulty, minimum) in new[] { ("levelSelect.Town", true, 0), ("levelSelect.Forest", false, 0), ("levelSelect.Cave", false, 1) })
            {
                var button = Child(levelSelect, id);
                Host.Add<Button>(button);
                Host.Add<LevelSelectButton>(button, ("levelId", id), ("noDifficulty", noDifficulty), ("minimumWorldLevel", minimum));
            }

            var ui = Object.Instantiate(levelSelect); // as Pause opens it
            Button LevelButton(int i) => ui.transform.GetChild(i).GetComponent<Button>();
            Assert.Equal((true, false), (LevelButton(1).interactable, LevelButton(2).interactable));
            LevelButton(1).onClick.Invoke();
            // The opened select is stored in a private field, so reflection is the only way to
            // reach it.
            var opened = (GameObject)typeof(LevelSelectUI).GetField("difficultySelectInstance", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(ui.GetComponent<LevelSelectUI>());
            Transform Part(int i) => opened.transform.GetChild(i);
            // Only the portrait whose name matches the clicked level id is shown, and the id is
            // put in the name text for Localize.
            Assert.Equal((true, false, "levelSelect.Forest"), (Part(0).gameObject.activeSelf, Part(1).gameObject.activeSelf, Part(2).GetComponent<Text>().text));
            Image Star(int i) => Part(3 + i).GetChild(0).GetComponent<Image>();
            Assert.Equal((true, false, false), (Star(0).enabled, Star(1).enabled, Star(2).enabled));
            // Part(5) is the third star button, so StarLevel becomes 3 and, after a frame, all
            // three star images are lit.
            Part(5).GetComponent<Button>().onClick.Invoke();
            Host.Step();
            Assert.Equal((3, true, true), (DifficultyHandler.StarLevel, Star(1).enabled, Star(2).enabled));
            // World level 0 gives (0, 1) and star 3 gives (1, 1.5). The fields show the gain over
            // a base of one: quantity 1.5 shows %50 and quality 2 shows %100.
            Assert.Equal(("%50", "%100"), (Part(7).GetComponent<Text>().text, Part(8).GetComponent<Text>().text));
            Part(6).GetComponent<Button>().onClick.Invoke();
            // Begin loads the level and moves the clock from 0 to 3 hours. Entering Town later
            // moves it on to 6.
            Assert.Equal(("Forest", 3), (Scene, Now.Hours));
            Host.Step();
            // Unity's overloaded == reports the destroyed UI objects as null once a frame has run
            // after the scene change.
            Assert.True(ui == null && opened == null);

            ui = Object.Instantiate(levelSelect);
            LevelButton(0).onClick.Invoke();
            Assert.Equal(("Town", 6), (Scene, Now.Hours));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void DifficultyCombinesModifiersRaisesEnemiesAndIsSaved()
        {
            // Starting at world level 0 shows that the event below is what raises it to 1.
            DifficultyHandler.WorldLevel = 0;
            LoadModifiers(
                new List<DifficultyModifier> { Modifier<DifficultyModifier>(0, 1), Modifier<LevelDifficulty>(0.5f, 1.5f, ("levelModifier", 2f)) },
                new List<DifficultyModifier> { Modifier<DifficultyModifier>(0, 1), Modifier<LevelFloorDifficulty>(0.25f, 2, ("floor", 6)) });
            // Quality is summed on a base of 1 and quantity is multiplied. World index 1 gives 0.5
            // and 1.5, star index 1 gives 0.25 and 2, and the encounter gives 0.25 and 1. That
            // makes 1 + 0.5 + 0.25 + 0.25 = 2 and 1.5 × 2 × 1 = 3.
            new DifficultyHandler().AdditiveModifiers.Add(Modifier<EncounterDifficulty>(0.25f, 1));
            var worldEvent = ScriptableObject.CreateInstance<SetWorldLevelEvent>();
            Host.Set(worldEvent, "worldLevel", 1);
            // runOnStart makes the handler run its zone events as it is added, which sets
            // WorldLevel to 1 before the asserts.
            Host.Add<GameEventHandler>(new GameObject("Events"), ("zoneEvents", new List<ZoneEvent> { worldEvent }), ("runOnStart", true));
            DifficultyHandler.StarLevel = 2;

            Assert.Equal((2f, 3f), (DifficultyHandler.LootQualityModifier, DifficultyHandler.LootQuantityMultiplier));
            var enemy = ScriptableObject.CreateInstance<Character>();
            enemy.Level = 5;
            DifficultyHandler.ModifyEnemy(enemy);
            // The level is raised first and floored after: 5 + 2 = 7, which is already above the
            // floor of 6.
            Assert.Equal(7, enemy.Level);
            new DifficultyHandler().AdditiveModifiers.Clear();

            string path = Path.GetTempFileName();
            using (var file = File.Create(path))
                DifficultySerialization.Save(file);
            (DifficultyHandler.WorldLevel, DifficultyHandler.StarLevel) = (0, 1);
            using (var file = File.OpenRead(path))
                DifficultySerialization.Load(file);
            File.Delete(path);
            Assert.Equal((1, 2), (DifficultyHandler.WorldLevel, DifficultyHandler.StarLevel));
        }

        [Fact]
        public void ZoneChangeMovesTheClockAndDoorsAndDayOrNightFollow()
        {
            // At 10 hours the day parent is active. Adding 8 hours gives 18, so the second
            // DayNight starts with night active.
            GameTimeHandler.CurrentDateTime = new GameTime.DateTime { Hours = 10 };
            var (day, night) = DayNight();
            Assert.Equal((true, false), (day.activeSelf, night.activeSelf));
            var player = Walker("Player", "Player");
            var zone = Body("ToTown", "Untagged", new Vector3(5, 0, 0));
            Host.Add<ZoneChangeOnContact>(zone, ("scene", "Town"), ("hourChange", 8));
            Host.Touch(player, zone);
            Assert.Equal(("Town", 18), (Scene, Now.Hours));
            Host.Step();
            // Loading Town destroys the current scene's objects, so the player and the day/night
            // objects must be built again.
            Assert.True(player == null && day == null);

            (day, night) = DayNight();
            Assert.Equal((false, true), (day.activeSelf, night.activeSelf));
            player = Walker("Player", "Player");
            var (a, b) = Doors();
            Host.Touch(player, a);
            // The door moves the player onto its target's position and stops the NavMeshAgent so
            // it does not walk back to its old destination.
            Assert.Equal(b.transform.position, player.transform.position);
            Assert.True(player.GetComponent<NavMeshAgent>().isStopped);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void ClockShowsItsHandAndDateAsTimeMovesOn()
        {
            GameTimeHandler.CurrentDateTime = new GameTime.DateTime { Hours = 6 };
            var hand = new GameObject("Hand").AddComponent<RectTransform>();
            var date = new GameObject("Date").AddComponent<Text>();
            Host.Add<DateTimeElement>(new GameObject("Clock"), ("hourRotationElement", hand), ("dmyField", date));
            // The hand turns 15 degrees an hour, so 6 hours gives 90. The text is day, month and
            // year, each shown from 1.
            Assert.Equal((90f, "1\n1\n1"), (hand.rotation.eulerAngles.z, date.text));
            // 31 days and 12 hours on from 6:00 gives 18:00, which is 270 degrees, and the next
            // month's first day.
            Now.Hours += 24 * 31 + 12;
            Host.Step();
            Assert.Equal((270f, "1\n2\n1"), (hand.rotation.eulerAngles.z, date.text));
        }

        [Fact]
        public void DifficultyHoldsWithoutModifiersFloorsWeakEnemiesAndAWorldLevelEventRunsOnce()
        {
            LoadModifiers(new List<DifficultyModifier>(), new List<DifficultyModifier>());
            (DifficultyHandler.WorldLevel, DifficultyHandler.StarLevel) = (0, 1);
            var enemy = ScriptableObject.CreateInstance<Character>();
            // A fresh Character is expected to come out at level 1 when no modifiers are loaded.
            DifficultyHandler.ModifyEnemy(enemy);
            Assert.Equal((1f, 1f, 1), (DifficultyHandler.LootQualityModifier, DifficultyHandler.LootQuantityMultiplier, enemy.Level));

            LoadModifiers(new List<DifficultyModifier> { Modifier<LevelDifficulty>(0, 1, ("levelModifier", 2f)) },
                new List<DifficultyModifier> { Modifier<LevelFloorDifficulty>(0, 1, ("floor", 6)) });
            // Applied to the enemy still at level 1: 1 + 2 = 3, then the floor lifts it to 6.
            DifficultyHandler.ModifyEnemy(enemy);
            Assert.Equal(6, enemy.Level);

            const string done = "levelSelectTests.worldLevel2";
            var worldEvent = ScriptableObject.CreateInstance<SetWorldLevelEvent>();
            Host.Set(worldEvent, "worldLevel", 2);
            // The same key is both the skip key and the key the event sets. After the first run
            // the event is skipped, so a later world level is not pulled back to 2.
            Host.Set(worldEvent, "ignoreKeys", new List<string> { done });
            Host.Set(worldEvent, "keysToSet", new List<string> { done });
            Host.Add<GameEventHandler>(new GameObject("Events"), ("zoneEvents", new List<ZoneEvent> { worldEvent }), ("runOnStart", true));
            Assert.Equal((2, true), (DifficultyHandler.WorldLevel, UnlockManager.Unlocked(done)));
            DifficultyHandler.WorldLevel = 3; // raised later in the story; entering the zone again keeps it
            Host.Add<GameEventHandler>(new GameObject("Events"), ("zoneEvents", new List<ZoneEvent> { worldEvent }), ("runOnStart", true));
            Assert.Equal(3, DifficultyHandler.WorldLevel);
        }

        [Fact]
        public void OnlyThePlayerChangesZoneOrUsesADoorAndDoorsRestThreeSeconds()
        {
            string scene = Scene;
            var player = Walker("Player", "Player");
            var wolf = Walker("Wolf", "Enemy");
            var zone = Body("ToTown", "Untagged", new Vector3(5, 0, 0));
            Host.Add<ZoneChangeOnContact>(zone, ("scene", "Town"), ("hourChange", 8));
            var (a, b) = Doors();
            // Only the player tag counts, so the wolf neither loads Town nor goes through the door
            // and stays at the origin.
            Host.Touch(wolf, zone);
            Host.Touch(wolf, a);
            Assert.Equal((scene, Vector3.zero), (Scene, wolf.transform.position));
            Host.Touch(player, a);
            // Touching the partner door on arrival does nothing, because both doors are resting
            // after the first use.
            Host.Touch(player, b); // arriving on the partner door
            Assert.Equal(b.transform.position, player.transform.position);
            // Once the rest has run out, the same touch on door B sends the player back to door A.
            Host.Step(3, 1f);
            Host.Touch(player, b);
            Assert.Equal(a.transform.position, player.transform.position);
        }

        [Fact]
        public void LoadingAGameAfterTimeMovedOnGivesTheSavedDate()
        {
            // 40 days and 5 hours. The test expects this to split into one 31-day month and 9
            // days, with year 0 and PureDays 40.
            GameTimeHandler.CurrentDateTime = new GameTime.DateTime { Hours = 24 * 40 + 5 };
            string path = Path.GetTempFileName();
            using (var file = File.Create(path))
                GameTimeHandler.Save(file);
            // The clock is moved 400 days on, so only a working Load can give back the saved
            // values.
            Now.Hours += 24 * 400;
            using (var file = File.OpenRead(path))
                GameTimeHandler.Load(file);
            File.Delete(path);
            Assert.Equal((5, 9, 1, 0, 40), (Now.Hours, Now.Days, Now.Months, Now.Years, Now.PureDays));
        }
    }
}

/*
 * Tests the overworld by building each scene from bare GameObjects, setting serialized fields
 * through Host, advancing time with Host.Step and asserting on positions, cursors, texts and
 * static state. The areas covered are walking by holding the mouse, cursors over interactables and
 * enemies, menus opened by clickables, typed dialog, zone events, patrols, respawners and art that
 * reacts to the player. Player() clears the static EscapeToBack.uis list first, because menus left
 * from an earlier test would still be counted there. Most tests end by asserting that Host.Errors
 * is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AdventureParty;
using Characters;
using Dialog;
using I2.Loc;
using Inventory;
using LevelSelect.Difficulty;
using Library.UI;
using Overworld.ArtSupport;
using Overworld.EnemySupport;
using Overworld.EnvironmentBehaviour;
using Overworld.OnZoneEnterEvents;
using Overworld.TopDownCharacterControls;
using Overworld.TopDownCharacterControls.Clickables;
using Overworld.UI;
using Synthesis;
using Unlocks;
using Unlocks.Tutorials;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class OverworldTests : HostTest
    {
        /// <summary>
        /// Three distinct textures, so Assert.Same can tell by reference which cursor the
        /// controller set.
        /// </summary>
        readonly Texture2D normal = new Texture2D(), interactable = new Texture2D(), enemy = new Texture2D();

        // A box collider at (x, y) with a tag, as the scene holds walkable ground, NPCs and enemies.
        static GameObject Thing(string name, string tag, float x, float y, float z = 0f)
        {
            // The tag alone decides whether a collider acts as ground, player, interactable or
            // enemy in these tests.
            var go = new GameObject(name) { tag = tag };
            go.transform.position = new Vector3(x, y, z);
            // A default BoxCollider is a unit cube centred on the object, so a thing at z = 0 has
            // its near face at z = -0.5. That is the z the player ends at after walking to a
            // clickable.
            go.AddComponent<BoxCollider>();
            return go;
        }

        // The player at the origin on a wide ground (its top at z = 0), seen by a camera in front of it.
        GameObject Player()
        {
            EscapeToBack.uis.Clear();
            var camera = new GameObject("Camera");
            camera.transform.position = new Vector3(0, 0, -10);
            // Centred at z = 0.5 with depth 1, the ground spans z 0 to 1. Clicks on open ground
            // therefore land at z = 0, where the player stands.
            Thing("Ground", "Ground", 0, 0, 0.5f).GetComponent<Collider>().size = new Vector3(100, 100, 1);
            var player = Thing("Player", "Player", 0, 0);
            Host.Add<NavMeshAgent>(player, ("speed", 60f));
            player.AddComponent<Rigidbody>();
            // The three cursors passed here are the ones the tests compare against Cursor.current.
            Host.Add<PlayerController>(player, ("aimCamera", camera.AddComponent<Camera>()),
                ("defaultCursor", normal), ("interactableCursor", interactable), ("enemyCursor", enemy));
            return player;
        }

        static GameObject Child(string name, GameObject parent)
        {
            var go = new GameObject(name);
            // Passing false keeps the child at its parent's local origin.
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        // A text that shows its I2 term.
        static Text Label(string name, GameObject parent)
        {
            var text = Child(name, parent).AddComponent<Text>();
            text.gameObject.AddComponent<Localize>();
            return text;
        }

        // A dialog box as its prefab holds it: four portraits, a name under its parent, the text, Next under a parent, a background.
        static DialogUI DialogBox(GameObject root, params (string, object)[] fields)
        {
            // The name text sits under nameParent, so hiding nameParent hides the name; the dialog
            // test checks this on a screen with an empty name key.
            var nameParent = Child("NameParent", root);
            // Creation order matters, because GetComponentsInChildren lists the Name text before
            // the dialog text and the four portraits before the background. In the tests,
            // texts[0], texts[1], images[1] and images[4] therefore mean name, dialog, second
            // portrait and background.
            var parts = new (string, object)[]
            {
                ("characterPortraits", Enumerable.Range(0, 4).Select(i => Child("Portrait", root).AddComponent<Image>()).ToList()),
                ("nameParent", nameParent.transform), ("nameField", Label("Name", nameParent)), ("dialogField", Label("Text", root)),
                ("nextButton", Child("Next", Child("NextParent", root)).AddComponent<Button>()),
                ("backGroundImage", Child("Background", root).AddComponent<Image>()),
            };
            // Any extra fields the caller passes are appended after the prefab's own parts, and
            // all are handed to Host.Add together.
            return Host.Add<DialogUI>(root, parts.Concat(fields).ToArray());
        }

        // A zone event asset that sets one key when it has run.
        static T Event<T>(int priority, string keyToSet, params (string field, object value)[] fields) where T : ZoneEvent
        {
            var ev = ScriptableObject.CreateInstance<T>();
            Host.Set(ev, "priority", priority);
            // keysToSet is a one-element array; the tests read that key back through
            // UnlockManager.Unlocked to see whether the event ran.
            Host.Set(ev, "keysToSet", new[] { keyToSet });
            // Field names are plain strings and must match the asset's serialized names exactly as
            // spelled, e.g. frienshipLevel.
            foreach (var (field, value) in fields)
                Host.Set(ev, field, value);
            return ev;
        }

        [Fact]
        public void PlayerWalksWhereHeldStopsInAMenuAndOpensAClickableInRange()
        {
            var player = Player();
            var menuPrefab = Host.Prefab("NpcMenu");
            var buttonPrefab = Host.Prefab("MenuButton");
            Label("Label", buttonPrefab);
            Host.Add<OverworldInteractableMenu>(menuPrefab, ("buttonPrefab", buttonPrefab.AddComponent<Button>()), ("buttonParent", Child("Buttons", menuPrefab).transform));
            menuPrefab.AddComponent<EscapeToBack>();
            // The NPC at (3, 0) has a reach of 4. From (1, 2), where the held click leaves the
            // player, it is about 2.83 away, so the click opens the menu at once instead of
            // walking.
            var npc = Host.Add<CreateOverworldInteractableMenuOnClick>(Thing("Npc", "Interactable", 3, 0), ("distance", 4f), ("menuPrefab", menuPrefab));
            int talked = 0;
            // Actions and ButtonNames are paired lists; the menu shows menu.talk and then an exit
            // button the test never added.
            npc.Actions.Add(() => talked++);
            npc.ButtonNames.Add("menu.talk");

            // Holding the button over open ground moves the player toward the mouse; after five
            // steps it stands at (1, 2, 0), the ground's top at z = 0.
            Host.MousePosition = new Vector3(1, 2, 0);
            Host.PressMouse(0, true);
            Host.Step(5);
            Assert.Equal(new Vector3(1, 2, 0), player.transform.position);
            Assert.Same(normal, Cursor.current);

            // The release makes the next PressMouse a fresh click. Hovering the Interactable alone
            // already swaps to the interactable cursor.
            Host.ReleaseMouse(0);
            Host.MousePosition = new Vector3(3, 0, 0);
            Host.Step();
            Assert.Same(interactable, Cursor.current);
            Host.PressMouse(0);
            Host.Step();
            var menu = EscapeToBack.newestUiObject;
            Assert.Equal(new[] { "menu.talk", "menu.exit" }, menu.GetComponentsInChildren<Text>().Select(t => t.text));
            // Once the menu is open, the cursor goes back to the normal one.
            Assert.Same(normal, Cursor.current);

            // While the menu is open, a held click on the ground must not move the player.
            Host.MousePosition = new Vector3(-5, 0, 0);
            Host.PressMouse(0, true);
            Host.Step(3);
            Assert.Equal(new Vector3(1, 2, 0), player.transform.position);
            var menuButtons = menu.GetComponentsInChildren<Button>();
            // Talk then exit runs the action once and destroys the menu, and a destroyed Unity
            // object compares false. With the menu gone, the still-held button walks the player to
            // (-5, 0, 0).
            menuButtons[0].onClick.Invoke();
            menuButtons[1].onClick.Invoke();
            Host.Step(9);
            Assert.Equal(1, talked);
            Assert.False(menu);
            Assert.Equal(new Vector3(-5, 0, 0), player.transform.position);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void FarClicksOnClickablesWalkThereAndEnemiesShowTheirCursor()
        {
            var player = Player();
            var signMenu = Host.Prefab("SignMenu");
            Host.Add<EscapeToBack>(signMenu, ("hide", true));
            // The sign at (2, 0) is 2 from the player at the origin, inside its reach of 3, so the
            // first click opens its menu straight away.
            Host.Add<OpenCloseMenuOnClick>(Thing("Sign", "Interactable", 2, 0), ("distance", 3f), ("menuPrefab", signMenu));
            Host.Add<CreateOverworldInteractableMenuOnClick>(Thing("Npc", "Interactable", -10, 0), ("distance", 3f), ("menuPrefab", Host.Prefab("NpcMenu")));
            Thing("Wolf", "Enemy", -10, 8);

            Host.MousePosition = new Vector3(2, 0, 0);
            Host.PressMouse(0);
            Host.Step();
            Assert.Equal("SignMenu(Clone)", EscapeToBack.newestUiObject.name);
            // Escape closes the newest EscapeToBack menu, leaving the static list empty.
            Host.PressKey(KeyCode.Escape);
            Host.Step();
            Assert.Empty(EscapeToBack.uis);

            // The NPC at (-10, 0) is out of reach, so the click walks the player there. It stops
            // at (-10, 0, -0.5), the near face of the NPC's box, and the interactable cursor stays
            // on.
            Host.MousePosition = new Vector3(-10, 0, 0);
            Host.PressMouse(0);
            Host.Step(12);
            Assert.Equal(new Vector3(-10, 0, -0.5f), player.transform.position);
            Assert.Same(interactable, Cursor.current);
            Assert.Empty(EscapeToBack.uis);

            // Clicking the enemy-tagged wolf shows the enemy cursor and also walks the player to
            // the wolf's near face.
            Host.MousePosition = new Vector3(-10, 8, 0);
            Host.PressMouse(0);
            Host.Step(9);
            Assert.Same(enemy, Cursor.current);
            Assert.Equal(new Vector3(-10, 8, -0.5f), player.transform.position);

            // From (-10, 8) the sign is about 14.4 away, sqrt(12² + 8²). The click only walks
            // there, and no menu is open on arrival.
            Host.MousePosition = new Vector3(2, 0, 0);
            Host.PressMouse(0);
            Host.Step(16);
            Assert.Equal(new Vector3(2, 0, -0.5f), player.transform.position);
            Assert.Empty(EscapeToBack.uis);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void DialogTypesOutEachScreenAndClosesAfterTheLastWhileThePlayerWaits()
        {
            var player = Player();
            Sprite face = new Sprite(), room = new Sprite();
            var cutscene = ScriptableObject.CreateInstance<Cutscene>();
            // The first screen names a speaker and sets portrait slot 1 and a background. The
            // second has an empty name key and neither, so the box should hide the name and every
            // image.
            cutscene.DialogScreens = new List<DialogScreen>
            {
                new DialogScreen { characterNameKey = "characterName.MC", textKey = "dialog.hello", backGroundImage = room, characterPortraits = new[] { null, face, null, null } },
                new DialogScreen { characterNameKey = "", textKey = "farewell" },
            };
            Host.Step(0.5f);
            // Built with defaultCutscene, the box starts that cutscene by itself, so DialogActive
            // is already true without any SetUI call.
            var ui = DialogBox(new GameObject("Dialog"), ("defaultCutscene", cutscene), ("charactersPerSecond", 6f));
            var texts = ui.GetComponentsInChildren<Text>(true);
            var images = ui.GetComponentsInChildren<Image>(true);
            Assert.True(DialogUI.DialogActive());
            Assert.Equal(("characterName.MC", "dia"), (texts[0].text, texts[1].text));
            Assert.Equal(new[] { false, true, false, false, true }, images.Select(i => i.gameObject.activeSelf));
            Assert.Equal((face, room), (images[1].sprite, images[4].sprite));

            // A held click at (20, 0) while the dialog blocks: even after the first screen has
            // fully typed, the player is still at the origin.
            Host.MousePosition = new Vector3(20, 0, 0);
            Host.PressMouse(0, true);
            Host.Step(4, 0.5f);
            Assert.Equal("dialog.hello", texts[1].text);
            Assert.Equal(Vector3.zero, player.transform.position);
            // Return on a fully typed screen moves to the next one. Half a second at six
            // characters per second then types three characters, "far".
            Host.PressKey(KeyCode.Return);
            Host.Step(0.5f);
            Assert.Equal("far", texts[1].text);
            Assert.False(texts[0].transform.parent.gameObject.activeSelf);
            Assert.All(images, i => Assert.False(i.gameObject.activeSelf));

            Host.Step(4, 0.5f);
            // Next on the last, fully typed screen closes the dialog; the box is destroyed and
            // DialogActive turns false.
            ui.GetComponentInChildren<Button>().onClick.Invoke();
            Host.Step(0.5f);
            Assert.False(ui);
            Assert.False(DialogUI.DialogActive());
            // With the dialog gone, the still-held click finally walks the player to (20, 0, 0).
            Host.Step(2, 0.5f);
            Assert.Equal(new Vector3(20, 0, 0), player.transform.position);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void ZoneEventsRunOnStartByPriorityDoTheirPartAndSetTheirKeys()
        {
            // UnlockManager is used through static calls, so its keys are shared between tests; a
            // fresh Guid prefix keeps these keys apart.
            string k = Guid.NewGuid() + ".";
            // The world level is saved here and restored at the end, together with the party and
            // inventory, since all of these are static state.
            int worldLevel = DifficultyHandler.WorldLevel;
            var herb = ScriptableObject.CreateInstance<Item>();
            PlayerParty.Instance.AdventureInventory.Items.Add(herb);
            var member = ScriptableObject.CreateInstance<AdventurePartyMember>();
            member.Character = ScriptableObject.CreateInstance<Character>();
            var cutscene = ScriptableObject.CreateInstance<Cutscene>();
            cutscene.DialogScreens = new List<DialogScreen> { new DialogScreen { textKey = "dialog.welcome" } };
            var cutscenePrefab = Host.Prefab("Cutscene");
            DialogBox(cutscenePrefab, ("charactersPerSecond", 1000f));
            cutscenePrefab.AddComponent<TutorialElement>();
            // The cutscene event ignores its own done key, so it shows only until that key is set.
            // It has the lowest priority of the five.
            var cut = Event<CutsceneOnZoneEvent>(1, k + "seen", ("ignoreKeys", new[] { k + "seen" }), ("zoneNames", new[] { "forest" }),
                ("cutscene", cutscene), ("cutscenePrefab", cutscenePrefab));
            // Order is proven by the unlock event, which needs k + deposited, and only the deposit
            // event at priority 9 sets it. The member is unlocked only if the higher priority runs
            // first, so the order is 9, 5, 3, 2, then the cutscene at 1.
            var events = new ZoneEvent[]
            {
                cut, Event<SetWorldLevelEvent>(2, k + "world", ("worldLevel", 1)),
                Event<CharacterUnlockEvent>(5, k + "joined", ("unlockKeys", new[] { k + "deposited" }), ("partyMember", member)),
                Event<FriendshipLevelEvent>(3, k + "friends", ("partyMember", member), ("frienshipLevel", 2)),
                Event<DepositAdventureInventoryEvent>(9, k + "deposited"),
            };
            // runOnStart makes the handler run the events for trigger key forest as soon as it is
            // added, so the assertions below need no step.
            Host.Add<GameEventHandler>(new GameObject("Events"), ("triggerKey", "forest"), ("runOnStart", true), ("zoneEvents", events));

            // Depositing moves the herb from the adventure inventory into the main inventory.
            Assert.Contains(herb, InventoryObject.Instance.ItemsInInventory);
            Assert.Empty(PlayerParty.Instance.AdventureInventory.Items);
            Assert.True(member.Unlocked);
            Assert.Contains(member, PlayerParty.Instance.ActiveCharacters.Concat(PlayerParty.Instance.InactiveCharacters));
            Assert.Equal((2, 1), (member.FriendshipLevel, DifficultyHandler.WorldLevel));
            Assert.All(new[] { "deposited", "joined", "friends", "world" }, key => Assert.True(UnlockManager.Unlocked(k + key)));
            // The spawned dialog is read through reflection from the event's non-public instance
            // field.
            var dialog = (GameObject)typeof(CutsceneOnZoneEvent).GetField("instance", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cut);
            // The event hands its ignoreKeys to the TutorialElement, and its own key stays unset
            // while the dialog is still open.
            Assert.Equal(new[] { k + "seen" }, dialog.GetComponent<TutorialElement>().IgnoreIds);
            Assert.False(UnlockManager.Unlocked(k + "seen"));
            // Return after typing closes the one-screen dialog, and only then is k + seen set.
            Host.Step(2);
            Host.PressKey(KeyCode.Return);
            Host.Step();
            Assert.False(dialog);
            Assert.True(UnlockManager.Unlocked(k + "seen"));
            Assert.Empty(Host.Errors);

            // Cleanup: the member's active slot is set back to null rather than removed, matching
            // how the party holds empty slots.
            DifficultyHandler.WorldLevel = worldLevel;
            InventoryObject.Instance.ItemsInInventory.Remove(herb);
            int slot = PlayerParty.Instance.ActiveCharacters.IndexOf(member);
            if (slot >= 0)
                PlayerParty.Instance.ActiveCharacters[slot] = null;
            PlayerParty.Instance.InactiveCharacters.Remove(member);
        }

        [Fact]
        public void PatrolsWalkTheirPathRespawnersRefillAndArtReactsToThePlayerNearby()
        {
            var player = Player();
            GameObject At(string name, float x, float y)
            {
                var go = new GameObject(name);
                go.transform.position = new Vector3(x, y, 0);
                return go;
            }
            var guard = new GameObject("Guard");
            Host.Add<NavMeshAgent>(guard, ("speed", 2f));
            // The guard patrols between A (20, 0) and B (24, 0), waiting one second at each.
            Host.Add<PatrolUnit>(guard, ("path", new[] { At("A", 20, 0).transform, At("B", 24, 0).transform }), ("waitTime", 1f));
            // With spawnOnAwake a herb appears at once as the spot's child. With
            // waitTillDestroyed, a new one comes only after that herb is destroyed.
            var spot = Host.Add<SimpleRespawner>(At("HerbSpot", 30, 0), ("prefab", Host.Prefab("Herb")), ("respawnTime", 1f),
                ("waitTillDestroyed", true), ("spawnOnAwake", true)).transform;
            GameObject lamp = At("Lamp", 0, 5), ghost = At("Ghost", 0, 5), fire = At("Fire", 0, 5);
            // All three art pieces sit at (0, 5) with a reach of 2. The player at the origin is 5
            // away, so each starts idle: white, alpha 1, particles off.
            Host.Add<BlinkColorWhenPlayerNearby>(lamp, ("targetColor", Color.red), ("distance", 2f)).gameObject.AddComponent<MeshRenderer>();
            Host.Add<BlinkTransparencyWhenPlayerNearby>(ghost, ("min", 0.2f), ("max", 0.8f), ("awayAmount", 1f), ("distance", 2f)).gameObject.AddComponent<MeshRenderer>();
            var particles = Host.Add<EnableParticlesBasedOnProximity>(fire, ("distance", 2f), ("particles", fire.AddComponent<ParticleSystem>())).GetComponent<ParticleSystem>();
            (Color, float, bool) Art() => (lamp.GetComponent<Renderer>().material.color, ghost.GetComponent<Renderer>().material.color.a, particles.isPlaying);

            Host.Step(4, 0.5f);
            Assert.Equal(new Vector3(24, 0, 0), guard.transform.position);
            Assert.Equal((Color.white, 1f, false), Art());
            // At (0, 4) the player is 1 away, inside all three reaches. The lamp turns half way
            // from white to red, the ghost's alpha reads 0.7 and the fire plays, while the guard
            // waits at B.
            player.transform.position = new Vector3(0, 4, 0);
            Host.Step(0.5f);
            Assert.Equal(new Vector3(24, 0, 0), guard.transform.position);
            Assert.Equal(new Color(1, 0.5f, 0.5f, 1), Art().Item1);
            Assert.Equal(0.2f + 0.5f, Art().Item2, 3);
            Assert.True(Art().Item3);
            // Back out of reach, all three return to their idle values, and by then the guard has
            // gone on to A.
            player.transform.position = Vector3.zero;
            Host.Step(5, 0.5f);
            Assert.Equal(new Vector3(20, 0, 0), guard.transform.position);
            Assert.Equal((Color.white, 1f, false), Art());

            // After the herb is destroyed the spot stays empty for a while, then respawns one at
            // its own position (30, 0, 0).
            UnityEngine.Object.Destroy(spot.GetChild(0).gameObject);
            Host.Step(2, 0.5f);
            Assert.Equal(0, spot.childCount);
            Host.Step(0.5f);
            Assert.Equal(new Vector3(30, 0, 0), spot.GetChild(0).position);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void ZoneEventsRunWhenAskedOnlyInTheirZoneWithTheirKeysSetAndTheirDoneKeyUnset()
        {
            string k = Guid.NewGuid() + ".";
            var member = ScriptableObject.CreateInstance<AdventurePartyMember>();
            // Without runOnStart nothing runs until RunEvents is called. gated needs k + gate;
            // cave lists only zone cave, which never matches trigger key forest; once ignores its
            // own done key.
            var handler = Host.Add<GameEventHandler>(new GameObject("Events"), ("triggerKey", "forest"), ("zoneEvents", new ZoneEvent[]
            {
                Event<ZoneEvent>(0, k + "gated", ("unlockKeys", new[] { k + "gate" })),
                Event<ZoneEvent>(0, k + "cave", ("zoneNames", new[] { "cave" })),
                Event<FriendshipLevelEvent>(0, k + "once", ("ignoreKeys", new[] { k + "once" }), ("partyMember", member), ("frienshipLevel", 4)),
            }));
            bool[] Set() => new[] { "gated", "cave", "once" }.Select(key => UnlockManager.Unlocked(k + key)).ToArray();
            Assert.Equal(new[] { false, false, false }, Set());
            // On the first run only the once event runs, setting its key and friendship 4.
            handler.RunEvents();
            Assert.Equal(new[] { false, false, true }, Set());
            // Friendship is reset and the gate key is set. The second run now runs gated but skips
            // once, whose key is already set, so friendship stays 0; cave still never runs.
            member.FriendshipLevel = 0;
            UnlockManager.Unlock(k + "gate");
            handler.RunEvents();
            Assert.Equal(new[] { true, false, true }, Set());
            Assert.Equal(0, member.FriendshipLevel);
        }

        [Fact]
        public void APressWhileTypingFinishesTheScreenTheNextGoesOnAndAHiddenNextIgnoresReturn()
        {
            Host.Step(0.5f);
            int done = 0;
            var ui = DialogBox(new GameObject("Dialog"), ("charactersPerSecond", 6f));
            var text = ui.GetComponentsInChildren<Text>(true)[1];
            var next = ui.GetComponentInChildren<Button>();
            // The callback is counted in done and must fire only when the dialog closes after its
            // last screen.
            ui.SetUI(new List<DialogScreen> { new DialogScreen { textKey = "dialog.hello" }, new DialogScreen { textKey = "farewell" } }, () => done++);
            // Return while the first screen is still typing shows the whole text at once instead
            // of moving on.
            Host.PressKey(KeyCode.Return);
            Host.Step(0.5f);
            Assert.Equal("dialog.hello", text.text);
            // Next starts the second screen, which shows "far" at once. The second click completes
            // "farewell" with done still 0, and the third click closes the box and calls the
            // callback once.
            next.onClick.Invoke();
            Assert.Equal("far", text.text);
            next.onClick.Invoke();
            Assert.Equal(("farewell", 0), (text.text, done));
            next.onClick.Invoke();
            Host.Step(0.5f);
            Assert.Equal(1, done);
            Assert.False(ui);

            // With disableNextButton the Next button is inactive, and with isBlockingDialogUI
            // false DialogActive stays false. Without Next, Return does not advance past the first
            // screen even after it has fully typed.
            var silent = DialogBox(new GameObject("Silent"), ("charactersPerSecond", 6f), ("disableNextButton", true), ("isBlockingDialogUI", false));
            silent.SetUI(new List<DialogScreen> { new DialogScreen { textKey = "dialog.hello" }, new DialogScreen { textKey = "farewell" } }, null);
            Assert.False(silent.GetComponentInChildren<Button>());
            Assert.False(DialogUI.DialogActive());
            Host.Step(5, 0.5f);
            Host.PressKey(KeyCode.Return);
            Host.Step(0.5f);
            Assert.Equal("dialog.hello", silent.GetComponentsInChildren<Text>(true)[1].text);
            // The silent box is destroyed directly, then one step runs so any errors from its
            // teardown reach Host.Errors.
            UnityEngine.Object.Destroy(silent.gameObject);
            Host.Step();
            Assert.Empty(Host.Errors);
        }
    }
}

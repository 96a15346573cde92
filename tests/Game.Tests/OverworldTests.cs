using System.Collections.Generic;
using System.Linq;
using Dialog;
using I2.Loc;
using Library.UI;
using Overworld.TopDownCharacterControls;
using Overworld.TopDownCharacterControls.Clickables;
using Overworld.UI;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class OverworldTests : HostTest
    {
        readonly Texture2D normal = new Texture2D(), interactable = new Texture2D(), enemy = new Texture2D();

        // A box collider at (x, y) with a tag, as the scene holds walkable ground, NPCs and enemies.
        static GameObject Thing(string name, string tag, float x, float y, float z = 0f)
        {
            var go = new GameObject(name) { tag = tag };
            go.transform.position = new Vector3(x, y, z);
            go.AddComponent<Collider>();
            return go;
        }

        // The player at the origin on a wide ground (its top at z = 0), seen by a camera in front of it.
        GameObject Player()
        {
            EscapeToBack.uis.Clear();
            var camera = new GameObject("Camera");
            camera.transform.position = new Vector3(0, 0, -10);
            Thing("Ground", "Ground", 0, 0, 0.5f).GetComponent<Collider>().size = new Vector3(100, 100, 1);
            var player = Thing("Player", "Player", 0, 0);
            Host.Add<NavMeshAgent>(player, ("speed", 60f));
            player.AddComponent<Rigidbody>();
            Host.Add<PlayerController>(player, ("aimCamera", camera.AddComponent<Camera>()),
                ("defaultCursor", normal), ("interactableCursor", interactable), ("enemyCursor", enemy));
            return player;
        }

        // A dialog box as its prefab holds it: four portraits, a name under its parent, the text, Next under a parent, a background.
        static DialogUI DialogBox(GameObject root, params (string, object)[] fields)
        {
            GameObject Child(string name, GameObject parent)
            {
                var go = new GameObject(name);
                go.transform.SetParent(parent.transform, false);
                return go;
            }
            Text Label(string name, GameObject parent)
            {
                var text = Child(name, parent).AddComponent<Text>();
                text.gameObject.AddComponent<Localize>();
                return text;
            }
            var nameParent = Child("NameParent", root);
            var parts = new (string, object)[]
            {
                ("characterPortraits", Enumerable.Range(0, 4).Select(i => Child("Portrait", root).AddComponent<Image>()).ToList()),
                ("nameParent", nameParent.transform), ("nameField", Label("Name", nameParent)), ("dialogField", Label("Text", root)),
                ("nextButton", Child("Next", Child("NextParent", root)).AddComponent<Button>()),
                ("backGroundImage", Child("Background", root).AddComponent<Image>()),
            };
            return Host.Add<DialogUI>(root, parts.Concat(fields).ToArray());
        }

        [Fact]
        public void PlayerWalksWhereHeldStopsInAMenuAndOpensAClickableInRange()
        {
            var player = Player();
            var menuPrefab = Host.Prefab("NpcMenu");
            var buttons = new GameObject("Buttons");
            buttons.transform.SetParent(menuPrefab.transform, false);
            var buttonPrefab = Host.Prefab("MenuButton");
            var label = new GameObject("Label");
            label.transform.SetParent(buttonPrefab.transform, false);
            label.AddComponent<Text>();
            label.AddComponent<Localize>();
            Host.Add<OverworldInteractableMenu>(menuPrefab, ("buttonPrefab", buttonPrefab.AddComponent<Button>()), ("buttonParent", buttons.transform));
            menuPrefab.AddComponent<EscapeToBack>();
            var npc = Host.Add<CreateOverworldInteractableMenuOnClick>(Thing("Npc", "Interactable", 3, 0), ("distance", 4f), ("menuPrefab", menuPrefab));
            int talked = 0;
            npc.Actions.Add(() => talked++);
            npc.ButtonNames.Add("menu.talk");

            Host.MousePosition = new Vector3(1, 2, 0);
            Host.PressMouse(0, true);
            Host.Step(5);
            Assert.Equal(new Vector3(1, 2, 0), player.transform.position);
            Assert.Same(normal, Cursor.current);

            Host.ReleaseMouse(0);
            Host.MousePosition = new Vector3(3, 0, 0);
            Host.Step();
            Assert.Same(interactable, Cursor.current);
            Host.PressMouse(0);
            Host.Step();
            var menu = EscapeToBack.newestUiObject;
            Assert.Equal(new[] { "menu.talk", "menu.exit" }, menu.GetComponentsInChildren<Text>().Select(t => t.text));
            Assert.Same(normal, Cursor.current);

            Host.MousePosition = new Vector3(-5, 0, 0);
            Host.PressMouse(0, true);
            Host.Step(3);
            Assert.Equal(new Vector3(1, 2, 0), player.transform.position);
            var menuButtons = menu.GetComponentsInChildren<Button>();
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
            Host.Add<OpenCloseMenuOnClick>(Thing("Sign", "Interactable", 2, 0), ("distance", 3f), ("menuPrefab", signMenu));
            Host.Add<CreateOverworldInteractableMenuOnClick>(Thing("Npc", "Interactable", -10, 0), ("distance", 3f), ("menuPrefab", Host.Prefab("NpcMenu")));
            Thing("Wolf", "Enemy", -10, 8);

            Host.MousePosition = new Vector3(2, 0, 0);
            Host.PressMouse(0);
            Host.Step();
            Assert.Equal("SignMenu(Clone)", EscapeToBack.newestUiObject.name);
            Host.PressKey(KeyCode.Escape);
            Host.Step();
            Assert.Empty(EscapeToBack.uis);

            Host.MousePosition = new Vector3(-10, 0, 0);
            Host.PressMouse(0);
            Host.Step(12);
            Assert.Equal(new Vector3(-10, 0, -0.5f), player.transform.position);
            Assert.Same(interactable, Cursor.current);
            Assert.Empty(EscapeToBack.uis);

            Host.MousePosition = new Vector3(-10, 8, 0);
            Host.PressMouse(0);
            Host.Step(9);
            Assert.Same(enemy, Cursor.current);
            Assert.Equal(new Vector3(-10, 8, -0.5f), player.transform.position);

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
            cutscene.DialogScreens = new List<DialogScreen>
            {
                new DialogScreen { characterNameKey = "characterName.MC", textKey = "dialog.hello", backGroundImage = room, characterPortraits = new[] { null, face, null, null } },
                new DialogScreen { characterNameKey = "", textKey = "farewell" },
            };
            Host.Step(0.5f);
            var ui = DialogBox(new GameObject("Dialog"), ("defaultCutscene", cutscene), ("charactersPerSecond", 6f));
            var texts = ui.GetComponentsInChildren<Text>(true);
            var images = ui.GetComponentsInChildren<Image>(true);
            Assert.True(DialogUI.DialogActive());
            Assert.Equal(("characterName.MC", "dia"), (texts[0].text, texts[1].text));
            Assert.Equal(new[] { false, true, false, false, true }, images.Select(i => i.gameObject.activeSelf));
            Assert.Equal((face, room), (images[1].sprite, images[4].sprite));

            Host.MousePosition = new Vector3(20, 0, 0);
            Host.PressMouse(0, true);
            Host.Step(4, 0.5f);
            Assert.Equal("dialog.hello", texts[1].text);
            Assert.Equal(Vector3.zero, player.transform.position);
            Host.PressKey(KeyCode.Return);
            Host.Step(0.5f);
            Assert.Equal("far", texts[1].text);
            Assert.False(texts[0].transform.parent.gameObject.activeSelf);
            Assert.All(images, i => Assert.False(i.gameObject.activeSelf));

            Host.Step(4, 0.5f);
            ui.GetComponentInChildren<Button>().onClick.Invoke();
            Host.Step(0.5f);
            Assert.False(ui);
            Assert.False(DialogUI.DialogActive());
            Host.Step(2, 0.5f);
            Assert.Equal(new Vector3(20, 0, 0), player.transform.position);
            Assert.Empty(Host.Errors);
        }
    }
}

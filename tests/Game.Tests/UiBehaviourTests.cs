/*
 * Tests shared UI and visual components by adding them to bare GameObjects and stepping frames
 * through Host. The tests cover the EscapeToBack menu stack with its escape handling, back buttons
 * and confirmation popups, and search input that holds escape back while typing. They also cover
 * timed movement, colour and particle components, checked against values traced frame by frame.
 * EscapeToBack.uis and UserTextField.IsTyping are static, so the menu tests clear them first.
 * Child comes from PauseAndStatusTests through the static import.
 */
using System.Collections.Generic;
using System.Linq;
using CombatSystem.UI;
using CombatSystem.Units;
using CombatSystem.Units.UnitComponents;
using I2.Loc;
using Library;
using Library.Art;
using Library.Localization;
using Library.Transforms;
using Library.UI;
using Test;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.PauseAndStatusTests;

namespace Game.Tests
{
    public class UiBehaviourTests : HostTest
    {
        /// <summary>
        /// Menus in these tests also close on Tab. With hide set, a menu is deactivated instead of
        /// destroyed when backed out of.
        /// </summary>
        static EscapeToBack Menu(string name, bool hide = false) =>
            Host.Add<EscapeToBack>(new GameObject(name), ("hide", hide), ("additionalBackingKeys", new[] { KeyCode.Tab }));

        [Fact]
        public void GlobalLocalizeServesAnAwakeCallerAndSearchBarReportsTypedTextAndHoldsBackEscape()
        {
            // Static state that earlier tests may have left behind.
            EscapeToBack.uis.Clear();
            UserTextField.IsTyping = false;
            var localize = new GameObject("GlobalLocalize");
            localize.AddComponent<Localize>();
            var text = localize.AddComponent<Text>();
            localize.AddComponent<GlobalLocalize>();
            var menu = Menu("Inventory");
            var input = Child<InputField>(menu.gameObject, "Search");
            var bar = Host.Add<SearchBar>(input.gameObject, ("searchBar", input));
            // GlobalLocalize is added before the SearchBar, which uses it while still in Awake.
            // The term is not resolved, so both the label and the input show "searchBar.search".
            Assert.Equal(("searchBar.search", "searchBar.search"), (text.text, input.text));

            var changes = new List<string>();
            // Text changes are reported to subscribers through OnTextChange.
            bar.OnTextChange += changes.Add;
            Host.Step();
            input.Select();
            Host.Step();
            input.text = "Iron Ore";
            Host.PressKey(KeyCode.Escape);
            Host.Step();
            // Changes come as "" then the typed text in lower case. While the field is being typed
            // in, Escape leaves the menu open.
            Assert.Equal(new[] { "", "iron ore" }, changes);
            Assert.Same(menu.gameObject, EscapeToBack.newestUiObject);

            // Selecting another control ends typing, so the next Escape closes the menu.
            Child<Button>(menu.gameObject, "Sort").Select();
            Host.Step();
            Host.PressKey(KeyCode.Escape);
            Host.Step();
            // The field itself keeps the original casing.
            Assert.Equal(("Iron Ore", false), (input.text, (bool)menu));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void EscapeBackButtonsConfirmationAndHoverAnswerTheNewestMenu()
        {
            EscapeToBack.uis.Clear();
            UserTextField.IsTyping = false;
            int escapes = 0;
            var node = Menu("Node", hide: true);
            node.OnEscape += () => escapes++;
            var popup = Menu("Popup");
            // Tab closes the popup, which is destroyed because hide is false, and node becomes
            // newest again.
            Host.PressKey(KeyCode.Tab);
            Host.Step();
            Assert.False(popup);
            Assert.Same(node.gameObject, EscapeToBack.newestUiObject);
            // On a hiding menu, Escape raises OnEscape, deactivates the object instead of
            // destroying it, and removes it from uis.
            Host.PressKey(KeyCode.Escape);
            Host.Step();
            Assert.Equal((1, false, 0), (escapes, node.gameObject.activeSelf, EscapeToBack.uis.Count));

            // Showing node again returns it to the stack.
            node.gameObject.SetActive(true);
            EscapeToBack a = Menu("A"), b = Menu("B");
            // Both newest menus are backed at once. newestUiObject moves on at once, but the
            // objects are gone only after the next frame.
            EscapeToBack.BackMultipleMenus(2);
            Assert.Same(node.gameObject, EscapeToBack.newestUiObject);
            Host.Step();
            Assert.Equal((false, false), ((bool)a, (bool)b));

            // Its owner hides the menu and shows it again, as a menu does while its choice is being targeted.
            var top = Menu("Top");
            node.gameObject.SetActive(false);
            node.gameObject.SetActive(true);
            // Hiding and showing node without a frame between must not change the order in uis.
            Assert.Equal(new[] { top, node }, EscapeToBack.uis);
            node.gameObject.SetActive(false); // hidden by other code: escape goes to the menu under it
            Assert.Same(top.gameObject, EscapeToBack.newestUiObject);
            // Destroyed menus leave uis after a frame.
            Object.Destroy(node.gameObject);
            Object.Destroy(top.gameObject);
            Host.Step();
            Assert.Empty(EscapeToBack.uis);

            // A BackButton on a menu closes it through escape, so OnEscape fires. On a plain
            // object it simply removes it.
            var closable = Menu("Closable");
            closable.OnEscape += () => escapes++;
            var plain = new GameObject("Plain");
            foreach (var ui in new[] { closable.gameObject, plain })
                Host.Add<BackButton>(new GameObject("Back").AddComponent<Button>().gameObject, ("uiToClose", ui)).GetComponent<Button>().onClick.Invoke();
            Host.Step();
            Assert.Equal((2, false, false), (escapes, (bool)closable, (bool)plain));

            var answers = new List<string>();
            // Two popups with the same prompt: the first is answered yes, the second no.
            var popups = new[] { "yes", "no" }.Select(answer =>
            {
                var go = new GameObject("Confirm");
                var confirm = Host.Add<ConfirmationPopup>(go, ("textField", Child<Text>(go, "Text")), ("yesButton", Child<Button>(go, "yes")), ("noButton", Child<Button>(go, "no")));
                confirm.SetUI("popup.sure", () => answers.Add("yes"), () => answers.Add("no"));
                return confirm;
            }).ToList();
            Host.Step();
            Assert.Equal("popup.sure", popups[0].GetComponentInChildren<Text>().text);
            var yes = popups[0].GetComponentsInChildren<Button>()[0];
            var hover = yes.gameObject.AddComponent<OnHoverGeneric>();
            hover.OnHoverEvents += () => answers.Add("hover");
            hover.OnHoverEndEvents += () => answers.Add("leave");
            // Hover start and end reach OnHoverGeneric subscribers before any click.
            Host.PointerEnter(yes.gameObject);
            Host.PointerExit(yes.gameObject);
            yes.onClick.Invoke();
            popups[1].GetComponentsInChildren<Button>()[1].onClick.Invoke();
            Host.Step();
            Assert.Equal(new[] { "hover", "leave", "yes", "no" }, answers);
            // Each popup is removed once answered.
            Assert.Equal((false, false), ((bool)popups[0], (bool)popups[1]));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void WigglesLifetimeFollowingRotationAndVelocityMoveOverFrames()
        {
            var icon = new GameObject("Icon");
            icon.AddComponent<RectTransform>().localPosition = new Vector3(1, 0, 0);
            // Both wiggles move between their start and start plus (0, 2, 0) over lerpTime 1.
            Host.Add<UIWiggle>(icon, ("offset", new Vector3(0, 2, 0)), ("lerpTime", 1f));
            var marker = new GameObject("Marker");
            marker.transform.localPosition = new Vector3(1, 0, 0);
            Host.Add<SimpleWiggle>(marker, ("offset", new Vector3(0, 2, 0)), ("lerpTime", 1f));
            var floating = Host.Add<Lifetime>(new GameObject("FloatingText"), ("lifetime", 2f));
            var target = new GameObject("Player");
            var follower = new GameObject("Camera");
            follower.transform.position = new Vector3(0, 5, -10);
            Host.Add<FollowPosition>(follower, ("target", target.transform));
            var label = new GameObject("Label");
            label.transform.rotation = Quaternion.Euler(30, 0, 0);
            label.AddComponent<KeepWorldRotation>();
            var arrow = Host.Add<SimpleVelocity>(new GameObject("Arrow"), ("velocity", new Vector3(0, 0, 4)));
            Assert.Equal(new Vector3(0, 0, 4), arrow.GetComponent<Rigidbody>().velocity);

            float[] Heights() => new[] { icon.transform.localPosition.y, marker.transform.localPosition.y };
            // At 0.5 s the wiggles are halfway up, so the height is 1. At 1.5 s they are halfway
            // back down, also 1. At 2.25 s they are a quarter into the next rise, 0.5.
            Host.Step(0.5f);
            Assert.Equal(new[] { 1f, 1f }, Heights());
            target.transform.position = new Vector3(3, 0, 0);
            label.transform.rotation = Quaternion.Euler(0, 90, 0);
            Host.Step(1f);
            Assert.Equal(new[] { 1f, 1f }, Heights());
            // The follower keeps its offset, so (0, 5, -10) plus the target at (3, 0, 0) gives (3,
            // 5, -10). The label's world rotation returns to 30 degrees about x. The text with a 2
            // s lifetime is still alive at 1.5 s.
            Assert.Equal((new Vector3(3, 5, -10), Quaternion.Euler(30, 0, 0), true), (follower.transform.position, label.transform.rotation, (bool)floating));
            Host.Step(0.75f);
            Assert.Equal(new[] { 0.5f, 0.5f }, Heights());
            Assert.False(floating);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void RenderersColoursFlashBlinkParticlesAndResolutionChangeOverFrames()
        {
            // Windowed 800x600, which HardSetUI must override to 1920x1080 full screen by the end.
            Screen.SetResolution(800, 600, false);
            Host.Add<HardSetUI>(new GameObject("Settings"));
            var hidden = new GameObject("Hidden");
            hidden.AddComponent<MeshRenderer>();
            // The renderer is off before any frame.
            hidden.AddComponent<DisableRendererOnAwake>();
            var tinted = new GameObject("Tinted");
            tinted.AddComponent<MeshRenderer>();
            Host.Add<MaterialColor>(tinted, ("color", Color.red));
            var flash = new GameObject("Flash").AddComponent<MeshRenderer>();
            Host.Add<MaterialColorWithFlash>(flash.gameObject, ("color", Color.black), ("flashColor", Color.white), ("interpolateTimer", 2f));
            var icon = new GameObject("Icon").AddComponent<Image>();
            var blink = Host.Add<BlinkIconColors>(icon.gameObject, ("color1", Color.black), ("color2", Color.white));
            Assert.Equal((false, Color.red, Color.black), (hidden.GetComponent<Renderer>().enabled, tinted.GetComponent<Renderer>().material.color, flash.material.color));

            blink.Restart();
            float[] Greys() => new[] { flash.material.color.r, icon.color.r };
            // The flash moves between black and white over 2 s: 0.25 s gives 0.125, 1.25 s gives
            // 0.625, and 2.25 s gives 0.875 on the way back. The blink uses 1 s: 0.25, then 0.75,
            // then 0.25.
            Host.Step(0.25f);
            Assert.Equal(new[] { 0.125f, 0.25f }, Greys());
            Host.Step(1f);
            Assert.Equal(new[] { 0.625f, 0.75f }, Greys());
            Host.Step(1f);
            Assert.Equal(new[] { 0.875f, 0.25f }, Greys());
            // Stops blinking and leaves the icon at color1, black.
            blink.DisableAndReset();
            Host.Step(1f);
            Assert.Equal(Color.black, icon.color);
            Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));

            var particles = Host.Prefab("TurnParticles");
            particles.AddComponent<ParticleSystem>();
            var unit = new GameObject("Unit");
            unit.AddComponent<StatsComponent>();
            Host.Add<HealthComponent>(unit, ("currentHealth", 10));
            var turns = unit.AddComponent<TurnTakingComponent>();
            // The indicator spawns the particle prefab under the unit, where
            // GetComponentInChildren finds it.
            Host.Add<CharacterTurnIndicatorParticles>(unit, ("particlePrefab", particles));
            int ended = 0;
            turns.TakeTurn(() => ended++);
            var system = unit.GetComponentInChildren<ParticleSystem>();
            system.Play();
            // Ending the turn runs the callback once and stops the particles.
            turns.EndTurn();
            Assert.Equal((1, false), (ended, system.isPlaying));
            // The stopped system still exists after 9 s and is gone by 11 s.
            Host.Step(9f);
            Assert.True(system);
            Host.Step(2f);
            Assert.False(system);
            Assert.Empty(Host.Errors);
        }
    }
}

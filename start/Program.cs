using System;
using System.Linq;
using CombatSystem;
using CombatSystem.UI;
using CombatSystem.Units;
using CombatSystem.Units.UnitComponents;
using UnityEngine;

namespace Start
{
    // Loads the combat test scene, presses B and plays the battle as a player would: on each player turn Attack,
    // then a click on the first living enemy. Prints the game's log and every unit's HP after each turn.
    public static class Program
    {
        const int MaxFrames = 2000;

        public static int Main()
        {
            var scene = new CombatTestScene();
            Host.Step();
            Host.PressKey(KeyCode.B);
            Host.Step();

            Team players = scene.Handler.Players, enemies = scene.Handler.Enemies;
            var units = players.UnitInstances.Concat(enemies.UnitInstances).Select(unit => (unit.name, health: unit.GetComponent<HealthComponent>())).ToList();
            foreach (var unit in units)
            {
                unit.health.GetComponent<TurnTakingComponent>().OnTurnEnd += u =>
                    Console.WriteLine("HP: " + string.Join(", ", units.Select(each => each.name + " " + each.health.CurrentHealth + "/" + each.health.CurrentMaxHealth)));
            }

            for (int frame = 0; frame < MaxFrames && scene.Handler != null; frame++)
            {
                var menu = scene.Hud.GetComponentInChildren<PlayerCombatUI>();
                if (menu != null)
                {
                    menu.AttackButton.onClick.Invoke();
                    // A slain enemy leaves its team at once, so the first one left is alive.
                    Host.MousePosition = enemies.UnitInstances[0].transform.position;
                    Host.PressMouse(0);
                }
                Host.Step();
            }

            if (scene.Handler != null)
            {
                Console.WriteLine("The battle did not end within " + MaxFrames + " frames.");
                return 1;
            }
            Console.WriteLine(enemies.UnitInstances.Count == 0 ? "Outcome: the players won." : "Outcome: the enemies won.");
            return 0;
        }
    }
}

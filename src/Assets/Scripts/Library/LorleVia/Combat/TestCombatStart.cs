/*
 * Debug starter for combat. Pressing B refreshes the current stats of every non-null character in
 * both inspector lists, wraps the lists in two new Teams and gives them to the handler. It then
 * initializes and starts combat with no encounter object.
 */
using CombatSystem.Encounters;
using System.Collections.Generic;
using UnityEngine;
using Characters;

namespace CombatSystem
{
    public class TestCombatStart : MonoBehaviour
    {
        public List<Character> PlayerCharacters;
        public List<Character> EnemyChracters;

        [SerializeField]
        private TurnOrderHandler handler;

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.B))
            {
                var teamOne = new Team();
                var teamTwo = new Team();

                foreach(var character in PlayerCharacters)
                {
                    character?.SetCurrentStats();
                }

                foreach(var character in EnemyChracters)
                {
                    character?.SetCurrentStats();
                }

                // The lists are shared by reference, not copied.
                teamOne.UnitCharacters = PlayerCharacters;
                teamTwo.UnitCharacters = EnemyChracters;
                handler.Players = teamOne;
                handler.Enemies = teamTwo;
                // With a null encounter, the handler's win, loss and flee callbacks are skipped
                // through its null-conditional calls.
                handler.InitCombat(null);
                handler.StartCombat();
                // Removes only this component, so B starts combat once.
                Destroy(this);
                return;
            }
        }
    }
}

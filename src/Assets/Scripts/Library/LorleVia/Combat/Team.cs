/*
 * Holds one side of a combat: the characters to field, the GameObjects spawned from them, which
 * spawned units are dead, and a synergy. Initialize spawns each non-null character at the next
 * free spawn transform, links its TeamComponent to this team and the enemy team, applies the
 * character's data and records the instance. GetRandomAliveUnit picks among the instances that are
 * not in the dead list.
 */
using System.Collections.Generic;
using UnityEngine;
using Characters;
using CombatSystem.Units.UnitComponents;

namespace CombatSystem
{
    public class Team : ScriptableObject
    {
        private List<Character> unitCharacters = new List<Character>();
        public List<Character> UnitCharacters
        {
            get { return unitCharacters; }
            set { unitCharacters = value; }
        }
        private List<GameObject> unitInstances = new List<GameObject>();
        public List<GameObject> UnitInstances
        {
            get { return unitInstances; }
            set { unitInstances = value; }
        }
        private List<GameObject> deadUnitInstances = new List<GameObject>();
        public List<GameObject> DeadUnitInstances
        {
            get { return deadUnitInstances; }
            set { deadUnitInstances = value; }
        }
        private Synergy currentSynergy;
        public Synergy CurrentSynergy
        {
            get { return currentSynergy; }
            set { currentSynergy = value; }
        }

        /// <summary>
        /// Copies the instances and strips the dead ones, then picks uniformly. At least one living
        /// unit must exist, because indexing an empty list throws.
        /// </summary>
        public GameObject GetRandomAliveUnit()
        {
            List<GameObject> AliveUnits = new List<GameObject>();
            AliveUnits.AddRange(UnitInstances);

            foreach(var unit in DeadUnitInstances)
            {
                AliveUnits.Remove(unit);
            }

            return AliveUnits[Random.Range(0, AliveUnits.Count)];
        }

        /// <summary>
        /// Create unitInstances from unitCharacters
        /// </summary>
        public List<GameObject> Initialize(List<Transform> spawnPositions, Team enemyTeam)
        {
            // The copy is consumed instead of the caller's list. A null character is skipped
            // without using a position, so characters [A, null, B] take positions 0 and 1.
            var freeSpawnPositions = new List<Transform>(spawnPositions);

            foreach (Character character in UnitCharacters)
            {
                if (character != null)
                {
                    // There must be at least as many spawn positions as non-null characters, or
                    // this index fails.
                    var spawnPosition = freeSpawnPositions[0];
                    freeSpawnPositions.Remove(spawnPosition);

                    var unitInstance = Instantiate(character.CombatPrefab, spawnPosition.position, spawnPosition.rotation);
                    unitInstance.name = character.CharacterNameKey;

                    // Parenting under the spawn point makes the unit move with that transform.
                    unitInstance.transform.parent = spawnPosition;

                    unitInstance.GetComponent<TeamComponent>().OurTeam = this;
                    unitInstance.GetComponent<TeamComponent>().EnemyTeam = enemyTeam;

                    character.ApplyToUnit(unitInstance);
                    UnitInstances.Add(unitInstance);
                }
            }

            // Returns the UnitInstances list itself, and new spawns are appended after any
            // instances already in it.
            return UnitInstances;
        }

    }
}

/*
 * Marks a player unit as dead instead of destroying it. On death, the unit is added once to its
 * team's DeadUnitInstances and its model is turned black, with the old color saved first. OnRevive
 * removes it from that list and restores the saved color.
 */
using Library.Art;
using Characters;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.UnitComponents
{
    public class PlayerDeathComponent : MonoBehaviour
    {
        Color savedColor;

        private void Awake()
        {
            HealthComponent health = GetComponent<HealthComponent>();
            health.OnDeath += OnDeath;
        }

        private void OnDeath()
        {
            if (!GetComponent<TeamComponent>().OurTeam.DeadUnitInstances.Contains(gameObject))
            {
                GetComponent<TeamComponent>().OurTeam.DeadUnitInstances.Add(gameObject);
            }
            // Only Color is saved, so after OnRevive both Color and FlashColor take that single
            // value.
            savedColor = GetComponentInChildren<MaterialColorWithFlash>().Color;
            GetComponentInChildren<MaterialColorWithFlash>().Color = Color.black;
            GetComponentInChildren<MaterialColorWithFlash>().FlashColor = Color.black;
        }

        private void OnRevive()
        {
            GetComponent<TeamComponent>().OurTeam.DeadUnitInstances.Remove(gameObject);
            GetComponentInChildren<MaterialColorWithFlash>().Color = savedColor;
            GetComponentInChildren<MaterialColorWithFlash>().FlashColor = savedColor;
        }
    }
}

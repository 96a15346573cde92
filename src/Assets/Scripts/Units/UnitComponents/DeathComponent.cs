/*
 * Removes a unit from play when its HealthComponent reports death. It drops the GameObject from
 * its team's UnitInstances and from the parent TurnOrderHandler's AllUnits, then destroys it. A
 * HealthComponent must exist at Awake, and a TeamComponent and parent TurnOrderHandler at death.
 */
using Characters;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.UnitComponents
{
    public class DeathComponent : MonoBehaviour
    {
        private void Awake()
        {
            HealthComponent health = GetComponent<HealthComponent>();
            health.OnDeath += OnDeath;
        }

        private void OnDeath()
        {
            if (GetComponent<TeamComponent>().OurTeam.UnitInstances.Contains(gameObject))
            {
                GetComponent<TeamComponent>().OurTeam.UnitInstances.Remove(gameObject);
            }
            if (GetComponentInParent<TurnOrderHandler>().AllUnits.Contains(gameObject))
            {
                GetComponentInParent<TurnOrderHandler>().AllUnits.Remove(gameObject);
            }
            Destroy(gameObject);
        }
    }
}

/*
 * Stores which Team a unit belongs to and which team it fights; both are assigned from outside.
 */
using UnityEngine;

namespace CombatSystem.Units.UnitComponents
{
    public class TeamComponent : MonoBehaviour
    {
        Team ourTeam;
        Team enemyTeam;

        public Team OurTeam { get => ourTeam; set => ourTeam = value; }
        public Team EnemyTeam { get => enemyTeam; set => enemyTeam = value; }
    }
}

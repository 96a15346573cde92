/*
 * Spawns a particle prefab under this unit when its turn starts, and when the turn ends, stops
 * every particle system in it and destroys it ten seconds later.
 */
using CombatSystem.Units;
using UnityEngine;

namespace CombatSystem.UI
{
    public class CharacterTurnIndicatorParticles : MonoBehaviour
    {
        [SerializeField] private GameObject particlePrefab;
        private GameObject particleInstance;

        private void Awake()
        {
            TurnTakingComponent turnTaking = GetComponent<TurnTakingComponent>();

            turnTaking.OnTurnStart += MakeParticles;
            turnTaking.OnTurnEnd += DestroyParticles;
        }

        private void MakeParticles(GameObject obj) => particleInstance = Instantiate(particlePrefab, this.transform);

        private void DestroyParticles(GameObject obj)
        {
            foreach (var system in particleInstance.GetComponentsInChildren<ParticleSystem>())
            {
                system.Stop();
            }
            // The delay lets particles that were already emitted fade out instead of vanishing at
            // once.
            Destroy(particleInstance, 10f);
        }
    }
}

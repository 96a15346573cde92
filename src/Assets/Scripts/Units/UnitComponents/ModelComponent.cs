/*
 * Spawns the character's model prefab as a child at Start, if it has one; the character must
 * already be set by then.
 */
using Characters;
using UnityEngine;

namespace CombatSystem.Units.UnitComponents
{
    public class ModelComponent : MonoBehaviour
    {
        GameObject instance;

        private void Start()
        {
            var prefab = GetComponent<CharacterComponent>().OurCharacter.ModelPrefab;
            if (prefab != null)
            {
                instance = Instantiate(prefab, transform);
            }
        }
    }
}

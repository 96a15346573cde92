/*
 * Spawns a prefab as a child of this object, at its position and rotation, and spawns again after
 * respawnTime seconds. With waitTillDestroyed set, the timer only runs while the last spawned
 * instance is gone, so the next spawn comes respawnTime seconds after it is destroyed. Without it,
 * spawns keep coming at a fixed rate.
 */
using UnityEngine;

namespace Overworld.EnvironmentBehaviour
{
    public class SimpleRespawner : MonoBehaviour
    {
        [SerializeField] GameObject prefab;
        [SerializeField] float respawnTime;
        [SerializeField] bool waitTillDestroyed;
        [SerializeField] private bool spawnOnAwake;

        GameObject instance;
        float timer;

        private void Awake()
        {
            if(spawnOnAwake)
            {
                Spawn();
            }
        }

        void Update()
        {
            // A destroyed Unity object compares equal to null here, so destroying the instance
            // restarts the count. The timer is not reset at that point and keeps the value it had
            // when the instance was spawned.
            if(!waitTillDestroyed || instance == null)
            {
                timer += Time.deltaTime;
            }
            if(timer >= respawnTime)
            {
                Spawn();
            }
        }

        private void Spawn()
        {
            instance = Instantiate(prefab, transform.position, transform.rotation);
            instance.transform.parent = transform;
            // Resetting here means each spawn, including the one in Awake, starts a fresh wait.
            timer = 0f;
        }
    }
}

/*
 * Walks a NavMeshAgent around the path points in a loop and waits waitTime at each one. Awake
 * warps the agent onto the first point and sends it toward the second.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace Overworld.EnemySupport
{
    public class PatrolUnit : MonoBehaviour
    {
        [SerializeField] List<Transform> path;
        [SerializeField] float waitTime;

        int index;
        float waitTimer;
        bool moving;

        private void Awake()
        {
            GetComponent<NavMeshAgent>().Warp(path[0].position);
            GoNext();
        }

        private void Update()
        {
            // Counts down every frame, even while moving. The value only matters once arrival
            // resets it to waitTime.
            waitTimer -= Time.deltaTime;
            // Arrival means being within 1 unit of the current point, measured directly rather
            // than along the path.
            if(moving && Vector3.Distance(transform.position, path[index % path.Count].position) < 1f)
            {
                moving = false;
                waitTimer = waitTime;
            }
            if(!moving && waitTimer <= 0)
            {
                GoNext();
            }
        }

        void GoNext()
        {
            // The index grows without limit and the modulo wraps it. With 3 points the targets go
            // 1, 2, 0, 1, and so on. With one point, the destination stays that point.
            index++;
            GetComponent<NavMeshAgent>().destination = path[index % path.Count].position;
            moving = true;
        }
    }
}

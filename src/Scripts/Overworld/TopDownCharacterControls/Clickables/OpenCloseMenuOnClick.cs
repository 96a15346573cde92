/*
 * A clickable that instantiates a menu prefab when the clicker is within range, and stores the
 * done callback. Each click in range makes a new menu instance.
 */
using UnityEngine;
using System;

namespace Overworld.TopDownCharacterControls.Clickables
{
    public class OpenCloseMenuOnClick : MonoBehaviour, IOverlworldClickable
    {
        [SerializeField] private float distance = 100000;

        [SerializeField]
        private GameObject menuPrefab;
        private GameObject menuInstance;
        private Action whenDoneCallback;
        public bool Click(GameObject player, Action onDone)
        {
            bool inRange = (player.transform.position - transform.position).sqrMagnitude < distance * distance;
            if (inRange)
            {
                menuInstance = Instantiate(menuPrefab);
                whenDoneCallback = onDone;
            }
            // An out-of-range click returns false, so PlayerController goes on to check farther
            // hits.
            return inRange && menuInstance != null;
        }
    }
}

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
            if ((player.transform.position - transform.position).sqrMagnitude < distance * distance)
            {
                menuInstance = Instantiate(menuPrefab);
                whenDoneCallback = onDone;
            }
            return menuInstance != null;
        }
    }
}

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Overworld.UI
{
    public class OverworldInteractableMenu : MonoBehaviour
    {
        /// <summary>
        /// One button per action, labelled with the term of the same index
        /// </summary>
        public void SetUI(List<UnityAction> actions, List<string> buttonNames)
        {
            throw new System.NotImplementedException();
        }
    }
}

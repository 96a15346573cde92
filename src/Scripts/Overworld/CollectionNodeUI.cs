using System.Collections.Generic;
using Synthesis;
using UnityEngine;

namespace Overworld.UI
{
    public class CollectionNodeUI : MonoBehaviour
    {
        /// <summary>
        /// Shows the gathered items to pick up
        /// </summary>
        public void SetUI(List<Item> items)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// True when every item was taken
        /// </summary>
        public bool IsEmpty()
        {
            throw new System.NotImplementedException();
        }
    }
}

using System;
using System.Collections.Generic;
using Synthesis;
using UnityEngine;

namespace Stores.UI
{
    public class StoreUI : MonoBehaviour
    {
        /// <summary>
        /// Shows the items for sale; onBought receives the items bought
        /// </summary>
        public void SetUI(List<Item> items, Action<List<Item>> onBought)
        {
            throw new NotImplementedException();
        }
    }
}

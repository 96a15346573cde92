/*
 * Holds inspector-set id strings, exposed as the same list, not a copy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Unlocks.Tutorials
{
    public class TutorialElement : MonoBehaviour
    {
        [SerializeField]
        private List<string> ignoreIds = new List<string>();

        public List<string> IgnoreIds { get => ignoreIds; }
    }
}

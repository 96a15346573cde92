/*
 * Base component whose static IsTyping flag is shared across all instances.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Library.UI
{
    public class UserTextField : MonoBehaviour
    {
        public static bool IsTyping;
    }
}

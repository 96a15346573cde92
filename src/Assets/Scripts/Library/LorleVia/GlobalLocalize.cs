/*
 * Translates a term through whichever instance awoke last. It assigns the term to the I2 Localize
 * component and returns that object's Text.
 */
using UnityEngine;
using UnityEngine.UI;
using Characters;
using I2.Loc;

namespace Library.Localization
{
    public class GlobalLocalize : MonoBehaviour
    {
        private static GlobalLocalize instance;

        private void Awake() {
            instance = this;
        }

        public static string Localize(string input)
        {
            // An instance must have awoken first, and the returned value is whatever the Text
            // holds right after the term is set.
            instance.GetComponent<Localize>().Term = input;
            return instance.GetComponent<Text>().text;
        }
    }
}

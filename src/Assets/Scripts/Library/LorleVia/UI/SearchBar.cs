/*
 * Runs a search InputField that shows a localized placeholder as its real text. The placeholder is
 * cleared on focus and restored when the field loses focus while empty. Each frame whose text
 * differs from both the placeholder and last frame's text sends it, lowercased, to OnTextChange.
 * The shared IsTyping flag stays up while this field is in use.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


namespace Library.UI
{
    public class SearchBar : UserTextField
    {
        [SerializeField]
        private string defaultTextKey = "searchBar.search";

        [SerializeField]
        private InputField searchBar;

        private string lastFrameSearch;

        private string defaultText;

        private Action<string> onTextChange;

        private bool thisTyping = false;

        public Action<string> OnTextChange
        {
            get { return onTextChange; }
            set { onTextChange = value; }
        }

        public void Awake() {
            defaultText = Library.Localization.GlobalLocalize.Localize(defaultTextKey);
            searchBar.text = defaultText;
        }

        private void Update()
        {
            // Clearing on focus lets the user type without deleting the placeholder first.
            if (searchBar.isFocused && searchBar.text == defaultText)
            {
                searchBar.text = "";
                IsTyping = true;
                thisTyping = true;
            }

            // Clearing on focus also fires this check, so the empty string is sent in that same
            // frame.
            if (searchBar.text != defaultText && searchBar.text != lastFrameSearch)
            {
                onTextChange?.Invoke(searchBar.text.ToLower());
            }

            if (!searchBar.isFocused && searchBar.text == "")
            {
                searchBar.text = defaultText;
            }

            // thisTyping makes this bar lower only the flag it raised itself.
            if (!searchBar.isFocused && thisTyping)
            {
                IsTyping = false;
                thisTyping = false;
            }

            lastFrameSearch = searchBar.text;
        }

        public void Clear()
        {
            searchBar.text = defaultText;
        }
    }
}

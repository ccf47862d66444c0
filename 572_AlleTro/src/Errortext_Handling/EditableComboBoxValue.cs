/*
 * Holds a combo-box cell's display text, an optional list of choices, and a flag telling whether
 * the text is a default. The renderer bolds any value whose flag is false.
 */
using System;
using System.Collections.Generic;

namespace AlleTro.Errortext_Handling
{
    public class EditableComboBoxValue
    {

        private List<String> _items;

        public Boolean IsDefaultValue { get; private set; }

        private String _stText = String.Empty;

        /// <summary>
        /// This constructor leaves _items unset, so Items returns null for values built this way. A
        /// null stText is stored as given, so Text and ToString can return null.
        /// </summary>
        public EditableComboBoxValue(String stText, Boolean isDefaultValue)
        {
            _stText = stText;
            IsDefaultValue = isDefaultValue;
        }

        public EditableComboBoxValue(List<string> items, string stText, bool isDefaultValue)
        {
            _items = items;
            _stText = stText;
            IsDefaultValue = isDefaultValue;
        }

        public List<string> Items
        {
            get
            {
                return _items;
            }
        }

        public String Text
        {
            get
            {
                return _stText;
            }
        }

        public override string ToString()
        {
            return _stText;
        }
    }
}

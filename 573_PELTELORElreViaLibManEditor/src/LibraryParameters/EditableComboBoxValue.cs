/*
 * Holds the text of an editable combo box cell, plus an optional list of choices. ToString returns
 * the text, so a display bound to the object shows it.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters
{
    class EditableComboBoxValue
    {
        private readonly IEnumerable<string> _items;
        private readonly string _stText = string.Empty;

        /// <summary>
        /// With this constructor, Items stays null.
        /// </summary>
        internal EditableComboBoxValue(string stText)
        {
            _stText = stText;
        }

        internal EditableComboBoxValue(IEnumerable<string> items, string stText)
            : this(stText)
        {
            _items = items;
        }

        internal IEnumerable<string> Items
        {
            get { return _items; }
        }

        internal string Text
        {
            get { return _stText; }
        }

        public override string ToString()
        {
            return _stText;
        }
    }
}

/*
 * Cell value for an editable combo box: the shown text, an optional list of choices, and whether
 * the value is a default. The tree table renderer draws default values in regular rather than bold
 * type.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.AutoDeclare
{
    public class EditableComboBoxValue
    {
        List<string> _items;
        public bool IsDefaultValue { get; private set; }

        private string _stText = string.Empty;
        /// <summary>
        /// With this constructor Items stays null.
        /// </summary>
        public EditableComboBoxValue(string stText, bool isDefaultValue)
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

        public List<string> Items { get { return _items; } }
        public string Text { get { return _stText; } }
        public override string ToString()
        {
            return _stText;
        }

    }
}

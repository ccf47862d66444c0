/*
 * Keeps a dialog's named values in memory. SetValue replaces any earlier value under the same
 * name, GetValue returns null for a name never set, and Variables lists the names currently
 * stored.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisualEditor.IntegratedVisu
{
    internal sealed class DialogInterface : IDialogInterface
    {
        #region Implementation

        /// <summary>
        /// Keys are compared ignoring case, so "Speed" and "SPEED" name the same entry.
        /// </summary>
        private Dictionary<String, Object> _values = new Dictionary<String, Object>(StringComparer.OrdinalIgnoreCase);

        #endregion

        #region IDialogInterface Members

        public void SetValue(string stVariableName, object value)
        {
            if (_values.ContainsKey(stVariableName))
            {
                _values.Remove(stVariableName);
            }

            _values.Add(stVariableName, value);
        }

        public object GetValue(string stVariableName)
        {
            object result = null;
            if (_values.ContainsKey(stVariableName))
            {
                result = _values[stVariableName];
            }
            return result;
        }

        public ICollection<string> Variables
        {
            get { return _values.Keys; }
        }

        #endregion
    }
}

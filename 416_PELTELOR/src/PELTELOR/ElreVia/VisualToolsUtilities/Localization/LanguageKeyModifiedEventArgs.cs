/*
 * Holds the event data for a key rename, carrying the old and the new key. Both are asserted
 * non-null in debug builds.
 */
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Localization
{
    internal class LanguageKeyModifiedEventArgs : EventArgs
    {
        private string _oldKey;
        private string _newKey;

        internal LanguageKeyModifiedEventArgs(string oldKey, string newKey)
        {
            Debug.Assert(oldKey != null, "oldKey != null");
            Debug.Assert(newKey != null, "oldKey != null");

            _oldKey = oldKey;
            _newKey = newKey;
        }

        internal string OldKey
        {
            get
            {
                return _oldKey;
            }
        }

        internal string NewKey
        {
            get
            {
                return _newKey;
            }
        }
    }
}

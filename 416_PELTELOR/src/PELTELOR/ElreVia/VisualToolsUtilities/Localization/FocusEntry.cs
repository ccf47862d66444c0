/*
 * Stores a path with an entry type, and optionally a column index, and converts them to and from
 * colon-separated text. SelectionEntry keeps the pair in a KeyIntAsStringTuple, so it writes
 * "path:typeNumber". FocusEntry appends the column to get "path:typeNumber:column".
 * FocusEntry.TryParse first checks for at least three pieces, then lets SelectionEntry.TryParse
 * read the first two and parses the third itself. Parsing problems give null instead of an
 * exception.
 */
using System;
using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Localization
{
    internal class SelectionEntry
    {
        private KeyIntAsStringTuple _dataTuple;

        internal SelectionEntry(string path, EntryType type)
        {
            Debug.Assert(path != null, "path != null");

            _dataTuple = new KeyIntAsStringTuple(path, (int)type);
        }

        internal string Path
        {
            get
            {
                return _dataTuple.StringValue;
            }
        }

        internal EntryType Type
        {
            get
            {
                return (EntryType)_dataTuple.IntValue;
            }
        }

        public override string ToString()
        {
            return _dataTuple.ToString();
        }

        /// <summary>
        /// Returns null when the text lacks two ':'-separated pieces or the second piece is not an
        /// integer. Any exception raised while parsing is also turned into null.
        /// </summary>
        internal static SelectionEntry TryParse(string st)
        {
            try
            {
                KeyIntAsStringTuple data = KeyIntAsStringTuple.TryParse(st);
                if (data != null)
                {
                    // The stored integer is cast back to EntryType without checking that it names
                    // a defined member.
                    return new SelectionEntry(data.StringValue, (EntryType)data.IntValue);
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }
    }

    internal class FocusEntry : SelectionEntry
    {
        private int _columnIndex;

        internal FocusEntry(string path, EntryType type, int columnIndex)
            : base (path, type)
        {
            _columnIndex = columnIndex;
        }

        internal int ColumnIndex
        {
            get
            {
                return _columnIndex;
            }
        }

        /// <summary>
        /// Produces three pieces because the base text already holds "path:typeNumber", for example
        /// "a:2" + ":" + "5" gives "a:2:5".
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + ":" + _columnIndex.ToString();
        }


        /// <summary>
        /// Hides the base TryParse, so which parser runs depends on the static type named at the
        /// call. For "a:2:5" the split gives ["a","2","5"], the path is "a", the type is 2 and the
        /// column is 5. For "a:2" it returns null.
        /// </summary>
        internal static new FocusEntry TryParse(string st)
        {
            try
            {
                string[] items = st.Split(new char[] { ':' });
                if (items.Length >= 3)
                {
                    // The whole string is passed on because the tuple parser reads only the first
                    // two pieces and ignores the column.
                    SelectionEntry selEntry = SelectionEntry.TryParse(st);
                    if (selEntry != null)
                    {
                        return new FocusEntry(selEntry.Path, selEntry.Type, int.Parse (items[2]));
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }
        }
    }
}

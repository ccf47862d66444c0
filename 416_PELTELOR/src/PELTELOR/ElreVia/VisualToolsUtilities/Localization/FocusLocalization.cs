/*
 * Holds a text key with a column index, stored as a KeyIntAsStringTuple, so it is written as
 * "key:column" and read back from that same form.
 */
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Localization
{
    public class FocusLocalization
    {
        private KeyIntAsStringTuple _dataTuple;

        public FocusLocalization (string key, int columnIndex)
        {
            Debug.Assert(key != null, "key != null");

            _dataTuple = new KeyIntAsStringTuple(key, columnIndex);
        }

        internal string Key
        {
            get
            {
                return _dataTuple.StringValue;
            }
        }

        internal int ColumnIndex
        {
            get
            {
                return _dataTuple.IntValue;
            }
        }

        public override string ToString()
        {
            return _dataTuple.ToString();
        }


        /// <summary>
        /// For "Title:3" this gives key "Title" and column 3. For "Title", or "Title:x", or for any
        /// exception, it gives null.
        /// </summary>
        public static FocusLocalization TryParse(string st)
        {
            try
            {
                KeyIntAsStringTuple data = KeyIntAsStringTuple.TryParse(st);
                if (data != null)
                {
                    return new FocusLocalization(data.StringValue, data.IntValue);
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
}

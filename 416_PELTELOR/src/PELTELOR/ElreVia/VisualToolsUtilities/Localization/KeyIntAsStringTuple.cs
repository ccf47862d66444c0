/*
 * Holds an immutable string and integer pair whose text form is "string:int". It is the shared
 * storage and parser behind the selection, focus and localization position types.
 */
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Localization
{
    internal class KeyIntAsStringTuple
    {
        private string _st;
        private int _int;

        internal KeyIntAsStringTuple(string st, int intValue)
        {
            Debug.Assert(st != null, "st != null");
            _st = st;
            _int = intValue;
        }

        internal string StringValue
        {
            get
            {
                return _st;
            }
        }

        internal int IntValue
        {
            get
            {
                return _int;
            }
        }

        public override string ToString()
        {
            return _st + ":" + _int.ToString();
        }

        /// <summary>
        /// Splits on ':' and uses only the first two pieces. So "a:1:9" yields ("a", 1), which is
        /// what FocusEntry relies on to carry a third piece. A single piece returns null. A
        /// non-integer second piece or a null input throws inside the try and also returns null.
        /// </summary>
        internal static KeyIntAsStringTuple TryParse (string st)
        {
            try
            {
                string[] items = st.Split(new char[] { ':' });
                if (items.Length >= 2)
                {
                    return new KeyIntAsStringTuple (items[0], int.Parse(items[1]));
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

/*
 * Holds a language, a row id and a value, set once by the constructor and exposed only through
 * read-only properties, with no setter or other method that changes them.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
    internal class AdditionalLanguageValues
    {
        private string _stLanguage;
        private string _stRowId;
        /// <summary>
        /// Typed as object, so readers must cast it back to whatever type was stored.
        /// </summary>
        private object _value;

        public AdditionalLanguageValues(string stLanguage, string stRowId, object value)
        {
            _stLanguage = stLanguage;
            _stRowId = stRowId;
            _value = value;
        }

        public string Language
        {
            get { return _stLanguage; }
        }

        public string RowId
        {
            get { return _stRowId; }
        }

        public object Value
        {
            get { return _value; }
        }
    }
}

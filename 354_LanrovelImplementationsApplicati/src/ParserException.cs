using System;

namespace Lanrovel.Implementations.ApplicationData
{
    /// <summary>
    /// Carries which parser failed and on which element and attribute, so the caller can report the
    /// exact entry of the package that could not be read.
    /// </summary>
    [Serializable]
    public class ParserException : Exception
    {
        #region Constructor
        /// <summary>
        /// No message is passed to the base exception, so the three properties are the only record
        /// of where parsing failed.
        /// </summary>
        public ParserException(string parserType, string element, string attribute)
        {
            ParserType = parserType;
            Element = element;
            Attribute = attribute;
        }
        #endregion
        #region Public properties
        /// <summary>
        /// The name of the type of the Parser which was unable to parse the data.
        /// </summary>
        public string ParserType { private set; get; }

        /// <summary>
        /// Name of the header tag.
        /// </summary>
        public string Element { private set; get; }

        /// <summary>
        /// Name of the attribute the value of which could not be parsed.
        /// </summary>
        public string Attribute { private set; get; }
        #endregion
    }
}

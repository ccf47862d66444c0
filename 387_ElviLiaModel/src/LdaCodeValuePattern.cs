using System;

namespace ElviLia.Model
{
    /// <summary>
    /// Class representing "CodeValuePattern" element.
    /// </summary>
    public class LDACodeValuePattern : LDAElement
    {
        /// <summary>
        /// The name of the "CodeValuePattern" element.
        /// </summary>
        public const string CodeValuePatternElementName = "CodeValuePattern";

        /// <summary>
        /// The name of the "Code" attribute.
        /// </summary>
        public const string CodeAttributeName = "Code";

        /// <summary>
        /// The name of the "Subcode" attribute.
        /// </summary>
        public const string SubCodeAttributeName = "SubCode";

        /// <summary>
        /// The name of the "Pattern" attribute.
        /// </summary>
        public const string PatternAttributeName = "Pattern";

        #region Constructors

        /// <summary>
        /// Constructs a new empty unnamed <see cref="LDACodeValuePattern"/> element.
        /// </summary>
        /// <param name="parentLdaElement">The parent element of the document.</param>
        public LDACodeValuePattern(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
            // Only the one-argument constructor sets the name to "CodeValuePattern".
            ElementName = CodeValuePatternElementName;
        }

        /// <summary>
        /// Constructs a new empty named <see cref="LDACodeValuePattern"/> element.
        /// </summary>
        /// <param name="parentLdaElement">The parent element of the document.</param>
        /// <param name="name">The name of the element.</param>
        public LDACodeValuePattern(LDAElement parentLdaElement, string name)
            : base(parentLdaElement, name)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets code.
        /// </summary>
        public int Code
        {
            // Int32.Parse throws when the attribute is missing or holds text that is not an
            // integer.
            get { return Int32.Parse(this.GetAttribute(CodeAttributeName), System.Globalization.CultureInfo.InvariantCulture); }
            set { this.SetAttribute(CodeAttributeName, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets subcode.
        /// </summary>
        public int SubCode
        {
            // Same parse rule as Code, and the value is written back with the invariant culture so
            // it reads the same way everywhere.
            get { return Int32.Parse(GetAttribute(SubCodeAttributeName), System.Globalization.CultureInfo.InvariantCulture); }
            set { SetAttribute(SubCodeAttributeName, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets pattern.
        /// </summary>
        public string Pattern
        {
            // The pattern text is stored and returned unchanged; no check is made that it is
            // valid.
            get { return GetAttribute(PatternAttributeName); }
            set { SetAttribute(PatternAttributeName, value); }
        }

        #endregion
    }
}

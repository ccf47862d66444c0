using System.Globalization;

namespace ElviLia.Model
{
    /// <summary>
    /// Class representing "CodeMonitor" element.
    /// </summary>
    public class LDACodeMonitor : LDAMonitorBase
    {
        /// <summary>
        /// The name of the "CodeMonitor" element.
        /// </summary>
        public const string CodeMonitorElementName = "CodeMonitor";

        /// <summary>
        /// The name of the "Code" attribute.
        /// </summary>
        public const string CodeAttributeName = "Code";

        /// <summary>
        /// The name of the "Subcode" attribute.
        /// </summary>
        public const string SubCodeAttributeName = "SubCode";

        /// <summary>
        /// Constructs a new empty unnamed "CodeMonitor" element.
        /// </summary>
        /// <param name="parentLdaElement">The parent element of the document.</param>
        public LDACodeMonitor(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
        }

        /// <summary>
        /// Constructs a new empty named "CodeMonitor" element.
        /// </summary>
        /// <param name="parentLdaElement">The parent element of the document.</param>
        /// <param name="name">The name of the element.</param>
        public LDACodeMonitor(LDAElement parentLdaElement, string name)
            : base(parentLdaElement, name)
        {
        }

        /// <summary>
        /// Get or set "Code" attribute.
        /// </summary>
        public int Code
        {
            // Reads throw when the attribute is absent or not a whole number, because int.Parse is
            // given the raw attribute text.
            get { return int.Parse(this.GetAttribute(CodeAttributeName), CultureInfo.InvariantCulture); }
            // The invariant culture keeps digits and sign the same no matter which culture the
            // document or machine uses.
            set { this.SetAttribute(CodeAttributeName, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Get or set "SubCode" attribute.
        /// </summary>
        public int SubCode
        {
            // Same parse rule as Code: a missing or non-numeric SubCode makes the getter throw.
            get { return int.Parse(GetAttribute(SubCodeAttributeName), CultureInfo.InvariantCulture); }
            set { SetAttribute(SubCodeAttributeName, value.ToString(CultureInfo.InvariantCulture)); }
        }
    }
}

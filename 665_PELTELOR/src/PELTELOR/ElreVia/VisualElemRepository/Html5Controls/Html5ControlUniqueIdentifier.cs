using System;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
    /// <summary>
    /// An object that unique identifies an Html5Control.
    /// </summary>
    public class Html5ControlUniqueIdentifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Html5ControlUniqueIdentifier"/> class.
        /// </summary>
        /// <param name="name">The name of the Html5Control.</param>
        /// <param name="company">The company name of the Html5Control.</param>
        /// <param name="version">The version string of the Html5Control.</param>
        public Html5ControlUniqueIdentifier(string name, string company, string version)
        {
            // All three parts are required because together they identify the control; an empty
            // part throws immediately.
            if (string.IsNullOrEmpty(name)) { throw new ArgumentException("The name must not be null or empty."); }
            if (string.IsNullOrEmpty(company)) { throw new ArgumentException("The company must not be null or empty."); }
            if (string.IsNullOrEmpty(version)) { throw new ArgumentException("The version must not be null or empty."); }

            Name = name;
            Company = company;
            VersionString = version;
        }

        /// <summary>
        /// Gets the name of the Html5Control.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the company name of the Html5Control.
        /// </summary>
        public string Company { get; }

        /// <summary>
        /// Gets the version of the Html5Control.
        /// </summary>
        public string VersionString { get; }
    }
}

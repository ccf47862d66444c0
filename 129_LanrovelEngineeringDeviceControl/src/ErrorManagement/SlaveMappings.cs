namespace Lanrovel.Engineering.Device.ControllerPlatform.Implementations.ErrorManagement
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using System.Xml.XPath;

    using Contracts.Model;

    /// <summary>
    ///     The slave mappings class.
    /// </summary>
    internal class SlaveMappings : ISlaveMappings
    {
        #region Fields

        /// <summary>
        /// Keyed by communication path using the default case-sensitive ordinal comparer.
        /// </summary>
        private readonly Dictionary<string, SlaveMapping> deviceMappings = new Dictionary<string, SlaveMapping>();

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets the <see cref="ISlaveMapping" />.
        /// </summary>
        /// <value>
        ///     The slave mapping.
        /// </value>
        public ISlaveMapping this[string communicationPath] =>
            deviceMappings.ContainsKey(communicationPath) ? deviceMappings[communicationPath] : null;

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Gets the name of the LDP file fpr a given communication path.
        /// </summary>
        /// <param name="communicationPath">
        ///     The communication path.
        /// </param>
        /// <returns>
        ///     The LDP file name.
        /// </returns>
        public string GetLdpFileName(string communicationPath) =>
            deviceMappings.ContainsKey(communicationPath) ? deviceMappings[communicationPath].LdpFileName : null;

        /// <summary>
        ///     Gets the name of the LXD file fpr a given communication path.
        /// </summary>
        /// <param name="communicationPath">
        ///     The communication path.
        /// </param>
        /// <returns>
        ///     The LXD file name.
        /// </returns>
        public string GetLxdFileName(string communicationPath) =>
            deviceMappings.ContainsKey(communicationPath) ? deviceMappings[communicationPath].LxdFileName : null;

        /// <summary>
        /// Determines whether there is a mapping entry with the specified communication path.
        /// </summary>
        /// <param name="communicationPath">
        /// The communication path.
        /// </param>
        /// <returns>
        /// A value indicating whether a mapping with the specified communication path exists.
        /// </returns>
        public bool HasMapping(string communicationPath) => deviceMappings.ContainsKey(communicationPath);

        /// <summary>
        ///     Reads the slave mappings from a file.
        /// </summary>
        /// <param name="mappingFile">
        ///     The file info.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     is thrown when the <paramref name="mappingFile" /> is <see langword="null" />.
        /// </exception>
        /// <exception cref="InvalidDataException">
        ///     is thrown when the slave mappings file contains invalid data.
        /// </exception>
        public void ReadFromFile(FileInfo mappingFile)
        {
            if (mappingFile == null)
            {
                throw new ArgumentNullException(nameof(mappingFile));
            }

            try
            {
                // A missing or malformed file throws here, and the catch below wraps the exception
                // as InvalidDataException.
                var slaveMappings = XDocument.Load(mappingFile.FullName);

                // The root element must be named exactly SlaveMapping, otherwise the whole file is
                // rejected.
                if (slaveMappings.Root?.Name == null || slaveMappings.Root.Name != "SlaveMapping")
                {
                    throw new InvalidDataException("Slave mapping file contains invalid data");
                }

                // The path is relative to the document node, so it matches SlaveDevice children of
                // the root.
                var mappings = slaveMappings.XPathSelectElements("SlaveMapping/SlaveDevice");

                foreach (var element in mappings)
                {
                    var communicationPath = element.Element("CommunicationPath")?.Value;

                    // Entries without a communication path are skipped. A missing LdpFile or
                    // LxdFile element gives a null file name.
                    if (string.IsNullOrEmpty(communicationPath))
                    {
                        continue;
                    }

                    var ldpFile = element.Element("LdpFile")?.Value;
                    var lxdFile = element.Element("LxdFile")?.Value;

                    // When a path appears more than once, the last entry wins. Mappings added
                    // before a later failure are kept.
                    this.deviceMappings[communicationPath] = new SlaveMapping(communicationPath, ldpFile, lxdFile);
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the root check above, surfaces as InvalidDataException
                // with the cause as its inner exception.
                throw new InvalidDataException("Slave mapping file contains invalid data", ex);
            }
        }

        #endregion
    }
}

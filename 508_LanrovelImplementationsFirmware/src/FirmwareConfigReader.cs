namespace Lanrovel.Implementations.Firmware
{
    using Engineering;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Xml;
    using System.Xml.Schema;

    /// <summary>
    /// Container class to hold the results of operations performed in firmware files
    /// </summary>
    internal class ConfigReaderResult
    {
        /// <summary>
        /// Holds always allowed tag if attribute EncodedType is set
        /// </summary>
        public const string NotCare = "Not supported";

        /// <summary>Initializes a new instance of the <see cref="ConfigReaderResult" /> class.</summary>
        /// <param name="configKey">The config key (Element).</param>
        /// <param name="result">result if the element value is filled.</param>
        /// <param name="value">Value of the element.</param>
        public ConfigReaderResult(string configKey, bool result, string value)
        {
            this.ConfigKey = configKey;
            this.Result = result;
            this.Value = value;
        }

        /// <summary>
        /// Gets or sets the config key.
        /// </summary>
        /// <value>The config key.</value>
        public string ConfigKey { get; set; }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        /// <value>The result.</value>
        public bool Result { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value { get; set; }
    }

    /// <summary>Class to read the LFW config file String.</summary>
    internal class FirmwareConfigReader
    {
        /// <summary>Holds results after call to fnctions</summary>
        private readonly Dictionary<string, string> resultDict;

        /// <summary>Errors that may occur during validation of the selected firmware</summary>
        public List<string> Errors;

        /// <summary>Variable to hold reference to tracing instance</summary>
        private static ITracing _tracing;

        /// <summary>
        /// Returns the number of results, can be used to check whether the xml content is valid or not
        /// </summary>
        public int Count
        {
            get
            {
                if (this.resultDict == null)
                {
                    return 0;
                }

                return this.resultDict.Count;
            }
        }

        /// <summary>Initializes a new instance of the <see cref="FirmwareConfigReader" /> class.</summary>
        /// <param name="xmlConfigFile">Path of the config file in xml format</param>
        /// <param name="xmlSchema">The xml Schema</param>
        public FirmwareConfigReader(string xmlConfigFile, string xmlSchema)
        {
            // The tracing instance is static, so every reader construction replaces the one used
            // by the static validation handler.
            _tracing = Engineering.SystemManager.GetTracing(this);

            this.Errors = new List<string>();

            // This first pass only checks well-formedness; any failure returns with resultDict
            // null, so Count reports 0.
            if (!this.CheckWellFormedXml(xmlConfigFile))
            {
                return;
            }

            FileStream fileStreamXmlConfig;
            try
            {
                // A second handle is opened because the well-formedness check closed its own
                // stream.
                fileStreamXmlConfig = File.Open(xmlConfigFile, FileMode.Open, FileAccess.Read);
            }
            catch (Exception)
            {
                return;
            }

            this.resultDict = new Dictionary<string, string>();

            Dictionary<string, XmlNodeType> configList = null;

            XmlReaderSettings xmlSettings = new XmlReaderSettings();
            xmlSettings.ValidationType = ValidationType.None;

            // Element names come only from the parsed schema, so without a schema configList stays
            // null and nothing is read.
            if (!string.IsNullOrEmpty(xmlSchema))
            {
                xmlSettings.ValidationType = ValidationType.Schema;

                xmlSettings.ValidationEventHandler += SchemaValidationEventHandler;
                xmlSettings.Schemas.Add(null, xmlSchema);
                xmlSettings.Schemas.Compile();

                var parser = new SchemaParser();

                // iterate over the compiled schemas
                foreach (XmlSchema schema in xmlSettings.Schemas.Schemas())
                {
                    // With several compiled schemas, only the list from the last one is kept.
                    configList = parser.Parse(schema);
                }
            }

            if (configList == null)
            {
                fileStreamXmlConfig.Close();
                return;
            }

            var configXml = new XmlDocument();
            // A null resolver stops the loader from fetching external entities or DTDs.
            configXml.XmlResolver = null;
            try
            {
                configXml.Load(fileStreamXmlConfig);
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                // The stream is not needed once the document is loaded.
                fileStreamXmlConfig.Close();
            }

            var xmlRoot = configXml.DocumentElement;
            if (xmlRoot == null)
            {
                return;
            }

            // Read child nodes
            if (string.Compare(xmlRoot.Name, "LfwConfig", StringComparison.OrdinalIgnoreCase) != 0)
            {
                return;
            }

            foreach (XmlNode activity in xmlRoot.ChildNodes)
            {
                // do the config settings
                if (configList.ContainsKey(activity.Name) && !this.resultDict.ContainsKey(activity.Name))
                {
                    this.resultDict.Add(activity.Name, activity.InnerText);
                }
            }

            xmlSettings.Reset();
        }

        /// <summary>
        /// Checks whether the Xml file contains is a wellformed-xml file
        /// </summary>
        /// <param name="xmlConfigFile">Xml file to check</param>
        /// <returns>True if the file is a wellformed-xml file, false otherwise</returns>
        private bool CheckWellFormedXml(string xmlConfigFile)
        {
            FileStream fileStreamXmlConfig;
            try
            {
                fileStreamXmlConfig = File.Open(xmlConfigFile, FileMode.Open, FileAccess.Read);
            }
            catch (IOException ioException)
            {
                this.Errors.Add(string.Format(CultureInfo.InvariantCulture, "{0}: {1}", xmlConfigFile, ioException.Message));
                return false;
            }
            catch (UnauthorizedAccessException fileException)
            {
                this.Errors.Add(string.Format(CultureInfo.InvariantCulture, "{0}: {1}", xmlConfigFile, fileException.Message));
                return false;
            }

            var xtr = new XmlTextReader(fileStreamXmlConfig);
            xtr.XmlResolver = null;
            try
            {
                // Reading to the end is the whole check; the first XmlException marks the file as
                // malformed.
                while (xtr.Read())
                {
                }

                xtr.Close();
                fileStreamXmlConfig.Close();
            }
            catch (XmlException e)
            {
                _tracing.Debug("{0}, {1}", xmlConfigFile, e);
                this.Errors.Add(string.Format(CultureInfo.InvariantCulture, "{0}: {1}", xmlConfigFile, e.Message));
                xtr.Close();
                fileStreamXmlConfig.Close();
                return false;
            }

            return true;
        }

        /// <summary>
        /// XmlSchemaValidationEventHandler is a handler responsible for handling the validation errors
        /// </summary>
        /// <param name="sender">Source object</param>
        /// <param name="e">Arguments containing error information</param>
        private static void SchemaValidationEventHandler(object sender, ValidationEventArgs e)
        {
            // Validation problems are only traced, and never stop reading or add to Errors.
            _tracing.Debug("SchemaValidationEventHandler - {0}", e.Exception);
        }

        /// <summary>
        /// Gets firmware parameters for the given element name
        /// </summary>
        /// <param name="elementName">The name of the element to search for</param>
        /// <returns>Results of the search for the given element name</returns>
        public ConfigReaderResult GetFirmwareConfigElement(string elementName)
        {
            if (this.resultDict == null)
            {
                return new ConfigReaderResult(elementName, false, string.Empty);
            }

            try
            {
                if (this.resultDict.ContainsKey(elementName))
                {
                    return new ConfigReaderResult(elementName, true, this.resultDict[elementName]);
                }

                return new ConfigReaderResult(elementName, false, string.Empty);
            }
            catch (ArgumentNullException)
            {
                return new ConfigReaderResult(elementName, false, string.Empty);
            }
            catch (KeyNotFoundException)
            {
                return new ConfigReaderResult(elementName, false, string.Empty);
            }
        }

        /// <summary>
        /// Provide a static method who returns the device section from the config file.
        /// </summary>
        /// <param name="xmlConfigFile">Full file name of the XML config file.</param>
        /// <returns>Content of the attribute section within the DeviceIdentification text</returns>
        public static string GetFormerSectionString(string xmlConfigFile)
        {
            return GetAttributeValue(xmlConfigFile, @"LanrovelSoftwareIdentification", @"EncodedType");
        }

        /// <summary>
        /// Provide a static method who returns the content of config section within the given file.
        /// </summary>
        /// <param name="xmlConfigFile">Full file name of the XML config file.</param>
        /// <returns>Content of the attribute section within the given config file. Returns null if something went wrong.</returns>
        public static string GetConfigType(string xmlConfigFile)
        {
            return GetAttributeValue(xmlConfigFile, @"LfwConfig", @"ConfigType");
        }

        /// <summary>
        /// General method to read information from a given attribute within a given element.
        /// </summary>
        /// <param name="xmlConfigFile">Full file name of the XML config file.</param>
        /// <param name="element">The element in which the attribute should be found.</param>
        /// <param name="attribute">The name of the attribute to find for.</param>
        /// <returns>Content of the given attribute. Returns null if something went wrong.</returns>
        public static string GetAttributeValue(string xmlConfigFile, string element, string attribute)
        {
            // An unreadable file throws from here to the caller, since only XmlException is caught
            // below.
            var sr = new StreamReader(xmlConfigFile);
            var textReader = new XmlTextReader(sr);
            textReader.XmlResolver = null;

            var isFirstElement = false;
            try
            {
                while (textReader.Read())
                {
                    if (textReader.NodeType == XmlNodeType.Element)
                    {
                        if (string.Compare(textReader.Name, @"LfwConfig", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // check if it is the first element and if it is LfwConfig
                            isFirstElement = true;
                        }

                        // The element is matched only after a LfwConfig element has been seen, and
                        // the first match ends the search whether or not it has the attribute.
                        if (isFirstElement && string.Compare(textReader.Name, element, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // If the element has no attributes, the cursor does not move, and the
                            // loop checks the element's own name against the attribute name before
                            // MoveToNextAttribute returns false.
                            textReader.MoveToFirstAttribute();
                            do
                            {
                                if (string.Compare(textReader.Name, attribute, StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    var attributeValue = textReader.Value;
                                    textReader.Close();
                                    sr.Close();
                                    return attributeValue;
                                }
                            }
                            while (textReader.MoveToNextAttribute());

                            textReader.Close();
                            sr.Close();
                            return null;
                        }
                    }
                }

                textReader.Close();
                sr.Close();
                return null;
            }
            catch (XmlException)
            {
                textReader.Close();
                sr.Close();
                return null;
            }
        }
    }
}

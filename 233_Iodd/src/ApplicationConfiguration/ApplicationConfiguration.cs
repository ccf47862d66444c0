/*
 * Loads, validates, copies and writes an application configuration XML document. The document's
 * root carries Format and ReleaseDate attributes, a required IoLinkDevice identifier element, and
 * optional ProcessDataCollectionUsage and PortConfiguration elements. The public static Read
 * checks the file and root attributes, optionally validates against an XSD schema, fills a new
 * instance through the private Read, and then runs Validate against an optional device
 * description. Write builds the same structure in the order the private Read looks it up. Loaded
 * schemas are cached in a static dictionary shared by all instances. ValidationState records which
 * checks have passed on an instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Iodd.Abstractions;

namespace Iodd.ApplicationConfiguration {

    public class ApplicationConfiguration {

        /// <summary>
        /// Three pass flags whose setters are internal, so only this assembly changes them; Read
        /// and Validate set them as each stage succeeds, and the copy constructor copies all three.
        /// </summary>
        public class ValidationStatus {
            public bool ValidatedAgainstXmlSchema { get; internal set; }
            public bool ValidatedAgainstInternalRules { get; internal set; }
            public bool ValidatedAgainstIodd { get; internal set; }

            public ValidationStatus() { }

            public ValidationStatus(ValidationStatus original) {
                ValidatedAgainstXmlSchema = original.ValidatedAgainstXmlSchema;
                ValidatedAgainstInternalRules = original.ValidatedAgainstInternalRules;
                ValidatedAgainstIodd = original.ValidatedAgainstIodd;
            }
        }

        // const definitions
        public const string ConstApplicationConfigurationSchema = "ApplicationConfiguration.xsd";
        /// <summary>
        /// Used by Write as the root element name.
        /// </summary>
        public const string ConstApplicationConfiguration = "ApplicationConfiguration";
        //Attributes
        public const string ConstFormat = "Format";
        /// <summary>
        /// Read requires this root attribute to be non-empty, and the private Read also requires a
        /// yyyy-MM-dd style digit pattern in it.
        /// </summary>
        public const string ConstReleaseDate = "ReleaseDate"; // 2019-02-18
        public const string ConstIoLinkDevice = "IoLinkDevice";
        public const string ConstVendorId = "VendorId";
        public const string ConstDeviceId = "DeviceId";
        public const string ConstProfileRevision = "ProfileRevision";

        // cached xml schemata
        private static readonly Dictionary<string, System.Xml.Schema.XmlSchema> Schemata = new();

        /// <summary>
        /// Format, ReleaseDate and Identifier stay null; ValidationState starts with all three
        /// flags false.
        /// </summary>
        public ApplicationConfiguration() {
            FileInfo = null;

            // initialize internal state
            ValidationState = new ValidationStatus();
        }

        /// <summary>
        /// A null original leaves every property null, ValidationState included. Otherwise FileInfo
        /// gets a new instance from the same path, Format is cloned, Identifier is rebuilt from its
        /// four values, and both parts go through their own copy constructors, so edits to the copy
        /// do not reach the original's parts.
        /// </summary>
        public ApplicationConfiguration(ApplicationConfiguration original) {
            if(original == null) {
                return;
            }

            if(original.FileInfo != null) {
                FileInfo = new FileInfo(original.FileInfo.FullName);
            }

            if(null != original.Format) {
                Format = (Version) original.Format.Clone();
            }

            ReleaseDate = original.ReleaseDate;
            if(null != original.Identifier) {
                Identifier = new CfgIdentifier(original.Identifier.VendorId, original.Identifier.DeviceId, original.Identifier.Revision, original.Identifier.ReleaseDate);
            }

            if(original.PdCollectionUsage != null) {
                PdCollectionUsage = new PdCollectionUsage(original.PdCollectionUsage);
            }

            if(original.PortConfiguration != null) {
                PortConfiguration = new PortConfiguration(original.PortConfiguration);
            }

            if(original.ValidationState != null) {
                ValidationState = new ValidationStatus(original.ValidationState);
            }
        }

        /// <summary>
        /// Format and releaseDate are stored as given without checks; Identifier and both parts
        /// start null.
        /// </summary>
        public ApplicationConfiguration(FileInfo fileInfo, Version format, string releaseDate) {
            // can be null if ApplicationConfiguration is about to be created by a save-new-as or export task
            this.FileInfo = fileInfo;

            Format = format;

            ReleaseDate = releaseDate;

            // initialize internal state
            ValidationState = new ValidationStatus();
        }

        // direct access on dump values

        public FileInfo FileInfo { get; }

        public Version Format { get; }

        public string ReleaseDate { get; }

        /// <summary>
        /// Changed only through SetIdentifier, or set by the copy constructor.
        /// </summary>
        public CfgIdentifier Identifier { get; private set; }

        public PdCollectionUsage PdCollectionUsage { get; set; }

        public PortConfiguration PortConfiguration { get; set; }

        /// <summary>
        /// Get-only reference; the flags inside it change through their internal setters.
        /// </summary>
        public ValidationStatus ValidationState { get; }

        /// <summary>
        /// Order matters: the root attributes are checked first, then XSD validation, then parsing
        /// into the instance, then rule validation. suppressValidation skips both validation stages
        /// and leaves all flags false. A null ioLinkDeviceDescription still runs the internal rules
        /// but skips the identifier match.
        /// </summary>
        public static ApplicationConfiguration Read(FileInfo fileInfo, IoLinkDeviceDescription ioLinkDeviceDescription = null, bool suppressValidation = false) {
            if(fileInfo == null) {
                throw new ArgumentNullException(nameof(fileInfo));
            }

            if(!fileInfo.Exists) {
                throw new FileNotFoundException("File not found", fileInfo.FullName);
            }

            // read XML file
            System.Xml.XmlDocument xmlDocument = new();
            xmlDocument.Load(fileInfo.FullName);

            if(xmlDocument.DocumentElement == null) {
                throw new Exception("Missing DocumentElement");
            }

            string textFormat = xmlDocument.DocumentElement.GetAttribute(ConstFormat);
            if(string.IsNullOrEmpty(textFormat)) {
                throw new Exception("Missing or invalid attribute Format");
            }

            // Version.TryParse needs at least two components, so Format="1" fails here, while
            // "1.0" parses.
            if(!Version.TryParse(textFormat, out Version format)) {
                throw new Exception("Missing or invalid attribute Format");
            }

            string schemaFileName;
            // Only major 1 and minor 0 are accepted, so "1.0" and "1.0.3" select the schema, while
            // "1.1" throws.
            if(format.Major == 1 && format.Minor == 0) {
                schemaFileName = ConstApplicationConfigurationSchema;

            } else {
                throw new Exception("Unsupported file format!");
            }


            // ReleaseDate required
            string textReleaseDate = xmlDocument.DocumentElement.GetAttribute(ConstReleaseDate);
            if(string.IsNullOrEmpty(textReleaseDate)) {
                throw new Exception("Missing or invalid attribute ReleaseDate");
            }

            ApplicationConfiguration applicationConfiguration = new(fileInfo, format, textReleaseDate);
            if(!suppressValidation) {
                // A null result, for example when there is no entry assembly or the XSD file is
                // missing beside it, aborts loading instead of silently skipping validation.
                System.Xml.Schema.XmlSchema schema = GetSchema(schemaFileName);

                if(schema == null) {
                    throw new Exception(schemaFileName + " not found or not loaded successfully");
                }

                // XmlSchemaValidationExceptions can have imprecise descriptions: Let's give the user more positional information, it doesn't hurt the
                // attached inner exception. Do an initial explicit validation in the XSD schema.
                try {
                    xmlDocument.Schemas.Add(schema);
                    // ValidationEventHandler throws on the first reported event, so
                    // ValidatedAgainstXmlSchema is set only when no event occurs.
                    xmlDocument.Validate(ValidationEventHandler);
                    applicationConfiguration.ValidationState.ValidatedAgainstXmlSchema = true;
                } catch(System.Xml.Schema.XmlSchemaValidationException e) {
                    throw new System.Xml.Schema.XmlSchemaValidationException(string.Format("Line {0}, Position {1}: {2}", e.LineNumber, e.LinePosition, e.Message), e);
                }
            }

            // read configuration to internal form
            Read(applicationConfiguration, xmlDocument);

            if(applicationConfiguration == null) {
                throw new Exception("Application configuration could not be loaded.");
            }

            if(!suppressValidation) {
                // perform internal validation
                string validationResult = applicationConfiguration.Validate(ioLinkDeviceDescription);
                if(validationResult != null) {
                    // data validation errors are clear, report them
                    throw new Exception("Validation failed: " + validationResult);
                }
            }

            return applicationConfiguration;
        }

        /// <summary>
        /// Returns null on success or the first error message, checking in this order: the
        /// identifier against the IODD, then process data usage, then port configuration. When an
        /// IODD is given, Identifier must be set. With a null IODD, the process data check receives
        /// a null description. The flags are set only when every check passes, and
        /// ValidatedAgainstIodd only when an IODD was supplied.
        /// </summary>
        public string Validate(IoLinkDeviceDescription ioLinkDeviceDescription) {
            // at first check identifier match
            // a configuration which doesn't match to the IODD is wrong, not to use with the IODD
            if(ioLinkDeviceDescription != null &&
                !Identifier.FitsToIodd(ioLinkDeviceDescription.Identifier)) {
                return "Application configuration does not fit to given Iodd";
            }

            // are there PDs selected?
            if(this.PdCollectionUsage != null) {
                string result = this.PdCollectionUsage.Validate(ioLinkDeviceDescription?.PdCollectionDescription);
                if(result != null) {
                    return result;
                }
            }

            // have device data been edited?
            if(this.PortConfiguration != null) {
                string result = this.PortConfiguration.Validate();
                if(result != null) {
                    return result;
                }
            }

            // internal validation successful
            ValidationState.ValidatedAgainstInternalRules = true;

            if(ioLinkDeviceDescription != null) {
                ValidationState.ValidatedAgainstIodd = true;
            }

            return null;
        }

        /// <summary>
        /// Child elements are written as IoLinkDevice, then ProcessDataCollectionUsage, then
        /// PortConfiguration, the names the private Read selects. Identifier is always written, and
        /// the two parts only when present. The file is overwritten as UTF-8 with tab indents and
        /// CRLF line ends.
        /// </summary>
        public static void Write(ApplicationConfiguration applicationConfiguration, FileInfo fileInfo) {
            // to xml
            if(applicationConfiguration == null) {
                throw new ArgumentNullException(nameof(applicationConfiguration));
            }

            if(fileInfo == null) {
                throw new ArgumentNullException(nameof(fileInfo));
            }

            System.Xml.XmlDocument xmlDocument = new();
            xmlDocument.AppendChild(xmlDocument.CreateXmlDeclaration("1.0", "UTF-8", null));

            System.Xml.XmlElement applicationConfigurationElement = xmlDocument.CreateElement(ConstApplicationConfiguration);
            xmlDocument.AppendChild(applicationConfigurationElement);
            System.Xml.XmlAttribute xmlAttributeFormat = xmlDocument.CreateAttribute(ConstFormat);
            // A null Format falls back to 1.0. ToString(2) keeps major and minor only, so a Format
            // of 1.0.3 is written as "1.0".
            xmlAttributeFormat.Value = null != applicationConfiguration.Format ? applicationConfiguration.Format.ToString(2) : new Version(1, 0).ToString(2);
            applicationConfigurationElement.Attributes.Append(xmlAttributeFormat);

            System.Xml.XmlAttribute xmlAttributeReleaseDate = xmlDocument.CreateAttribute(ConstReleaseDate);
            // An empty or null ReleaseDate is replaced by the current local date in yyyy-MM-dd
            // form, which satisfies the private Read's pattern check.
            xmlAttributeReleaseDate.Value = !string.IsNullOrEmpty(applicationConfiguration.ReleaseDate) ? applicationConfiguration.ReleaseDate : DateTime.Now.ToString("yyyy-MM-dd");
            applicationConfigurationElement.Attributes.Append(xmlAttributeReleaseDate);

            CfgIdentifier.Write(applicationConfiguration.Identifier, xmlDocument, applicationConfigurationElement);

            if(applicationConfiguration.PdCollectionUsage != null) {
                PdCollectionUsage.Write(applicationConfiguration.PdCollectionUsage, xmlDocument, applicationConfigurationElement);
            }

            if(applicationConfiguration.PortConfiguration != null) {
                PortConfiguration.Write(applicationConfiguration.PortConfiguration, xmlDocument, applicationConfigurationElement);
            }

            System.Xml.XmlWriterSettings xmlWriterSettings = new() {
                Encoding = System.Text.Encoding.UTF8,
                Indent = true,
                IndentChars = "\t",
                NewLineChars = "\r\n"
            };
            System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(fileInfo.FullName, xmlWriterSettings);
            xmlDocument.Save(xmlWriter);
            xmlWriter.Flush();
            xmlWriter.Close();
        }

        /// <summary>
        /// Forwards to whichever of the two parts is present; does nothing when both are null.
        /// </summary>
        public void ReInitializeGenericData() {
            PdCollectionUsage?.ReInitializeGenericData();
            PortConfiguration?.ReInitializeGenericData();
        }

        /// <summary>
        /// Expects a document whose root attributes were already checked by the public Read; it
        /// still checks the release date pattern. VendorId and DeviceId must parse as unsigned
        /// integers in invariant culture: "310" gives 310, while "0x136" or "-1" throw. The root's
        /// ReleaseDate text is passed into the identifier. The two optional parts are read only
        /// when they are direct children of the root.
        /// </summary>
        private static void Read(ApplicationConfiguration applicationConfiguration, System.Xml.XmlDocument cfgXmlDocument) {
            if(applicationConfiguration == null) {
                throw new ArgumentNullException(nameof(applicationConfiguration));
            }

            if(cfgXmlDocument == null) {
                throw new ArgumentNullException(nameof(cfgXmlDocument));
            }

            if(cfgXmlDocument.DocumentElement == null) {
                throw new Exception("Missing DocumentElement");
            }

            string textReleaseDate = cfgXmlDocument.DocumentElement.GetAttribute(ConstReleaseDate);
            // IsMatch is not anchored, so the value passes when such a digit group occurs anywhere
            // in it.
            System.Text.RegularExpressions.Regex regexReleaseDate = new(@"\d{4}-\d{2}-\d{2}");
            if(!regexReleaseDate.IsMatch(textReleaseDate)) {
                throw new Exception("Invalid value for attribute ReleaseDate");
            }

            // read identifier data (no extension elements)
            System.Xml.XmlElement ioLinkDeviceElement = cfgXmlDocument.DocumentElement.SelectSingleNode(ConstIoLinkDevice) as System.Xml.XmlElement;
            if(ioLinkDeviceElement == null) {
                throw new Exception("Missing element: IoLinkDevice");
            }

            if(!uint.TryParse(ioLinkDeviceElement.GetAttribute(ConstVendorId), NumberStyles.Integer, CultureInfo.InvariantCulture, out uint vendorId)) {
                throw new Exception("Missing or invalid value for attribute VendorId");
            }

            if(!uint.TryParse(ioLinkDeviceElement.GetAttribute(ConstDeviceId), NumberStyles.Integer, CultureInfo.InvariantCulture, out uint deviceId)) {
                throw new Exception("Missing or invalid value for attribute DeviceId");
            }

            // read greedy 1.1 and then try 1.0 as fallback
            IoddIdentifier.ProfileRevision revision = IoddIdentifier.ProfileRevision.Unknown;
            string textProfileRevision = ioLinkDeviceElement.GetAttribute(ConstProfileRevision);
            // Exact text comparison: "1.1" maps to OneDotOne, but "1.1.0" falls through, parses as
            // major 1 minor 1, stays Unknown and is rejected below.
            if(textProfileRevision.Equals("1.1")) {
                revision = IoddIdentifier.ProfileRevision.OneDotOne;

            } else {
                try {
                    // The Version constructor throws on empty or non-numeric text, for example
                    // when the attribute is missing; that is wrapped below. A value such as "2.0"
                    // parses but stays Unknown.
                    System.Version version = new(textProfileRevision);
                    // Any 1.0.x value maps to OneDotZero.
                    if(1 == version.Major && version.Minor == 0) {
                        revision = IoddIdentifier.ProfileRevision.OneDotZero;
                    }
                } catch(Exception e) {
                    throw new Exception("Error while interpreting ProfileRevision", e);
                }
            }

            if(revision == IoddIdentifier.ProfileRevision.Unknown) {
                throw new Exception("Unknown value for ProfileRevision");
            }

            applicationConfiguration.SetIdentifier(vendorId, deviceId, revision, textReleaseDate);

            // read process data collection part
            if(cfgXmlDocument.DocumentElement.SelectSingleNode("ProcessDataCollectionUsage") is System.Xml.XmlElement processDataCollectionUsageElement) {
                applicationConfiguration.PdCollectionUsage = PdCollectionUsage.Read(processDataCollectionUsageElement);
            }

            // read port configuration part
            if(cfgXmlDocument.DocumentElement.SelectSingleNode("PortConfiguration") is System.Xml.XmlElement portConfigurationElement) {
                applicationConfiguration.PortConfiguration = Iodd.ApplicationConfiguration.PortConfiguration.Read(portConfigurationElement);
            }
        }

        /// <summary>
        /// Rethrows the exception of every schema validation event, warnings included; the public
        /// Read catches it and adds line and position.
        /// </summary>
        private static void ValidationEventHandler(object sender, System.Xml.Schema.ValidationEventArgs e) {
            throw e.Exception;
        }

        /// <summary>
        /// Replaces any previous identifier with a new one built from the four values; the private
        /// Read uses it, and so can callers building a configuration before Write.
        /// </summary>
        public void SetIdentifier(uint vendorId, uint deviceId, IoddIdentifier.ProfileRevision revision, string releaseDate) {
            Identifier = new CfgIdentifier(vendorId, deviceId, revision, releaseDate);
        }

        /// <summary>
        /// Cache lookup is by file name. On a miss, the XSD is loaded from the entry assembly's
        /// directory. A null return, when there is no entry assembly, no directory or no file, is
        /// not cached, so later calls try again. Schema load errors surface as exceptions through
        /// LoadSchemaValidationEventHandler rather than as null.
        /// </summary>
        public static System.Xml.Schema.XmlSchema GetSchema(string schemaFileName) {
            if(Schemata.ContainsKey(schemaFileName)) {
                return Schemata[schemaFileName];
            }

            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetEntryAssembly();
            if(null == assembly) {
                // no entry assembly found
                // seems to be the used if unit tests are running
                return null;
            }

            string directory = Path.GetDirectoryName(assembly.Location);
            if(directory == null) {
                return null;
            }

            string pathFile = Path.Combine(directory, schemaFileName);
            if(!File.Exists(pathFile)) {
                return null;
            }

            System.Xml.Schema.XmlSchema xmlSchema = System.Xml.Schema.XmlSchema.Read(System.Xml.XmlReader.Create(pathFile), LoadSchemaValidationEventHandler);

            if(xmlSchema != null) {
                // Stored only after a successful load, so each file name is loaded and added at
                // most once per cache miss.
                Schemata.Add(schemaFileName, xmlSchema);
            }

            return xmlSchema;
        }

        /// <summary>
        /// Throwing here makes a malformed XSD fail inside GetSchema instead of being cached as a
        /// partial schema.
        /// </summary>
        private static void LoadSchemaValidationEventHandler(object sender, System.Xml.Schema.ValidationEventArgs e) {
            throw e.Exception;
        }
    }
}

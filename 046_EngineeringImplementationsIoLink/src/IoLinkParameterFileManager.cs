/*
 * Turns IO-Link parameter values into an XML parameter value set and reads such XML back into an
 * IoLinkParameterFileData. On the write path, the public overloads check their arguments and call
 * the static WriteParameterFile. It builds the whole document in memory: a root with Format "1.0",
 * an IoLinkDevice element holding the identifiers, vendor name and localized device names, and a
 * ParameterValues element with hex-encoded values sorted by address. The result goes either to a
 * file or to a byte array stored per terminal in the project's IoLinkDataElement, together with
 * the id of the selected process data. Every read path funnels into ReadParameterFilePrivate,
 * which checks the format, validates against an embedded schema when one is found and reads the
 * identification. It decodes values only when the identifiers match the given description. State
 * shared across calls is the lazily loaded static schema, the tracing set in StartUp and the
 * lazily injected description manager.
 */
namespace Engineering.Implementations.IoLink
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Xml;
    using System.Xml.Schema;
    using Iodd;
    using Iodd.Abstractions;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.IoLink.Contracts.Model;
    using Lanrovel.Engineering.IoLink.Contracts.Services;
    using Lanrovel.Engineering.ProjectManager.Contracts.Services;
    using Lanrovel.Model.Device;
    using Lanrovel.Model.ProjectManager;
    using Microsoft.Practices.Unity;

    /// <summary>
    /// Manages files according to IO-Link Parameter File specifications.
    /// </summary>
    [Component]
    public class IoLinkParameterFileManager : IIoLinkParameterFileManager, IComponent
    {
        #region private constants

        /// <summary>
        /// Element and attribute names of the parameter file XML. The writer and the reader both
        /// use these, so renaming one changes the file format in both directions, and files using
        /// the old name can no longer be read.
        /// </summary>
        private const string IoLinkParameterValueSet = "IoLinkParameterValueSet";
        private const string Format = "Format";
        private const string IoLinkDevice = "IoLinkDevice";
        private const string VendorId = "VendorId";
        private const string DeviceId = "DeviceId";
        private const string ProfileRevision = "ProfileRevision";
        private const string ParameterValues = "ParameterValues";
        private const string ParameterValue = "ParameterValue";
        private const string Index = "Index";
        private const string SubIndex = "SubIndex";
        private const string Value = "Value";
        private const string DeviceName = "DeviceName";
        private const string Lang = "Lang";
        private const string VendorName = "VendorName";

        #endregion

        #region private fields

        /// <summary>
        /// Obtained in StartUp and null until then; every tracing call goes through the
        /// null-conditional operator, so the public methods still work untraced before start-up.
        /// </summary>
        private ITracing tracing;

        /// <summary>
        /// Backing field for IoLinkDeviceDescriptionManager, filled either through the dependency
        /// setter or by the lazy injection in the getter.
        /// </summary>
        private IIoLinkDeviceDescriptionManager ioLinkDeviceDescriptionManager;

        #endregion private fields

        #region private properties

        /// <summary>
        /// Loads the XSD embedded as a manifest resource on first access and caches it in the
        /// static schema field. If no resource name ends with the schema file name, or its stream
        /// is null, null is returned and the lookup runs again on the next access. Reading then
        /// proceeds without schema validation.
        /// </summary>
        internal static XmlSchema Schema
        {
            get
            {
                if (schema == null)
                {
                    Assembly assembly = Assembly.GetExecutingAssembly();
                    foreach (string resource in assembly.GetManifestResourceNames())
                    {
                        if (resource.EndsWith("IoLinkParameterValueSetXml.xsd"))
                        {
                            using (System.IO.Stream stream = assembly.GetManifestResourceStream(resource))
                            {
                                if (stream != null)
                                {
                                    schema = XmlSchema.Read(stream, null);
                                }
                            }

                            // Stops at the first matching resource even when its stream was null,
                            // so a later resource with the same suffix is never tried.
                            break;
                        }
                    }
                }

                return schema;
            }
        }

        #endregion private properties

        #region public properties

        /// <summary>
        /// Gets or sets the IO-Link device description manager.
        /// </summary>
        /// <value>The IO-Link device description manager.</value>
        [Dependency]
        public IIoLinkDeviceDescriptionManager IoLinkDeviceDescriptionManager
        {
            // When nothing has been set yet, asks SystemManager to inject this component's
            // dependencies before returning the field, so callers that run before StartUp can
            // still get the manager. If injection leaves it unset, null is returned.
            get
            {
                if (this.ioLinkDeviceDescriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.ioLinkDeviceDescriptionManager;
            }

            set
            {
                this.ioLinkDeviceDescriptionManager = value;
            }
        }

        #endregion public properties

        #region public methods

        /// <summary>
        /// Switches the service provider into the run state.
        /// </summary>
        public void StartUp()
        {
            // Injection is skipped while SystemManager is not initialized; the
            // IoLinkDeviceDescriptionManager getter then retries it on first use.
            if (SystemManager.IsInitialized)
            {
                SystemManager.InjectServices(this);
            }

            // Tracing is fetched whether or not injection ran; from here on the Enter and Leave
            // calls in the public methods are recorded.
            this.tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Writes the IO-Link Parameter File.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="ioLinkDeviceDescription">The IO-Link device description.</param>
        /// <param name="parameterValues">The parameter values.</param>
        public void WriteParameterFile(string filePath, IoLinkDeviceDescription ioLinkDeviceDescription, IList<IoLinkParameterValue> parameterValues)
        {
            this.tracing?.EnterService(filePath, ioLinkDeviceDescription, parameterValues);

            // An empty path is rejected with ArgumentNullException just like a null one.
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            if (ioLinkDeviceDescription == null)
            {
                throw new ArgumentNullException(nameof(ioLinkDeviceDescription));
            }

            if (parameterValues == null)
            {
                throw new ArgumentNullException(nameof(parameterValues));
            }

            System.IO.FileStream stream = null;

            try
            {
                // FileMode.Create creates the file or truncates an existing one, so earlier
                // content is replaced entirely. The static writer also rewinds to position 0
                // before writing.
                stream = new System.IO.FileStream(filePath, System.IO.FileMode.Create);
                IoLinkParameterFileManager.WriteParameterFile(stream, ioLinkDeviceDescription, parameterValues);
            }
            finally
            {
                // The static writer closes its XmlWriter but not the stream, so the file is closed
                // here, also when writing throws; in that case LeaveService is not reached.
                if (stream != null)
                {
                    stream.Close();
                }
            }

            this.tracing?.LeaveService();
        }

        /// <summary>
        /// Writes an IO-Link Parameter Data of a <see cref="IDevice"/>.
        /// </summary>
        /// <param name="device"> The <see cref="IDevice"/> part of an IO-Link Parameter File. </param>
        /// <param name="terminalNumber"> The terminal number. </param>
        /// <param name="ioLinkDeviceDescription"> The data that is parsed from an IODD file. </param>
        /// <param name="parameterValues"> A collection of the device's IO-Link parameter values. </param>
        public void WriteParameterFile(IDevice device, int terminalNumber, IoLinkDeviceDescription ioLinkDeviceDescription, IList<IoLinkParameterValue> parameterValues)
        {
            this.tracing?.EnterService(device, terminalNumber, ioLinkDeviceDescription, parameterValues);

            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            if (ioLinkDeviceDescription == null)
            {
                throw new ArgumentNullException(nameof(ioLinkDeviceDescription));
            }

            if (parameterValues == null)
            {
                throw new ArgumentNullException(nameof(parameterValues));
            }

            try
            {
                // Derived from the same values that are serialized next. A null id means no
                // process data id is saved for the terminal.
                string idOfSelectedPdo = this.GetIdOfSelectedPdo(ioLinkDeviceDescription, parameterValues);
                // Serializes through GetParameterFile, which repeats the argument checks and
                // traces on its own.
                byte[] fileContent = this.GetParameterFile(device, terminalNumber, ioLinkDeviceDescription, parameterValues);
                if (fileContent.Length > 0)
                {
                    // If the project manager service or the device's IoLinkDataElement is
                    // unavailable, the content is dropped without an error, while the process data
                    // id below is still saved.
                    IProjectManager projectManager = SystemManager.GetService<IProjectManager>();
                    IoLinkDataElement ioLinkDataElement = projectManager?.GetDataElement<IoLinkDataElement>(device);
                    if (ioLinkDataElement != null)
                    {
                        // Stored under the terminal number, the same key
                        // ReadParameterFile(IDevice, int, ...) uses to fetch the bytes back.
                        ioLinkDataElement.SetIoLinkParameterFileData(terminalNumber, fileContent);
                    }
                }

                if (idOfSelectedPdo != null)
                {
                    // Reading the property may trigger the lazy dependency injection.
                    this.IoLinkDeviceDescriptionManager.SaveIdOfActiveProcessData(device, terminalNumber, idOfSelectedPdo);
                }
            }
            catch
            {
                throw;
            }

            this.tracing?.LeaveService();
        }

        /// <summary>
        /// Gets the IO-Link Parameter Data of a <see cref="IDevice"/> as a byte array.
        /// </summary>
        /// <param name="device"> The <see cref="IDevice"/> part of an IO-Link Parameter File. </param>
        /// <param name="terminalNumber"> The terminal number. </param>
        /// <param name="ioLinkDeviceDescription"> The data that is parsed from an IODD file. </param>
        /// <param name="parameterValues"> A collection of the device's IO-Link parameter values. </param>
        /// <returns> A byte array that represents IO-Link Parameter InformationObject. </returns>
        public byte[] GetParameterFile(IDevice device, int terminalNumber, IoLinkDeviceDescription ioLinkDeviceDescription, IEnumerable<IoLinkParameterValue> parameterValues)
        {
            this.tracing?.EnterService(device, terminalNumber, ioLinkDeviceDescription, parameterValues);

            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            if (ioLinkDeviceDescription == null)
            {
                throw new ArgumentNullException(nameof(ioLinkDeviceDescription));
            }

            if (parameterValues == null)
            {
                throw new ArgumentNullException(nameof(parameterValues));
            }

            MemoryStream stream = null;
            byte[] result;

            try
            {
                // A fresh MemoryStream starts at position 0, so ToArray returns exactly the
                // serialized document, including any encoding preamble the writer emits.
                stream = new MemoryStream();
                IoLinkParameterFileManager.WriteParameterFile(stream, ioLinkDeviceDescription, parameterValues);
                result = stream.ToArray();
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }

            this.tracing?.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Reads the IO-Link Parameter File.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="ioLinkDeviceDescription">The IO-Link device description.</param>
        /// <returns>Return read parameter values and device names.</returns>
        public IoLinkParameterFileData ReadParameterFile(string filePath, IoLinkDeviceDescription ioLinkDeviceDescription)
        {
            this.tracing?.EnterService(filePath);

            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            // Existence is checked up front so a missing file surfaces as FileNotFoundException
            // carrying the path. Unlike the stream overload, any read, format or validation error
            // from ReadParameterFilePrivate propagates to the caller.
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("File not found", filePath);
            }

            IoLinkParameterFileData result;
            using (FileStream stream = File.OpenRead(filePath))
            {
                // A null description throws ArgumentNullException inside ReadParameterFilePrivate,
                // since identification-only mode is off here.
                result = IoLinkParameterFileManager.ReadParameterFilePrivate(stream, ioLinkDeviceDescription);
            }

            this.tracing?.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Reads an IO-Link Parameter File of a <see cref="IDevice"/>.
        /// </summary>
        /// <param name="device"> The <see cref="IDevice"/> part of an IO-Link Parameter File. </param>
        /// <param name="terminalNumber"> The terminal number. </param>
        /// <param name="ioLinkDeviceDescription"> The data that is parsed from an IODD file. </param>
        /// <returns> A <see cref="IoLinkParameterFileData"/>s filled with read parameter values and device names. </returns>
        public IoLinkParameterFileData ReadParameterFile(IDevice device, int terminalNumber, IoLinkDeviceDescription ioLinkDeviceDescription)
        {
            this.tracing?.EnterService(device, ioLinkDeviceDescription);

            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            if (ioLinkDeviceDescription == null)
            {
                throw new ArgumentNullException(nameof(ioLinkDeviceDescription));
            }

            Stream stream = null;
            IoLinkParameterFileData ioLinkParameterFileData = null;

            try
            {
                IProjectManager projectManager = SystemManager.GetService<IProjectManager>();
                IoLinkDataElement ioLinkDataElement = projectManager?.GetDataElement<IoLinkDataElement>(device);
                // Fetches the bytes stored by WriteParameterFile(IDevice, ...) for this terminal.
                // A missing project manager, data element or stored content yields a null result
                // rather than an exception.
                byte[] fileContent = ioLinkDataElement?.GetIoLinkParameterFileData(terminalNumber);
                if (fileContent != null && fileContent.Length > 0)
                {
                    stream = new MemoryStream(fileContent);
                    // Errors while parsing the stored content are not caught here and reach the
                    // caller; the finally block only closes the memory stream.
                    ioLinkParameterFileData = IoLinkParameterFileManager.ReadParameterFilePrivate(stream, ioLinkDeviceDescription);
                }
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }

            this.tracing?.LeaveService(ioLinkParameterFileData);
            return ioLinkParameterFileData;
        }

        /// <summary>
        /// Reads the IO-Link Parameter File.
        /// </summary>
        /// <param name="stream">The read stream.</param>
        /// <param name="ioLinkDeviceDescription">The IO-Link device description.</param>
        /// <returns>Return read parameter values and device names.</returns>
        public IoLinkParameterFileData ReadParameterFile(Stream stream, IoLinkDeviceDescription ioLinkDeviceDescription)
        {
            this.tracing?.EnterService(stream, ioLinkDeviceDescription);

            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            if (ioLinkDeviceDescription == null)
            {
                throw new ArgumentNullException(nameof(ioLinkDeviceDescription));
            }

            IoLinkParameterFileData result;
            try
            {
                // Any failure, including a non-seekable stream, a wrong format, a schema violation
                // or a bad value, is swallowed and reported as a null result. The caller's stream
                // is not closed here.
                result = IoLinkParameterFileManager.ReadParameterFilePrivate(stream, ioLinkDeviceDescription);
            }
            catch
            {
                result = null;
            }

            this.tracing?.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Reads the IO-Link Parameter File identification information only.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>
        /// Return read parameter values and device names. Information on parameters is not read.
        /// </returns>
        public IoLinkParameterFileData ReadParameterFileIdentificationData(string filePath)
        {
            this.tracing?.EnterService(filePath);

            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            // Only a bad path or a missing file throws. Once the file exists, any open, parse or
            // validation failure is swallowed and null is returned.
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("File not found", filePath);
            }

            IoLinkParameterFileData ioLinkParameterFileData = null;
            try
            {
                using (FileStream stream = File.OpenRead(filePath))
                {
                    // A null description is allowed only with onlyIdentificationData set. Then
                    // only the IoLinkDevice attributes are read, and neither parameter values nor
                    // device names are filled in.
                    ioLinkParameterFileData = IoLinkParameterFileManager.ReadParameterFilePrivate(stream, null, true);
                }
            }
            catch
            {
            }

            this.tracing?.LeaveService(ioLinkParameterFileData);
            return ioLinkParameterFileData;
        }

        /// <summary>
        /// Reads the IO-Link Parameter File identification information only.
        /// </summary>
        /// <param name="stream">The read stream.</param>
        /// <returns>
        /// Return read parameter values and device names. Information on parameters is not read.
        /// </returns>
        public IoLinkParameterFileData ReadParameterFileIdentificationData(Stream stream)
        {
            this.tracing?.EnterService(stream);

            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            IoLinkParameterFileData ioLinkParameterFileData = null;
            try
            {
                // Same identification-only read as the path overload; a non-seekable stream or any
                // parse failure yields null.
                ioLinkParameterFileData = IoLinkParameterFileManager.ReadParameterFilePrivate(stream, null, true);
            }
            catch
            {
            }

            this.tracing?.LeaveService(ioLinkParameterFileData);
            return ioLinkParameterFileData;
        }

        #endregion public methods

        #region private methods

        private static void XmlReaderSettings_ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            if (e.Exception != null)
            {
                throw new ReadParameterFileException(string.Format("Line {0}, Position {1}: {2}", e.Exception.LineNumber, e.Exception.LinePosition, e.Message));
            }

            throw new ReadParameterFileException(e.Message);
        }

        /// <summary>
        /// Returns the Id of the parameter value that is responsible for the selection of the current PDO.
        /// </summary>
        /// <param name="ioLinkDeviceDescription">IO-Link device description.</param>
        /// <param name="parameterValues">IO-Link parameter values of the device.</param>
        /// <returns>Returns the Id of the parameter value that is responsible for the selection of the current PDO.</returns>
        private string GetIdOfSelectedPdo(IoLinkDeviceDescription ioLinkDeviceDescription, IList<IoLinkParameterValue> parameterValues)
        {
            // Returns null when there is nothing to evaluate, which makes the caller skip saving a
            // process data id.
            if (ioLinkDeviceDescription == null || parameterValues == null || parameterValues.Count == 0)
            {
                return null;
            }

            // The manager supplies a default process data id, the parameter whose value selects
            // the process data, and a map from each selecting value to its process data id.
            string defaultIdOfProcessData = this.IoLinkDeviceDescriptionManager.GetProcessDataConditions(
                ioLinkDeviceDescription, out IoLinkParameter processDataConditionParameter, out Dictionary<IoLinkParameterValue, string> availableProcessData);
            // Without a condition parameter address or a non-empty map there is no selection to
            // evaluate, so the default id is returned unchanged.
            if (processDataConditionParameter?.Address == null || availableProcessData == null || availableProcessData.Count <= 0)
            {
                return defaultIdOfProcessData;
            }

            IoLinkParameterValue currentValueOfProcessDataConditionParameter = null;
            // Takes the first given value whose parameter address equals the condition
            // parameter's; later values with the same address are ignored.
            foreach (IoLinkParameterValue parameterValue in parameterValues)
            {
                if (parameterValue?.Parameter?.Address != null && parameterValue.Parameter.Address.Equals(processDataConditionParameter.Address))
                {
                    currentValueOfProcessDataConditionParameter = parameterValue;
                    break;
                }
            }

            if (currentValueOfProcessDataConditionParameter == null)
            {
                return defaultIdOfProcessData;
            }

            // Keys are compared with Identical instead of the dictionary's own key lookup.
            // Example: if the map holds value 1 to id A and value 2 to id B, and the current
            // condition value is 2, the result is B. A value without an entry keeps the default
            // id.
            foreach (IoLinkParameterValue parameterValue in availableProcessData.Keys)
            {
                if (parameterValue.Identical(currentValueOfProcessDataConditionParameter))
                {
                    defaultIdOfProcessData = availableProcessData[parameterValue];
                    break;
                }
            }

            return defaultIdOfProcessData;
        }

        private static void WriteParameterFile(Stream stream, IoLinkDeviceDescription ioLinkDeviceDescription, IEnumerable<IoLinkParameterValue> parameterValues)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            if (ioLinkDeviceDescription == null)
            {
                throw new ArgumentNullException(nameof(ioLinkDeviceDescription));
            }

            if (parameterValues == null)
            {
                throw new ArgumentNullException(nameof(parameterValues));
            }

            XmlWriter writer = null;

            try
            {
                XmlWriterSettings settings = IoLinkParameterFileManager.GetDefaultXmlWriterSettings();
                // Writing starts at the beginning of the stream, which must therefore be seekable;
                // both callers pass a new or truncated stream.
                stream.Position = 0;
                writer = XmlWriter.Create(stream, settings);

                // The document is assembled fully in memory and written through the XmlWriter only
                // by the final Save call.
                XmlDocument xmlDocument = new XmlDocument();

                // create declaration
                xmlDocument.AppendChild(xmlDocument.CreateXmlDeclaration("1.0", "UTF-8", null));

                // create element
                XmlElement xmlRoot = xmlDocument.CreateElement(IoLinkParameterValueSet);

                // create format attribute and append to element
                XmlAttribute formatAttribute = xmlDocument.CreateAttribute(Format);
                // The reader accepts only a root Format attribute of exactly "1.0", so this value
                // and the check in ReadParameterFilePrivate must change together.
                formatAttribute.Value = "1.0";
                xmlRoot.Attributes.Append(formatAttribute);

                // Children are appended in the order of these calls: IoLinkDevice first, then
                // ParameterValues.
                IoLinkParameterFileManager.WriteIoLinkDevice(xmlDocument, xmlRoot, ioLinkDeviceDescription);
                IoLinkParameterFileManager.WriteParameterValues(xmlDocument, xmlRoot, parameterValues);

                // append root element
                xmlDocument.AppendChild(xmlRoot);

                // save
                xmlDocument.Save(writer);
            }
            finally
            {
                // Closing the writer flushes the document. XmlWriterSettings.CloseOutput is left
                // at its default of false, so the caller's stream stays open and the caller closes
                // it.
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// UTF-8 matches the encoding named in the XML declaration. Tab indentation and CRLF line
        /// ends only shape the layout, since the reader takes every value from attributes and
        /// element text.
        /// </summary>
        private static XmlWriterSettings GetDefaultXmlWriterSettings()
        {
            return new XmlWriterSettings()
            {
                Encoding = Encoding.UTF8,
                Indent = true,
                IndentChars = "\t",
                NewLineChars = "\r\n"
            };
        }

        private static void WriteIoLinkDevice(XmlDocument xmlDocument, XmlNode xmlParent, IoLinkDeviceDescription ioLinkDeviceDescription)
        {
            // create element
            XmlElement xmlIoLinkDevice = xmlDocument.CreateElement(IoLinkParameterFileManager.IoLinkDevice);

            // create attribute vendorId
            XmlAttribute vendorIdAttribute = xmlDocument.CreateAttribute(IoLinkParameterFileManager.VendorId);
            // Identifiers are written as invariant decimal numbers, e.g. vendor id 26 becomes
            // "26"; ReadIoLinkDevice parses them back with NumberStyles.Integer and the invariant
            // culture.
            vendorIdAttribute.Value = ioLinkDeviceDescription.Identifier.VendorId.ToString(CultureInfo.InvariantCulture);
            xmlIoLinkDevice.Attributes.Append(vendorIdAttribute);

            // create attribute deviceId
            XmlAttribute deviceIdAttribute = xmlDocument.CreateAttribute(IoLinkParameterFileManager.DeviceId);
            deviceIdAttribute.Value = ioLinkDeviceDescription.Identifier.DeviceId.ToString(CultureInfo.InvariantCulture);
            xmlIoLinkDevice.Attributes.Append(deviceIdAttribute);

            // create attribute profileRevision
            XmlAttribute profileRevisionAttribute = xmlDocument.CreateAttribute(IoLinkParameterFileManager.ProfileRevision);
            // Only the 1.0 and 1.1 revisions get their own strings. Any other revision is written
            // as "255.255", which ReadIoLinkDevice maps to Unknown and rejects with an InvalidX
            // error.
            switch (ioLinkDeviceDescription.Identifier.Revision)
            {
                case IoddIdentifier.ProfileRevision.OneDotZero:
                    profileRevisionAttribute.Value = "1.0";
                    break;
                case IoddIdentifier.ProfileRevision.OneDotOne:
                    profileRevisionAttribute.Value = "1.1";
                    break;
                default:
                    profileRevisionAttribute.Value = "255.255";
                    break;
            }

            xmlIoLinkDevice.Attributes.Append(profileRevisionAttribute);

            // create attribute vendor name
            XmlAttribute vendorNameAttribute = xmlDocument.CreateAttribute(IoLinkParameterFileManager.VendorName);
            // Written as given by the description; when reading, ReadIoLinkDevice requires this
            // attribute to be non-empty.
            vendorNameAttribute.Value = ioLinkDeviceDescription.Vendor;
            xmlIoLinkDevice.Attributes.Append(vendorNameAttribute);

            // Device names become children of IoLinkDevice after its attributes are set, and
            // before the element is attached to the root.
            DetermineAndWriteDeviceNameTranslations(xmlDocument, xmlIoLinkDevice, ioLinkDeviceDescription);

            xmlParent.AppendChild(xmlIoLinkDevice);
        }

        private static void DetermineAndWriteDeviceNameTranslations(XmlDocument xmlDocument, XmlElement xmlParent, IoLinkDeviceDescription ioLinkDeviceDescription)
        {
            // write primary device name
            WriteDeviceName(xmlDocument, xmlParent, ioLinkDeviceDescription.PrimaryLanguageId, ioLinkDeviceDescription.FallbackDeviceName);

            // Any failure in this block, such as a missing IODD file or a null FileInfo, is
            // swallowed, leaving only the primary name in the file.
            try
            {
                // The IODD file is parsed again from its path with language files enabled and all
                // abstraction and user interface reading switched off, only to reach the device
                // name in every available translation.
                IoLinkDeviceDescription secondAttemptToParseIodd = new IoddReader().Read(
                    ioLinkDeviceDescription.FileInfo.FullName,
                    new IoddReaderOptions() { IgnoreLanguageFiles = false, IoddSchema = null, LanguageIdForAbstractionModel = CultureSettings.Language.TwoLetterISOLanguageName, LanguageIds = null, ReadEventAbstractions = false, ReadProcessDataAbstractions = false, ReadUserInterface = false, ReadVariablesAbstractions = false });
                foreach (string languageId in secondAttemptToParseIodd.AvailableTranslations)
                {
                    // The primary language is skipped because its name was written above;
                    // translations with an empty name are left out.
                    if (!languageId.Equals(secondAttemptToParseIodd.PrimaryLanguageId))
                    {
                        string deviceName = secondAttemptToParseIodd.GetLocalizedDeviceName(languageId);
                        if (!string.IsNullOrEmpty(deviceName))
                        {
                            WriteDeviceName(xmlDocument, xmlParent, languageId, deviceName);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Produces one DeviceName element with a Lang attribute and the name as its text, e.g.
        /// Lang "de" with text "Sensor"; ReadDeviceNames reads exactly this pair back.
        /// </summary>
        private static void WriteDeviceName(XmlDocument xmlDocument, XmlElement xmlParent, string languageId, string deviceName)
        {
            XmlAttribute lang = xmlDocument.CreateAttribute(IoLinkParameterFileManager.Lang);
            lang.Value = languageId;
            XmlElement xmlDeviceName = xmlDocument.CreateElement(IoLinkParameterFileManager.DeviceName);
            xmlDeviceName.Attributes.Append(lang);
            xmlDeviceName.InnerText = deviceName;
            xmlParent.AppendChild(xmlDeviceName);
        }

        private static void WriteParameterValues(XmlDocument xmlDocument, XmlNode xmlParent, IEnumerable<IoLinkParameterValue> parameterValues)
        {
            XmlElement xmlParameterValues = xmlDocument.CreateElement(IoLinkParameterFileManager.ParameterValues);
            // Sorting makes the output order independent of the input order, following
            // IoLinkParameterAddress's comparison. SortedDictionary.Add throws ArgumentException
            // when two values share an address and ArgumentNullException for a null address, so
            // every passed value needs a distinct, non-null address.
            SortedDictionary<IoLinkParameterAddress, IoLinkParameterValue> sortedValues = new SortedDictionary<IoLinkParameterAddress, IoLinkParameterValue>();
            foreach (IoLinkParameterValue value in parameterValues)
            {
                sortedValues.Add(value.Parameter.Address, value);
            }

            // Values are emitted in ascending address order.
            foreach (IoLinkParameterValue parameterValue in sortedValues.Values)
            {
                WriteSingleParameterValue(xmlDocument, xmlParameterValues, parameterValue);
            }

            xmlParent.AppendChild(xmlParameterValues);
        }

        private static void WriteSingleParameterValue(XmlDocument xmlDocument, XmlNode xmlParent, IoLinkParameterValue parameterValue)
        {
            // Values without a parameter address are skipped, and so are values whose byte array
            // is null, so the file may hold fewer entries than were passed in.
            if (parameterValue?.Parameter?.Address == null)
            {
                return;
            }

            byte[] bytes = parameterValue.GetByteArray(false);
            if (bytes == null)
            {
                return;
            }

            XmlElement xmlParameterValue = xmlDocument.CreateElement(IoLinkParameterFileManager.ParameterValue);

            XmlAttribute indexAttribute = xmlDocument.CreateAttribute(IoLinkParameterFileManager.Index);
            // Index is written as four uppercase hex digits and SubIndex as two; e.g. index 16 and
            // subindex 3 give "0010" and "03". ReadParameterValues parses them back as hex into a
            // ushort and a byte.
            indexAttribute.Value = parameterValue.Parameter.Address.Index.ToString("X4");
            xmlParameterValue.Attributes.Append(indexAttribute);

            XmlAttribute subIndexAttribute = xmlDocument.CreateAttribute(IoLinkParameterFileManager.SubIndex);
            subIndexAttribute.Value = parameterValue.Parameter.Address.SubIndex.ToString("X2");
            xmlParameterValue.Attributes.Append(subIndexAttribute);

            StringBuilder valueBuilder = new StringBuilder();
            // The bytes are written last to first, two uppercase hex digits each; e.g. bytes 0x01,
            // 0x02, 0xAB become "AB0201". ParseArray reads the string in text order, and
            // ReadParameterValues then passes the result through ChangeByteOrder before decoding.
            for (int i = 0; i < bytes.Length; i++)
            {
                valueBuilder.Append(bytes[bytes.Length - i - 1].ToString("X2"));
            }

            XmlAttribute valueAttribute = xmlDocument.CreateAttribute(IoLinkParameterFileManager.Value);
            valueAttribute.Value = valueBuilder.ToString();
            xmlParameterValue.Attributes.Append(valueAttribute);

            xmlParent.AppendChild(xmlParameterValue);
        }

        private static IoLinkParameterFileData ReadParameterFilePrivate(Stream stream, IoLinkDeviceDescription ioLinkDeviceDescription, bool onlyIdentificationData = false)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            // The description is optional only for identification-only reads, which neither
            // compare identifiers nor decode values.
            if (ioLinkDeviceDescription == null && !onlyIdentificationData)
            {
                throw new ArgumentNullException(nameof(ioLinkDeviceDescription));
            }

            XmlReader reader = null;
            IoLinkParameterFileData result;

            try
            {
                // The stream is read twice from its start, so it must be seekable. The first pass
                // loads it without validation only to get the root Format attribute, so a file in
                // another format fails with InvalidFileFormat rather than with a schema error.
                stream.Position = 0;
                XmlDocument formatCheckDocument = new XmlDocument();
                formatCheckDocument.Load(stream);
                string format = formatCheckDocument.DocumentElement?.GetAttribute(IoLinkParameterFileManager.Format);
                // Only the exact string "1.0" is accepted; a missing attribute or a missing root
                // element gives the same error.
                if (string.IsNullOrEmpty(format) || !format.Equals("1.0"))
                {
                    throw new ReadParameterFileException(Resources.InvalidFileFormat);
                }

                // Rewinds for the second pass, which validates.
                stream.Position = 0;
                XmlReaderSettings settings = IoLinkParameterFileManager.GetDefaultXmlReaderSettings();
                // Schema validation is switched on only when the embedded XSD was found; otherwise
                // the document is loaded without validation.
                if (IoLinkParameterFileManager.Schema != null)
                {
                    settings.ValidationType = ValidationType.Schema;
                    settings.Schemas.Add(IoLinkParameterFileManager.Schema);
                    settings.ValidationEventHandler += new ValidationEventHandler(IoLinkParameterFileManager.XmlReaderSettings_ValidationEventHandler);
                }

                reader = XmlReader.Create(stream, settings);
                XmlDocument xmlDocument = new XmlDocument();
                // A schema violation throws from inside Load through the validation handler, so
                // nothing below runs for an invalid file.
                xmlDocument.Load(reader);

                result = new IoLinkParameterFileData(format);
                if (result.Format.Equals("1.0"))
                {
                    // The identification attributes are required in both modes; a missing or
                    // malformed one throws.
                    IoLinkParameterFileManager.ReadIoLinkDevice(xmlDocument, result, out uint vendorId, out uint deviceId, out IoddIdentifier.ProfileRevision profileRevision);
                    if (!onlyIdentificationData)
                    {
                        // Values are decoded only when vendor id, device id and profile revision
                        // all equal the description's. On a mismatch no exception is thrown, and
                        // the result keeps the identification and device names but holds no
                        // parameter values.
                        if (vendorId == ioLinkDeviceDescription.Identifier.VendorId
                            && deviceId == ioLinkDeviceDescription.Identifier.DeviceId
                            && profileRevision == ioLinkDeviceDescription.Identifier.Revision)
                        {
                            IoLinkParameterFileManager.ReadParameterValues(xmlDocument, result, ioLinkDeviceDescription);
                        }

                        // Device names are read in the full mode only, whether or not the
                        // identifiers matched.
                        IoLinkParameterFileManager.ReadDeviceNames(xmlDocument, result);
                    }
                }
            }
            finally
            {
                // Closing the reader leaves the caller's stream open, since
                // XmlReaderSettings.CloseInput stays at its default of false.
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return result;
        }

        private static XmlReaderSettings GetDefaultXmlReaderSettings()
        {
            // A new instance on each call, so the schema and handler that ReadParameterFilePrivate
            // adds never carry over from one read to another.
            return new XmlReaderSettings();
        }

        private static void ReadDeviceNames(XmlDocument xmlDocument, IoLinkParameterFileData ioLinkParameterFileData)
        {
            // Both checks report the IoLinkDevice element as missing, whether the whole document
            // or only the element is absent.
            if (xmlDocument?.DocumentElement == null)
            {
                throw new ReadParameterFileException(string.Format(Resources.MissingElement, IoLinkParameterFileManager.IoLinkDevice));
            }

            XmlElement xmlIoLinkDevice = xmlDocument.DocumentElement.SelectSingleNode(IoLinkParameterFileManager.IoLinkDevice) as XmlElement;
            if (xmlIoLinkDevice == null)
            {
                throw new ReadParameterFileException(string.Format(Resources.MissingElement, IoLinkParameterFileManager.IoLinkDevice));
            }

            // Absent DeviceName elements are not an error; the result then simply has no
            // translations.
            XmlNodeList xmlDeviceNames = xmlIoLinkDevice.SelectNodes(IoLinkParameterFileManager.DeviceName);
            if (xmlDeviceNames == null || xmlDeviceNames.Count == 0)
            {
                return;
            }

            foreach (object o in xmlDeviceNames)
            {
                if (o is XmlElement xmlDeviceName)
                {
                    string language = xmlDeviceName.GetAttribute(IoLinkParameterFileManager.Lang);
                    // A name without a Lang attribute, or with empty text, is skipped without an
                    // error.
                    if (!string.IsNullOrEmpty(language) && !string.IsNullOrEmpty(xmlDeviceName.InnerText))
                    {
                        ioLinkParameterFileData.AddDeviceNameTranslation(language, xmlDeviceName.InnerText);
                    }
                }
            }
        }

        private static void ReadIoLinkDevice(XmlDocument xmlDocument, IoLinkParameterFileData result, out uint vendorId, out uint deviceId, out IoddIdentifier.ProfileRevision profileRevision)
        {
            if (xmlDocument?.DocumentElement == null)
            {
                throw new ReadParameterFileException(string.Format(Resources.MissingElement, IoLinkParameterFileManager.IoLinkDevice));
            }

            XmlElement xmlIoLinkDevice = xmlDocument.DocumentElement.SelectSingleNode(IoLinkParameterFileManager.IoLinkDevice) as XmlElement;
            if (xmlIoLinkDevice == null)
            {
                throw new ReadParameterFileException(string.Format(Resources.MissingElement, IoLinkParameterFileManager.IoLinkDevice));
            }

            string vendorIdString = xmlIoLinkDevice.GetAttribute(IoLinkParameterFileManager.VendorId);
            if (string.IsNullOrEmpty(vendorIdString))
            {
                throw new ReadParameterFileException(string.Format(Resources.MissingAttribute, IoLinkParameterFileManager.VendorId));
            }

            // NumberStyles.Integer accepts decimal digits with optional surrounding white space
            // and sign. A hex form such as "0x1A" or a negative number fails and throws.
            if (!uint.TryParse(vendorIdString, NumberStyles.Integer, CultureInfo.InvariantCulture, out vendorId))
            {
                throw new ReadParameterFileException(string.Format(Resources.ParsingValueOfXFailed, vendorIdString, IoLinkParameterFileManager.VendorId));
            }

            string deviceIdString = xmlIoLinkDevice.GetAttribute(IoLinkParameterFileManager.DeviceId);
            if (string.IsNullOrEmpty(deviceIdString))
            {
                throw new ReadParameterFileException(string.Format(Resources.MissingAttribute, IoLinkParameterFileManager.DeviceId));
            }

            if (!uint.TryParse(deviceIdString, NumberStyles.Integer, CultureInfo.InvariantCulture, out deviceId))
            {
                throw new ReadParameterFileException(string.Format(Resources.ParsingValueOfXFailed, deviceIdString, IoLinkParameterFileManager.DeviceId));
            }

            string profileRevisionString = xmlIoLinkDevice.GetAttribute(IoLinkParameterFileManager.ProfileRevision);
            if (string.IsNullOrEmpty(profileRevisionString))
            {
                throw new ReadParameterFileException(string.Format(Resources.MissingAttribute, IoLinkParameterFileManager.ProfileRevision));
            }

            // Starts at Unknown, so any string other than exactly "1.0" or "1.1", e.g. "1.10" or
            // "255.255", ends in the InvalidX error below.
            profileRevision = IoddIdentifier.ProfileRevision.Unknown;
            switch (profileRevisionString)
            {
                case "1.0":
                    profileRevision = IoddIdentifier.ProfileRevision.OneDotZero;
                    break;
                case "1.1":
                    profileRevision = IoddIdentifier.ProfileRevision.OneDotOne;
                    break;
            }

            if (profileRevision == IoddIdentifier.ProfileRevision.Unknown)
            {
                throw new ReadParameterFileException(string.Format(Resources.InvalidX, IoLinkParameterFileManager.ProfileRevision));
            }

            // The vendor name is mandatory too, but it is only stored, never compared with the
            // description.
            string vendorName = xmlIoLinkDevice.GetAttribute(IoLinkParameterFileManager.VendorName);
            if (string.IsNullOrEmpty(vendorName))
            {
                throw new ReadParameterFileException(string.Format(Resources.MissingAttribute, IoLinkParameterFileManager.VendorName));
            }

            // The identifiers leave both through the out parameters, which
            // ReadParameterFilePrivate uses for the identity comparison, and through result.
            result.SetIoLinkIdentificationData(vendorId, deviceId, profileRevision, vendorName);
        }

        private static void ReadParameterValues(XmlDocument xmlDocument, IoLinkParameterFileData result, IoLinkDeviceDescription ioLinkDeviceDescription)
        {
            // The ParameterValues element must exist, but it may be empty, in which case nothing
            // is added.
            XmlElement xmlParameterValues = xmlDocument?.DocumentElement?.SelectSingleNode(IoLinkParameterFileManager.ParameterValues) as XmlElement;

            if (xmlParameterValues == null)
            {
                throw new ReadParameterFileException(string.Format(Resources.MissingElement, IoLinkParameterFileManager.ParameterValues));
            }

            // For each address, the parameter manager supplies a prototype parameter derived from
            // the description, and that prototype decodes the raw bits.
            IIoLinkParameterManager ioLinkParameterManager = SystemManager.GetService<IIoLinkParameterManager>();
            XmlNodeList xmlParameterValueList = xmlParameterValues.SelectNodes(IoLinkParameterFileManager.ParameterValue);
            if (xmlParameterValueList == null || xmlParameterValueList.Count == 0)
            {
                return;
            }

            // Nodes that are not elements are ignored. The first bad entry throws out of the whole
            // read, so no partial set of values is returned.
            foreach (object o in xmlParameterValueList)
            {
                if (o is XmlElement xmlParameterValue)
                {
                    string indexString = xmlParameterValue.GetAttribute(IoLinkParameterFileManager.Index);
                    if (string.IsNullOrEmpty(indexString))
                    {
                        throw new ReadParameterFileException(string.Format(Resources.MissingAttribute, IoLinkParameterFileManager.Index));
                    }

                    // Index and SubIndex are hex without a prefix, e.g. "0010" gives 16. Values
                    // that overflow fail, e.g. "10000" for Index or "100" for SubIndex, and "0x10"
                    // fails as well.
                    if (!ushort.TryParse(indexString, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ushort index))
                    {
                        throw new ReadParameterFileException(string.Format(Resources.ParsingValueOfXFailed, indexString, IoLinkParameterFileManager.Index));
                    }

                    string subIndexString = xmlParameterValue.GetAttribute(IoLinkParameterFileManager.SubIndex);
                    if (string.IsNullOrEmpty(subIndexString))
                    {
                        throw new ReadParameterFileException(string.Format(Resources.MissingAttribute, IoLinkParameterFileManager.SubIndex));
                    }

                    if (!byte.TryParse(subIndexString, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte subIndex))
                    {
                        throw new ReadParameterFileException(string.Format(Resources.ParsingValueOfXFailed, subIndexString, IoLinkParameterFileManager.SubIndex));
                    }

                    string valueString = xmlParameterValue.GetAttribute(IoLinkParameterFileManager.Value);
                    if (string.IsNullOrEmpty(valueString))
                    {
                        throw new ReadParameterFileException(string.Format(Resources.MissingAttribute, IoLinkParameterFileManager.Value));
                    }

                    IoLinkParameterAddress address = new IoLinkParameterAddress(index, subIndex);
                    // An address the description does not define is an error rather than being
                    // skipped.
                    IoLinkParameter prototypeParameter = ioLinkParameterManager.GetParameterDerivedFromVariableCollection(ioLinkDeviceDescription, address);
                    if (prototypeParameter == null)
                    {
                        throw new ReadParameterFileException(string.Format(Resources.ValueForUnknownParameter, indexString, subIndexString));
                    }

                    try
                    {
                        // Example: "AB0201" gives bytes 0xAB, 0x02, 0x01 before ChangeByteOrder.
                        // The resulting bytes feed a BitArray, starting with bit 0 of the first
                        // byte, and the prototype reads its value from those bits.
                        byte[] bytes = IoLinkParameterFileManager.ParseArray(valueString);
                        bytes = IoLinkParameterCommunicationFrame.ChangeByteOrder(bytes);
                        IoLinkParameterValue parsedParameterValue = prototypeParameter.Read(new BitArray(bytes));
                        result.AddParameterValue(parsedParameterValue);
                    }
                    catch (Exception e)
                    {
                        // Every failure in parsing or decoding, including ParseArray's length and
                        // hex errors, is rewrapped with the address. Here index and subindex
                        // appear in decimal, e.g. 16 and 3 rather than "0010" and "03".
                        throw new ReadParameterFileException(string.Format(Resources.ErrorWhileParsingParameterValueForX, index, subIndex, e.Message));
                    }
                }
            }
        }

        private static byte[] ParseArray(string hexString)
        {
            // Only a lowercase "0x" prefix is removed. "0X" stays in place and then fails hex
            // parsing, and a bare "0x" leaves an empty string that yields an empty array.
            if (hexString.StartsWith("0x"))
            {
                hexString = hexString.Substring(2);
            }

            // Two hex digits make one byte, so an odd count such as "ABC" is rejected before any
            // digit is parsed.
            if (hexString.Length % 2 != 0)
            {
                throw new ReadParameterFileException(Resources.InvalidLengthOfDataOddNumberOfCharacters);
            }

            byte[] result = new byte[hexString.Length / 2];
            // At most 232 bytes, i.e. 464 hex digits, are accepted; 466 digits give 233 bytes and
            // throw.
            if (result.Length > 232)
            {
                throw new ReadParameterFileException(string.Format(Resources.LengthOfDataExceedsMaximum, result.Length));
            }

            for (int i = 0; i < result.Length; i++)
            {
                // Each pair is parsed on its own, and a non-hex pair such as "G1" throws an error
                // naming the whole string. NumberStyles.HexNumber also allows leading and trailing
                // white space, so a pair like " A" parses as 0x0A.
                if (!byte.TryParse(hexString.Substring(i * 2, 2), NumberStyles.HexNumber, null, out result[i]))
                {
                    throw new ReadParameterFileException(string.Format(Resources.ParsingHexStringToByteArrayFailed, hexString));
                }
            }

            return result;
        }

        #endregion private methods

        #region private fields

        /// <summary>
        /// Cache behind the Schema property, shared by all instances; null means not loaded yet or
        /// not found.
        /// </summary>
        private static XmlSchema schema;

        #endregion private fields
    }
}

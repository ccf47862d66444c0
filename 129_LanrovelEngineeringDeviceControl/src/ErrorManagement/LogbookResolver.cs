namespace Lanrovel.Engineering.Device.ControllerPlatform.Implementations.ErrorManagement
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Engineering;
    using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
    using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services;
    using Lanrovel.Engineering.Device.ControllerPlatform.Implementations.Properties;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.Ldp;
    using Microsoft.Practices.Unity;
    using Model.Device;
    using LXDErrorList = DorsaVo.LXDErrorList;

    [Component]
    public class LogbookResolver : ILogbookResolver
    {
        #region Fields

        private readonly ITracing tracing;
        private Dictionary<UInt32, ComponentType> componentTypesMapping;
        private IModuleHandler moduleHandler;
        private IErrorManagement errorManagement;
        private IDescriptionManager descriptionManager;
        private ILxdDescriptionManager lxdDescriptionManager;

        /// <summary>
        /// Keys are the raw severity bytes from the logbook entry; any code not listed here is
        /// shown through the unknown-severity text.
        /// </summary>
        private readonly Dictionary<Byte, String> severities = new Dictionary<Byte, String>
        {
            { 0x01, Resources.SeverityFaultCia402 },        // Fault (CiA)
            { 0x02, Resources.SeverityWarning },            // Warning
            { 0x0B, Resources.SeverityInformation },        // Information
            { 0x0D, Resources.SeverityWarningLocked },      // Warning (locked)
            { 0x0F, Resources.SeverityTroubleLog },         // Trouble w/ logbook entry
            { 0x10, Resources.SeverityTrouble },            // Trouble
            { 0x12, Resources.SeverityFaultLog },           // Fault w/ logbook entry
            { 0x13, Resources.SeverityFaultFastStop },      // Fault w/ fast stop (QSP) and logbook entry
            { 0x14, Resources.SeverityFaultQsp },           // Fault w/ fast stop (QSP) and logbook entry
            { 0x15, Resources.SeverityFaultQspCinh },       // Fault w/ fast stop (QSP) and CINH (controller inhibit)
            { 0x17, Resources.SeverityFaultCinh },          // Fault w/ logbook entry and CINH (controller inhibit)
            { 0x1E, Resources.SeverityFault },              // Fault
        };

        #endregion

        #region Constructor

        public LogbookResolver()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        #endregion

        #region Properties

        [Dependency]
        public IModuleHandler ModuleHandler
        {
            // A null field triggers injection, which fills the [Dependency] properties through
            // their setters before the field is read again.
            get
            {
                if (this.moduleHandler == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.moduleHandler;
            }

            set
            {
                this.moduleHandler = value;
            }
        }

        [Dependency]
        public IErrorManagement ErrorManagement
        {
            get
            {
                if (this.errorManagement == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.errorManagement;
            }

            set
            {
                this.errorManagement = value;
            }
        }

        [Dependency]
        public IDescriptionManager DescriptionManager
        {
            get
            {
                if (this.descriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.descriptionManager;
            }

            set
            {
                this.descriptionManager = value;
            }
        }

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager
        {
            get
            {
                if (this.lxdDescriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.lxdDescriptionManager;
            }

            set
            {
                this.lxdDescriptionManager = value;
            }
        }

        #endregion

        #region ILogbookResolver Members

        /// <summary>
        /// Gets the counter of a logbook item.
        /// </summary>
        /// <param name="logbookItem">The logbook item.</param>
        /// <param name="regionalSettings">Culture info to use for counter</param>
        /// <returns>The counter of the logbook item.</returns>
        public String GetCounter(LogbookItem logbookItem, CultureInfo regionalSettings)
        {
            this.tracing.EnterService(logbookItem, regionalSettings);

            if (logbookItem == null)
            {
                throw new ArgumentNullException("logbookItem");
            }

            String returnValue;

            try
            {
                if (logbookItem.Logbook.LogbookFileVersion < 4097U)
                {
                    returnValue = "1"; // Versions older than V1.1 do not store event counter
                }
                else
                {
                    // Entries with EntryVersion 0 have no counter and always report "1".
                    if (logbookItem.EntryVersion == 0U)
                    {
                        return "1"; // DDS logbook entries still don't have the event counter
                    }

                    // A zero counter yields an empty cell rather than "0".
                    if (logbookItem.EventCounter == 0U)
                    {
                        return String.Empty; // Valid logbook entries don't have ZERO as the event counter
                    }

                    return logbookItem.EventCounter.ToString(regionalSettings);
                }
            }
            catch (Exception ex)
            {
                this.tracing.Exception(ex);
                returnValue = String.Empty;
            }

            this.tracing.LeaveService(returnValue);
            return returnValue;
        }

        /// <summary>
        /// Provides a collection of event descriptions for an merged logbook based on the communication path of the controller inside the network. This method takes care of caching the event descriptions.
        /// </summary>
        /// <param name="device">The device configured to the communicationPath.</param>
        /// <param name="mergedLogbook"> The merged logbook.</param>
        /// <param name="communicationPath">The communication path of target device inside the communication path.</param>
        /// <returns>Collection of event descriptions.</returns>
        public IEventDescriptionList GetEventDescriptions(IDevice device, IMergedLogbook mergedLogbook, String communicationPath)
        {
            // Slave mappings are read once per merged logbook and stored on it, so the description
            // package is opened only on the first lookup.
            var slaveMappings = mergedLogbook.SlaveMappings;
            if (slaveMappings == null)
            {
                slaveMappings = this.GetSlaveDeviceMapping(device);
                mergedLogbook.SlaveMappings = slaveMappings;
            }

            var slaveDevice = slaveMappings[communicationPath];
            // A path with no mapped slave yields null, which the caller turns into the
            // unknown-event text.
            if (slaveDevice == null)
            {
                return null;
            }

            // Try to get the event descriptions from the cache
            var eventDescriptions = mergedLogbook.GetEventDescriptionList(slaveDevice);
            if (eventDescriptions != null)
            {
                return eventDescriptions;
            }

            // get the error list from the LXD file
            eventDescriptions = new EventDescriptionList(this.GetErrorList(device, slaveMappings, communicationPath));

            // Descriptions are cached per slave device on the merged logbook; later entries from
            // the same slave reuse this list.
            mergedLogbook.AddEventDescriptionList(slaveDevice, eventDescriptions);
            return eventDescriptions;
        }

        /// <summary>
        /// Gets the error list from the device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="slaveMappings">The slave mapping.</param>
        /// <param name="communicationPath">The communication path of the device.</param>
        private LXDErrorList GetErrorList(IDevice device, ISlaveMappings slaveMappings, string communicationPath)
        {
            var deviceDescription = this.DescriptionManager.GetDescription(device);
            var ldp = this.LxdDescriptionManager.GetLdp(deviceDescription);
            // Only the first main document of the package is used.
            var main = ldp.GetMainDocumentNames()[0];

            // A new directory name per call keeps exported files from different lookups from
            // overwriting each other.
            var tempDir = new DirectoryInfo(Path.Combine(SystemManager.TemporaryDirectory.FullName, Guid.NewGuid().ToString()));

            var dataFiles = ldp.GetDataFileNames(main);
            var lxdFileName = slaveMappings.GetLdpFileName(communicationPath);

            // When the package does not contain the slave's file, null is returned and the
            // description list is built from it as it is.
            if (dataFiles.Contains(lxdFileName))
            {
                // export the slave device lxd file from the ldp file to temp location
                var files = ldp.ExportDataFiles(main, new List<string> { lxdFileName }, tempDir.FullName);

                var tempLdp = new LDP();
                tempLdp.Open(files[0], FileAccess.Read);

                // get the error list from the lxd file
                try
                {
                    // The inner file is opened as a package of its own, and Close runs in the
                    // finally so it is released even if reading fails. Text is read only for the
                    // current UI language.
                    return tempLdp.GetLXD(slaveMappings.GetLxdFileName(communicationPath), new List<CultureInfo> { CultureSettings.Language }).Device?.ErrorList;
                }
                finally
                {
                    tempLdp.Close();
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the slave device mapping from the device.
        /// </summary>
        /// <param name="device">The device.</param>
        private ISlaveMappings GetSlaveDeviceMapping(IDevice device)
        {
            var deviceDescription = this.DescriptionManager.GetDescription(device);
            var ldp = this.LxdDescriptionManager.GetLdp(deviceDescription);
            var main = ldp.GetMainDocumentNames()[0];

            var tempDir = new DirectoryInfo(Path.Combine(SystemManager.TemporaryDirectory.FullName, Guid.NewGuid().ToString()));

            var slaveMapping = new SlaveMappings();

            var dataFiles = ldp.GetDataFileNames(main);
            // Without a mapping file the empty mapping is returned, so every communication path
            // then resolves to no slave.
            if (dataFiles.Contains("SlaveMapping.xml"))
            {
                // export the slave mapping from ldp file to temp location
                var file = ldp.ExportDataFiles(main, new List<String> { "SlaveMapping.xml" }, tempDir.FullName);
                slaveMapping.ReadFromFile(new FileInfo(file[0]));

                return slaveMapping;
            }

            return slaveMapping;
        }

        /// <summary>
        /// Gets the formatted event ID of a logbook item.
        /// </summary>
        /// <param name="logbookItem">The logbook item.</param>
        /// <param name="regionalSettings">The regional settings of the PC used to format the event ID.</param>
        /// <returns>The formatted event ID of the logbook item.</returns>
        public String GetFormattedEventId(LogbookItem logbookItem, CultureInfo regionalSettings)
        {
            this.tracing.EnterService(logbookItem, regionalSettings);

            if (logbookItem == null)
            {
                throw new ArgumentNullException("logbookItem");
            }

            String returnValue;

            // EntryVersion 0 entries show only the decimal event ID. Newer ones join text list and
            // event as eight hex digits: text list 0x12 with event 0x34 gives "0x00120034".
            if (logbookItem.EntryVersion == 0U)
            {
                returnValue = logbookItem.EventId.ToString(regionalSettings);
            }
            else
            {
                returnValue = String.Format(regionalSettings, "0x{0:X4}{1:X4}", logbookItem.TextListId, logbookItem.EventId);
            }

            this.tracing.LeaveService(returnValue);
            return returnValue;
        }

        /// <summary>
        /// Gets the formatted time of a logbook item.
        /// </summary>
        /// <param name="logbookItem">The logbook item.</param>
        /// <param name="regionalSettings">The regional settingst of the PC used to format the time.</param>
        /// <returns>The formatted time of the logbook item.</returns>
        public String GetFormattedTime(LogbookItem logbookItem, CultureInfo regionalSettings)
        {
            this.tracing.EnterService(logbookItem, regionalSettings);

            if (logbookItem == null)
            {
                throw new ArgumentNullException("logbookItem");
            }

            // The date and time part is built with the invariant culture so the pattern is not
            // altered by the user's culture; only the separator before the milliseconds follows
            // regionalSettings.
            String format = "dd.MM.yyyy HH:mm:ss";
            String decimalSeparator = regionalSettings.NumberFormat.NumberDecimalSeparator;

            // we need to create an eventtime string with a invariant culture info, because all the logbook times are created with it.
            // if that is not the case, the result is not right, if the local setting has a different culture
            String time = logbookItem.EventTime.ToString(format, CultureInfo.InvariantCulture);

            // Milliseconds are padded to three digits, so 7 ms with a comma separator ends in
            // ",007".
            String returnValue = String.Format(CultureInfo.InvariantCulture, "{0}{1}{2:000}", time, decimalSeparator, logbookItem.EventTime.Millisecond);

            this.tracing.LeaveService(returnValue);
            return returnValue;
        }

        /// <summary>
        /// Gets the text of the severity of a logbook entry.
        /// </summary>
        /// <param name="logbookItem">The logbook entry.</param>
        /// <returns>The text of the severity of the logbook entry.</returns>
        public String GetSeverityText(LogbookItem logbookItem)
        {
            this.tracing.EnterService(logbookItem);

            if (logbookItem == null)
            {
                throw new ArgumentNullException("logbookItem");
            }

            // Codes missing from the table are not rejected; the raw byte is inserted into the
            // unknown-severity text instead.
            String returnValue = this.severities.ContainsKey(logbookItem.Severity) ? this.severities[logbookItem.Severity] : String.Format(CultureInfo.InvariantCulture, Resources.UnknownSeverity, logbookItem.Severity);

            this.tracing.LeaveService(returnValue);
            return returnValue;
        }

        /// <summary>
        /// Resolves a logbook item instance id to its module information component.
        /// </summary>
        /// <param name="logbookItem">The logbook item.</param>
        /// <param name="moduleInformation">The module information.</param>
        /// <returns>The resolved component.</returns>
        public Component ResolveComponent(LogbookItem logbookItem, ModuleInformation moduleInformation)
        {
            this.tracing.EnterService(logbookItem, moduleInformation);

            if (logbookItem == null)
            {
                throw new ArgumentNullException("logbookItem");
            }

            Component component = null;
            // The first component whose instance ID matches wins; a null module list or no match
            // returns null.
            if (moduleInformation != null)
            {
                foreach (Component candidate in moduleInformation)
                {
                    if (candidate.InstanceId == logbookItem.InstanceId)
                    {
                        component = candidate;
                        break;
                    }
                }
            }

            this.tracing.LeaveService(component);
            return component;
        }

        /// <summary>
        /// Gets the component type name of a component.
        /// </summary>
        /// <param name="component">The component.</param>
        /// <returns>The component type name.</returns>
        public String GetComponentTypeName(Component component)
        {
            // The type table is built once, on first use, from the module handler and kept for the
            // lifetime of this resolver. Dictionary.Add throws if two component types share an ID.
            if (this.componentTypesMapping == null)
            {
                this.componentTypesMapping = new Dictionary<UInt32, ComponentType>();
                foreach (var componentType in this.ModuleHandler.ComponentTypes)
                {
                    this.componentTypesMapping.Add(componentType.Id, componentType);
                }
            }

            if (component != null && this.componentTypesMapping.ContainsKey(component.Type))
            {
                return this.componentTypesMapping[component.Type].Name;
            }

            // "-" stands for both a null component and a type ID that is not in the table.
            return "-";
        }

        /// <summary>
        /// Resolves '%X' placeholders of the LXD file for a device.
        /// </summary>
        /// <param name="logbookItem">The logbook item.</param>
        /// <param name="regionalSettings">The regional settings of the PC.</param>
        /// <returns>The resolved event text.</returns>
        public String ResolveEventText(IDevice device, IMergedLogbookItem logbookItem, CultureInfo regionalSettings)
        {
            this.tracing.EnterService(logbookItem, regionalSettings);

            if (logbookItem == null)
            {
                throw new ArgumentNullException("logbookItem");
            }

            String returnValue = null;

            // EntryVersion 0 entries hold their text in the first parameter as ASCII padded with
            // NUL bytes; it is used as is, with no placeholder replacement, and an entry without
            // parameters gets the unknown-event text.
            if (logbookItem.Item.EntryVersion == 0U)
            {
                var parameters = logbookItem.Item.Parameters;
                if (parameters.Count > 0)
                {
                    returnValue = Encoding.ASCII.GetString(parameters[0].Value).Trim('\0');
                }
            }
            else
            {
                Component component = null;

                // The entry's component is only used when the device has a module handler;
                // otherwise the text always comes from the device's own error management.
                if (this.ModuleHandler.IsModuleHandlerAvailable(device))
                {
                    component = logbookItem.Component;
                }

                // Entries without a communication path belong to the device itself; the others are
                // looked up in the description file of the slave reached over that path.
                if (String.IsNullOrEmpty(component?.CommunicationPath))
                {
                    returnValue = this.GetErrorMessage(device, logbookItem.Item, logbookItem.Item.TextListId, logbookItem.Item.EventId);
                }
                else
                {
                    var eventDescriptions = this.GetEventDescriptions(device, logbookItem.Logbook, component.CommunicationPath);

                    returnValue = eventDescriptions?.GetEventText(logbookItem.Item.TextListId, logbookItem.Item.EventId);
                }

                // Check if the error text contains parameters
                if (returnValue != null)
                {
                    returnValue = this.ReplaceParameters(device, returnValue, logbookItem.Item, regionalSettings);
                }
            }

            if (returnValue == null)
            {
                returnValue = Resources.UnknownEvent;
            }

            this.tracing.LeaveService(returnValue);
            return returnValue;
        }

        /// <summary>
        /// Resolves the layer name of a logbook item.
        /// </summary>
        /// <param name="device">Instance of a <see cref="Lanrovel.Model.Device.IDevice"/></param>
        /// <param name="logbookItem">The logbook item.</param>
        /// <returns>The layer name.</returns>
        public String ResolveLayerText(IDevice device, LogbookItem logbookItem)
        {
            this.tracing.EnterService(logbookItem);

            if (logbookItem == null)
            {
                throw new ArgumentNullException("logbookItem");
            }

            var returnValue = this.ErrorManagement.GetLayerText(device, (Int32)logbookItem.Layer);

            this.tracing.LeaveService(returnValue);
            return returnValue;
        }

        /// <summary>
        /// Resolves the layer name of a layer index.
        /// </summary>
        /// <param name="device">Instance of a <see cref="Lanrovel.Model.Device.IDevice"/></param>
        /// <param name="layer">The logbook item.</param>
        /// <returns>The layer name.</returns>
        public String ResolveLayerText(IDevice device, Int32 layer)
        {
            this.tracing.EnterService(layer);

            var returnValue = this.ErrorManagement.GetLayerText(device, layer);

            this.tracing.LeaveService(returnValue);
            return returnValue;
        }

        /// <summary>
        /// Resolves additional information of a logbook.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="logbook">The logbook.</param>
        /// <param name="moduleInformation">The module information.</param>
        /// <returns>A merged logbook.</returns>
        public IMergedLogbook ResolveLogbook(IDevice device, Logbook logbook, ModuleInformation moduleInformation)
        {
            // Each raw entry is wrapped in a merged item bound to the merged logbook, which holds
            // the caches used while resolving texts.
            var mergedLogbook = new MergedLogbook(device, logbook, moduleInformation);
            foreach (var item in logbook.Items)
            {
                var mergedLogbookItem = new MergedLogbookItem(mergedLogbook, item);
                mergedLogbook.Add(mergedLogbookItem);
            }

            return mergedLogbook;
        }

        /// <summary>
        /// Resolvesthe target group name of a logbook item.
        /// </summary>
        /// <param name="logbookItem">The logbook item.</param>
        /// <param name="targetGroupsConfiguration">The globally configured target groups.</param>
        /// <param name="language">The language to be used.</param>
        /// <returns>The target group name.</returns>
        public String ResolveTargetGroupName(LogbookItem logbookItem, TargetGroupsConfiguration targetGroupsConfiguration, CultureInfo language)
        {
            this.tracing.EnterService(logbookItem, targetGroupsConfiguration, language);

            if (logbookItem == null)
            {
                throw new ArgumentNullException("logbookItem");
            }

            Byte targetGroupNumber = logbookItem.TargetGroup;
            // The entry's group number is first translated through the configured mapping, if
            // present, and only then matched by number; no matching group gives an empty name.
            if (targetGroupsConfiguration.TargetGroupMapping.Contains(logbookItem.TargetGroup))
            {
                targetGroupNumber = targetGroupsConfiguration.TargetGroupMapping.GetTargetGroup(logbookItem.TargetGroup);
            }

            // Find the name specified for the target group number
            String returnValue = String.Empty;
            foreach (var targetGroup in targetGroupsConfiguration.TargetGroups)
            {
                if (targetGroup.Number == targetGroupNumber)
                {
                    returnValue = targetGroup.GetName(language);
                    break;
                }
            }

            this.tracing.LeaveService(returnValue);
            return returnValue;
        }

        #endregion

        #region Methods

        private String GetErrorMessage(IDevice device, LogbookItem logbookItem, UInt16 textRefId, UInt16 eventId)
        {
            return this.ErrorManagement.GetEventText(device, textRefId, eventId);
        }

        private String GetString(IDevice device, LogbookItem logbookItem, Parameter parameter, String placeHolder, CultureInfo regionalSettings)
        {
            // An empty or null placeholder comes back unchanged.
            if (String.IsNullOrEmpty(placeHolder))
            {
                return placeHolder;
            }

            Char specifier = '\0';

            // Accepts both "%d" and a bare "d"; a lone "%" has no specifier and is returned as it
            // is.
            if (placeHolder.StartsWith("%"))
            {
                if (placeHolder.Length > 1)
                {
                    specifier = placeHolder[1];
                }
            }
            else
            {
                specifier = placeHolder[0];
            }

            if (specifier == '\0')
            {
                return placeHolder;
            }

            // Any failure while decoding, such as a value array shorter than the data type needs
            // or a conversion out of range, falls into the catch and returns the placeholder, so
            // one bad parameter never aborts the whole text.
            try
            {
                switch (specifier)
                {
                    case 'c': // CV  Control value Boolean, 1-byte unsigned integer. Format depends on the device
                        // Only Boolean parameters are formatted for 'c'; every other data type
                        // leaves the placeholder in the text.
                        if (parameter.DataType == ParameterDataType.Bool)
                        {
                            Boolean booleanValue = BitConverter.ToBoolean(parameter.Value, 0);
                            return booleanValue.ToString();
                        }

                        return placeHolder;

                    case 'd': // INT Decimal signed integer number, range = 2147483648 to 2147483647
                        switch (parameter.DataType)
                        {
                            case ParameterDataType.Signed8:
                                // Integer8 is read as a signed byte, so it prints in the range -128
                                // to 127.
                                return unchecked((SByte)parameter.Value[0]).ToString(regionalSettings);

                            case ParameterDataType.Signed16:
                                return BitConverter.ToInt16(parameter.Value, 0).ToString(regionalSettings);

                            case ParameterDataType.Signed32:
                                return BitConverter.ToInt32(parameter.Value, 0).ToString(regionalSettings);

                            case ParameterDataType.Signed64:
                                return BitConverter.ToInt64(parameter.Value, 0).ToString(regionalSettings);

                            default:
                                // A data type that does not match the specifier keeps the
                                // placeholder instead of guessing a representation.
                                return placeHolder;
                        }

                    case 'u': // unsigned integer
                        switch (parameter.DataType)
                        {
                            case ParameterDataType.Unsigned8:
                                return parameter.Value[0].ToString(regionalSettings);

                            case ParameterDataType.Unsigned16:
                                return BitConverter.ToUInt16(parameter.Value, 0).ToString(regionalSettings);

                            case ParameterDataType.Unsigned32:
                                return BitConverter.ToUInt32(parameter.Value, 0).ToString(regionalSettings);

                            case ParameterDataType.Unsigned64:
                                return BitConverter.ToUInt64(parameter.Value, 0).ToString(regionalSettings);

                            default:
                                return placeHolder;
                        }

                    case 'x': // INTX    Hexadecimal signed integer number, range = 80000000 to 7FFFFFFF
                        switch (parameter.DataType)
                        {
                            case ParameterDataType.Signed8:
                                // Hex output carries no "0x" prefix and no padding; Int16 -1
                                // prints as "ffff", Unsigned8 10 prints as "a".
                                return parameter.Value[0].ToString("x", regionalSettings);

                            case ParameterDataType.Signed16:
                                return BitConverter.ToInt16(parameter.Value, 0).ToString("x", regionalSettings);

                            case ParameterDataType.Signed32:
                                return BitConverter.ToInt32(parameter.Value, 0).ToString("x", regionalSettings);

                            case ParameterDataType.Signed64:
                                return BitConverter.ToInt64(parameter.Value, 0).ToString("x", regionalSettings);

                            case ParameterDataType.Unsigned8:
                                return parameter.Value[0].ToString("x", regionalSettings);

                            case ParameterDataType.Unsigned16:
                                return BitConverter.ToUInt16(parameter.Value, 0).ToString("x", regionalSettings);

                            case ParameterDataType.Unsigned32:
                                return BitConverter.ToUInt32(parameter.Value, 0).ToString("x", regionalSettings);

                            case ParameterDataType.Unsigned64:
                                return BitConverter.ToUInt64(parameter.Value, 0).ToString("x", regionalSettings);

                            default:
                                return placeHolder;
                        }

                    case 'X': // INTX Hexadecimal signed integer number, range = 80000000 to 7FFFFFFF
                        switch (parameter.DataType)
                        {
                            case ParameterDataType.Signed8:
                                return parameter.Value[0].ToString("X", regionalSettings);

                            case ParameterDataType.Signed16:
                                return BitConverter.ToInt16(parameter.Value, 0).ToString("X", regionalSettings);

                            case ParameterDataType.Signed32:
                                return BitConverter.ToInt32(parameter.Value, 0).ToString("X", regionalSettings);

                            case ParameterDataType.Signed64:
                                return BitConverter.ToInt64(parameter.Value, 0).ToString("X", regionalSettings);

                            case ParameterDataType.Unsigned8:
                                return parameter.Value[0].ToString("X", regionalSettings);

                            case ParameterDataType.Unsigned16:
                                return BitConverter.ToUInt16(parameter.Value, 0).ToString("X", regionalSettings);

                            case ParameterDataType.Unsigned32:
                                return BitConverter.ToUInt32(parameter.Value, 0).ToString("X", regionalSettings);

                            case ParameterDataType.Unsigned64:
                                return BitConverter.ToUInt64(parameter.Value, 0).ToString("X", regionalSettings);

                            default:
                                return placeHolder;
                        }

                    case 's':
                        switch (parameter.DataType)
                        {
                            case ParameterDataType.UnicodeString:
                                {
                                    // UTF-8 strings are returned without trimming, whereas Latin-1
                                    // strings below have trailing NUL bytes removed.
                                    return Encoding.UTF8.GetString(parameter.Value);
                                }

                            case ParameterDataType.AsciiString:
                                {
                                    return Encoding.ASCII.GetString(parameter.Value).TrimEnd('\0');
                                }

                            case ParameterDataType.TextRefId:
                            case ParameterDataType.TextListId:
                                {
                                    // ErrorEventId packs two IDs in one 32-bit value: the upper 16
                                    // bits select the text list and the lower 16 bits the event.
                                    // For 0x00050012 that gives text list 5 and event 0x12.
                                    // EventId uses the whole value as the event and takes the text
                                    // list from the logbook entry itself.
                                    UInt32 value = BitConverter.ToUInt32(parameter.Value, 0);
                                    UInt32 event_id = parameter.DataType == ParameterDataType.TextRefId ? BitConverter.ToUInt32(parameter.Value, 0) : value & 0xffff;
                                    UInt32 errorse_id = parameter.DataType == ParameterDataType.TextRefId ? logbookItem.TextListId : value >> 16;

                                    // Convert.ToUInt16 throws for an EventId above 65535; the
                                    // catch then returns the placeholder. A null text from the
                                    // lookup also keeps the placeholder.
                                    var msg = this.GetErrorMessage(device, logbookItem, Convert.ToUInt16(errorse_id), Convert.ToUInt16(event_id));
                                    return msg ?? placeHolder;
                                }
                        }

                        return placeHolder;
                }
            }
            catch
            {
                // if we could not resolve the error message and the value we just return the placeholder
                return placeHolder;
            }

            return placeHolder;
        }

        /// <summary>
        /// Replaces parameters placeholder of LXD files by parameter values.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="logbookItem">The logbook item.</param>
        /// <param name="regionalSettings">The regional settings.</param>
        /// <returns>The text with replaced parameter place holders.</returns>
        private String ReplaceParameters(IDevice device, String text, LogbookItem logbookItem, CultureInfo regionalSettings)
        {
            Char[] formatSpecifiers = new Char[] { 'c', 'd', 'x', 'u', 's', 'f', 'X' };
            Int32 parameterIndex = 0;

            Int32 start = 0;
            StringBuilder stringBuilder = new StringBuilder();

            // search '%' format specifier
            for (Int32 percent = text.IndexOf("%", StringComparison.OrdinalIgnoreCase); percent >= 0; percent = text.IndexOf("%", Math.Min(percent + 2, text.Length), StringComparison.OrdinalIgnoreCase))
            {
                // append characters before '%' format specifier
                stringBuilder.Append(text.Substring(start, percent - start));

                // format specifier found?
                String name = null;
                if ((percent + 1) >= text.Length)
                {
                    stringBuilder.Append("%");
                }
                else if (formatSpecifiers.Contains(text[percent + 1]))
                {
                    name = text.Substring(percent, 2);
                }
                else
                {
                    // A '%' followed by any other character, including a second '%', is copied
                    // through unchanged as two characters, so "%%" stays "%%" and uses no
                    // parameter.
                    stringBuilder.Append(text.Substring(percent, 2));
                }

                // append string representation of a parameter value for a valid parameter index
                if (name != null)
                {
                    // Parameters are taken strictly in order, one per recognised placeholder. With
                    // text "A %d B %s" and parameters [5, "x"], %d takes index 0 and %s takes
                    // index 1; any placeholder past the end of the list is left in the text as
                    // written.
                    Parameter parameter = null;
                    if (logbookItem.Parameters.Count > parameterIndex)
                    {
                        parameter = logbookItem.Parameters[parameterIndex++];
                    }

                    if (parameter != null)
                    {
                        // Only the two-character placeholder is passed on, so a width or other
                        // flag after the specifier stays in the surrounding text.
                        stringBuilder.Append(this.GetString(device, logbookItem, parameter, text.Substring(percent, 2), regionalSettings));
                    }
                    else
                    {
                        stringBuilder.Append(text.Substring(percent, 2));
                    }
                }

                // prepare next position to start from
                start = percent + 2;
            }

            // Appends whatever follows the last pair handled; with no '%' at all, start is still 0
            // and the whole text is copied.
            if (start < text.Length)
            {
                stringBuilder.Append(text.Substring(start));
            }

            return stringBuilder.ToString();
        }

        #endregion
    }
}

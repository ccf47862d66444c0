/*
 * Connects the data logger to device, parameter-menu and connection services. It resolves logger
 * variables from code or index parameters of a device found through the Session, builds an XML
 * tree of a device's parameter menus, fills a data set's channels from device monitor definitions
 * or stored XML variables, and forwards connection-state and device-removal notifications to one
 * stored callback each. Service references are fetched from Engineering.SystemManager on first use
 * unless set beforehand. Offline channel loading rebuilds variables from stored metadata and turns
 * raw curve samples into OLE Automation dates, and the menu tree is pruned of empty
 * MenuDescription elements after it is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Xml;
using Lanrovel.Datalogger.Implementations.Adapters.HelperClasses;
using Lanrovel.Datalogger.Implementations.Adapters.DomainModel;
using Lanrovel.Datalogger.Implementations.Adapters.ViewAdapters;
using Lanrovel.Engineering.DataLogger.Contracts.Adapters;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Session;
using Lanrovel.Engineering.Device.Contracts.Services;
using DorsaVo;
using Lanrovel.Engineering.ParameterMenu.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterMenu.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using IDevice = Lanrovel.Model.Device.IDevice;
using IParameter = Lanrovel.Engineering.Parameter.Contracts.Model.IParameter;
using DeviceEventArgs = Lanrovel.Engineering.DataLogger.Contracts.Model.DeviceEventArgs;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Datalogger.Implementations.Adapters
{
    /// <summary>
    /// Implements IControllerAdapter on top of Adapter. Most members look up a device through
    /// Utility with the Session, either the currently selected device or one that matches an
    /// IDeviceIdentity, and then query the lazily resolved services below. Where that lookup finds
    /// nothing, methods such as GetParametersHierarchy, IsDeviceConnected and GetConnectionState
    /// return null, false or UnKnown.
    /// </summary>
    public class ControllerAdapter : Adapter, IControllerAdapter
    {
        #region Events

        #region ConnectionState
        /// <summary>
        /// Holds the single callback for connection changes. Each DeviceConnectionChanged call with
        /// a non-null handler replaces it, and OnConnectionManagerConnectionStateChanged invokes
        /// it.
        /// </summary>
        EventHandler<DeviceEventArgs> connectionStateChangedCallback;
        #endregion

        #region DeviceDeleted
        /// <summary>
        /// Holds the single callback for device removal. Each DeviceDeleted call with a non-null
        /// handler replaces it, and the call that unregisters sets it back to null.
        /// </summary>
        EventHandler<DeviceDeletedEventArgs> deviceDeletedCallback;
        #endregion

        #endregion Events

        #region Properties

        /// <summary>
        /// Backing field for a service that is resolved on first access. Each service property
        /// below follows the same pattern. The getter asks Engineering.SystemManager only while the
        /// field is null, so a null result is retried on every later access. The setter lets a
        /// caller supply the instance before first use, and the getter then keeps that instance.
        /// </summary>
        private ILxdDescriptionManager lxdDescriptionManager;

        public ILxdDescriptionManager LxdDescriptionManager
        {
            get
            {
                if (lxdDescriptionManager == null)
                {
                    lxdDescriptionManager = Engineering.SystemManager.GetService<ILxdDescriptionManager>();
                }
                return lxdDescriptionManager;
            }
            set { lxdDescriptionManager = value; }
        }

        private IDescriptionManager descriptionManager;

        public IDescriptionManager DescriptionManager
        {
            get
            {
                if (descriptionManager == null)
                {
                    descriptionManager = Engineering.SystemManager.GetService<IDescriptionManager>();
                }
                return descriptionManager;
            }
            set { descriptionManager = value; }
        }

        private IDeviceModuleManager deviceModuleManager;

        public IDeviceModuleManager DeviceModuleManager
        {
            get
            {
                if (deviceModuleManager == null)
                {
                    deviceModuleManager = Engineering.SystemManager.GetService<IDeviceModuleManager>();
                }
                return deviceModuleManager;
            }
            set { deviceModuleManager = value; }
        }

        private IParameterMenu parameterMenu;

        public IParameterMenu ParameterMenu
        {
            get
            {
                if (parameterMenu == null)
                {
                    parameterMenu = Engineering.SystemManager.GetService<IParameterMenu>();
                }
                return parameterMenu;
            }
            set { parameterMenu = value; }
        }

        private ICodeParameterManager codeParameterManager;

        public ICodeParameterManager CodeParameterManager
        {
            get
            {
                if (codeParameterManager == null)
                {
                    codeParameterManager = Engineering.SystemManager.GetService<ICodeParameterManager>();
                }
                return codeParameterManager;
            }
            set { codeParameterManager = value; }
        }

        private IIndexParameterManager indexParameterManager;

        public IIndexParameterManager IndexParameterManager
        {
            get
            {
                if (indexParameterManager == null)
                {
                    indexParameterManager = Engineering.SystemManager.GetService<IIndexParameterManager>();
                }
                return indexParameterManager;
            }
            set { indexParameterManager = value; }
        }

        private IConnectionManager connectionManager;
        /// <summary>
        /// Used for every connection check in this class. It is also the source of the
        /// ConnectionStateChanged event that DeviceConnectionChanged subscribes to.
        /// </summary>
        public IConnectionManager ConnectionManager
        {
            get
            {
                if (connectionManager == null)
                {
                    connectionManager = Engineering.SystemManager.GetService<IConnectionManager>();
                }
                return connectionManager;
            }
            set { connectionManager = value; }
        }

        private IDeviceManager deviceManager;
        /// <summary>
        /// Supplies the DevicesRemoved event and the current Devices collection that
        /// OnDevicesDeleted compares the session's devices against.
        /// </summary>
        public IDeviceManager DeviceManager
        {
            get
            {
                if (deviceManager == null)
                {
                    deviceManager = Engineering.SystemManager.GetService<IDeviceManager>();
                }
                return deviceManager;
            }
            set { deviceManager = value; }
        }

        /// <summary>
        /// Reads the encoded type from the LXD identity of the selected device. Returns an empty
        /// string when no device is selected, when the LXD manager is unavailable or when it has no
        /// description for the device.
        /// </summary>
        public string GetDeviceProductType
        {
            get
            {
                string productTypeString = string.Empty;
                IDevice device = Utility.SelectedDevice(Session);

                if (device != null && LxdDescriptionManager != null)
                {
                    LXDDevice lxdDevice = LxdDescriptionManager.GetLxd(device);
                    if (lxdDevice != null)
                    {
                        productTypeString = lxdDevice.Identity.LanrovelSoftwareIdentification.EncodedType;
                    }
                }
                return productTypeString;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Builds an XML tree of the device's parameter menu. A root element holds nested
        /// MenuDescription elements, each with MenuItem children and, for bit fields, SubMenuItem
        /// grandchildren. Returns null when no device matches the identity exactly.
        /// </summary>
        public XmlDocument GetParametersHierarchy(IDeviceIdentity deviceIdentity)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // Passing false asks for an exact identity match rather than a match on hardware type
            // only.
            IDevice selectedDevice = Utility.GetDeviceFromDeviceIdentity(Session, deviceIdentity, false);

            if (selectedDevice == null)
            {
                return null;
            }

            var root = xmlDocument.CreateNode(XmlNodeType.Element, "root", "");
            xmlDocument.AppendChild(root);

            IMenuDescription rootMenu = ParameterMenu.GetParameterMenu(selectedDevice);

            // Only the submenus of the root menu are walked, so InsertMenu never emits parameters
            // attached directly to the root menu. A root with no submenus yields an empty root
            // element.
            if (rootMenu.SubMenus.Count > 0)
            {
                InsertMenu(xmlDocument, root, rootMenu, selectedDevice, ParameterMenu);
            }

            // Menus left without any child after filtering are removed. The removal repeats until
            // parents that became empty are removed too.
            RemoveEmptyMenuNodes(xmlDocument.GetElementsByTagName("MenuDescription"));

            return xmlDocument;
        }

        /// <summary>
        /// Gets the code indexed variable.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="subCode">The sub code.</param>
        /// <param name="isBitMeaning">if set to <c>true</c> [is bit meaning].</param>
        /// <param name="bitNumber">The bit number.</param>
        /// <param name="deviceIdentity">The device identity.</param>
        /// <param name="matchHardwareTypeOnly">if set to <c>true</c> [match hardware type].</param>
        /// <returns></returns>
        public IVariable GetCodeIndexedVariable(int code, int subCode, bool isBitMeaning, int bitNumber, bool isCodeVariable, IDeviceIdentity deviceIdentity, bool matchHardwareTypeOnly)
        {
            // Looks up the device, matching only its hardware type when asked to. isCodeVariable
            // then picks the code-parameter or the index-parameter manager. Each failure returns
            // null: no device, manager unavailable, parameter not found, or a data type whose max
            // equals its min. Callers treat null as not usable.
            IDevice device = Utility.GetDeviceFromDeviceIdentity(Session, deviceIdentity, matchHardwareTypeOnly);

            if (device != null)
            {
                IVariable variable;
                if (isCodeVariable)
                {
                    if (CodeParameterManager == null)
                        return null;
                    ICodeParameter parameter = CodeParameterManager.GetCodeParameter(device, code, subCode);
                    if (parameter == null)
                    {
                        return null;
                    }

                    // The identity stored in the variable is rebuilt from the device that was
                    // found. With matchHardwareTypeOnly it can therefore differ from the identity
                    // the caller passed.
                    variable = new CodeIndexedVariable(parameter, isBitMeaning, bitNumber, Utility.GetDeviceIdentityFromDevice(device), Session);

                    // A data type range with equal bounds, for example 0 to 0, gives no usable
                    // range, so the variable is rejected.
                    if (variable.DataTypeMaxValue == variable.DataTypeMinValue)
                        return null;
                }
                else
                {
                    // In the index branch, code and subCode are used as index and subindex for the
                    // index-parameter manager.
                    if (IndexParameterManager == null)
                        return null;
                    IIndexParameter parameter = IndexParameterManager.GetIndexParameter(device, code, subCode);
                    if (parameter == null)
                    {
                        return null;
                    }

                    variable = new IndexedVariable(parameter, isBitMeaning, bitNumber, Utility.GetDeviceIdentityFromDevice(device), Session);

                    if (variable.DataTypeMaxValue == variable.DataTypeMinValue)
                        return null;
                }

                return variable;
            }
            return null;
        }

        /// <summary>
        /// Gets the code indexed variable.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="subCode">The sub code.</param>
        /// <param name="isBitMeaning">if set to <c>true</c> [is bit meaning].</param>
        /// <param name="bitNumber">The bit number.</param>
        /// <param name="deviceDisplayName">Display Name of the device.</param>
        /// <param name="deviceSystemName">System Name of the device.</param>
        /// <param name="deviceReferenceId">The device reference id.</param>
        /// <returns></returns>
        public IVariable GetCodeIndexedVariable(string deviceDisplayName, string deviceSystemName, IDeviceIdentity deviceReferenceId, int code, int subCode, bool isBitMeaning, int bitNumber, bool isCodeVariable)
        {
            // Performs the same lookup as the other overload but always asks for an exact identity
            // match. The caller's deviceReferenceId is stored in the variable unchanged instead of
            // being rebuilt from the device.
            IDevice device = Utility.GetDeviceFromDeviceIdentity(Session, deviceReferenceId, false);
            if (device == null)
            {
                return null;
            }

            IVariable variable;
            if (isCodeVariable)
            {
                if (CodeParameterManager == null)
                    return null;

                ICodeParameter parameter = CodeParameterManager.GetCodeParameter(device, code, subCode);
                if (parameter == null)
                {
                    return null;
                }

                variable = new CodeIndexedVariable(parameter, isBitMeaning, bitNumber, deviceReferenceId, Session);

                if (variable.DataTypeMaxValue == variable.DataTypeMinValue)
                    return null;
            }
            else
            {
                if (IndexParameterManager == null)
                    return null;

                IIndexParameter parameter = IndexParameterManager.GetIndexParameter(device, code, subCode);
                if (parameter == null)
                {
                    return null;
                }

                variable = new IndexedVariable(parameter, isBitMeaning, bitNumber, deviceReferenceId, Session);

                if (variable.DataTypeMaxValue == variable.DataTypeMinValue)
                    return null;
            }

            return variable;
        }

        /// <summary>
        /// Gets the associated parameter.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <returns></returns>
        public Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IParameter GetAssociatedParameter(IVariable variable)
        {
            // A null variable gives null rather than an exception.
            if (variable == null)
            {
                return null;
            }

            // A code address maps to a Parameter flagged true that carries its code and subcode.
            // An index address maps to one flagged false that carries its module id and element
            // number.
            if (variable.VariableAddress is AddressTypeCodeIndex)
            {
                return new DomainModel.Parameter((int)((AddressTypeCodeIndex)variable.VariableAddress).Code, (int)((AddressTypeCodeIndex)variable.VariableAddress).SubCode, true);
            }
            else if (variable.VariableAddress is AddressTypeIndex)
            {
                return new DomainModel.Parameter(((AddressTypeIndex)variable.VariableAddress).ModuleId, (int)((AddressTypeIndex)variable.VariableAddress).ElementNumber, false);
            }

            // Any other address type has no associated parameter.
            return null;
        }

        /// <summary>
        /// Fills the data set with default channels taken from the monitor-window configuration of
        /// the selected device's LXD description. Nothing happens without a selected device, an LXD
        /// description or a monitor configuration.
        /// </summary>
        public void LoadDefaultVariables(IDataSet dataSet, short maxChannels)
        {
            IDevice device = Utility.SelectedDevice(Session);
            if (device == null)
            {
                return;
            }

            List<IVariable> variables = new List<IVariable>();
            LXDDevice lxdDevice = LxdDescriptionManager.GetLxd(device);
            if (lxdDevice != null)
            {
                LXDMonitorWindowsConfiguration winConf = lxdDevice.MonitorWindowsConfiguration;

                if (winConf != null)
                {
                    // Existing channels are cleared when the device defines code monitors or
                    // object monitors.
                    if (winConf.CodeMonitors.Count > 0 || winConf.ObjectMonitors.Count > 0)
                    {
                        dataSet.Channels.RemoveAll();
                    }

                    // Code monitors are resolved first and object monitors second, so code-monitor
                    // variables get the lowest channel numbers. Monitors whose variable cannot be
                    // resolved are skipped without leaving a gap in the numbering.
                    foreach (LXDCodeMonitor codeMonitor in winConf.CodeMonitors)
                    {
                        IVariable variable = GetCodeIndexedVariable(codeMonitor.Number, codeMonitor.SubCode, false, 0, true, Utility.GetDeviceIdentityFromDevice(device), false);
                        if (variable != null)
                        {
                            variables.Add(variable);
                        }
                    }

                    foreach (LXDObjectMonitor objectMonitor in winConf.ObjectMonitors)
                    {
                        // Object monitors resolve through the index-parameter manager, with Index
                        // and SubIndex in the code and subcode positions.
                        IVariable variable = GetCodeIndexedVariable(objectMonitor.Index, objectMonitor.SubIndex, false, 0, false, Utility.GetDeviceIdentityFromDevice(device), false);
                        if (variable != null)
                        {
                            variables.Add(variable);
                        }
                    }

                    // Channels are numbered from 1, and creation stops once maxChannels channels
                    // exist. Example: maxChannels 4 with three code variables and two object
                    // variables creates channels 1 to 4, the last being the first object variable,
                    // and drops the fifth. A maxChannels of 0 or less never equals i + 1, so every
                    // variable then gets a channel.
                    for (short i = 0; i < variables.Count; i++)
                    {
                        dataSet.Channels.CreateChannel(Convert.ToInt16(i + 1), variables[i]);
                        if (maxChannels == i + 1)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when a device matches the identity exactly.
        /// </summary>
        public bool IsDeviceExists(IDeviceIdentity deviceReferenceId)
        {
            if (Utility.GetDeviceFromDeviceIdentity(Session, deviceReferenceId, false) != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Resolves the device by exact identity and hands it to the private overload, which
        /// returns false for an unknown device.
        /// </summary>
        public bool IsDeviceConnected(IDeviceIdentity deviceReferenceId)
        {
            IDevice device = Utility.GetDeviceFromDeviceIdentity(Session, deviceReferenceId, false);
            return this.IsDeviceConnected(device);
        }

        /// <summary>
        /// Returns true for any channel, including null. InsertMenu relies on this to keep
        /// parameters flagged Invisible.
        /// </summary>
        public bool ShowInvisibleParameter(IChannel channel)
        {
            return true;
        }

        #region Legacy Methods

        /// <summary>
        /// These three members throw NotSupportedException on every call.
        /// </summary>
        public void UpdateVariableProperty(int channelNumber, string propertyType, object propertyValue)
        {
            throw new NotSupportedException();
        }

        public void DeleteDefaultVariable(int channelNumber)
        {
            throw new NotSupportedException();
        }

        public void UpdateDefaultVariable(IChannel newChannel, int maxChannels)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Checks that the variable's device, found by exact identity, still has the parameter at
        /// Address1 and Address2. It uses the code manager or the index manager according to the
        /// variable's IsCodeVariable. variable must not be null, because its DeviceReferenceId and
        /// VariableAddress are dereferenced directly.
        /// </summary>
        public bool IsParameterExists(IVariable variable)
        {
            IDevice device = Utility.GetDeviceFromDeviceIdentity(Session, variable.DeviceReferenceId, false);
            if (device != null)
            {
                if (variable.IsCodeVariable)
                {
                    // Address2 is cast to int for the subcode or subindex argument.
                    if (CodeParameterManager != null && CodeParameterManager.GetCodeParameter(device, variable.VariableAddress.Address1, (int)variable.VariableAddress.Address2) != null)
                    {
                        return true;
                    }
                }
                else if (IndexParameterManager != null && IndexParameterManager.GetIndexParameter(device, variable.VariableAddress.Address1, (int)variable.VariableAddress.Address2) != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Performs the same check as IsParameterExists, but against the currently selected device
        /// instead of the device named in the variable.
        /// </summary>
        public bool IsParameterExistsCurrentContext(IVariable variable)
        {
            IDevice device = Utility.SelectedDevice(Session);
            if (device != null)
            {
                if (variable.IsCodeVariable)
                {
                    if (CodeParameterManager != null && CodeParameterManager.GetCodeParameter(device, variable.VariableAddress.Address1, (int)variable.VariableAddress.Address2) != null)
                    {
                        return true;
                    }
                }
                else if (IndexParameterManager != null && IndexParameterManager.GetIndexParameter(device, variable.VariableAddress.Address1, (int)variable.VariableAddress.Address2) != null)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion Legacy Methods

        /// <summary>
        /// Builds a new DeviceDetails on each read. When no device is selected, its fields keep
        /// their defaults.
        /// </summary>
        public DeviceDetails DeviceDetails
        {
            get
            {
                DeviceDetails deviceDetails = new DeviceDetails();
                IDevice device = Utility.SelectedDevice(Session);
                if (device != null)
                {
                    deviceDetails.DeviceName = Utility.GetDeviceFullName(device);
                    deviceDetails.ConnectionStatus = this.IsDeviceConnected(device);
                    deviceDetails.DeviceSystemName = Utility.GetDeviceSystemName(device);
                }

                return deviceDetails;
            }
        }

        /// <summary>
        /// Recreates channels from stored variables and returns the entries that got no channel.
        /// Online, each entry is resolved against a live parameter, and entries that fail to
        /// resolve or are marked discarded are returned. Offline, each entry is rebuilt from its
        /// stored metadata, so only entries marked discarded are returned.
        /// </summary>
        public ReadOnlyCollection<XmlVariable> LoadChannelsFromVariableXml(ReadOnlyCollection<XmlVariable> xmlVariables, IDataSet dataSet, bool isOnline)
        {
            DeviceDetails deviceDetails = this.DeviceDetails;
            List<XmlVariable> discardedXmlVariables = new List<XmlVariable>();
            // One timestamp is taken for the whole load, so the microsecond curve offsets of every
            // channel share the same base time.
            DateTime now = DateTime.Now;

            // channelIndex only selects the list element. Each channel's number comes from the
            // stored ChannelNumber.
            for (short channelIndex = 1; channelIndex <= xmlVariables.Count; channelIndex++)
            {
                XmlVariable xmlVariable = xmlVariables[channelIndex - 1];
                if (isOnline)
                {
                    // The final true lets a device with the same hardware type stand in for the
                    // stored identity.
                    IVariable variable = GetCodeIndexedVariable(xmlVariable.Code, (int)xmlVariable.SubCode, xmlVariable.IsBitMeaning, xmlVariable.BitNumber, xmlVariable.IsCodeVariable, xmlVariable.DeviceIdentity, true);
                    if (variable != null)
                    {
                        // The argument order is max, min, unit. The stored user scaling replaces
                        // the resolved defaults.
                        variable.SetUserMinMaxValues(xmlVariable.UserMaxValue, xmlVariable.UserMinValue, xmlVariable.UserUnit);

                        // Discarded entries are still resolved and scaled, but they are only
                        // collected and never turned into channels.
                        if (!xmlVariable.IsDiscardedChannel)
                        {
                            CreateChannelFromVariable(xmlVariable, variable, dataSet, isOnline, now);
                        }
                        else
                        {
                            discardedXmlVariables.Add(xmlVariable);
                        }
                    }
                    else
                    {
                        discardedXmlVariables.Add(xmlVariable);
                    }
                }
                else
                {
                    // Offline variables are built from the stored XML without any service lookup,
                    // so no entry is rejected for a missing device or parameter.
                    IVariable variable = null;
                    if (!xmlVariable.IsCodeVariable)
                    {
                        // The device system name comes from the currently selected device, not
                        // from the stored entry. When no device is selected, it is whatever
                        // default DeviceDetails holds.
                        variable = new IndexedVariable(xmlVariable.Code, xmlVariable.SubCode, xmlVariable.DisplayName, xmlVariable.DeviceName, deviceDetails.DeviceSystemName, xmlVariable.DeviceIdentity, xmlVariable.UserUnit,
                                                                xmlVariable.DataTypeMinValue, xmlVariable.DataTypeMaxValue, xmlVariable.SystemMappedDataType, xmlVariable.IsBitMeaning, xmlVariable.BitNumber, xmlVariable.DefaultAfterComma);
                    }
                    else
                    {
                        variable = new CodeIndexedVariable(xmlVariable.Code, xmlVariable.SubCode, xmlVariable.DisplayName, xmlVariable.DeviceName, deviceDetails.DeviceSystemName, xmlVariable.DeviceIdentity, xmlVariable.UserUnit,
                                                                xmlVariable.DataTypeMinValue, xmlVariable.DataTypeMaxValue, xmlVariable.SystemMappedDataType, xmlVariable.IsBitMeaning, xmlVariable.BitNumber, xmlVariable.DefaultAfterComma);
                    }

                    variable.SetUserMinMaxValues(xmlVariable.UserMaxValue, xmlVariable.UserMinValue, xmlVariable.UserUnit);

                    if (!xmlVariable.IsDiscardedChannel)
                    {
                        CreateChannelFromVariable(xmlVariable, variable, dataSet, isOnline, now);
                    }
                    else
                    {
                        discardedXmlVariables.Add(xmlVariable);
                    }
                }
            }

            return discardedXmlVariables.AsReadOnly();
        }

        /// <summary>
        /// Always returns false and leaves the data set unchanged.
        /// </summary>
        public bool GetDataLoggerChannels(IDataSet dataSet)
        {
            return false;
        }

        /// <summary>
        /// True only when a device is given, the connection manager is available and it reports
        /// Connected. Every other state counts as not connected.
        /// </summary>
        private bool IsDeviceConnected(IDevice device)
        {
            if (device != null && ConnectionManager != null && ConnectionManager.GetConnectionState(device) == ConnectionState.Connected)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates the channel at the stored channel number and copies the stored display settings
        /// onto it.
        /// </summary>
        private static void CreateChannelFromVariable(XmlVariable xmlVariable, IVariable variable, IDataSet dataSet, bool isOnline, DateTime now)
        {
            IChannel channel = dataSet.Channels.CreateChannel((short)xmlVariable.ChannelNumber, variable);
            channel.CurveColor = xmlVariable.CurveColor;
            channel.Visible = xmlVariable.Visible;
            channel.CurveInverse = xmlVariable.CurveInverse;
            channel.DivYInternValue = xmlVariable.DivYInternValue;
            channel.OffsetYInternValue = xmlVariable.OffsetYInternValue;
            channel.YScalePosition = xmlVariable.YScalePosition;
            channel.ActualRangeMax = xmlVariable.ActualRangeMax;
            channel.ActualRangeMin = xmlVariable.ActualRangeMin;

            // Curve data is restored only when both the X and the Y sample arrays were stored.
            // Quality values are optional.
            if (xmlVariable.CurveXValues != null && xmlVariable.CurveYValues != null)
            {
                channel.CurvePointCollection = ProcessRawCurvePointCollection(xmlVariable, dataSet, now);
            }
        }

        /// <summary>
        /// Converts stored raw samples into curve points. X values are normalised to OLE Automation
        /// dates when they hold Unix seconds or microsecond offsets, and are otherwise kept as
        /// converted. Points are paired by position, each with a quality flag when quality data
        /// exists.
        /// </summary>
        private static CurvePoints ProcessRawCurvePointCollection(XmlVariable xmlVariable, IDataSet dataSet, DateTime now)
        {
            CurvePoints m_curvePoints = new CurvePoints(xmlVariable.SystemMappedDataType);
            object[] yValues = null;
            object[] xValues = null;
            object[] qualityValues = null;

            // X values are converted to long unless the data set uses a time scale, in which case
            // they become double. This choice drives the format detection below.
            Type XDataType = typeof(long);
            if (dataSet.IsScaleTypeTime)
            {
                XDataType = typeof(double);
            }

            Type contentDataType = xmlVariable.SystemMappedDataType;

            // Y values take the variable's mapped data type, so the points match the CurvePoints
            // container created above.
            yValues = DataTypeConverter.ConvertArrayToSpecificType(xmlVariable.CurveYValues, contentDataType);
            xValues = DataTypeConverter.ConvertArrayToSpecificType(xmlVariable.CurveXValues, XDataType);
            if (xmlVariable.CurveQualityValues != null)
            {
                // Quality values, when present, are converted to bytes for the good or bad test
                // below.
                qualityValues = DataTypeConverter.ConvertArrayToSpecificType(xmlVariable.CurveQualityValues, typeof(byte));
            }

            bool isTimestampInUTCSeconds = false;
            bool isTimestampInMicroSeconds = false;

            // Only the first X value decides how all X values are treated. An empty array skips
            // both detection and conversion.
            if (xValues.Length != 0)
            {
                try
                {
                    // Casting the boxed value to double throws InvalidCastException when it holds
                    // a long, because unboxing requires the exact type. A double outside the OLE
                    // Automation date range makes FromOADate throw ArgumentException. A double
                    // inside the range is taken to be an OA date already and is left alone.
                    DateTime unixDateTime = DateTime.FromOADate((double)xValues[0]);
                }
                catch (ArgumentException)
                {
                    // Out-of-range doubles are read as seconds since 1970 UTC.
                    isTimestampInUTCSeconds = true;
                }
                catch (InvalidCastException)
                {
                    // Long values, as produced for non-time scales, are read as microsecond
                    // offsets.
                    isTimestampInMicroSeconds = true;
                }
            }

            if (isTimestampInUTCSeconds)
            {
                for (int i = 0; i < xValues.Length; i++)
                {
                    // Each value is added to the Unix epoch in UTC, shifted to local time and
                    // stored as an OA date; for example 86,400 becomes one day after the epoch,
                    // expressed in local time.
                    xValues[i] = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds((double)xValues[i]).ToLocalTime().ToOADate();
                }
            }
            else if (isTimestampInMicroSeconds)
            {
                for (int i = 0; i < xValues.Length; i++)
                {
                    // Each offset is divided by 1,000,000 and added to the load time; for example
                    // 2,500,000 becomes now plus 2.5 seconds.
                    xValues[i] = now.AddSeconds((long)xValues[i] / 1000000.0).ToOADate();
                }
            }

            // The loop runs over the Y count and indexes the X and quality values by the same
            // position. The stored X and quality arrays must therefore be at least as long as the
            // Y array.
            for (int j = 0; j <= yValues.Length - 1; j++)
            {
                if ((qualityValues != null) && (qualityValues.Length != 0))
                {
                    // A quality byte of 1 marks the point good, and any other value marks it bad.
                    // Without quality data, every point is good.
                    m_curvePoints.AddCurvePoint(new CurvePoint(xValues[j], yValues[j], Convert.ToByte(qualityValues[j], CultureInfo.InvariantCulture) == Convert.ToByte(1, CultureInfo.InvariantCulture)));
                }
                else
                {
                    m_curvePoints.AddCurvePoint(new CurvePoint(xValues[j], yValues[j], true));
                }
            }

            return m_curvePoints;
        }

        /// <summary>
        /// Recursively appends one MenuDescription element for each submenu of parentMenu. Each
        /// element is attached to its parent before its own submenus are walked. Nested menus are
        /// emitted before the menu's own parameters, so in the XML child menus come before MenuItem
        /// elements.
        /// </summary>
        private void InsertMenu(XmlDocument xmlDocument, XmlNode parentNode, IMenuDescription parentMenu, IDevice device, IParameterMenu parameterMenu)
        {
            foreach (IMenuDescription menu in parentMenu.SubMenus)
            {
                XmlNode xmlNode = CreateMenuDescriptionNode(xmlDocument, menu.Text);
                parentNode.AppendChild(xmlNode);
                if (menu.SubMenus.Count > 0)
                {
                    InsertMenu(xmlDocument, xmlNode, menu, device, parameterMenu);
                }

                // This menu's parameters are filtered in order. Invisible ones pass only if
                // ShowInvisibleParameter allows them. Then FilterParameters must accept the value
                // type and default, and CheckParameterLimits must not report an unusable range.
                Engineering.ReadOnlyCollection<Lanrovel.Engineering.Parameter.Contracts.Model.IParameter> parameters = parameterMenu.GetParameters(device, menu);
                ICodeParameter codeParameter = null;
                IIndexParameter indexParameter = null;

                foreach (Lanrovel.Engineering.Parameter.Contracts.Model.IParameter parameter in parameters)
                {
                    if ((parameter.Attributes & ParameterAttributes.Invisible) == ParameterAttributes.Invisible)
                    {
                        if (!ShowInvisibleParameter(null))
                        {
                            continue;
                        }
                    }

                    // Filter out unsupported ParameterValue
                    if (!FilterParameters(parameter))
                    {
                        continue;
                    }

                    // CheckParameterLimits returns true for parameters to skip: those with no
                    // option, an infinite linear span or equal limits.
                    if (CheckParameterLimits(parameter.DefaultValue))
                    {
                        continue;
                    }

                    // codeParameter is reassigned for every parameter, while indexParameter is
                    // assigned only when the cast to ICodeParameter fails. The bit loop below
                    // checks codeParameter first, so a code parameter always gets code sub-items.
                    codeParameter = parameter as ICodeParameter;
                    XmlNode parameterNode;
                    if (codeParameter != null)
                    {
                        parameterNode = CreateMenuItemNode(xmlDocument, codeParameter);
                    }
                    else
                    {
                        indexParameter = parameter as IIndexParameter;
                        if (indexParameter == null)
                        {
                            // A parameter that is neither a code parameter nor an index parameter
                            // gets no node.
                            continue;
                        }

                        parameterNode = CreateMenuItemNode(xmlDocument, indexParameter);
                    }

                    xmlNode.AppendChild(parameterNode);

                    // check, if the parameter is a bitfield - and create subnodes
                    if (parameter.Option is IBitField)
                    {
                        // Adds one SubMenuItem per bit, numbered 0 to BitCount - 1; for example a
                        // BitCount of 16 gives bit numbers 0 through 15. A BitCount of 0 or less
                        // adds none.
                        int endOfRange = ((IBitField)(parameter.Option)).BitCount;
                        for (int bitPos = 0; bitPos < endOfRange; bitPos++) // bitPos = 0 ... BitCount-1
                        {
                            XmlNode bitNumberNode = null;

                            if (codeParameter != null)
                            {
                                bitNumberNode = CreateSubMenuItemNode(xmlDocument, bitPos, codeParameter);
                            }
                            else if (indexParameter != null)
                            {
                                bitNumberNode = CreateSubMenuItemNode(xmlDocument, bitPos, indexParameter);
                            }

                            if (bitNumberNode != null)
                            {
                                parameterNode.AppendChild(bitNumberNode);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether a parameter can appear in the hierarchy. String-typed values are
        /// excluded and bool values are included. Every other type must have a default value that
        /// parses as a decimal.
        /// </summary>
        private static bool FilterParameters(IParameter parameter)
        {
            // Do not process parameters that have string value
            if (parameter.ValueDataType == typeof(string))
            {
                return false;
            }

            // Bool value will always be shown because they are not null
            if (parameter.ValueDataType == typeof(bool))
            {
                return true;
            }

            // The default is turned into text with the invariant culture but parsed with the
            // regional settings and NumberStyles.Any, so the outcome depends on those settings.
            // The parsed number itself is discarded.
            decimal dummyValue;

            // Invalid parameter
            if (!decimal.TryParse(Convert.ToString(parameter.DefaultValue.Value, CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Any, Engineering.CultureSettings.RegionalSettings, out dummyValue))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true when the parameter has no usable value range and should be skipped. The
        /// limits start at 0 and 1, so an option type not handled below counts as usable.
        /// </summary>
        private static bool CheckParameterLimits(IParameterValue parameterValue)
        {
            double lowLimit = 0.0;
            double highLimit = 1.0;
            // No option means no range information, so the parameter is skipped.
            if (parameterValue.Parameter.Option == null)
            {
                return true;
            }

            if (parameterValue.Parameter.Option is ILinearValue)
            {
                ILinearValue linearValue = parameterValue.Parameter.Option as ILinearValue;
                // Linear limits are converted with the invariant culture. Equal limits, for
                // example 5 and 5, make the result true. A span whose difference overflows to
                // infinity is also skipped.
                highLimit = Convert.ToDouble(linearValue.HighLimit.Value, CultureInfo.InvariantCulture);
                lowLimit = Convert.ToDouble(linearValue.LowLimit.Value, CultureInfo.InvariantCulture);
                if (double.IsInfinity(highLimit - lowLimit))
                {
                    return true;
                }
            }
            else if (parameterValue.Parameter.Option is IAllowedValueList)
            {
                // Allowed-value lists and bit fields get the full Int32 span, so they always pass.
                highLimit = Int32.MaxValue;
                lowLimit = Int32.MinValue;
            }
            else if (parameterValue.Parameter.Option is IBitField)
            {
                highLimit = Int32.MaxValue;
                lowLimit = Int32.MinValue;
            }

            return (lowLimit == highLimit);
        }

        /// <summary>
        /// Runs one pruning pass. It collects every listed node that has no child nodes, with
        /// attributes not counting as children, then removes those nodes and returns how many were
        /// removed. Removing them inside the first loop would alter the list while it is being
        /// enumerated.
        /// </summary>
        private static int DoRemoveEmptyMenuNodes(XmlNodeList xmlList)
        {
            ArrayList removeList = new ArrayList();

            foreach (XmlNode node in xmlList)
            {
                if (node.ChildNodes.Count == 0)
                {
                    removeList.Add(node);
                }
            }

            foreach (XmlNode node in removeList)
            {
                // Every MenuDescription in this document was appended under root or under another
                // menu, so ParentNode is set.
                node.ParentNode.RemoveChild(node);
            }

            return removeList.Count;
        }

        /// <summary>
        /// Repeats passes until one removes nothing; the list from GetElementsByTagName is live, so
        /// removed nodes drop out of it. Example: root holds menu A, and A holds menu B with no
        /// items. Pass one removes B, pass two removes the now-empty A, and pass three removes
        /// nothing and ends the loop.
        /// </summary>
        private static void RemoveEmptyMenuNodes(XmlNodeList xmlNodeList)
        {
            int count = 0;
            do
            {
                count = DoRemoveEmptyMenuNodes(xmlNodeList);
            }
            while (count != 0);
        }

        /// <summary>
        /// Creates a menu element with the menu text in its displayname attribute. The caller
        /// appends the element.
        /// </summary>
        private static XmlNode CreateMenuDescriptionNode(XmlDocument xmlDocument, string value)
        {
            XmlNode xmlNode = xmlDocument.CreateNode(XmlNodeType.Element, "MenuDescription", "");
            XmlAttribute xmlAttribute = xmlDocument.CreateAttribute("displayname");
            xmlAttribute.Value = value;
            xmlNode.Attributes.Append(xmlAttribute);

            return xmlNode;
        }

        /// <summary>
        /// Describes a code parameter as a MenuItem element. All numbers are written with the
        /// invariant culture, and flags as the strings True or False.
        /// </summary>
        private static XmlNode CreateMenuItemNode(XmlDocument xmlDocument, ICodeParameter parameter)
        {
            XmlNode xmlNode = xmlDocument.CreateNode(XmlNodeType.Element, "MenuItem", "");

            XmlAttribute xmlAttribute = xmlDocument.CreateAttribute("code");
            xmlAttribute.Value = parameter.Code.ToString(CultureInfo.InvariantCulture);
            xmlNode.Attributes.Append(xmlAttribute);

            xmlAttribute = xmlDocument.CreateAttribute("subcode");
            xmlAttribute.Value = parameter.SubCode.ToString(CultureInfo.InvariantCulture);
            xmlNode.Attributes.Append(xmlAttribute);

            xmlAttribute = xmlDocument.CreateAttribute("displayname");
            xmlAttribute.Value = ((IParameter)parameter).DisplayName;
            xmlNode.Attributes.Append(xmlAttribute);

            // Read Attribute
            xmlAttribute = xmlDocument.CreateAttribute("accessread");
            // The access flags test attribute bits. accessread is True only when the Read bit is
            // set, and accesswrite only when the WriteAccess bit is set.
            xmlAttribute.Value = ((((IParameter)parameter).Attributes & ParameterAttributes.Read) == ParameterAttributes.Read) ? "True" : "False";
            xmlNode.Attributes.Append(xmlAttribute);

            // Write Attribute
            xmlAttribute = xmlDocument.CreateAttribute("accesswrite");
            xmlAttribute.Value = ((((IParameter)parameter).Attributes & ParameterAttributes.WriteAccess) == ParameterAttributes.WriteAccess) ? "True" : "False";
            xmlNode.Attributes.Append(xmlAttribute);

            // Bit Field
            xmlAttribute = xmlDocument.CreateAttribute("isbitmeaning");
            xmlAttribute.Value = ((IParameter)parameter).Option is IBitField ? "True" : "False";
            xmlNode.Attributes.Append(xmlAttribute);

            // Image
            xmlAttribute = xmlDocument.CreateAttribute("imageindex");
            // Code parameters use the Code image value, and index parameters use the Indexed one.
            xmlAttribute.Value = Convert.ToString((int)Image.Code, CultureInfo.InvariantCulture);
            xmlNode.Attributes.Append(xmlAttribute);

            // Display Code
            xmlAttribute = xmlDocument.CreateAttribute("displaycode");
            // Writes the code padded to five digits, then the subcode; for example code 42 with
            // subcode 3 gives C00042:3.
            xmlAttribute.Value = string.Format(CultureInfo.InvariantCulture, "C{0:00000}:{1:D}", parameter.Code, parameter.SubCode);
            xmlNode.Attributes.Append(xmlAttribute);

            return xmlNode;
        }

        /// <summary>
        /// Writes the same attribute set as the code overload, with Index and SubIndex in the code
        /// and subcode attributes.
        /// </summary>
        private static XmlNode CreateMenuItemNode(XmlDocument xmlDocument, IIndexParameter parameter)
        {
            XmlNode xmlNode = xmlDocument.CreateNode(XmlNodeType.Element, "MenuItem", "");

            XmlAttribute xmlAttribute = xmlDocument.CreateAttribute("code");
            xmlAttribute.Value = parameter.Index.ToString(CultureInfo.InvariantCulture);
            xmlNode.Attributes.Append(xmlAttribute);

            xmlAttribute = xmlDocument.CreateAttribute("subcode");
            xmlAttribute.Value = parameter.SubIndex.ToString(CultureInfo.InvariantCulture);
            xmlNode.Attributes.Append(xmlAttribute);

            xmlAttribute = xmlDocument.CreateAttribute("displayname");
            xmlAttribute.Value = ((IParameter)parameter).DisplayName;
            xmlNode.Attributes.Append(xmlAttribute);

            // Read Attribute
            xmlAttribute = xmlDocument.CreateAttribute("accessread");
            xmlAttribute.Value = ((((IParameter)parameter).Attributes & ParameterAttributes.Read) == ParameterAttributes.Read) ? "True" : "False";
            xmlNode.Attributes.Append(xmlAttribute);

            // Write Attribute
            xmlAttribute = xmlDocument.CreateAttribute("accesswrite");
            xmlAttribute.Value = ((((IParameter)parameter).Attributes & ParameterAttributes.WriteAccess) == ParameterAttributes.WriteAccess) ? "True" : "False";
            xmlNode.Attributes.Append(xmlAttribute);

            // Bit Field
            xmlAttribute = xmlDocument.CreateAttribute("isbitmeaning");
            xmlAttribute.Value = ((IParameter)parameter).Option is IBitField ? "True" : "False";
            xmlNode.Attributes.Append(xmlAttribute);

            // Image
            xmlAttribute = xmlDocument.CreateAttribute("imageindex");
            xmlAttribute.Value = Convert.ToString((int)Image.Indexed, CultureInfo.InvariantCulture);
            xmlNode.Attributes.Append(xmlAttribute);

            // Display Code
            xmlAttribute = xmlDocument.CreateAttribute("displaycode");
            // Writes the index as at least four uppercase hex digits; for example index 8192 with
            // subindex 1 gives I0x2000:1.
            xmlAttribute.Value = string.Format(CultureInfo.InvariantCulture, "I0x{0:X4}:{1:D}", parameter.Index, parameter.SubIndex);
            xmlNode.Attributes.Append(xmlAttribute);

            return xmlNode;
        }

        /// <summary>
        /// Describes one bit of a code bit-field parameter. It adds the bit number and that bit's
        /// text from the bit field.
        /// </summary>
        private static XmlNode CreateSubMenuItemNode(XmlDocument xmlDocument, int bitNumber, ICodeParameter parameter)
        {
            XmlNode xmlNode = xmlDocument.CreateNode(XmlNodeType.Element, "SubMenuItem", "");

            XmlAttribute xmlAttribute = xmlDocument.CreateAttribute("code");
            xmlAttribute.Value = parameter.Code.ToString(CultureInfo.InvariantCulture);
            xmlNode.Attributes.Append(xmlAttribute);

            xmlAttribute = xmlDocument.CreateAttribute("subcode");
            xmlAttribute.Value = parameter.SubCode.ToString(CultureInfo.InvariantCulture);
            xmlNode.Attributes.Append(xmlAttribute);

            xmlAttribute = xmlDocument.CreateAttribute("displayname");
            xmlAttribute.Value = ((IParameter)parameter).DisplayName;
            xmlNode.Attributes.Append(xmlAttribute);

            xmlAttribute = xmlDocument.CreateAttribute("bitnumber");
            xmlAttribute.Value = bitNumber.ToString(CultureInfo.InvariantCulture);
            xmlNode.Attributes.Append(xmlAttribute);

            // This method is called only for parameters whose Option is an IBitField, so the cast
            // result is not null here.
            IBitField bitField = ((IParameter)parameter).Option as IBitField;
            xmlAttribute = xmlDocument.CreateAttribute("bittext");
            xmlAttribute.Value = bitField.GetBitText(bitNumber);
            xmlNode.Attributes.Append(xmlAttribute);

            // Image
            xmlAttribute = xmlDocument.CreateAttribute("imageindex");
            xmlAttribute.Value = Convert.ToString((int)Image.Code, CultureInfo.InvariantCulture);
            xmlNode.Attributes.Append(xmlAttribute);

            // Display Code
            xmlAttribute = xmlDocument.CreateAttribute("displaycode");
            // Unlike the MenuItem display code, this one leaves out the subcode; for example code
            // 42 gives C00042.
            xmlAttribute.Value = string.Format(CultureInfo.InvariantCulture, "C{0:00000}", parameter.Code);
            xmlNode.Attributes.Append(xmlAttribute);

            return xmlNode;
        }

        /// <summary>
        /// Index counterpart of the bit sub-item, with Index and SubIndex in the code and subcode
        /// attributes.
        /// </summary>
        private static XmlNode CreateSubMenuItemNode(XmlDocument xmlDocument, int bitNumber, IIndexParameter parameter)
        {
            XmlNode xmlNode = xmlDocument.CreateNode(XmlNodeType.Element, "SubMenuItem", "");

            XmlAttribute xmlAttribute = xmlDocument.CreateAttribute("code");
            xmlAttribute.Value = parameter.Index.ToString(CultureInfo.InvariantCulture);
            xmlNode.Attributes.Append(xmlAttribute);

            xmlAttribute = xmlDocument.CreateAttribute("subcode");
            xmlAttribute.Value = parameter.SubIndex.ToString(CultureInfo.InvariantCulture);
            xmlNode.Attributes.Append(xmlAttribute);

            xmlAttribute = xmlDocument.CreateAttribute("displayname");
            xmlAttribute.Value = ((IParameter)parameter).DisplayName;
            xmlNode.Attributes.Append(xmlAttribute);

            xmlAttribute = xmlDocument.CreateAttribute("bitnumber");
            xmlAttribute.Value = bitNumber.ToString(CultureInfo.InvariantCulture);
            xmlNode.Attributes.Append(xmlAttribute);

            IBitField bitField = ((IParameter)parameter).Option as IBitField;
            xmlAttribute = xmlDocument.CreateAttribute("bittext");
            xmlAttribute.Value = bitField.GetBitText(bitNumber);
            xmlNode.Attributes.Append(xmlAttribute);

            // Image
            xmlAttribute = xmlDocument.CreateAttribute("imageindex");
            xmlAttribute.Value = Convert.ToString((int)Image.Indexed, CultureInfo.InvariantCulture);
            xmlNode.Attributes.Append(xmlAttribute);

            // Display Code
            xmlAttribute = xmlDocument.CreateAttribute("displaycode");
            // The displayed value is 24575 minus the index, in uppercase hex without padding; for
            // example index 8192 gives 16383, shown as I0x3FFF.
            xmlAttribute.Value = string.Format(CultureInfo.InvariantCulture, "I0x{0:X}", 24575 - parameter.Index);
            xmlNode.Attributes.Append(xmlAttribute);

            return xmlNode;
        }

        /// <summary>
        /// Classifies a device by the kinds of parameters in its menus. Only code parameters give
        /// NonIODevice, and only other parameters give IODevice. Both kinds give HybridDevice, and
        /// none leaves NonDeterminable.
        /// </summary>
        public static DeviceType HasCodeParameter(IMenuDescription parentMenu, IDevice device, IParameterMenu parameterMenu)
        {
            DeviceType deviceType = DeviceType.NonDeterminable;

            foreach (IMenuDescription menu in parentMenu.SubMenus)
            {
                // When a submenu has submenus of its own, the method returns the result of
                // recursing into it right away, unless HybridDevice is already set. Siblings after
                // that submenu are not examined.
                if (menu.SubMenus.Count > 0)
                {
                    if (deviceType != DeviceType.HybridDevice)
                        return HasCodeParameter(menu, device, parameterMenu);
                    else
                        return deviceType;
                }

                Engineering.ReadOnlyCollection<Lanrovel.Engineering.Parameter.Contracts.Model.IParameter> parameters = parameterMenu.GetParameters(device, menu);
                foreach (Lanrovel.Engineering.Parameter.Contracts.Model.IParameter parameter in parameters)
                {
                    // Within one menu, the first parameter of the opposite kind switches the type
                    // to HybridDevice and ends that menu's scan. For example, a code parameter
                    // followed by an index parameter goes to NonIODevice and then to HybridDevice.
                    if (parameter is ICodeParameter)
                    {
                        if (deviceType == DeviceType.IODevice)
                        {
                            deviceType = DeviceType.HybridDevice;
                            break;
                        }

                        deviceType = DeviceType.NonIODevice;
                    }
                    else
                    {
                        if (deviceType == DeviceType.NonIODevice)
                        {
                            deviceType = DeviceType.HybridDevice;
                            break;
                        }

                        deviceType = DeviceType.IODevice;
                    }
                }
            }

            return deviceType;
        }

        /// <summary>
        /// Resolves the device by exact identity. The private overload reports UnKnown when no
        /// device is found.
        /// </summary>
        public DLConnectionState GetConnectionState(IDeviceIdentity deviceReferenceId)
        {
            IDevice device = Utility.GetDeviceFromDeviceIdentity(Session, deviceReferenceId, false);
            return GetConnectionState(device);
        }

        private DLConnectionState GetConnectionState(IDevice device)
        {
            if ((device != null) && (ConnectionManager != null))
            {
                // The cast maps by numeric value, so ConnectionState and DLConnectionState must
                // keep matching numbering.
                return (DLConnectionState)ConnectionManager.GetConnectionState(device);
            }

            return DLConnectionState.UnKnown;
        }

        #endregion Methods

        #region ConnectionStateChanged

        /// <summary>
        /// Classifies the selected device with HasCodeParameter. The result is NonDeterminable when
        /// no device is selected or its root menu has no submenus.
        /// </summary>
        public DeviceType GetDeviceType
        {
            get
            {
                DeviceType deviceType = DeviceType.NonDeterminable;
                IDevice device = Utility.SelectedDevice(this.Session);

                if (device != null)
                {
                    IMenuDescription rootMenu = this.ParameterMenu.GetParameterMenu(device);

                    if (rootMenu.SubMenus.Count > 0)
                    {
                        return HasCodeParameter(rootMenu, device, this.ParameterMenu);
                    }
                }
                return deviceType;
            }
        }

        /// <summary>
        /// Stores the callback and subscribes or unsubscribes this adapter's handler on the
        /// connection manager; a null callback does nothing. Registering twice subscribes the
        /// handler twice, so the callback then runs twice per event. Unregistering keeps the stored
        /// callback.
        /// </summary>
        public void DeviceConnectionChanged(EventHandler<DeviceEventArgs> callback, bool toRegister)
        {
            if (callback != null)
            {
                this.connectionStateChangedCallback = callback;
                if (toRegister)
                {
                    this.ConnectionManager.ConnectionStateChanged += new EventHandler<Lanrovel.Model.Device.DeviceEventArgs>(OnConnectionManagerConnectionStateChanged);
                }
                else
                {
                    // A fresh delegate still removes the earlier subscription, because delegates
                    // compare equal by target and method.
                    this.ConnectionManager.ConnectionStateChanged -= new EventHandler<Lanrovel.Model.Device.DeviceEventArgs>(OnConnectionManagerConnectionStateChanged);
                }
            }
        }

        private void OnConnectionManagerConnectionStateChanged(object sender, Lanrovel.Model.Device.DeviceEventArgs e)
        {
            if (this.connectionStateChangedCallback != null)
            {
                // The connected flag is read again from the connection manager rather than taken
                // from the event. The device is passed on as an identity.
                connectionStateChangedCallback(this, new DeviceEventArgs(Utility.GetDeviceIdentityFromDevice(e.Device), this.ConnectionManager.GetConnectionState(e.Device) == ConnectionState.Connected));
            }
        }

        #endregion

        #region DeviceDeleted
        /// <summary>
        /// Identity of the currently selected device, as built by Utility.
        /// </summary>
        public IDeviceIdentity GetDeviceIdentity
        {
            get
            {
                return Utility.GetDeviceIdentityFromDevice(Utility.SelectedDevice(this.Session));
            }
        }

        /// <summary>
        /// Stores the callback and subscribes or unsubscribes OnDevicesDeleted on DevicesRemoved. A
        /// null callback does nothing.
        /// </summary>
        public void DeviceDeleted(EventHandler<DeviceDeletedEventArgs> callback, bool toRegister)
        {
            if (callback != null)
            {
                this.deviceDeletedCallback = callback;
                if (toRegister)
                {
                    this.DeviceManager.DevicesRemoved += new EventHandler<DevicesEventArgs>(OnDevicesDeleted);
                }
                else
                {
                    this.DeviceManager.DevicesRemoved -= new EventHandler<DevicesEventArgs>(OnDevicesDeleted);
                    deviceDeletedCallback = null;
                }
            }
        }

        /// <summary>
        /// Works out which devices were removed by comparing the devices of the session context
        /// with the device manager's current list, then reports them. For example, a context
        /// holding devices A and B reports only B's identity after B is removed. The callback is
        /// not raised when no such device is found.
        /// </summary>
        private void OnDevicesDeleted(object sender, DevicesEventArgs e)
        {
            if (deviceDeletedCallback != null)
            {
                AutomationEntityImage projectElement = this.Session.Context as AutomationEntityImage;
                List<object> automationObjects = new List<object>();

                if (projectElement != null)
                {
                    // The context must be an AutomationEntityImage whose AutomationObject is a
                    // collection of project elements, otherwise nothing is reported. Elements that
                    // are not devices are ignored.
                    var devices = projectElement.AutomationObject as Engineering.ReadOnlyCollection<IProjectElement>;
                    if (devices != null && devices.Count > 0)
                    {
                        for (int i = 0; i < devices.Count; i++)
                        {
                            IDevice d = devices[i] as IDevice;
                            if (d != null && !this.DeviceManager.Devices.Contains(d))
                                automationObjects.Add(d);
                        }
                    }
                }

                if (automationObjects.Count > 0)
                {
                    List<IDeviceIdentity> automationEntities = new List<IDeviceIdentity>();

                    foreach (IDevice d in automationObjects)
                    {
                        automationEntities.Add(Utility.GetDeviceIdentityFromDevice(d));
                    }

                    deviceDeletedCallback(this, new DeviceDeletedEventArgs(automationEntities.AsReadOnly()));
                }
            }
        }
        #endregion

        /// <summary>
        /// Creates a new selection control on each call and returns what it builds for the identity
        /// and the session.
        /// </summary>
        public IParameterSelectionControl GetParameterSelectionControl(IDeviceIdentity deviceReferenceId)
        {
            ParamSelectionControl paramSelectionControl = new ParamSelectionControl();
            return paramSelectionControl.GetParameterSelectionControl(deviceReferenceId, this.Session);
        }

        /// <summary>
        /// Values written into the imageindex attribute. Only Code and Indexed are used in this
        /// class.
        /// </summary>
        private enum Image
        {
            Menu = 0,
            Code = 1,
            Code1 = 2,
            Code2 = 3,
            Code3 = 4,
            Code4 = 5,
            CodeN = 6,
            Indexed = 7
        }
    }
}

#region Namespaces
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using System.Collections;
using System.Xml;

using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ParameterMenu.Contracts.Model;
using Lanrovel.Engineering.ParameterMenu.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.DataLogger.Contracts.Adapters;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Session;
using Lanrovel.Datalogger.Implementations.Adapters;
using Lanrovel.Datalogger.Implementations.Adapters.DomainModel;
using Lanrovel.Datalogger.Implementations.Adapters.ViewAdapters;
using Lanrovel.Datalogger.Implementations.Adapters.HelperClasses;
using Lanrovel.Model.Device;

using Lanrovel.Model.ProjectManager;
using System.Reflection;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;
using IParameter = Lanrovel.Engineering.Parameter.Contracts.Model.IParameter;
using DeviceEventArgs = Lanrovel.Engineering.DataLogger.Contracts.Model.DeviceEventArgs;
using ConnectionState = Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState;
using ParameterAttributes = Lanrovel.Engineering.Parameter.Contracts.Model.ParameterAttributes;
using System.Linq;
using System.Drawing;
#endregion

namespace Lanrovel.Engineering.Trend.Implementations.Adapters
{
    /// <summary>
    /// This is the ControllerAdapter class which act as link between the Null Datalogger Abstraction and LXE.
    /// </summary>
    public class ControllerAdapter : Adapter, IControllerAdapter
    {
        #region IControllerAdapter Members

        // LXD description manager
        #region LxdDescriptionManager

        /// <summary>
        /// Gets or sets the LxdDescriptionManager.
        /// </summary>
        /// <value>The lxd description manager.</value>
        public ILxdDescriptionManager LxdDescriptionManager
        {
            set
            {
                lxdDescriptionManager = value;
            }
            get
            {
                // Each service is looked up lazily on first read and then cached. A value set
                // beforehand replaces the lookup, and a null result is looked up again on the next
                // read.
                if (this.lxdDescriptionManager == null)
                {
                    lxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();
                }

                return this.lxdDescriptionManager;
            }
        }

        #endregion

        // Description manager
        #region DescriptionManager
        /// <summary>
        /// Gets or sets the DescriptionManager.
        /// </summary>
        /// <value>The description manager.</value>
        public IDescriptionManager DescriptionManager
        {
            set
            {
                descriptionManager = value;
            }
            get
            {
                if (this.descriptionManager == null)
                {
                    descriptionManager = SystemManager.GetService<IDescriptionManager>();
                }

                return this.descriptionManager;
            }
        }

        #endregion

        // Device module manager
        #region DeviceModuleManager
        /// <summary>
        /// Gets the DeviceModuleManager.
        /// </summary>
        /// <value>The device module manager.</value>
        /// 
        public IDeviceModuleManager DeviceModuleManager
        {
            set
            {
                deviceModuleManager = value;
            }

            get
            {
                if (this.deviceModuleManager == null)
                {
                    deviceModuleManager = SystemManager.GetService<IDeviceModuleManager>();
                }

                return this.deviceModuleManager;
            }
        }
        #endregion

        // Parameter menu
        #region ParameterMenu
        /// <summary>
        /// Gets or sets the ParameterMenu.
        /// </summary>
        /// <value>The parameter menu.</value>
        public IParameterMenu ParameterMenu
        {
            get
            {
                if (this.parameterMenu == null)
                {
                    parameterMenu = SystemManager.GetService<IParameterMenu>();
                }

                return this.parameterMenu;
            }
            set
            {
                parameterMenu = value;
            }
        }
        #endregion

        // Code parameter manager
        #region CodeParameterManager
        /// <summary>
        /// Gets the CodeParameterManager.
        /// </summary>
        /// <value>The code parameter manager.</value>
        public ICodeParameterManager CodeParameterManager
        {
            get
            {
                if (this.codeParameterManager == null)
                {
                    codeParameterManager = SystemManager.GetService<ICodeParameterManager>();
                }

                return this.codeParameterManager;
            }
            set
            {
                this.codeParameterManager = value;
            }
        }
        #endregion

        // Index paramter manager
        #region IndexParameterManager
        /// <summary>
        /// Gets the IndexParameterManager.
        /// </summary>
        /// <value>The index parameter manager.</value>
        public IIndexParameterManager IndexParameterManager
        {
            set
            {
                indexParameterManager = value;
            }

            get
            {
                if (this.indexParameterManager == null)
                {
                    indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
                }

                return this.indexParameterManager;
            }
        }
        #endregion

        // Connection manager Manager
        #region ConnectionManager
        /// <summary>
        /// Gets the ConnectionManager.
        /// </summary>
        /// <value>The connection manager.</value>
        public IConnectionManager ConnectionManager
        {
            set
            {
                connectionManager = value;
            }

            get
            {
                if (this.connectionManager == null)
                {
                    connectionManager = SystemManager.GetService<IConnectionManager>();
                }

                return this.connectionManager;
            }
        }
        #endregion

        // Device Manager
        #region DeviceManager
        /// <summary>
        /// Gets DeviceManager.
        /// </summary>
        /// <value>The device manager.</value>
        public IDeviceManager DeviceManager
        {
            set
            {
                deviceManager = value;
            }
            get
            {
                if (this.deviceManager == null)
                {
                    deviceManager = SystemManager.GetService<IDeviceManager>();
                }

                return deviceManager;
            }
        }

        #endregion

        // Get device product type
        #region GetDeviceProductType
        /// <summary>
        /// Gets the GetDeviceProductType of the device.
        /// </summary>
        /// <value>The type of the get device product.</value>
        public string GetDeviceProductType
        {
            get
            {
                string productType = string.Empty;

                IDevice device = Utility.SelectedDevice(this.Session);

                if (device != null && LxdDescriptionManager != null)
                {
                    DorsaVo.LXDDevice lxdDevice = LxdDescriptionManager.GetLxd(device);

                    if (lxdDevice != null)
                    {
                        // When the device or its description is not available, the product type is
                        // an empty string.
                        productType = lxdDevice.Identity.LanrovelSoftwareIdentification.EncodedType;
                    }
                }

                return productType;
            }
        }
        #endregion

        // Get the parameters hierarchy
        #region GetParametersHierarchy
        /// <summary>
        /// Gets the parameters hierarchy.
        /// </summary>
        /// <param name="deviceIdentity">The device identity based on which hierarchy needs to be returned.</param>
        /// <returns>The parameter hierarchy.</returns>
        public XmlDocument GetParametersHierarchy(IDeviceIdentity deviceIdentity)
        {
            XmlDocument xmlDocument = new XmlDocument();

            #region Get the selected device
            IDevice device = Utility.GetDeviceFromDeviceIdentity(this.Session, deviceIdentity, false);
            #endregion

            // A missing device gives null rather than an empty document, so callers must check for
            // null.
            if (device == null)
            {
                // No device for which parameter exist.
                return null;
            }

            #region Create Xml nodes and node attributes
            XmlNode node = xmlDocument.CreateNode(XmlNodeType.Element, "root", "");
            xmlDocument.AppendChild(node);

            IMenuDescription menu = ParameterMenu.GetParameterMenu(device);

            // A menu with no submenus yields a document containing only the root element, because
            // parameters directly under the top menu are not inserted.
            if (menu.SubMenus.Count > 0)
            {
                InsertMenu(xmlDocument, node, menu, device, ParameterMenu);
            }

            // Remove empty nodes which got generated because no parameters exists for SubMenus/MenuDescription
            RemoveEmptyMenuNodes(xmlDocument.GetElementsByTagName("MenuDescription"));
            #endregion

            return xmlDocument;
        }
        #endregion

        // Get code indexed variable
        #region GetCodeIndexedVariable
        /// <summary>
        /// Gets the parameter group 1.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="subCode">The sub code.</param>
        /// <param name="isBitMeaning">True if the displayname is having bit meaning; otherwise, false.</param>
        /// <param name="bitNumber">The bit number.</param>
        /// <param name="isCodeVariable">if set to <c>true</c> [is code variable].</param>        
        /// <param name="deviceIdentity">The device identity.</param>
        /// <param name="matchHardwareTypeOnly">True if mach device type only and need to use alternative device</param>
        /// <returns>A code/index variable.</returns>
        public IVariable GetCodeIndexedVariable(int code, int subCode, bool isBitMeaning, int bitNumber, bool isCodeVariable, IDeviceIdentity deviceIdentity, bool matchHardwareTypeOnly)
        {
            #region Select the device which need to matched 
            // The device id selected matching the deviceReferenceId or can matched the device according to the same hardware type
            IDevice device = Utility.GetDeviceFromDeviceIdentity(this.Session, deviceIdentity, matchHardwareTypeOnly);
            #endregion

            if (device != null)
            {
                IVariable variable;

                if (isCodeVariable)
                {
                    if (CodeParameterManager == null)
                    {
                        // no code parameter manager available
                        return null;
                    }

                    // code variable
                    // try to get the corresponding parameter for this variable
                    ICodeParameter parameter = CodeParameterManager.GetCodeParameter(device, code, subCode);

                    if (parameter == null)
                    {
                        // code parameter does not exist for current configuration
                        return null;
                    }

                    // The identity comes from the device that was actually matched. When only the
                    // hardware type had to match, this can differ from the identity that was
                    // requested.
                    variable = new CodeIndexedVariable(parameter, isBitMeaning, bitNumber, Utility.GetDeviceIdentityFromDevice(device), this.Session);

                    // A variable whose data-type range collapses to a single value cannot be
                    // plotted, so it is reported as unavailable.
                    if (variable.DataTypeMaxValue == variable.DataTypeMinValue)
                    {
                        return null;
                    }
                }
                else
                {
                    if (IndexParameterManager == null)
                    {
                        // no index parameter manager available
                        return null;
                    }

                    // index variable
                    // try to get the corresponding parameter for this variable
                    IIndexParameter parameter = IndexParameterManager.GetIndexParameter(device, code, subCode);

                    if (parameter == null)
                    {
                        // index parameter does not exist for current configuration
                        return null;
                    }

                    variable = new IndexedVariable(parameter, isBitMeaning, bitNumber, Utility.GetDeviceIdentityFromDevice(device), this.Session);

                    // As with code variables, an index variable with equal min and max data-type
                    // values is rejected.
                    if (variable.DataTypeMaxValue == variable.DataTypeMinValue)
                    {
                        return null;
                    }
                }

                return variable;
            }

            return null;
        }
        #endregion

        #region GetCodeIndexedVariable with user specified Device name and ID
        /// <summary>
        /// Gets the code indexed variable.
        /// </summary>
        /// <param name="deviceDisplayName">The device display name.</param>
        /// <param name="deviceSystemName">The device system name.</param>
        /// <param name="deviceReferenceId">The device reference id.since the cpp does nothave the device id assigned to a variable we need to pass the selected id into this function for connection pending varaibles</param>
        /// <param name="code">The code.</param>
        /// <param name="subCode">The sub code.</param>
        /// <param name="isBitMeaning">if set to <c>true</c> [is bit meaning].</param>
        /// <param name="bitNumber">The bit number.</param>
        /// <param name="isCodeVariable">if set to <c>true</c> [is code variable].</param>
        /// <returns></returns>
        public IVariable GetCodeIndexedVariable(string deviceDisplayName, string deviceSystemName, IDeviceIdentity deviceReferenceId, int code, int subCode, bool isBitMeaning, int bitNumber, bool isCodeVariable)
        {
            // The device id selected matching the deviceReferenceId
            IDevice device = Utility.GetDeviceFromDeviceIdentity(this.Session, deviceReferenceId, false);

            if (device == null)
            {
                return null;
            }

            IVariable variable = null;

            if (isCodeVariable)
            {
                if (CodeParameterManager == null)
                {
                    // no code parameter manager available
                    return null;
                }

                // code variable
                // try to get the corresponding parameter for this variable
                ICodeParameter parameter = CodeParameterManager.GetCodeParameter(device, code, subCode);

                if (parameter == null)
                {
                    // code parameter does not exist for current configuration
                    return null;
                }

                // Unlike the overload that takes only an identity, the caller's reference id is
                // kept on the variable even when it differs from the resolved device.
                variable = new CodeIndexedVariable(parameter, isBitMeaning, bitNumber, deviceReferenceId, this.Session);

                if (variable.DataTypeMaxValue == variable.DataTypeMinValue)
                {
                    return null;
                }
            }
            else
            {
                if (IndexParameterManager == null)
                {
                    // no index parameter manager available
                    return null;
                }

                // index variable
                // try to get the corresponding parameter for this variable
                IIndexParameter parameter = IndexParameterManager.GetIndexParameter(device, code, subCode);

                if (parameter == null)
                {
                    // index parameter does not exist for current configuration
                    return null;
                }

                variable = new IndexedVariable(parameter, isBitMeaning, bitNumber, deviceReferenceId, this.Session);

                if (variable.DataTypeMaxValue == variable.DataTypeMinValue)
                {
                    return null;
                }
            }

            return variable;
        }

        #endregion

        #region GetAssociatedParameter
        /// <summary>
        /// Gets the associated parameter.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <returns>The associated parameter.</returns>
        public Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IParameter GetAssociatedParameter(IVariable variable)
        {
            if (variable == null)
            {
                return null;
            }

            // Code-index addresses are checked first, so an address that matches both types maps
            // to a code parameter.
            if (variable.VariableAddress is AddressTypeCodeIndex)
            {
                // The code and subcode are narrowed to int. The trailing true marks this as a code
                // parameter.
                return new Lanrovel.Datalogger.Implementations.Adapters.DomainModel.Parameter((int)((AddressTypeCodeIndex)variable.VariableAddress).Code, (int)((AddressTypeCodeIndex)variable.VariableAddress).SubCode, true);
            }
            else if (variable.VariableAddress is AddressTypeIndex)
            {
                // For index addresses, the module id takes the code slot and the element number
                // takes the subcode slot. The trailing false marks this as an index parameter.
                return new Lanrovel.Datalogger.Implementations.Adapters.DomainModel.Parameter(((AddressTypeIndex)variable.VariableAddress).ModuleId, (int)((AddressTypeIndex)variable.VariableAddress).ElementNumber, false);
            }

            return null;
        }
        #endregion

        #region LoadDefaultVariables
        /// <summary>
        /// Gets the default variables.
        /// </summary>
        /// <param name="dataSet">The data set.</param>
        /// <param name="maxChannels">The max channels.</param>
        public void LoadDefaultVariables(IDataSet dataSet, short maxChannels)
        {
            IDevice selectedDevice = Utility.SelectedDevice(this.Session);
            if (selectedDevice == null)
            {
                return;
            }

            List<IVariable> parameterList = new List<IVariable>();
            DorsaVo.LXDDevice lxdDevice = LxdDescriptionManager.GetLxd(selectedDevice);

            if (lxdDevice != null)
            {
                DorsaVo.LXDMonitorWindowsConfiguration monitorWindowsConfiguration =
                lxdDevice.MonitorWindowsConfiguration;

                if (monitorWindowsConfiguration != null)
                {
                    // Existing channels are cleared when the device lists at least one code
                    // monitor or object monitor.
                    if (monitorWindowsConfiguration.CodeMonitors.Count > 0 || monitorWindowsConfiguration.ObjectMonitors.Count > 0)
                        dataSet.Channels.RemoveAll();

                    foreach (DorsaVo.LXDCodeMonitor codeMonitor in monitorWindowsConfiguration.CodeMonitors)
                    {
                        // Defaults are looked up against the exact selected device, with no bit
                        // meaning and bit 0.
                        IVariable var = GetCodeIndexedVariable(codeMonitor.Number, codeMonitor.SubCode, false, 0, true, Utility.GetDeviceIdentityFromDevice(selectedDevice), false);

                        if (var != null)
                        {
                            parameterList.Add(var);
                        }
                    }

                    foreach (DorsaVo.LXDObjectMonitor objectMonitor in monitorWindowsConfiguration.ObjectMonitors)
                    {
                        IVariable var = GetCodeIndexedVariable(objectMonitor.Index, objectMonitor.SubIndex, false, 0, false, Utility.GetDeviceIdentityFromDevice(selectedDevice), false);

                        if (var != null)
                        {
                            parameterList.Add(var);
                        }
                    }

                    // Channels are numbered from 1 in the order code monitors first, then object
                    // monitors. For example, with 5 usable variables and maxChannels 3, only
                    // channels 1 to 3 are created.
                    for (short count = 0; count < parameterList.Count; count++)
                    {
                        dataSet.Channels.CreateChannel(Convert.ToInt16(count + 1), parameterList[count]);

                        if (maxChannels == count + 1)
                        {
                            break;
                        }
                    }
                }
            }
        }
        #endregion

        #region IsDeviceExists
        /// <summary>
        /// Determines whether the device with the given reference id exists.
        /// </summary>
        /// <param name="deviceReferenceId">The  inteface reference id.</param>
        /// <returns>The value which confirms whether the device exists or not.</returns>
        public bool IsDeviceExists(IDeviceIdentity deviceReferenceId)
        {
            if (Utility.GetDeviceFromDeviceIdentity(this.Session, deviceReferenceId, false) != null)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region IsDeviceConnected
        /// <summary>
        /// Determines whether the specified device is connected.
        /// </summary>
        /// <param name="deviceReferenceId">The  device reference id to check for online.</param>
        /// <returns>
        ///   <c>true</c> if the specified device is connected; otherwise, <c>false</c>.
        /// </returns>
        public bool IsDeviceConnected(IDeviceIdentity deviceReferenceId)
        {
            IDevice device = Utility.GetDeviceFromDeviceIdentity(this.Session, deviceReferenceId, false);

            return this.IsDeviceConnected(device);
        }
        #endregion

        #region ShowInvisibleParameter
        /// <summary>
        /// Shows the invisible parameters or not.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns>True if invisible parameter to be shown ; else false.</returns>
        public bool ShowInvisibleParameter(IChannel channel)
        {
            // now there is no UI for showing the invisible parameters
            return true;
        }
        #endregion

        #region UpdateVariableProperty
        /// <summary>
        /// Updates the variable property.
        /// </summary>
        /// <param name="channelNumber">The channel number.</param>
        /// <param name="propertyType">Type of the property.</param>
        /// <param name="propertyValue">The property value.</param>
        public void UpdateVariableProperty(int channelNumber, string propertyType, object propertyValue)
        {
        }
        #endregion

        #region DeleteDefaultVariable
        /// <summary>
        /// Deletes the default variable.
        /// </summary>
        /// <param name="channelNumber">The channel number.</param>
        public void DeleteDefaultVariable(int channelNumber)
        {
            // this is applicable only for offline
        }
        #endregion

        #region UpdateDefaultVariable
        /// <summary>
        /// Updates the default variable.
        /// </summary>
        /// <param name="newChannel">The new channel.</param>
        /// <param name="maxChannels">The max channels.</param>
        public void UpdateDefaultVariable(IChannel newChannel, int maxChannels)
        {
            // this is applicable only for offline
        }
        #endregion

        #region IsParameterExists
        /// <summary>
        /// Determines whether [is parameter exists] [the specified variable].
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <returns></returns>
        public bool IsParameterExists(IVariable variable)
        {
            // The device id selected matching the deviceReferenceId
            IDevice device = Utility.GetDeviceFromDeviceIdentity(Session, variable.DeviceReferenceId, false);

            if (device != null)
            {
                if (variable.IsCodeVariable)
                {
                    // Check for whether parameter exists
                    if (CodeParameterManager != null && CodeParameterManager.GetCodeParameter(device, variable.VariableAddress.Address1, (int)variable.VariableAddress.Address2) != null)
                        return true;
                }
                else
                {
                    // Check if the Variable exists
                    if (IndexParameterManager != null && IndexParameterManager.GetIndexParameter(device, variable.VariableAddress.Address1, (int)variable.VariableAddress.Address2) != null)
                        return true;
                }
            }
            return false;
        }
        #endregion

        #region IsParameterExistsCurrentContext
        /// <summary>
        /// Determines whether [is parameter exists] [the specified variable].
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <returns></returns>
        public bool IsParameterExistsCurrentContext(IVariable variable)
        {
            // This check uses the currently selected device instead of the device stored on the
            // variable.
            IDevice device = Utility.SelectedDevice(Session);

            if (device != null)
            {
                if (variable.IsCodeVariable)
                {
                    // Check for whether parameter exists
                    if (CodeParameterManager != null && CodeParameterManager.GetCodeParameter(device, variable.VariableAddress.Address1, (int)variable.VariableAddress.Address2) != null)
                        return true;
                }
                else
                {
                    // Check if the Variable exists
                    if (IndexParameterManager != null && IndexParameterManager.GetIndexParameter(device, variable.VariableAddress.Address1, (int)variable.VariableAddress.Address2) != null)
                        return true;
                }
            }
            return false;
        }
        #endregion

        #region DeviceDetails
        /// <summary>
        /// Gets the device details.
        /// </summary>
        /// <value>The device details.</value>
        public DeviceDetails DeviceDetails
        {
            get
            {
                DeviceDetails details = new DeviceDetails();

                IDevice device = Utility.SelectedDevice(this.Session);

                if (device != null)
                {
                    // Without a selected device, the details keep their default values, so the
                    // connection status is false.
                    details.DeviceName = Utility.GetDeviceFullName(device);
                    details.ConnectionStatus = this.IsDeviceConnected(device);
                    details.DeviceSystemName = Utility.GetDeviceSystemName(device);
                }

                return details;
            }
        }
        #endregion

        #region LoadChannelsFromVariableXml
        /// <summary>
        /// Loads the channels from variable path.
        /// </summary>
        /// <param name="xmlVariables">The xml variable.</param>
        /// <param name="dataSet">The data set.</param>
        /// <param name="isOnline">if set to <c>true</c> [is online].</param>
        /// <returns></returns>
        public System.Collections.ObjectModel.ReadOnlyCollection<XmlVariable> LoadChannelsFromVariableXml(System.Collections.ObjectModel.ReadOnlyCollection<XmlVariable> xmlVariables, IDataSet dataSet, bool isOnline)
        {
            // get the device details
            DeviceDetails details = this.DeviceDetails;

            List<XmlVariable> unUsedChannels = new List<XmlVariable>();
            // The time is captured once so that every channel converts microsecond timestamps from
            // the same base.
            DateTime now = DateTime.Now;

            // The counter runs from 1, so the list index is count - 1. The channel number itself
            // comes from the saved data.
            for (short count = 1; count <= xmlVariables.Count; count++)
            {
                XmlVariable xmlVariable = xmlVariables[count - 1];

                // for online check whether the parameter exists in this configuration or not. If the parameter exists 
                // then add the channel into the data set, otherwise keep it as unused channel.
                if (isOnline)
                {
                    // Online, a saved channel may bind to another device of the same hardware
                    // type, because matchHardwareTypeOnly is true here.
                    IVariable variable = GetCodeIndexedVariable(xmlVariable.Code, (int)xmlVariable.SubCode, xmlVariable.IsBitMeaning, xmlVariable.BitNumber, xmlVariable.IsCodeVariable, xmlVariable.DeviceIdentity, true);

                    // The user range and unit are applied before the channel is created, so the
                    // channel starts with the saved scaling.
                    if (variable != null)
                    {
                        variable.SetUserMinMaxValues(xmlVariable.UserMaxValue, xmlVariable.UserMinValue, xmlVariable.UserUnit);
                        if (!xmlVariable.IsDiscardedChannel)
                            CreateChannelFromVariable(xmlVariable, variable, dataSet, isOnline, now);
                        else
                            unUsedChannels.Add(xmlVariable);
                    }
                    else
                    {
                        // wrong module selected, save unmatched channels as well, so that they can be displayed with exclamation mark.
                        unUsedChannels.Add(xmlVariable);
                        // Unmatched variables are returned to the caller instead of being dropped,
                        // so they can still be displayed.
                        continue;
                    }
                }
                else
                {
                    IVariable variable = null;

                    // Offline, the variable is rebuilt entirely from the saved data, with no
                    // lookup against the device configuration.
                    if (!xmlVariable.IsCodeVariable)
                    {
                        variable = new IndexedVariable
                            (xmlVariable.Code, xmlVariable.SubCode, xmlVariable.DisplayName, xmlVariable.DeviceName, details.DeviceSystemName, xmlVariable.DeviceIdentity,
                            xmlVariable.UserUnit, xmlVariable.DataTypeMinValue, xmlVariable.DataTypeMaxValue,
                            xmlVariable.SystemMappedDataType, xmlVariable.IsBitMeaning, xmlVariable.BitNumber, xmlVariable.DefaultAfterComma);
                    }
                    else
                    {
                        variable = new CodeIndexedVariable
                            (xmlVariable.Code, xmlVariable.SubCode, xmlVariable.DisplayName, xmlVariable.DeviceName, details.DeviceSystemName, xmlVariable.DeviceIdentity,
                             xmlVariable.UserUnit, xmlVariable.DataTypeMinValue, xmlVariable.DataTypeMaxValue,
                              xmlVariable.SystemMappedDataType, xmlVariable.IsBitMeaning, xmlVariable.BitNumber, xmlVariable.DefaultAfterComma);
                    }

                    variable.SetUserMinMaxValues(xmlVariable.UserMaxValue, xmlVariable.UserMinValue, xmlVariable.UserUnit);
                    if (!xmlVariable.IsDiscardedChannel)
                        CreateChannelFromVariable(xmlVariable, variable, dataSet, isOnline, now);
                    else
                        unUsedChannels.Add(xmlVariable);
                }
            }

            return unUsedChannels.AsReadOnly();
        }
        #endregion

        #region GetDataLoggerChannels
        /// <summary>
        /// Gets the data logger channels.
        /// </summary>
        /// <param name="dataSet">The data set.</param>
        /// <returns></returns>
        public bool GetDataLoggerChannels(IDataSet dataSet)
        {
            // This always returns false, so no channels are read from the data logger here.
            return false;
        }
        #endregion

        #region GetDeviceType
        /// <summary>
        /// Gets the device type.
        /// This property is used to decide whether to show the code variable or index variable and accordingly different internal scope will be created in ScopeHandler.
        /// </summary>
        /// <value>The type of the device.</value>
        public DeviceType GetDeviceType
        {
            get
            {
                // Flash is returned when there is no selected device or its menu has no submenus.
                DeviceType deviceType = DeviceType.Flash;

                IDevice device = Utility.SelectedDevice(this.Session);

                if (device != null)
                {
                    IMenuDescription menu = ParameterMenu.GetParameterMenu(device);

                    if (menu.SubMenus.Count > 0)
                    {
                        return HasCodeParameter(menu, device, ParameterMenu);
                    }
                }

                return deviceType;
            }
        }
        #endregion

        #region DeviceConnectionChanged
        /// <summary>
        /// Devices the connection changed.
        /// </summary>
        /// <param name="callback">The callback.</param>
        /// <param name="toRegister">if set to <c>true</c> [to register].</param>
        public void DeviceConnectionChanged(
            System.EventHandler<DeviceEventArgs> callback,
            bool toRegister)
        {
            if (callback != null)
            {
                // The callback is stored even when unregistering, so a later event still reaches
                // it as long as another subscription remains.
                this.connectionStateChangedCallback = callback;

                if (toRegister)
                {
                    // A newly created delegate to the same method equals the earlier one, which
                    // lets the -= below remove it. Registering twice subscribes twice.
                    this.ConnectionManager.ConnectionStateChanged += new EventHandler<Lanrovel.Model.Device.DeviceEventArgs>(this.OnConnectionManagerConnectionStateChanged);
                }
                else
                {
                    this.ConnectionManager.ConnectionStateChanged -= new EventHandler<Lanrovel.Model.Device.DeviceEventArgs>(this.OnConnectionManagerConnectionStateChanged);
                }
            }
        }
        #endregion

        #region OnConnectionManagerConnectionStateChanged
        /// <summary>
        /// Called on connection manager connection state changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Lanrovel.Model.Device.DeviceEventArgs"/> instance containing the event data.</param>
        private void OnConnectionManagerConnectionStateChanged(object sender, Lanrovel.Model.Device.DeviceEventArgs e)
        {
            if (this.connectionStateChangedCallback != null)
            {
                this.connectionStateChangedCallback(
                    this,
                    new DeviceEventArgs(
                        Utility.GetDeviceIdentityFromDevice(e.Device),
                        this.ConnectionManager.GetConnectionState(e.Device) == ConnectionState.Connected));
            }
        }
        #endregion

        #region GetDeviceIdentity
        /// <summary>
        /// Gets the device identity.
        /// </summary>
        /// <value>The device identity.</value>
        public IDeviceIdentity GetDeviceIdentity
        {
            get
            {
                // This property returns an identity for the current selection, which may be none.
                return Utility.GetDeviceIdentityFromDevice(Utility.SelectedDevice(Session));
            }
        }
        #endregion

        #region DeviceDeleted
        /// <summary>
        /// Called on device deleted.
        /// </summary>
        /// <param name="callback">The callback.</param>
        /// <param name="toRegister">if set to <c>true</c> [to register].</param>
        public void DeviceDeleted(
           System.EventHandler<DeviceDeletedEventArgs> callback,
           bool toRegister)
        {
            if (callback != null)
            {
                this.deviceDeletedCallback = callback;

                if (toRegister)
                {
                    this.DeviceManager.DevicesRemoved += new EventHandler<Lanrovel.Model.Device.DevicesEventArgs>(this.OnDevicesDeleted);
                }
                else
                {
                    this.DeviceManager.DevicesRemoved -= new EventHandler<Lanrovel.Model.Device.DevicesEventArgs>(this.OnDevicesDeleted);
                    // Unlike the connection callback, the deleted-device callback is cleared on
                    // unregister.
                    this.deviceDeletedCallback = null;
                }
            }
        }

        /// <summary>
        /// Called when [devices deleted].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Lanrovel.Model.Device.DevicesEventArgs"/> instance containing the event data.</param>
        private void OnDevicesDeleted(object sender, Lanrovel.Model.Device.DevicesEventArgs e)
        {
            if (deviceDeletedCallback != null)
            {
                // check the removed device and DeviceManager.Devices
                AutomationEntityImage automationEntityImage = Session.Context as AutomationEntityImage;
                List<object> removedDevices = new List<object>();

                if (automationEntityImage != null)
                {
                    ReadOnlyCollection<IProjectElement> projectElement = automationEntityImage.AutomationObject as ReadOnlyCollection<IProjectElement>;

                    if (projectElement != null && projectElement.Count > 0)
                    {
                        for (int i = 0; i < projectElement.Count; i++)
                        {
                            IDevice removedDevice = projectElement[i] as IDevice;

                            // To handle multiple instance of same device when deleted the device identity.
                            if (removedDevice != null && !DeviceManager.Devices.Contains(removedDevice))
                            {
                                // device deleted.
                                removedDevices.Add(removedDevice);
                            }
                        }
                    }
                }

                // device deleted.
                if (removedDevices.Count > 0)
                {
                    List<IDeviceIdentity> devices = new List<IDeviceIdentity>();

                    foreach (IDevice device in removedDevices)
                    {
                        devices.Add(Utility.GetDeviceIdentityFromDevice(device));
                    }

                    deviceDeletedCallback(
                    this,
                     new DeviceDeletedEventArgs(devices.AsReadOnly()));
                }
            }
        }
        #endregion

        #region GetParameterSelectionControl
        /// <summary>
        /// Gets the parameter selection control.
        /// </summary>
        /// <param name="deviceReferenceId">The device reference id.</param>
        /// <returns>The parameter selection control.</returns>
        public IParameterSelectionControl GetParameterSelectionControl(IDeviceIdentity deviceReferenceId)
        {
            ParamSelectionControl control = new ParamSelectionControl();
            return control.GetParameterSelectionControl(deviceReferenceId, this.Session);
        }
        #endregion

        #endregion

        #region IsDeviceConnected
        /// <summary>
        /// Determines whether the specified device is online.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>True if specified device is online; false otherwise.</returns>
        private bool IsDeviceConnected(IDevice device)
        {
            // The connection manager is checked for null because its lazy lookup may return
            // nothing.
            if (device != null &&
                this.ConnectionManager != null &&
                this.ConnectionManager.GetConnectionState(device) == ConnectionState.Connected)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region CreateChannelFromVariable
        /// <summary>
        /// Creates the channel from variable.
        /// </summary>
        /// <param name="xmlVariable">The XML variable.</param>
        /// <param name="variable">The variable.</param>
        /// <param name="dataSet">The data set.</param>
        /// <param name="isOnline">if set to <c>true</c> [is online].</param>
        /// <param name="now">The date time ToDay to determine the current day</param>
        private static void CreateChannelFromVariable(XmlVariable xmlVariable, IVariable variable, IDataSet dataSet, bool isOnline, DateTime now)
        {
            // The channel number is taken from the saved data, so duplicate or sparse numbers are
            // passed through to the channel collection as they are.
            IChannel channel = dataSet.Channels.CreateChannel(xmlVariable.ChannelNumber, variable);
            channel.CurveColor = xmlVariable.CurveColor;
            channel.Visible = xmlVariable.Visible;
            channel.CurveInverse = xmlVariable.CurveInverse;
            channel.DivYInternValue = xmlVariable.DivYInternValue;
            channel.OffsetYInternValue = xmlVariable.OffsetYInternValue;
            channel.YScalePosition = xmlVariable.YScalePosition;
            channel.ActualRangeMax = xmlVariable.ActualRangeMax;
            channel.ActualRangeMin = xmlVariable.ActualRangeMin;

            // set the curve point collection.
            if (xmlVariable.CurveXValues != null && xmlVariable.CurveYValues != null)
            {
                channel.CurvePointCollection = ProcessRawCurvePointCollection(xmlVariable, dataSet, now);
            }
        }
        #endregion

        #region ProcessRawCurvePointCollection
        /// <summary>
        /// Process the raw curve point collection.
        /// </summary>
        /// <param name="xmlVariable">The xml variable.</param>
        /// <param name="dataSet">The data set.</param>
        /// <param name="now">The DateTime.Now at the time of opening a session</param>
        /// <returns>The converted Curve Points for OnLine and Off Line.</returns>
        private static CurvePoints ProcessRawCurvePointCollection(XmlVariable xmlVariable, IDataSet dataSet, DateTime now)
        {
            CurvePoints curve = new CurvePoints(xmlVariable.SystemMappedDataType);
            
            // If incoming array is not null and not empty
            if ((xmlVariable.CurveYValues != null ) && (xmlVariable.CurveYValues.Count > 0))
            {
                object[] yValues = null;
                object[] xValues = null;
                object[] qualityOrColor = null;

                // Determine the data types of the xAxis and yAxis
                Type xType = typeof(System.Int64);
                // Time-scale data sets keep x as OADate doubles. Otherwise x stays as Int64, which
                // later selects the microsecond conversion.
                if (dataSet.IsScaleTypeTime)
                    xType = typeof(System.Double);
                Type yType = xmlVariable.SystemMappedDataType;

                // Conversion from Arbitrary Type to Specific Type
                yValues = DataTypeConverter.ConvertArrayToSpecificType(xmlVariable.CurveYValues, yType);
                xValues = DataTypeConverter.ConvertArrayToSpecificType(xmlVariable.CurveXValues, xType);

                if (xmlVariable.CurveQualityValues != null)
                    qualityOrColor = DataTypeConverter.ConvertArrayToSpecificType(xmlVariable.CurveQualityValues, typeof(Byte));

                bool isUnixTimeStamp = false;
                bool isMicroSecondsTimeStamp = false;
                if (xValues.Length > 0)
                {
                    // The first x value decides the timestamp format for the whole array. A boxed
                    // Int64 cannot be unboxed as double, so the cast throws InvalidCastException
                    // whenever the x axis is not a time scale, and the values are then read as
                    // microsecond offsets. A double outside the OLE Automation date range makes
                    // FromOADate throw ArgumentException, and the values are then read as Unix
                    // seconds.
                    try
                    {
                       // Perform same OADate conversion for checking if value is in Unix TimeStamp format
                        System.DateTime.FromOADate((double)xValues[0]);
                    }
                    catch (ArgumentException)
                    {
                        // xValue can't converted to be OADate. It's to be in Unix TimeStamp format
                        isUnixTimeStamp = true;
                    }
                    catch (InvalidCastException)
                    {
                        // xValue can't be converted 
                        isMicroSecondsTimeStamp = true;
                    }
                }

                // Unix seconds are counted from 1970-01-01 UTC and then shifted to local time, so
                // the curve lines up with local OADate axes. For example, 86400 becomes 1970-01-02
                // 00:00 UTC in local time.
                if (isUnixTimeStamp)
                {
                    // Convert Unix TimeStamp to OADate
                    for (int count1 = 0; count1 < xValues.Length; count1++)
                    {
                        DateTime dtRetVal = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                        dtRetVal = dtRetVal.AddSeconds((double)xValues[count1]);
                        dtRetVal = dtRetVal.ToLocalTime();
                        xValues[count1] = dtRetVal.ToOADate();
                    }
                }
                // The conversion for Microseconds x values based on micro seconds difference between now and target value
                else if (isMicroSecondsTimeStamp)
                {
                    // Each value is a microsecond offset from the shared session time `now`. For
                    // example, 2,500,000 maps to now + 2.5 s and -1,000,000 maps to now - 1 s.
                    for (int count2 = 0; count2 < xValues.Length; count2++)
                    {
                        DateTime dtRetVal = now.AddSeconds(((Int64)xValues[count2]) / 1000000.0);
                        xValues[count2] = dtRetVal.ToOADate();
                    }
                }

                // The loop is bounded by the y array, so the x array and any quality array must
                // hold at least as many entries as the y array.
                for (int count3 = 0; count3 <= (yValues.Length - 1); count3++)
                {
                    if (qualityOrColor != null && qualityOrColor.Length > 0)
                    {
                        // A quality byte of exactly 1 marks the point as good. Any other byte
                        // marks it as not good.
                        curve.AddCurvePoint(new CurvePoint(xValues[count3], yValues[count3],
                            Convert.ToByte(qualityOrColor[count3], System.Globalization.CultureInfo.InvariantCulture) == Convert.ToByte(1, System.Globalization.CultureInfo.InvariantCulture)));
                    }
                    else
                    {
                        // Without quality data, every point counts as good.
                        curve.AddCurvePoint(new CurvePoint(xValues[count3], yValues[count3], true));
                    }
                }
            }

            return curve;
        }
        #endregion

        #region InsertMenu
        /// <summary>
        /// Inserts the menu into the XML document based on the hierarchy.
        /// </summary>
        /// <param name="xmlDocument">The XML document.</param>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="parentMenu">The parent menu description.</param>
        /// <param name="device">The device.</param>
        /// <param name="parameterMenu">The parameter menu.</param>
        private void InsertMenu(XmlDocument xmlDocument, XmlNode parentNode, IMenuDescription parentMenu, IDevice device, IParameterMenu parameterMenu)
        {
            foreach (IMenuDescription menu in parentMenu.SubMenus)
            {
                XmlNode node = CreateMenuDescriptionNode(xmlDocument, menu.Text);
                parentNode.AppendChild(node);

                // Submenus are inserted before this menu's own parameters, so in the XML, child
                // menus come before menu items.
                if (menu.SubMenus.Count > 0)
                {
                    InsertMenu(xmlDocument, node, menu, device, parameterMenu);
                }

                ReadOnlyCollection<IParameter> parameters = parameterMenu.GetParameters(device, menu);

                ICodeParameter codeParameter = null;
                IIndexParameter indexParameter = null;
                foreach (IParameter parameter in parameters)
                {
                    // ShowInvisibleParameter currently always returns true, so invisible
                    // parameters pass this check too.
                    if ((parameter.Attributes & ParameterAttributes.Invisible) != ParameterAttributes.Invisible || ShowInvisibleParameter(null))
                    {
                        // A parameter must pass the type filter and must not have a collapsed
                        // value range.
                        if (FilterParameters(parameter) && !CheckParameterLimits(parameter.DefaultValue))
                        {
                            codeParameter = parameter as ICodeParameter;

                            if (codeParameter != null)
                            {
                                XmlNode subNode = CreateMenuItemNode(xmlDocument, codeParameter);
                                node.AppendChild(subNode);
                                // Each bit of a bit field gets its own child node, so a single bit
                                // can be chosen as a signal.
                                if (parameter.Option is IBitField)
                                {
                                    int bitCount = ((IBitField)parameter.Option).BitCount;
                                    for (int index = 0; index < bitCount; index++)
                                    {
                                        XmlNode subSubNode = CreateSubMenuItemNode(xmlDocument, index, codeParameter);
                                        if (subSubNode != null)
                                        {
                                            subNode.AppendChild(subSubNode);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                indexParameter = parameter as IIndexParameter;

                                // Parameters that are neither code nor index parameters are
                                // skipped.
                                if (indexParameter == null)
                                {
                                    continue;
                                }

                                XmlNode subNode = CreateMenuItemNode(xmlDocument, indexParameter);
                                node.AppendChild(subNode);
                                if (parameter.Option is IBitField)
                                {
                                    int bitCount = ((IBitField)parameter.Option).BitCount;
                                    for (int index = 0; index < bitCount; index++)
                                    {
                                        XmlNode subSubNode = CreateSubMenuItemNode(xmlDocument, index, indexParameter);
                                        if (subSubNode != null)
                                        {
                                            subNode.AppendChild(subSubNode);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region FilterParameters
        /// <summary>
        /// Filters the parameters.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>True if parameter is logichal ; else false.</returns>
        private static bool FilterParameters(IParameter parameter)
        {
            // String parameters are never offered for recording, and bool parameters always are.
            // Any other type is kept only if its default value parses as a decimal.
            if (parameter.ValueDataType == typeof(string))
            {
                return false;
            }
            else if (parameter.ValueDataType == typeof(bool))
            {
                return true;
            }

            decimal numOut;
            // The value is written out with the invariant culture but parsed with the regional
            // settings. The two must agree on the decimal separator for fractional defaults to
            // pass.
            return decimal.TryParse(Convert.ToString(parameter.DefaultValue.Value, System.Globalization.CultureInfo.InvariantCulture), NumberStyles.Any, CultureSettings.RegionalSettings, out numOut);
        }
        #endregion

        #region CheckParameterLimits
        /// <summary>
        /// Checks the parameter limits.
        /// </summary>
        /// <param name="parameterValue">The parameter value.</param>
        /// <returns>
        /// True if parameter limit is within range ; else false.
        /// </returns>
        private static bool CheckParameterLimits(IParameterValue parameterValue)
        {
            // max and min values should be initialized high value and low value respectively for datatype int,bool and string, to enable 
            // including parameter in the set.
            double max = 0;
            double min = 1;

            if (parameterValue.Parameter.Option == null)
            {
                return true;
            }
            else if (parameterValue.Parameter.Option is ILinearValue)
            {
                ILinearValue lv = parameterValue.Parameter.Option as ILinearValue;

                max = Convert.ToDouble(lv.HighLimit.Value, System.Globalization.CultureInfo.InvariantCulture);
                min = Convert.ToDouble(lv.LowLimit.Value, System.Globalization.CultureInfo.InvariantCulture);

                // An infinite span, such as limits at opposite double extremes, is treated like a
                // collapsed range, so the caller excludes the parameter.
                if (double.IsInfinity(max - min))
                {
                    return true;
                }
            }
            else if (parameterValue.Parameter.Option is IAllowedValueList)
            {
                // Value lists and bit fields get a non-empty range, so the caller always keeps
                // them.
                max = int.MaxValue;
                min = int.MinValue;
            }
            else if (parameterValue.Parameter.Option is IBitField)
            {
                max = int.MaxValue;
                min = int.MinValue;
            }

            // The method returns true only when the range collapses to a single value. The caller
            // keeps parameters for which this is false. With no option, the start values 0 and 1
            // do not matter because the method has already returned true.
            return (min == max);
        }
        #endregion

        #region DoRemoveEmptyMenuNodes
        /// <summary>
        /// Does the remove empty menu nodes.
        /// </summary>
        /// <param name="xmlList">The XML list.</param>
        /// <returns>The number of empty nodes removed.</returns>
        private static int DoRemoveEmptyMenuNodes(XmlNodeList xmlList)
        {
            ArrayList removeNodes = new ArrayList();

            foreach (XmlNode node in xmlList)
            {
                // Only nodes with no children at all count as empty. A menu that holds only an
                // attribute is still empty, because attributes are not child nodes.
                if (node.ChildNodes.Count == 0)
                {
                    removeNodes.Add(node);
                }
            }

            // Removal happens in a second loop because the list from GetElementsByTagName is live,
            // and removing nodes while iterating it would change it mid-iteration.
            foreach (XmlNode node in removeNodes)
            {
                XmlNode parent = node.ParentNode;
                parent.RemoveChild(node);
            }

            return removeNodes.Count;
        }
        #endregion

        #region RemoveEmptyMenuNodes
        /// <summary>
        /// Removes the empty menu nodes.
        /// </summary>
        /// <param name="xmlNodeList">The XML node list.</param>
        private static void RemoveEmptyMenuNodes(XmlNodeList xmlNodeList)
        {
            // Removing an empty leaf can leave its parent empty, so passes repeat until one
            // removes nothing. For example, a menu A whose only child is an empty menu B takes
            // three passes: B goes, then A goes, then nothing is removed.
            int removedNodes = 0;

            do
            {
                removedNodes = DoRemoveEmptyMenuNodes(xmlNodeList);
            } while (removedNodes != 0);
        }
        #endregion

        #region CreateMenuDescriptionNode
        /// <summary>
        /// Creates the menu description node.
        /// </summary>
        /// <param name="xmlDocument">The XML document.</param>
        /// <param name="value">The value.</param>
        /// <returns>The menu description node.</returns>
        private static XmlNode CreateMenuDescriptionNode(XmlDocument xmlDocument, string value)
        {
            const string DISPLAYNAME = "displayname";
            XmlNode subNode = xmlDocument.CreateNode(XmlNodeType.Element, "MenuDescription", "");
            XmlAttribute attribute = xmlDocument.CreateAttribute(DISPLAYNAME);

            attribute.Value = value;
            subNode.Attributes.Append(attribute);

            return subNode;
        }
        #endregion

        #region CreateMenuItemNode
        /// <summary>
        /// Creates the menu item node.
        /// </summary>
        /// <param name="xmlDocument">The XML document.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>The menu item node.</returns>
        private static XmlNode CreateMenuItemNode(XmlDocument xmlDocument, ICodeParameter parameter)
        {
            XmlNode subNode = xmlDocument.CreateNode(XmlNodeType.Element, "MenuItem", "");
            XmlAttribute attribute = xmlDocument.CreateAttribute("code");

            attribute.Value = parameter.Code.ToString(CultureInfo.InvariantCulture);
            subNode.Attributes.Append(attribute);
            attribute = xmlDocument.CreateAttribute("subcode");
            attribute.Value = parameter.SubCode.ToString(CultureInfo.InvariantCulture);
            subNode.Attributes.Append(attribute);
            attribute = xmlDocument.CreateAttribute("displayname");
            attribute.Value = parameter.DisplayName;
            subNode.Attributes.Append(attribute);
            attribute = xmlDocument.CreateAttribute("accessread");
            attribute.Value = ((parameter.Attributes & ParameterAttributes.ReadAccess) == ParameterAttributes.ReadAccess) ? "True" : "False";
            subNode.Attributes.Append(attribute);
            attribute = xmlDocument.CreateAttribute("accesswrite");
            attribute.Value = ((parameter.Attributes & ParameterAttributes.WriteAccess) == ParameterAttributes.WriteAccess) ? "True" : "False";
            subNode.Attributes.Append(attribute);
            attribute = xmlDocument.CreateAttribute("isbitmeaning");
            attribute.Value = (parameter.Option is IBitField) ? "True" : "False";
            subNode.Attributes.Append(attribute);
            attribute = xmlDocument.CreateAttribute("imageindex");
            // The image index is the integer value of the Image enum. Reordering that enum changes
            // which icon the tree shows.
            attribute.Value = Convert.ToString((int)Image.Code, CultureInfo.InvariantCulture);
            subNode.Attributes.Append(attribute);
            attribute = xmlDocument.CreateAttribute("displaycode");
            // Code items are shown as C plus the code padded to five digits, then the subcode. For
            // example, code 42 with subcode 3 becomes "C00042:3".
            attribute.Value = string.Format(CultureInfo.InvariantCulture,
                                            "C{0:00000}:{1:D}",
                                            parameter.Code,
                                            parameter.SubCode);
            subNode.Attributes.Append(attribute);
            return subNode;
        }
        #endregion

        #region CreateMenuItemNode
        /// <summary>
        /// Creates the menu item node.
        /// </summary>
        /// <param name="xmlDocument">The XML document.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>The menu item node.</returns>
        private static XmlNode CreateMenuItemNode(XmlDocument xmlDocument, IIndexParameter parameter)
        {
            XmlNode subNode = xmlDocument.CreateNode(XmlNodeType.Element, "MenuItem", "");
            XmlAttribute attribute = xmlDocument.CreateAttribute("code");

            attribute.Value = parameter.Index.ToString(CultureInfo.InvariantCulture);
            subNode.Attributes.Append(attribute);
            attribute = xmlDocument.CreateAttribute("subcode");
            attribute.Value = parameter.SubIndex.ToString(CultureInfo.InvariantCulture);
            subNode.Attributes.Append(attribute);
            attribute = xmlDocument.CreateAttribute("displayname");
            attribute.Value = parameter.DisplayName;
            subNode.Attributes.Append(attribute);
            attribute = xmlDocument.CreateAttribute("accessread");
            attribute.Value = ((parameter.Attributes & ParameterAttributes.ReadAccess) == ParameterAttributes.ReadAccess) ? "True" : "False";
            subNode.Attributes.Append(attribute);
            attribute = xmlDocument.CreateAttribute("accesswrite");
            attribute.Value = ((parameter.Attributes & ParameterAttributes.WriteAccess) == ParameterAttributes.WriteAccess) ? "True" : "False";
            subNode.Attributes.Append(attribute);
            attribute = xmlDocument.CreateAttribute("isbitmeaning");
            attribute.Value = (parameter.Option is IBitField) ? "True" : "False";
            subNode.Attributes.Append(attribute);
            attribute = xmlDocument.CreateAttribute("imageindex");
            attribute.Value = Convert.ToString((int)Image.Indexed, CultureInfo.InvariantCulture);
            subNode.Attributes.Append(attribute);
            attribute = xmlDocument.CreateAttribute("displaycode");
            // Index items are shown as I0x plus at least four hex digits, then the subindex. For
            // example, index 0x2000 with subindex 1 becomes "I0x2000:1".
            attribute.Value = string.Format(CultureInfo.InvariantCulture,
                                            "I0x{0:X4}:{1:D}",
                                            parameter.Index,
                                            parameter.SubIndex);
            subNode.Attributes.Append(attribute);
            return subNode;
        }
        #endregion

        #region CreateSubMenuItemNode
        /// <summary>
        /// Creates the sub menu item node.
        /// </summary>
        /// <param name="xmlDocument">The XML document.</param>
        /// <param name="bitNumber">The bit number.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>The sub menu item node.</returns>
        private static XmlNode CreateSubMenuItemNode(XmlDocument xmlDocument, int bitNumber, ICodeParameter parameter)
        {
            XmlNode subNode = xmlDocument.CreateNode(XmlNodeType.Element, "SubMenuItem", "");
            XmlAttribute attribute = xmlDocument.CreateAttribute("code");

            attribute.Value = parameter.Code.ToString(CultureInfo.InvariantCulture);
            subNode.Attributes.Append(attribute);
            attribute = xmlDocument.CreateAttribute("subcode");
            attribute.Value = parameter.SubCode.ToString(CultureInfo.InvariantCulture);
            subNode.Attributes.Append(attribute);
            attribute = xmlDocument.CreateAttribute("displayname");
            attribute.Value = parameter.DisplayName;
            subNode.Attributes.Append(attribute);
            attribute = xmlDocument.CreateAttribute("bitnumber");
            attribute.Value = bitNumber.ToString(CultureInfo.InvariantCulture);
            subNode.Attributes.Append(attribute);
            attribute = xmlDocument.CreateAttribute("bittext");
            // This is only reached when Option is an IBitField, because the caller creates bit
            // nodes only in that case.
            attribute.Value = (parameter.Option as IBitField).GetBitText(bitNumber);
            subNode.Attributes.Append(attribute);
            attribute = xmlDocument.CreateAttribute("imageindex");
            attribute.Value = Convert.ToString((int)Image.Code, CultureInfo.InvariantCulture);
            subNode.Attributes.Append(attribute);
            attribute = xmlDocument.CreateAttribute("displaycode");
            // Bit nodes for code parameters show only the code, with no subcode. For example, code
            // 42 gives "C00042".
            attribute.Value = string.Format(CultureInfo.InvariantCulture, "C{0:00000}", parameter.Code);
            subNode.Attributes.Append(attribute);

            return subNode;
        }
        #endregion

        #region CreateSubMenuItemNode
        /// <summary>
        /// Creates the sub menu item node.
        /// </summary>
        /// <param name="xmlDocument">The XML document.</param>
        /// <param name="bitNumber">The bit number.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>The sub menu item node.</returns>
        private static XmlNode CreateSubMenuItemNode(XmlDocument xmlDocument, int bitNumber, IIndexParameter parameter)
        {
            XmlNode subNode = xmlDocument.CreateNode(XmlNodeType.Element, "SubMenuItem", "");
            XmlAttribute attribute = xmlDocument.CreateAttribute("code");

            attribute.Value = parameter.Index.ToString(CultureInfo.InvariantCulture);
            subNode.Attributes.Append(attribute);
            attribute = xmlDocument.CreateAttribute("subcode");
            attribute.Value = parameter.SubIndex.ToString(CultureInfo.InvariantCulture);
            subNode.Attributes.Append(attribute);
            attribute = xmlDocument.CreateAttribute("displayname");
            attribute.Value = parameter.DisplayName;
            subNode.Attributes.Append(attribute);
            attribute = xmlDocument.CreateAttribute("bitnumber");
            attribute.Value = bitNumber.ToString(CultureInfo.InvariantCulture);
            subNode.Attributes.Append(attribute);
            attribute = xmlDocument.CreateAttribute("bittext");
            attribute.Value = (parameter.Option as IBitField).GetBitText(bitNumber);
            subNode.Attributes.Append(attribute);
            attribute = xmlDocument.CreateAttribute("imageindex");
            attribute.Value = Convert.ToString((int)Image.Indexed, CultureInfo.InvariantCulture);
            subNode.Attributes.Append(attribute);
            attribute = xmlDocument.CreateAttribute("displaycode");
            // Here the shown hex value is 0x5fff minus the index, not the index itself. For
            // example, index 0x1000 gives "I0x4FFF".
            attribute.Value = string.Format(CultureInfo.InvariantCulture, "I0x{0:X}", 0x5fff - parameter.Index);
            subNode.Attributes.Append(attribute);

            return subNode;
        }
        #endregion

        #region ICON identifiers

        /// <summary>
        /// Image Idendifiers
        /// </summary>
        private enum Image
        {
            /// <summary>
            /// Values are implicit from 0, so Code is 1 and Indexed is 7. These numbers end up in
            /// the "imageindex" XML attribute.
            /// </summary>
            Menu = 0,
            Code,
            Code1,
            Code2,
            Code3,
            Code4,
            CodeN,
            Indexed,
        }
        #endregion

        #region GetDeviceType
        /// <summary>
        /// Determines whether the menu has code parameter.
        /// </summary>
        /// <param name="parentMenu">The parent menu.</param>
        /// <param name="device">The device.</param>
        /// <param name="parameterMenu">The parameter menu.</param>
        /// <returns></returns>
        public static DeviceType HasCodeParameter(IMenuDescription parentMenu, IDevice device, IParameterMenu parameterMenu)
        {
            DeviceType deviceType = DeviceType.Flash;

            foreach (IMenuDescription menu in parentMenu.SubMenus)
            {
                // The search follows only the first submenu that has children, and returns
                // whatever that branch gives. Parameters in later sibling menus are not examined
                // after that.
                if (menu.SubMenus.Count > 0)
                {
                    if (deviceType != DeviceType.Automation)
                    {
                        return HasCodeParameter(menu, device, parameterMenu);
                    }

                    return deviceType;
                }

                ReadOnlyCollection<IParameter> parameters = parameterMenu.GetParameters(device, menu);

                foreach (IParameter parameter in parameters)
                {
                    // Finding both code and index parameters marks the device as Automation.
                    // Finding only one kind gives CodeParameter or IndexParameter. Finding none
                    // leaves the result as Flash.
                    if (parameter is ICodeParameter)
                    {
                        if (deviceType == DeviceType.IndexParameter)
                        {
                            deviceType = DeviceType.Automation;
                            break;
                        }

                        deviceType = DeviceType.CodeParameter;
                    }
                    else
                    {
                        if (deviceType == DeviceType.CodeParameter)
                        {
                            deviceType = DeviceType.Automation;
                            break;
                        }

                        deviceType = DeviceType.IndexParameter;
                    }
                }
            }

            return deviceType;
        }
        #endregion

        #region GetDeviceConnectionState
        /// <summary>
        /// Gets the state of the conection between the parameter device and the running application
        /// </summary>
        /// <param name="deviceReferenceId">The  device reference id.</param>
        /// <returns>The  status of conenction between the device and the running application</returns>
        public DLConnectionState GetConnectionState(IDeviceIdentity deviceReferenceId)
        {
            IDevice device = Utility.GetDeviceFromDeviceIdentity(this.Session, deviceReferenceId, false);
            return this.GetConnectionState(device);
        }

        /// <summary>
        /// returns the status of connection as enum based on new connection enum
        /// </summary>
        /// <param name="device">The  device.</param>
        /// <returns>The connection status</returns>
        private DLConnectionState GetConnectionState(IDevice device)
        {
            if ((device != null) && (this.ConnectionManager != null))
            {
                // The cast relies on DLConnectionState using the same numeric values as
                // ConnectionState.
                return (DLConnectionState)this.ConnectionManager.GetConnectionState(device);
            }
            // With no device or no connection manager, the state is reported as Uninitialized
            // rather than as disconnected.
            return DLConnectionState.Uninitialized;
        }
        #endregion

        #region Private Members

        #region Public/Private Fields

        /// <summary>
        /// The connection state changed callback field
        /// </summary>
        private System.EventHandler<DeviceEventArgs> connectionStateChangedCallback;

        /// <summary>
        /// The device deleted callback field.
        /// </summary>
        private System.EventHandler<DeviceDeletedEventArgs> deviceDeletedCallback;

        #region ServiceProviders

        /// <summary>
        /// LXD description manager
        /// </summary>
        private ILxdDescriptionManager lxdDescriptionManager;

        /// <summary>
        /// Description manager
        /// </summary>
        private IDescriptionManager descriptionManager;

        /// <summary>
        /// Device module manager
        /// </summary>
        private IDeviceModuleManager deviceModuleManager;

        /// <summary>
        /// Parameter menu
        /// </summary>
        private IParameterMenu parameterMenu;

        /// <summary>
        /// Code parameter manager
        /// </summary>
        private ICodeParameterManager codeParameterManager;

        /// <summary>
        /// Index paramter manager
        /// </summary>
        private IIndexParameterManager indexParameterManager;

        /// <summary>
        /// connection manager Manager
        /// </summary>
        private IConnectionManager connectionManager;

        /// <summary>
        /// The device manager field
        /// </summary>
        private IDeviceManager deviceManager;

        #endregion

        #endregion
        #endregion
    }
}

namespace Lanrovel.Engineering.DataLogger.Contracts.Adapters
{
    using System;
    using System.Collections.ObjectModel;
    using System.Xml;
    using Lanrovel.Engineering.DataLogger.Contracts.Model;
    using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
    using Lanrovel.Engineering.DataLogger.Contracts.Session;

    /// <summary>
    /// Devin.NET specific Adapter.
    /// </summary>
    public interface IControllerAdapter : IAdapter
    {
        /// <summary>
        /// Get the variables from devin via Xml.
        /// </summary>
        /// <param name="deviceIdentity">Device Identity Parameter</param>
        /// <returns>Xml document.</returns>
        XmlDocument GetParametersHierarchy(IDeviceIdentity deviceIdentity);        

        /// <summary>
        /// Gets the device details.
        /// </summary>
        DeviceDetails DeviceDetails { get; }

        /// <summary>
        /// Gets code indexed variable.
        /// </summary>
        /// <param name="deviceDisplayName">Device Name.</param>
        /// <param name="deviceSystemName">Device System Name.</param>
        /// <param name="deviceReferenceId">Device reference object.</param>
        /// <param name="code">Code number.</param>
        /// <param name="subCode">Subcode number.</param>
        /// <param name="isBitMeaning">True if bitmeaning.</param>
        /// <param name="bitNumber">Bit number of bit meaning.</param>
        /// <param name="isCodeVariable">True if code variable.</param>
        /// <returns>Instance of IVariable object.</returns>
        IVariable GetCodeIndexedVariable(string deviceDisplayName, string deviceSystemName, IDeviceIdentity deviceReferenceId, int code, int subCode, bool isBitMeaning, int bitNumber, bool isCodeVariable);
        
        /// <summary>
        /// Gets the Associated Parameter from code indexed variable.
        /// </summary>
        /// <param name="variable">variable</param>
        /// <returns>parameter</returns>
        IParameter GetAssociatedParameter(IVariable variable);

        /// <summary>
        /// Get the variables from devin via Xml.
        /// </summary>
        /// <param name="xmlVariables">Xml variables.</param>
        /// <param name="dataSet">Dataset</param>
        /// <param name="isOnline">Is Online/offline.</param>
        /// <returns>Collection of channels</returns>
        ReadOnlyCollection<XmlVariable> LoadChannelsFromVariableXml(ReadOnlyCollection<XmlVariable> xmlVariables, IDataSet dataSet, bool isOnline);

        /// <summary>
        /// Loads default variables on DataLogger form opening.
        /// </summary>
        /// <param name="dataSet">Dataset</param>
        /// <param name="maxChannels">Max channels in dataLogger</param>
        void LoadDefaultVariables(IDataSet dataSet, short maxChannels);

        /// <summary>
        /// Gets the code indexed variable.
        /// </summary>
        /// <param name="code">Variable code.</param>
        /// <param name="subCode">Variable subcode.</param>
        /// <param name="isBitMeaning">Check if it's bitmeaning.</param>
        /// <param name="bitNumber">bit number</param>
        /// <param name="isCodeVariable">True if code variable.</param>
        /// <param name="deviceIdentity">device identity</param>
        /// <param name="matchHardwareTypeOnly">to handle software version mismatch</param>
        /// <returns>The variable.</returns>
        IVariable GetCodeIndexedVariable(int code, int subCode, bool isBitMeaning, int bitNumber, bool isCodeVariable, IDeviceIdentity deviceIdentity, bool matchHardwareTypeOnly);

        /// <summary>
        /// Gets the controller type.
        /// </summary>
        DeviceType GetDeviceType { get; }

        /// <summary>
        /// Is the device valid.
        /// </summary>
        /// <param name="deviceReferenceId">device reference obj</param>
        /// <returns>Returns true if device valid</returns>
        bool IsDeviceExists(IDeviceIdentity deviceReferenceId);

        /// <summary>
        /// Gets the connection state of the device.
        /// </summary>
        /// <param name="deviceReferenceId">device reference object</param>
        /// <returns>device Connection state.</returns>
        DLConnectionState GetConnectionState(IDeviceIdentity deviceReferenceId);

        /// <summary>
        /// Gets a value indicating whether is the device Connected.
        /// </summary>
        /// <param name="deviceReferenceId">device reference object</param>
        /// <returns>device Connection state.</returns>
        /// <remarks>If Demo mode then the device is connected.</remarks>
        bool IsDeviceConnected(IDeviceIdentity deviceReferenceId);

        /// <summary>
        /// Whether the invisible parameter show value should be called.
        /// </summary>
        /// <param name="channel">channel instance</param>
        /// <returns>True/False</returns>
        bool ShowInvisibleParameter(IChannel channel);

        /// <summary>
        /// Subscribe for updates of dataSet DefaultVariable collection.
        /// </summary>
        /// <param name="channelNumber">ChannelNumber</param>
        /// <param name="propertyType">property type</param>
        /// <param name="propertyValue">property value</param>
        void UpdateVariableProperty(int channelNumber, string propertyType, object propertyValue);

        /// <summary>
        /// Delete DefaultVariable from Devin's dataSet for channelNumber
        /// </summary>
        /// <param name="channelNumber">ChannelNumber</param>
        void DeleteDefaultVariable(int channelNumber);

        /// <summary>
        /// Update Default Channel with channel configuration.
        /// </summary>
        /// <param name="newChannel">the channel to be updated</param>
        /// <param name="maxChannels">max number of channels allowed.</param>
        void UpdateDefaultVariable(IChannel newChannel, int maxChannels);

        /// <summary>
        /// To check whether a variable exists at common library.
        /// </summary>
        /// <param name="variable">variable</param>
        /// <returns>yes/no</returns>
        bool IsParameterExists(IVariable variable);

        /// <summary>
        /// To check whether a variable exists at common library.
        /// </summary>
        /// <param name="variable">variable</param>
        /// <returns>yes/no</returns>
        bool IsParameterExistsCurrentContext(IVariable variable);

        /// <summary>
        /// To return Device Identity Object at any instance.
        /// </summary>
        /// <returns>Device Identity</returns>
        IDeviceIdentity GetDeviceIdentity { get; }

        /// <summary>
        /// To return Device type at any instance.
        /// </summary>
        /// <returns>ProductType</returns>
        string GetDeviceProductType { get; }

        /// <summary>
        /// Get the dataLogger channels from devin.
        /// </summary>
        /// <param name="dataSet">dataSet</param>
        /// <returns>Count of channels</returns>
        bool GetDataLoggerChannels(IDataSet dataSet);

        /// <summary>
        /// Device connection changed event.
        /// </summary>
        /// <param name="callback">callback of contract event</param>
        /// <param name="toRegister">register or deregister</param>
        void DeviceConnectionChanged(EventHandler<DeviceEventArgs> callback, bool toRegister);

        /// <summary>
        /// Device deleted event.
        /// </summary>
        /// <param name="callback">callback of contract event</param>
        /// <param name="toRegister">toRegister</param>
        void DeviceDeleted(EventHandler<DeviceDeletedEventArgs> callback, bool toRegister);

        /// <summary>
        /// Gets parameter selection control for a device
        /// </summary>
        /// <param name="deviceReferenceId">Device Reference Id</param>
        /// <returns>Parameter Selection Control</returns>
        IParameterSelectionControl GetParameterSelectionControl(IDeviceIdentity deviceReferenceId);
    }
}

/*
 * Connects the data logger to the device parameter and communication services. It finds the device
 * parameter that matches a logger IParameter by Code and SubCode, reads it from the device, and
 * writes Value and Timestamp back onto the logger's parameter. ReadParameter reads a single
 * parameter through the parameter managers. ReadParameters builds item definitions for a whole
 * batch and sends them in one Communication.Read call on the device connection's channel. The four
 * service properties resolve themselves from SystemManager on first use unless a value was set
 * first. Both read methods hold parameterReadLock and report failures as ErrorInfo codes instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using SystemManager = Lanrovel.Engineering.SystemManager;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.DataLogger.Contracts.Adapters;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Session;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.ProjectManager;
using ErrorInfo = Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.ErrorInfo;
using IParameter = Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IParameter;
namespace Lanrovel.Datalogger.Implementations.Adapters
{
    internal class DeviceCommunicationAdapter : Adapter, IDeviceCommunicationAdapter
    {
        #region Private data

        /// <summary>
        /// Backing fields for the four service properties below. Null means not yet resolved, so
        /// the next getter call asks SystemManager again.
        /// </summary>
        private ICodeParameterManager codeParameterManager;
        private IIndexParameterManager indexParameterManager;
        private ICommunication communication;
        private IConnectionManager connectionManager;

        #endregion

        #region IDeviceCommunicationAdapter

        public ICodeParameterManager CodeParameterManager
        {
            get
            {
                // If GetService returns null, the field stays null, and every later access repeats
                // InjectServices and the lookup.
                if (null == this.codeParameterManager)
                {
                    SystemManager.InjectServices(this);
                    this.codeParameterManager = SystemManager.GetService<ICodeParameterManager>();
                }

                return this.codeParameterManager;
            }
            // A non-null value set here is returned as is, and the SystemManager lookup never
            // runs.
            set
            {
                this.codeParameterManager = value;
            }
        }

        public IIndexParameterManager IndexParameterManager
        {
            get
            {
                if (null == this.indexParameterManager)
                {
                    SystemManager.InjectServices(this);
                    this.indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
                }

                return this.indexParameterManager;
            }
            set
            {
                this.indexParameterManager = value;
            }
        }

        public ICommunication Communication
        {
            get
            {
                if (null == this.communication)
                {
                    SystemManager.InjectServices(this);
                    this.communication = SystemManager.GetService<ICommunication>();
                }

                return this.communication;
            }
            set
            {
                this.communication = value;
            }
        }

        public IConnectionManager ConnectionManager
        {
            get
            {
                if (null == this.connectionManager)
                {
                    SystemManager.InjectServices(this);
                    this.connectionManager = SystemManager.GetService<IConnectionManager>();
                }

                return this.connectionManager;
            }
            set
            {
                this.connectionManager = value;
            }
        }

        /// <summary>
        /// Shared by ReadParameter and ReadParameters, so only one read runs at a time on this
        /// adapter instance.
        /// </summary>
        private object parameterReadLock = new object();

        /// <summary>
        /// Called on every parameter data stream reading to get the corresponding parameter value from the device
        /// </summary>
        /// <param name="deviceDisplayName">Display name of device, dataStream belongs to.</param>
        /// <param name="deviceId">DeviceId the dataStream belongs to</param>
        /// <param name="deviceReferenceId">deviceReferenceId the dataStream belongs to</param>
        /// <param name="parameter">The dataStream which should be read from the device.</param>
        /// <returns>ErrorInfo structure which contains complete error information</returns>
        public ErrorInfo ReadParameter(string deviceDisplayName, string deviceId, IDeviceIdentity deviceReferenceId, IParameter parameter)
        {
            lock (this.parameterReadLock)
            {
                ErrorInfo errorInfo = ErrorInfo.NoError;

                // The device is looked up in the session by its identity. deviceDisplayName and
                // deviceId are not used in this method.
                var device = Utility.GetDeviceFromDeviceIdentity(this.Session, deviceReferenceId, false);

                // A missing device and a null parameter both return error code 12 with
                // InvalidParameter before anything is sent to the device.
                if (device == null || null == device)
                {
                    errorInfo.ErrorCode = 12;
                    errorInfo.ErrorMessage = Strings.InvalidParameter;
                    return errorInfo;
                }

                if (null == parameter)
                {
                    errorInfo.ErrorCode = 12;
                    errorInfo.ErrorMessage = Strings.InvalidParameter;
                    return errorInfo;
                }

                try
                {
                    ICodeParameter deviceCodeParameter = null;
                    IIndexParameter deviceIndexParameter = null;
                    IParameterResult readResult = null;

                    // IsCodeParameter picks the manager that resolves the Code/SubCode pair. A
                    // pair the device does not know returns code 14 without a read.
                    if (parameter.IsCodeParameter)
                    {
                        deviceCodeParameter = this.CodeParameterManager.GetCodeParameter(device, parameter.Code, parameter.SubCode);
                        if (null == deviceCodeParameter)
                        {
                            errorInfo.ErrorCode = 14;
                            errorInfo.ErrorMessage = Strings.ErrorInReadingParameter;
                            return errorInfo;
                        }
                    }
                    else
                    {
                        deviceIndexParameter = this.IndexParameterManager.GetIndexParameter(device, parameter.Code, parameter.SubCode);
                        if (null == deviceIndexParameter)
                        {
                            errorInfo.ErrorCode = 14;
                            errorInfo.ErrorMessage = Strings.ErrorInReadingParameter;
                            return errorInfo;
                        }
                    }

                    // The timestamp is taken just before the device read, so it marks when the
                    // request started, not when the value arrived.
                    var timestamp = DateTime.Now;
                   
                    if (parameter.IsCodeParameter)
                    {
                        readResult = this.CodeParameterManager.Read(deviceCodeParameter);
                    }
                    else
                    {
                        readResult = this.IndexParameterManager.Read(deviceIndexParameter);
                    }

                    // A null result, a result with HasError, an Unknown data source and a missing
                    // value each end in code 14. Only the HasError case also shows a dialog.
                    if (null == readResult)
                    {
                        errorInfo.ErrorCode = 14;
                        errorInfo.ErrorMessage = Strings.ErrorInReadingParameter;
                        return errorInfo;
                    }

                    if (readResult.HasError)
                    {
                        errorInfo.ErrorCode = 14;
                        errorInfo.ErrorMessage = Strings.ErrorInReadingParameter;
                        // MessageBox.Show is modal and blocks until the user closes it.
                        // parameterReadLock stays held meanwhile, so other reads on this adapter
                        // wait. The dialog is parented to the host tool's form and shows the
                        // message followed by the read error.
                        System.Windows.Forms.MessageBox.Show(this.Session.GetAdapter<IHostToolAdapter>().ParentForm,
                            string.Format(CultureInfo.InvariantCulture, "{0} : {1}", errorInfo.ErrorMessage, readResult.Error), Strings.ReadError,
                            System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        return errorInfo;
                    }

                    if (readResult.DataSource == Lanrovel.Engineering.Parameter.Contracts.Model.ParameterValueDataSource.Unknown ||
                        null == readResult.ParameterValue || null == readResult.ParameterValue.Value)
                    {
                        errorInfo.ErrorCode = 14;
                        errorInfo.ErrorMessage = Strings.ErrorInReadingParameter;
                        return errorInfo;
                    }

                    // Value and Timestamp are written only after every check passes. On any error
                    // the logger parameter keeps its previous values.
                    parameter.Value = readResult.ParameterValue.Value;
                    parameter.Timestamp = timestamp;
                }
                catch
                {
                    // Any exception from the lookup, the read or the dialog is caught here and
                    // reported as code 14.
                    errorInfo.ErrorCode = 14;
                    errorInfo.ErrorMessage = Strings.ErrorInReadingParameter;
                }

                return errorInfo;
            }
        }

        /// <summary>
        /// Pairs an item definition with a Used flag, so that when several definitions share an Id,
        /// each read result claims a different one.
        /// </summary>
        internal class KeyInfo
        {
            public IItemDefinition Key { get; set; }
            public bool Used { get; set; }
        }

        /// <summary>
        /// Called once in cyclic data logging session to get the corresponding dataStream values from the device
        /// </summary>
        /// <param name="deviceDisplayName">Display name of device, dataStreams belongs to.</param>
        /// <param name="deviceId">DeviceId the dataStreams belongs to</param>
        /// <param name="deviceReferenceId">deviceReferenceId the dataStreams belongs to</param>
        /// <param name="parameters">List of Parameters which should be read from the device.</param>
        /// <returns>
        /// A list of multiple information container which contains the ErrorInfo of ReadParameter call on key of DataStream.
        /// On success the ErrorInfo shall be set to NoError.
        /// </returns>
        public Dictionary<IParameter, ErrorInfo> ReadParameters(string deviceDisplayName, string deviceId, IDeviceIdentity deviceReferenceId, ReadOnlyCollection<IParameter> parameters)
        {
            // Maps each item definition sent to the device back to the logger parameter it came
            // from. itemDefinitions keeps them in the order they are passed to Communication.Read.
            var itemDefinitionList = new Dictionary<IItemDefinition, IParameter>();
            var itemDefinitions = new List<IItemDefinition>();
            lock (this.parameterReadLock)
            {
                Dictionary<IParameter, ErrorInfo> errorInfoList = new Dictionary<IParameter, ErrorInfo>();

                var device = Utility.GetDeviceFromDeviceIdentity(this.Session, deviceReferenceId, false);

                // Every parameter gets an entry up front, so the returned dictionary has one key
                // per input parameter. Dictionary.Add throws ArgumentException if the same
                // parameter instance appears twice, and this happens outside the try.
                foreach (var parameter in parameters)
                {
                    errorInfoList.Add(parameter, ErrorInfo.NoError);
                }

                // Without a device, every entry is set to code 12 and no item definition is built.
                if (device == null || null == device)
                {
                    foreach (var errorInfo in errorInfoList.Values)
                    {
                        errorInfo.ErrorCode = 12;
                        errorInfo.ErrorMessage = Strings.InvalidParameter;
                    }

                    return errorInfoList;
                }

                if (null == parameters)
                {
                    foreach (var errorInfo in errorInfoList.Values)
                    {
                        errorInfo.ErrorCode = 12;
                        errorInfo.ErrorMessage = Strings.InvalidParameter;
                    }

                    return errorInfoList;
                }

                try
                {

                    // One connection for the device is used both to create the item definitions
                    // and for the batch read.
                    var connection = this.ConnectionManager.GetConnection(device);
                    // Records, for each parameter whose device parameter was found, whether a
                    // value arrived. Parameters skipped by continue are not in it and keep their
                    // code 14.
                    var isReadResults = new Dictionary<IParameter, bool>();

                    foreach (IParameter parameter in parameters)
                    {
                        errorInfoList[parameter].DeviceName = Utility.GetDeviceFullName(device);

                        if (parameter.IsCodeParameter)
                        {
                            var deviceCodeParameter = this.CodeParameterManager.GetCodeParameter(device, parameter.Code, parameter.SubCode);
                            if (null == deviceCodeParameter)
                            {
                                errorInfoList[parameter].ErrorCode = 14;
                                errorInfoList[parameter].ErrorMessage = Strings.ErrorInReadingParameter;
                                continue;
                            }

                            // The item definition carries the device parameter's address and
                            // ItemDataType for the channel read. Adding a definition that is
                            // already a key throws, and the catch then sets every entry to code
                            // 14.
                            var operationResultOfItemDef = this.Communication.CreateItemDefinitionByCode(connection, deviceCodeParameter.Code, deviceCodeParameter.SubCode, deviceCodeParameter.ItemDataType);
                            itemDefinitionList.Add(operationResultOfItemDef.ResultObject, parameter);
                            itemDefinitions.Add(operationResultOfItemDef.ResultObject);
                            isReadResults[parameter] = false;
                        }
                        else
                        {
                            var deviceIndexParameter = this.IndexParameterManager.GetIndexParameter(device, parameter.Code, parameter.SubCode);
                            if (null == deviceIndexParameter)
                            {
                                errorInfoList[parameter].ErrorCode = 14;
                                errorInfoList[parameter].ErrorMessage = Strings.ErrorInReadingParameter;
                                continue;
                            }

                            var operationResult = this.Communication.CreateItemDefinitionByIndex(connection, deviceIndexParameter.Index, deviceIndexParameter.SubIndex, deviceIndexParameter.ItemDataType);
                            itemDefinitionList.Add(operationResult.ResultObject, parameter);
                            itemDefinitions.Add(operationResult.ResultObject);
                            isReadResults[parameter] = false;
                        }

                        // Replaces the entry with ErrorInfo.NoError once the parameter is queued
                        // for the read.
                        errorInfoList[parameter] = ErrorInfo.NoError;
                    }

                    IEnumerable<IItemDefinition> itemDefinationEnumerator = itemDefinitions;
                    // All queued definitions go to the device in a single Read call on the
                    // connection's channel.
                    var readResults = this.Communication.Read(connection.Channel, itemDefinationEnumerator);
                    var parameterValues = new List<IParameterValue>();
                    List<IParameter> updatedList = new List<IParameter>();
                    if (null != readResults)
                    {
                        // Results are matched to definitions by Id, not by position: each result
                        // claims the first unused definition with the same Id. With two
                        // definitions of Id 7, the first result whose ContextObject has Id 7 takes
                        // one and the second takes the other. A result with no unused match is
                        // skipped.
                        var l = itemDefinitionList.Keys.Select(x => new KeyInfo() { Key = x, Used = false }).ToList();
                        foreach (var result in readResults)
                        {
                            IParameter iParameter = null;
                            KeyInfo searchObj = l.Where(x => x.Key.Id == result.ContextObject.Id).ToList().Where(obj => !obj.Used).FirstOrDefault();
                            if (null != searchObj?.Key)
                            {
                                iParameter = itemDefinitionList[searchObj.Key];
                                searchObj.Used = true;
                            }

                            if (null != iParameter)
                            {
                                if (iParameter.IsCodeParameter)
                                {
                                    // The device parameter is resolved again from the logger
                                    // parameter so that its ValueDataType can drive the
                                    // conversion.
                                    var deviceCodeParameter = this.CodeParameterManager.GetCodeParameter(device, iParameter.Code, iParameter.SubCode);
                                    if (null != deviceCodeParameter)
                                    {
                                        // Convert.ChangeType turns the raw result into the
                                        // parameter's value type using the invariant culture. If
                                        // it throws, the catch below sets every entry to code 14,
                                        // including entries already filled.
                                        var realValue = Convert.ChangeType(result.ResultObject, deviceCodeParameter.ValueDataType, CultureInfo.InvariantCulture);
                                        // Uses the backing field directly, which is already set
                                        // because the CodeParameterManager getter ran just above.
                                        var readParameterValue = this.codeParameterManager.CreateParameterValue(deviceCodeParameter, null, realValue);
                                        parameterValues.Add(readParameterValue);
                                        // parameterValues and updatedList are appended together,
                                        // so the same index in both refers to the same result.
                                        updatedList.Add(iParameter);
                                    }
                                }
                                else
                                {
                                    var deviceIndexParameter = this.IndexParameterManager.GetIndexParameter(device, iParameter.Code, iParameter.SubCode);
                                    if (null != deviceIndexParameter)
                                    {
                                        var realValue = Convert.ChangeType(result.ResultObject, deviceIndexParameter.ValueDataType, CultureInfo.InvariantCulture);
                                        var readParameterValue = this.indexParameterManager.CreateParameterValue(deviceIndexParameter, null, realValue);
                                        parameterValues.Add(readParameterValue);
                                        updatedList.Add(iParameter);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // If Read returns null, every queued parameter gets code 13. Parameters
                        // whose lookup failed earlier keep code 14.
                        foreach (var item in itemDefinitionList)
                        {
                            errorInfoList[item.Value].ErrorCode = 13;
                            errorInfoList[item.Value].ErrorMessage = Strings.ErrorInReadingParameter;
                        }

                        return errorInfoList;
                    }

                    // Unlike in ReadParameter, this timestamp is taken after the batch read, and
                    // every parameter updated in this call shares it.
                    var timestamp = DateTime.Now;
                    if (parameterValues.Count > 0)
                    {
                        var iParams = isReadResults.Keys.ToList();
                        var index = 0;
                        foreach (var parameterValue in parameterValues)
                        {
                            var paramToUpdate = updatedList[index++];
                            // A created value without a Parameter leaves the logger parameter
                            // unchanged and sets code 18.
                            if (null == parameterValue.Parameter)
                            {
                                errorInfoList[paramToUpdate].ErrorCode = 18;
                                errorInfoList[paramToUpdate].ErrorMessage = Strings.ErrorInReadingParameter;
                            }
                            else
                            {
                                paramToUpdate.Value = parameterValue.Value;
                                paramToUpdate.Timestamp = timestamp;
                                // Marks as read every queued parameter with the same Code and
                                // SubCode as the updated one. Only those two fields are compared,
                                // so a code parameter and an index parameter sharing the pair are
                                // both marked. For example, two logger parameters with Code 5 and
                                // SubCode 1 are both marked once either one gets a value.
                                var refCollection = iParams.Select((x, position) => new { item = x, index = position }).ToList();
                                foreach (var refParam in refCollection.Where(x => x.item.Code == paramToUpdate.Code && x.item.SubCode == paramToUpdate.SubCode))
                                {
                                    var keyParam = iParams[refParam.index];
                                    if (false == isReadResults[keyParam])
                                    {
                                        isReadResults[keyParam] = true;
                                    }
                                }
                            }
                        }
                    }

                    // Anything queued but never marked ends with code 14. This covers parameters
                    // that no result matched and those whose device parameter could not be
                    // resolved again.
                    foreach (var iparmkey in isReadResults.Keys)
                    {
                        if (false == isReadResults[iparmkey])
                        {
                            errorInfoList[iparmkey].ErrorCode = 14;
                            errorInfoList[iparmkey].ErrorMessage = Strings.ErrorInReadingParameter;
                        }
                    }
                }
                catch
                {
                    // An exception anywhere in the batch sets every entry to code 14, whatever had
                    // been recorded for it before.
                    foreach (var errorInfo in errorInfoList.Values)
                    {
                        errorInfo.ErrorCode = 14;
                        errorInfo.ErrorMessage = Strings.ErrorInReadingParameter;
                    }
                }

                return errorInfoList;
            }
        }

        /// <summary>
        /// Called when offline monitoring begins OR pausing the monitoring with set parameters
        /// </summary>
        /// <param name="deviceDisplayName">Display name of device, dataStreams belongs to.</param>
        /// <param name="deviceId">DeviceId the dataStreams belongs to</param>
        /// <param name="deviceReferenceId">deviceReferenceId the dataStreams belongs to</param>
        /// <param name="parameters">List of Parameters which should be read from the device.</param>
        public void SetParametersOffline(string deviceDisplayName, string deviceId, IDeviceIdentity deviceReferenceId, ReadOnlyCollection<IParameter> parameters)
        {
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using IParameter = Lanrovel.Engineering.Parameter.Contracts.Model.IParameter;

namespace Lanrovel.PlcDesigner.Parameter.Contracts
{
    /// <summary>
    /// Owns the soft PLC index ranges and creates, changes and moves soft PLC parameters.
    /// </summary>
    public interface ISoftPlcParamDeviceManager
    {
        #region properties

        /// <summary>
        /// Gets the Softplc parameter motion start index for the used starting range 
        /// of parameters.
        /// </summary>
        int SoftplcParameterMotionStartIndex { get; }

        /// <summary>
        /// Gets the last Softplc parameter motion index for the used starting range 
        /// of parameters.
        /// </summary>
        int SoftplcParameterMotionLastIndex { get; }

        /// <summary>
        /// Gets the Softplc parameter axis ref start index for the used starting range 
        /// of parameters.
        /// </summary>
        int SoftplcParameterAxisRefStartIndex { get; }

        /// <summary>
        /// Gets the last Softplc parameter axis ref index for the used starting range 
        /// of parameters.
        /// </summary>
        int SoftplcParameterAxisRefLastIndex { get; }

        /// <summary>
        /// Gets the count of Softplc parameter axis ref for the used starting range 
        /// of parameters.
        /// </summary>
        int SoftPlcParameterAxisRefIndexCountForOneEntry { get; }

        /// <summary>
        /// Gets the Softplc parameter axis group start index for the used starting range 
        /// of parameters.
        /// </summary>
        int SoftplcParameterAxisGroupStartIndex { get; }

        /// <summary>
        /// Gets the last Softplc parameter axis group index for the used starting range 
        /// of parameters.
        /// </summary>
        int SoftplcParameterAxisGroupLastIndex { get; }

        /// <summary>
        /// Gets the count of Softplc parameter axis group for the used starting range 
        /// of parameters.
        /// </summary>
        int SoftPlcParameterAxisGroupIndexCountForOneEntry { get; }

        /// <summary>
        /// Gets the Softplc parameter customerstart index for the used starting range 
        /// of parameters.
        /// </summary>
        int SoftplcParameterCustomerStartIndex { get; }

        /// <summary>
        /// Gets the Softplc parameter index for the used starting range 
        /// of parameters.
        /// </summary>
        int SoftplcParameterCustomerLastIndex { get; }
        #endregion properties

        #region methods

        /// <summary>       
        /// Generates a SoftPLc parameter device of the new device identification at the node of the 
        /// PlaceholderParameterDevice.
        /// </summary>
        ISoftPlcParameterDevice CreateSoftPlcParameterDevice(ILesControllerDevice lesControllerDevice);

        /// <summary>
        /// Create a new SoftPlcParameter of the specified IParameter and value.
        /// This message boxes are shown if the parameter index or subindex exceeds the 
        /// specified softplc parameter ranges.
        /// </summary>
        /// <param name="parameter">Parameter of which the parameter value should be created.</param>
        /// <param name="value">New Value.</param>
        IParameterValue CreateNewSoftPlcParameter(IParameter parameter, object value);

        /// <summary>
        /// Checks if the specified device is the parameter device node.
        /// </summary>
        /// <param name="deviceObject">Device object to check.</param>
        /// <returns>true, if the specified device is a parameter device otherwise
        /// false will be returned.</returns>
        bool IsSoftPlcParameterDeviceNode(IDeviceObject deviceObject);

        /// <summary>
        /// Checks if the specified parameter index is within the SoftPlcParameter range.
        /// </summary>
        /// <param name="index">Index of the parameter.</param>
        /// <returns>true, if the index is within the SoftPlcParameter range otherwise
        /// false will be returned.</returns>
        bool IsSoftPlcParameter(int index);
        
        /// <summary>
        /// Checks if the specified parameter index is within the AxisRefParameter range.
        /// </summary>
        /// <param name="index">Index of the parameter.</param>
        /// <returns>true, if the index is within the AxisRefParameter range otherwise
        /// false will be returned.</returns>
        bool IsAxisRefSoftPlcParameter(int index);
                
        /// <summary>
        /// Restores every soft PLC parameter device.
        /// </summary>
        void RestoreAllSoftPlcParamDevice();

        /// <summary>
        /// Updates all parameter entries of the placeholder for the specified parameter values
        /// Therefore each parameter has to be split in proper parameter set entries in
        /// auxiliary variables, in order to avoid parameter exception errors during handling.
        /// Calls PlaceholderParameter.BeginUpdate().
        /// </summary>
        /// <param name="lesControllerDevice">Reference to the LesControllerDevice instance. </param>
        /// <param name="softPlcDevices">Reference to the list of SoftPlcParameterDevices.</param>
        /// <param name="newSoftPlcParameterValues">New values to be set for the parameters.</param>
        bool TransferAllSoftPlcParameters(ILesControllerDevice lesControllerDevice,
                                          List<ISoftPlcParameterDevice> softPlcDevices,
                                          List<IParameterValue> newSoftPlcParameterValues);

        /// <summary>
        /// It searchs all devices in the List with the same baseindex. If it was founded the value will be changed. 
        /// If it wasn't founded one device will be created new and add to the list. 
        /// </summary>
        void SetOrAddNewSoftPlcParameterValue(List<ISoftPlcParameterDevice> softPlcDevices, 
                                              int index, int subIndex, object value);

        /// <summary>
        /// Sets a parameter base on the original parameter.
        /// </summary>
        /// <param name="softPlcDevices">Reference to the list of SoftPlcParameterDevices.</param>
        /// <param name="lanrovelParameter">Original parameter which is associated with a Softplc parameter.</param>
        /// <param name="value">New value for the SoftPlc parameter.</param>
        void SetNewParameterValue(List<ISoftPlcParameterDevice> softPlcDevices,
                                  IParameter lanrovelParameter, object value);

        /// <summary>
        /// Sets a new base index to a SoftPlcParameter device and transfers (and deletes the old one)
        /// all existing modified SoftPlc parameters. If the new base index is already in use a message box will appear.
        /// The function will return false in this case.
        /// </summary>
        /// <param name="guidPlcDevObj">Reference to the Plc DeviceObject.</param>
        /// <param name="guidSoftPlcParaDevice">Reference to the SoftPlcParameter DeviceObject.</param>
        /// <param name="baseIndex">The new base index of the SoftPlcParameter device.</param>
        bool SetNewBaseIndexOfSoftPlcParameterDevice(Guid guidPlcDevObj, Guid guidSoftPlcParaDevice, 
                                                     int baseIndex);
        #endregion  methods
    }
}

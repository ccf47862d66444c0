/*
 * Defines the fixed index ranges used for soft PLC parameters and routes parameter values to the
 * soft PLC parameter devices that own them. Range checks compare an index against inclusive start
 * and last bounds. Value updates walk a device list and hand the value to the first concrete
 * SoftPlcParameterDevice whose IsMyParameter accepts the index. TransferAllSoftPlcParameters
 * stores each value that way, writes it offline through the engineering parameter manager with
 * adapter change handling switched off, and then marks every device dirty. Base-index changes find
 * the controller and the device by GUID before delegating.
 */
namespace Lanrovel.PlcDesigner.Parameter.Plugin
{
    using PELTELOR.ElreVia.DeviceObject;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.PlcDesigner.LESAdapter.Contracts;
    using Lanrovel.PlcDesigner.Parameter.Contracts;
    using Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter;
    using System;
    using System.Collections.Generic;
    using IParameter = Lanrovel.Engineering.Parameter.Contracts.Model.IParameter;

    internal class InterfaceImplSoftPlcParamDeviceManager : ISoftPlcParamDeviceManager
    {
        /// <summary>
        /// The motion range 0x5100..0x527F covers both the axisRef range (0x5100..0x51FF) and the
        /// axis group range (0x5200..0x527F), so IsSoftPlcParameter accepts indexes from either.
        /// </summary>
        public int SoftplcParameterMotionStartIndex
        {
            get { return 0x5100; }
        }

        public int SoftplcParameterMotionLastIndex
        {
            get { return 0x527F; }
        }

        public int SoftplcParameterAxisRefStartIndex
        {
            get { return 0x5100; }
        }

        public int SoftplcParameterAxisRefLastIndex
        {
            get { return 0x51FF; }
        }

        /// <summary>
        /// Each axisRef entry takes one index, so the 256 indexes from 0x5100 to 0x51FF allow 256
        /// entries.
        /// </summary>
        public int SoftPlcParameterAxisRefIndexCountForOneEntry
        {
            get { return 0x01; }
        }

        public int SoftplcParameterAxisGroupStartIndex
        {
            get { return 0x5200; }
        }

        public int SoftplcParameterAxisGroupLastIndex
        {
            get { return 0x527F; }
        }

        /// <summary>
        /// Each axis group entry takes four indexes, so the 128 indexes from 0x5200 to 0x527F allow
        /// 32 entries.
        /// </summary>
        public int SoftPlcParameterAxisGroupIndexCountForOneEntry
        {
            get { return 0x04; }
        }

        /// <summary>
        /// The customer range lies above the motion range, so IsSoftPlcParameter returns false for
        /// indexes such as 0x5500.
        /// </summary>
        public int SoftplcParameterCustomerStartIndex
        {
            get { return 0x5500; }
        }

        public int SoftplcParameterCustomerLastIndex
        {
            get { return 0x57FF; }
        }

        public ISoftPlcParameterDevice CreateSoftPlcParameterDevice(ILesControllerDevice lesControllerDevice)
        {
            return new SoftPlcParameterDevice(lesControllerDevice);
        }

        public IParameterValue CreateNewSoftPlcParameter(IParameter parameter, object value)
        {
            return new SoftPlcParameterValue(parameter, value);
        }

        public bool IsSoftPlcParameterDeviceNode(IDeviceObject deviceObject)
        {
            return DevDescCustomItemsSoftPlcParameterDevice.IsSoftPlcParameterDeviceNode(deviceObject);
        }

        public bool IsSoftPlcParameter(int index)
        {
            // Both bounds are inclusive: 0x527F returns true and 0x5280 returns false.
            return ((index >= SoftplcParameterMotionStartIndex) && (index <= SoftplcParameterMotionLastIndex));
        }

        /// <summary>
        /// Checks if a parameter index is for an "axisRef" soft plc-parameter
        /// </summary>
        /// <param name="index">Index of the parameter</param>
        /// <returns>'true' if the parameter index is for an "axisRef" soft plc-parameter, else 'false'</returns>
        public bool IsAxisRefSoftPlcParameter(int index)
        {
            // 0x5200 returns false here because it is the first axis group index, although
            // IsSoftPlcParameter accepts it.
            return ((index >= SoftplcParameterAxisRefStartIndex) && (index <= SoftplcParameterAxisRefLastIndex));
        }

        public void RestoreAllSoftPlcParamDevice()
        {
            SoftPlcParamHelper.RestoreAllSoftPlcParamDevice();
        }

        /// <summary>
        /// Returns false only when an offline write throws. Other exceptions are shown to the user
        /// but leave the result true. With a null controller nothing is stored or written, but the
        /// devices are still marked dirty.
        /// </summary>
        public bool TransferAllSoftPlcParameters(ILesControllerDevice lesControllerDevice, List<ISoftPlcParameterDevice> softPlcDevices, List<IParameterValue> newSoftPlcParameterValues)
        {
            bool isParameterTransferOk = true;

            PELTELOR.ElreVia.Core.Objects.IMetaObjectStub metaObjectStub = null;

            Lanrovel.Model.Device.IDevice lesDevice = null;
            // When the controller yields no LES device, values are still stored in the soft PLC
            // devices, but the engineering write is skipped for each value.
            if (lesControllerDevice != null)
            {
                lesDevice = lesControllerDevice.GetDeviceFromLes();
            }
            if (lesControllerDevice != null)
            {
                // The meta object stub is used only to put the controller's name into the
                // write-error message.
                metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle,
                                                                           lesControllerDevice.DeviceObjectGuid);

                foreach (IParameterValue parameterValue in newSoftPlcParameterValues)
                {
                    // Values that are not SoftPlcParameterValue instances are skipped entirely,
                    // both for local storage and for the offline write.
                    SoftPlcParameterValue softPlcParameterValue = parameterValue as SoftPlcParameterValue;
                    if (softPlcParameterValue != null)
                    {
                        SetOrAddNewSoftPlcParameterValue(softPlcDevices, ((IIndexParameter)softPlcParameterValue.Parameter).Index, ((IIndexParameter)softPlcParameterValue.Parameter).SubIndex,
                                                         softPlcParameterValue.Value);

                        if (lesDevice == null)
                        {
                            continue;
                        }

                        try
                        {
                            Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager parameterManager = APEnvironment.EngineeringSystemProvider.ParameterManager;

                            // Change notifications from the adapter are suppressed during the
                            // write. The finally block clears the flag again even when the write
                            // or the lookup throws.
                            APEnvironment.LanrovelLesAdapter.IgnoreParameterValueChanges = true;

                            Lanrovel.Engineering.Parameter.Contracts.Model.IParameter lanrovelParameter = parameterManager.GetParameter(lesDevice, softPlcParameterValue.Parameter.Id);
                            if (lanrovelParameter != null)
                            {
                                // Only parameters that the controller reports as parameters for
                                // copy are written to the engineering system.
                                if (lesControllerDevice.IsParameterForCopy(softPlcParameterValue.Parameter))
                                {
                                    try
                                    {
                                        parameterManager.Write(parameterManager.CreateParameterValue(lanrovelParameter, softPlcParameterValue.Value, null), Lanrovel.Engineering.Parameter.Contracts.Model.ParameterValueDataSource.DataSourceOffline);
                                    }
                                    catch
                                    {
                                        isParameterTransferOk = false;
                                        // The LES message category is cleared before each failure
                                        // message is added, so after several failed writes only
                                        // the last one remains listed.
                                        APEnvironment.MessageStorage.ClearMessages(APEnvironment.LanrovelLesAdapter.LesMessageCategory);
                                        PELTELOR.ElreVia.Core.Messages.IMessage msg = null;
                                        msg = APEnvironment.LanrovelLesAdapter.CreateLesMessage(string.Format(Lanrovel.PlcDesigner.Parameter.Plugin.Properties.Resources.DeviceWriteParameterError, softPlcParameterValue.Parameter.ToString(), metaObjectStub.Name),
                                        PELTELOR.ElreVia.Core.Messages.Severity.Information, lesControllerDevice.DeviceObjectGuid);
                                        APEnvironment.MessageStorage.AddMessage(APEnvironment.LanrovelLesAdapter.LesMessageCategory, msg);
                                    }
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            // This catches failures in the lookup and in the copy check. Unlike a
                            // failed write, it does not change isParameterTransferOk.
                            APEnvironment.Engine.MessageService.Error("An error occurs in methode LesControllerDevices.TransferAllSoftPlcParameters\n\nError Message:\n" + ex.Message);
                        }
                        finally
                        {
                            APEnvironment.LanrovelLesAdapter.IgnoreParameterValueChanges = false;
                        }
                    }
                }
            }

            // Runs after all values are handled and also when the controller is null.
            foreach (ISoftPlcParameterDevice softPlcDevice in softPlcDevices)
            {
                softPlcDevice.SetDirtyLesParameter();
            }

            return isParameterTransferOk;
        }
        /// <summary>
        /// Only the first concrete device whose IsMyParameter accepts the index receives the value.
        /// If no device claims the index, the value is dropped without notice.
        /// </summary>
        public void SetOrAddNewSoftPlcParameterValue(List<ISoftPlcParameterDevice> softPlcDevices, int index, int subIndex, object value)
        {
            foreach (ISoftPlcParameterDevice softPlcDevice in softPlcDevices)
            {
                SoftPlcParameterDevice realSoftPlcDevice = softPlcDevice as SoftPlcParameterDevice;
                if (realSoftPlcDevice != null)
                {
                    if (realSoftPlcDevice.IsMyParameter(index))
                    {
                        realSoftPlcDevice.SetOrAddNewSoftPlcParameterValue(index, subIndex, value);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Parameters that are not IIndexParameter, or whose index lies outside the motion range
        /// (for example customer indexes), are ignored. Otherwise this uses the same first-match
        /// routing as SetOrAddNewSoftPlcParameterValue.
        /// </summary>
        public void SetNewParameterValue(List<ISoftPlcParameterDevice> softPlcDevices, IParameter lanrovelParameter, object value)
        {
            IIndexParameter indexPara = lanrovelParameter as IIndexParameter;
            if (indexPara != null)
            {
                // The range check goes through the global SoftPlcParamDeviceManager rather than
                // this instance.
                if (APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.IsSoftPlcParameter(indexPara.Index))
                {
                    foreach (ISoftPlcParameterDevice softPlcDevice in softPlcDevices)
                    {
                        SoftPlcParameterDevice realSoftPlcDevice = softPlcDevice as SoftPlcParameterDevice;
                        if (realSoftPlcDevice != null)
                        {
                            if (realSoftPlcDevice.IsMyParameter(indexPara.Index))
                            {
                                realSoftPlcDevice.SetNewParameterValue(indexPara, value);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when the GUID does not resolve to an ILesControllerDevice or when that
        /// controller has no soft PLC parameter device with the given GUID. Otherwise it returns
        /// whatever SetNewBaseIndex reports.
        /// </summary>
        public bool SetNewBaseIndexOfSoftPlcParameterDevice(Guid guidPlcDevObj, Guid guidSoftPlcParaDevice, int baseIndex)
        {
            ILesDevice lesDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(guidPlcDevObj);
            ILesControllerDevice lesControllerDevice = lesDevice as ILesControllerDevice;
            if (lesControllerDevice == null)
            {
                return false;
            }
            ISoftPlcParameterDevice softPlcParamDevice = lesControllerDevice.GetSoftPlcParameterDevice(guidSoftPlcParaDevice);
            if (softPlcParamDevice == null)
            {
                return false;
            }
            // The cast expects the device returned by the controller to be the concrete
            // SoftPlcParameterDevice type.
            return ((SoftPlcParameterDevice)softPlcParamDevice).SetNewBaseIndex(baseIndex);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.DeviceStrategies.Strategies;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Model.Device;

using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.DeviceI900.Strategies.DeviceStrategies
{
    /// <summary>
    /// Implementation of parameter set 
    /// - download
    /// </summary>
    internal class ParameterSetDownloadi900 : IParameterSetDownload, IDeviceStrategy
    {
        /// <summary>
        /// Size of transfer blocks transferred to the system on in. This is required to avoid
        /// starvation of further tasks if sending a large number of parameters.
        /// </summary>
        private const int BlockSize = 32;

        /// <summary>
        /// The total number of parameter sets supported by the device.
        /// </summary>
        private const int TotalNumberOfParameterSets = 1;

        /// <summary>
        /// Flag set when downloading is aborted by the user.
        /// </summary>
        private bool aborted;

        /// <summary>
        /// Gets or sets the parameter manager as configured by the DI-container.
        /// </summary>
        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        /// <summary>
        /// Gets or sets the LXD description manager as configured by the DI-container.
        /// </summary>
        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        /// <summary>
        /// Gets or sets the communication access as configured by the DI-container.
        /// </summary>
        [Dependency]
        public IParameterCommunication ParameterCommunication { get; set; }

        /// <summary>
        /// Gets or sets the device this strategy will work for.
        /// </summary>
        public IDevice Device { get; set; }

        /// <summary>
        /// Gets a value indicating whether this strategy supports parameter set 
        /// - download
        /// </summary>
        public bool HasParameterSetDownload
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the number of parameter sets supported by the device.
        /// </summary>
        public int NumberOfParameterSets
        {
            get { return TotalNumberOfParameterSets; }
        }

        /// <summary>
        /// Provides the device's parameter set values for the
        /// 
        /// - download functionality.
        /// </summary>
        /// <param name="parameterSetNumber">Number of the parameter set which is going to be used.</param>
        /// <param name="values">The parameter value holders.</param>
        /// <param name="notification">components for notifying the frontend via the facade</param>
        /// <returns>Returns a value indicating whether 
        /// 
        /// - download
        /// was successful.</returns>
        public bool DownloadParameterSet(int parameterSetNumber, Dictionary<int, ReadOnlyCollection<IParameterValue>> values, IParameterSetTransferNotification notification)
        {
            // Only set 0 exists, so any higher number is refused before anything is sent to the
            // device.
            if (parameterSetNumber >= TotalNumberOfParameterSets)
            {
                return false;
            }

            bool result = true;
            bool pdoSwitchedOff = false;
            // Resets the abort flag from a previous run. Abort() may set it from another call
            // while the loop is running.
            aborted = false;

            try
            {
                // The inhibit check and PDO switch-off look only at the requested set's values,
                // and run before any parameter is written.
                var inhibitRequired = CheckControllerInhibitRequired(values[parameterSetNumber]);
                this.CheckControllerInhibited(inhibitRequired);
                // The result is remembered so that PDO control is restored in the finally block
                // only when this call disabled it.
                pdoSwitchedOff = this.SwitchOffPdos(inhibitRequired);

                var valuesToSend = new List<IParameterValue>(BlockSize);

                var orderedValuesToTransfer = new ParameterSetDownloadHelper
                {
                    Device = this.Device
                }
                .BuildTransferList(parameterSetNumber, values, this.LxdDescriptionManager, this.ParameterManager);

                int numberParametersToBeSent = 0;

                foreach (var thisParameterValue in orderedValuesToTransfer)
                {
                    if (aborted)
                    {
                        // Ignore the rest of parameters
                        result = false;
                        break;
                    }

                    // Safety parameters are skipped here but still counted, so progress and the
                    // last-element check stay aligned with the full list.
                    if (this.IsSafetyRelatedParameter(this.Device, thisParameterValue.Parameter))
                    {
                        // These are transferred by the SafetyParametersetStrategy
                        numberParametersToBeSent++;
                        continue;
                    }

                    valuesToSend.Add(thisParameterValue);

                    // A block is flushed when it reaches 32 values or at the last element of the
                    // list. For example, 70 values give blocks of 32, 32 and 6.
                    if (valuesToSend.Count >= BlockSize || numberParametersToBeSent == orderedValuesToTransfer.Count - 1)
                    {
                        foreach (IParameterResult errorValue in this.ParameterManager.Write(valuesToSend))
                        {
                            if (errorValue.HasError)
                            {
                                notification.NotifyError(errorValue);
                            }
                        }

                        valuesToSend.Clear();

                        // Progress is reported only after a flush, as the 1-based position of the
                        // last value in the block.
                        notification.NotifyProgress(numberParametersToBeSent + 1, orderedValuesToTransfer.Count, String.Empty);
                    }

                    numberParametersToBeSent++;
                }

                // Values still buffered when the list ends on a skipped safety parameter are
                // written here.
                if (!aborted && valuesToSend.Count > 0)
                {
                    foreach (IParameterResult errorValue in this.ParameterManager.Write(valuesToSend))
                    {
                        if (errorValue.HasError)
                        {
                            notification.NotifyError(errorValue);
                        }
                    }

                    valuesToSend.Clear();

                    notification.NotifyProgress(orderedValuesToTransfer.Count, orderedValuesToTransfer.Count, String.Empty);
                }
            }
            catch (Exception exception)
            {
                // Any exception ends the transfer. PDO control is still restored in the finally
                // block.
                notification.NotifyError(exception.Message);
                result = false;
            }
            finally
            {
                try
                {
                    // Reactivate PDOs if they have been switched off to write the parameters
                    this.SwitchOnPdos(pdoSwitchedOff);
                }
                catch (Exception)
                {
                    // Return false because not all parameters could be transferred
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Checks whether it is safety related parameter.
        /// </summary>
        /// <param name="device">device.</param>
        /// <param name="parameter">Considered parameter.</param>
        /// <returns>
        ///   <c>true</c> if safety related parameter is; otherwise, <c>false</c>.
        /// </returns>
        private bool IsSafetyRelatedParameter(IDevice device, IParameter parameter)
        {
            // A device description without a "SafetyRelated" group has no safety parameters.
            LXDParameterGroup safetyParameterGroup = LxdDescriptionManager.GetLxd(device).ParameterGroupList.ParameterGroups.FirstOrDefault(lxdParameterGroup => lxdParameterGroup.Name == "SafetyRelated");
            if (safetyParameterGroup == null)
            {
                return false;
            }

            var id = parameter.Id as IndexId;
            if (id == null)
            {
                return false;
            }

            return safetyParameterGroup.Objects.Any(safetyRelatedObject => safetyRelatedObject.Index == id.Index && safetyRelatedObject.SubIndex == id.SubIndex);
        }

        /// <summary>
        /// Aborts transfer when currently active.
        /// </summary>
        public void Abort()
        {
            this.aborted = true;
        }

        /// <summary>
        /// Checks every parameter for ControllerInhibitDependence.
        /// </summary>
        /// <param name="values">Values.</param>
        /// <returns>Controller inhibit required or not.</returns>
        private static bool CheckControllerInhibitRequired(IEnumerable<IParameterValue> values)
        {
            // Controller inhibit is required if any single value depends on CINH.
            bool inhibitRequired = false;

            foreach (IParameterValue value in values)
            {
                var parameter = value.Parameter as IIndexParameter;
                if (parameter != null && parameter.Attributes.IsCinhDependent())
                {
                    inhibitRequired = true;
                }
            }

            return inhibitRequired;
        }

        /// <summary>
        /// Checks if transfer is currently allowed respectivly if controller is inhibited.
        /// </summary>
        /// <param name="inhibitRequired">Flag indicating whether inhibit is required or not.</param>
        private void CheckControllerInhibited(bool inhibitRequired)
        {
            if (inhibitRequired)
            {
                IResult<ParameterId, ushort> controllerstatus = this.ParameterCommunication.ReadUShort(this.Device, new IndexId(0x6041, 0x0));

                if (controllerstatus.HasError)
                {
                    throw new Communication.Contracts.Model.CommunicationException("Could not read controller status from device.");
                }

                // 6041 #h6027 not allowed for inhibit
                if ((controllerstatus.ResultObject & 0x6f) == 0x27)
                {
                    throw new Communication.Contracts.Model.CommunicationException("Transfer is currently not allowed, because the controller is enabled.");
                }
            }
        }

        /// <summary>
        /// Switch off PDO's.
        /// </summary>
        /// <param name="inhibitRequired">Flag indicating whether inhibit is required or not.</param>
        /// <returns>Returns a value indicating whether the PDO  has been switched off, as a flag that it has to switched on afterwards</returns>
        private bool SwitchOffPdos(bool inhibitRequired)
        {
            var pdoWasSwitchedOff = false;

            if (inhibitRequired)
            {
                IResult<ParameterId, byte> readPdoResult = this.ParameterCommunication.ReadByte(this.Device, new IndexId(0x2824, 0x0));

                if (readPdoResult.HasError)
                {
                    throw new Communication.Contracts.Model.CommunicationException("Device control via PDO could not be deactivated.");
                }

                // Writes 0 only when PDO control is currently on, so a device that already has it
                // off is not switched on later.
                if (readPdoResult.ResultObject != 0)
                {
                    var resultSwitchOff = this.ParameterCommunication.WriteByte(this.Device, new IndexId(0x2824, 0x0), 0);
                    if (resultSwitchOff.HasError)
                    {
                        throw new Communication.Contracts.Model.CommunicationException("Device control via PDO could not be deactivated.");
                    }

                    pdoWasSwitchedOff = true;
                }
            }

            return pdoWasSwitchedOff;
        }

        /// <summary>
        /// Switch PDO's on.
        /// </summary>
        /// <param name="pdoSwitchedOff">Flag indicating whether PDO has been switched off.</param>
        private void SwitchOnPdos(bool pdoSwitchedOff)
        {
            if (pdoSwitchedOff)
            {
                // Always writes 1 and ignores the write result.
                this.ParameterCommunication.WriteByte(this.Device, new IndexId(0x2824, 0x0), 1);
            }
        }
    }
}

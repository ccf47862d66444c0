/*
 * Builds the parameter values that set up a rotative SinCos or Hiperface encoder on a device,
 * using entries from the chosen encoder's description. GetFeedbackParameterization stores the
 * description in SelectedEncoder, writes the interface selector and then the entries for that
 * interface through SetWithEncoderEntry and Set. Those helpers check and convert each value with
 * the EncoderCommissioning helpers and collect all results in one dictionary. The private helpers
 * read the Device property and SelectedEncoder rather than method arguments, so Device must be set
 * before parameterization. GetSelectableEncoders filters installed descriptions to the two
 * supported interfaces.
 */
#region Using directives

using System.Collections.Generic;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Encoder.Contracts.Model;
using Lanrovel.Engineering.Encoder.Contracts.Strategies;
using Lanrovel.Engineering.Lxd.Common;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Strings;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

#endregion

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// Default implementation of <see cref="IEncoderCommissioning"/>
    /// </summary>
    [StrategyComponent]
    public class EncoderCommissioningI700 : IEncoderCommissioning, IDeviceStrategy
    {
        /// <summary>
        /// These are the interfaces GetSelectableEncoders lets through, and they match the two
        /// cases handled in GetFeedbackParameterization.
        /// </summary>
        private static readonly IList<string> listOfBasicallySupportedEncoderInterfaces = new List<string> { EncoderInterface.Hiperface, EncoderInterface.SinCos };
        private IIndexParameterManager parameterManager;
        private ITracing tracing;

        #region Dependency injection

        /// <summary>
        /// Parameter communication
        /// </summary>
        [Dependency]
        public IIndexParameterManager ParameterManager
        {
            get
            {
                // Injection is asked for lazily on first access when nothing has been set yet.
                if (null == parameterManager)
                {
                    SystemManager.InjectServices(this);
                }
                return parameterManager;
            }
            set { parameterManager = value; }
        }

        #endregion

        /// <summary>
        /// Gets the support of linear feedback
        /// </summary>
        /// <param name="device">Device</param>
        /// <returns>Support of linear feedback</returns>
        public bool LinearFeedbackSupported(IDevice device)
        {
            // Linear feedback is never reported as supported, whatever the device.
            return false;
        }

        /// <summary>
        /// Gets the feedback configuration data
        /// </summary>
        /// <param name="device">Device</param>
        /// <param name="motorDescription">Motor description defining all motor properties necessary for motor commissioning</param>
        /// <returns>Feedback configuration data</returns>
        public IFeedbackConfigurationData GetFeedbackConfigurationData(IDevice device, IMotorDescription motorDescription)
        {
            // No configuration data is offered; GetFeedbackParameterization does not read its
            // feedbackConfigurationData argument either.
            return null;
        }

        /// <summary>
        /// An entry that is missing or has an empty value is traced here, and one that fails
        /// conversion is traced by CheckAndGetValueToBeSet. In each of these cases nothing is
        /// added, and any earlier result for that index stays as it was.
        /// </summary>
        private void SetWithEncoderEntry<T>(int index, int subIndex, string encoderDescriptionDataItemName, IDictionary<ParameterId, IResult<object, IParameterValue>> result)
        {
            LXDDataItem lXDDataItem = this.SelectedEncoder.LxdEncoder?.GetDataItem(encoderDescriptionDataItemName);

            if ((null == lXDDataItem))
            {
                Tracing?.Error("Missing entry \"{0}\" in encoder with Id = \"{1}\"", encoderDescriptionDataItemName, this.SelectedEncoder.EncoderId);
                return;
            }

            if (string.IsNullOrEmpty(lXDDataItem.Value))
            {
                Tracing?.Error("Invalid entry \"{0}\" in encoder with Id = \"{1}\"", encoderDescriptionDataItemName, this.SelectedEncoder.EncoderId);
                return;
            }

            var itemValue = EncoderCommissioning.CheckAndGetValueToBeSet<T>(lXDDataItem.Value, encoderDescriptionDataItemName, this.SelectedEncoder.EncoderId, Tracing);
            if (null == itemValue)
            {
                return;
            }

            Set(index, subIndex, itemValue, result);
        }

        private void Set(int index, int subIndex, string valueString, IDictionary<ParameterId, IResult<object, IParameterValue>> result)
        {
            // The offset is 0 because callers already add parameterOffset into index; the Device
            // property is used, not the device argument of GetFeedbackParameterization.
            EncoderCommissioning.AddObjectValueStringToResultList(this.Device, 0, this.ParameterManager, index, subIndex, valueString, result);  
        }

        /// <summary>
        /// Gets the feedback parameterization
        /// </summary>
        /// <param name="device">Device</param>
        /// <param name="parameterOffset">Parameter Offset</param>
        /// <param name="motorDescription">Motor description defining all motor properties necessary for motor commissioning</param>
        /// <param name="encoderDescription">Encoder description defining all encoder properties necessary for encoder commissioning</param>
        /// <param name="feedbackConfigurationData">Feedback configuration data regarding e.g. the resolution data or single turn address</param>
        /// <returns><see cref="IDictionary{TKey, TValue}"/> containing <see cref="IParameter"/>s with error information</returns>
        public IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> GetFeedbackParameterization(
            IDevice device,
            int parameterOffset,
            IMotorDescription motorDescription,
            IEncoderDescription encoderDescription,
            IFeedbackConfigurationData feedbackConfigurationData)
        {
            // All Set calls share this dictionary, so a later write to the same id replaces an
            // earlier one.
            IDictionary<ParameterId, IResult<object, IParameterValue>> result = new Dictionary<ParameterId, IResult<object, IParameterValue>>();

            // A missing LXD encoder, interface or encoder id returns the empty dictionary with a
            // message; encoderDescription itself is dereferenced and must not be null.
            if ((null == encoderDescription.LxdEncoder) || (null == encoderDescription.EncoderInterface) || string.IsNullOrEmpty(encoderDescription.LxdEncoder.EncoderId))
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(result, "Incomplete or invalid encoder description data.");
            }
            else
            {
                // This must happen before SetWithEncoderEntry runs, because that method reads its
                // entries from SelectedEncoder.
                this.SelectedEncoder = encoderDescription;

                // A linear encoder, or an interface other than the two cases, returns an empty
                // dictionary with no message.
                if (encoderDescription.Movement == EncoderMovement.Rotative)
                {
                    switch (encoderDescription?.EncoderInterface)
                    {
                        case EncoderInterface.SinCos:
                            // The selector value "1" goes to subindex 0. Example: parameterOffset
                            // 0x10 writes the selector to 0x2C10 and increments per revolution to
                            // 0x2C12, subindex 1.
                            Set(0x2C00 + parameterOffset, 0, "1", result);
                            SetWithEncoderEntry<uint>(0x2C02 + parameterOffset, 1, "Increments / revolution",  result);
                            SetWithEncoderEntry<double>(0x2C02 + parameterOffset, 2, "Supply voltage",  result);
                            break;

                        case EncoderInterface.Hiperface:
                            // Hiperface writes "2" to the selector and adds type ID and absolute
                            // revolutions at 0x2C01 subindexes 2 and 3, then writes the same
                            // 0x2C02 entries as SinCos.
                            Set(0x2C00 + parameterOffset, 0, "2", result);
                            SetWithEncoderEntry<uint>(0x2C01 + parameterOffset, 2, "Hiperface Type ID", result);
                            SetWithEncoderEntry<uint>(0x2C01 + parameterOffset, 3, "Absolute revolutions",  result);
                            SetWithEncoderEntry<uint>(0x2C02 + parameterOffset, 1, "Increments / revolution",  result);
                            SetWithEncoderEntry<double>(0x2C02 + parameterOffset, 2, "Supply voltage",  result);
                            break;
                    }
                }

                // Values that failed parsing or validation are inside the dictionary with their
                // own messages; the outer result carries no message.
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(result, null);
            }
        }
        
        /// <summary>
        /// Gets the selectable encoders
        /// </summary>
        /// <param name="device">Device</param>
        /// <param name="feedbackConfigurationData">Feedback configuration data</param>
        /// <param name="allInstalledEncoderDescriptions">All installed encoder descriptions</param>
        /// <returns>Selectable encoders</returns>
        public IResult<ReadOnlyCollection<IEncoderDescription>> GetSelectableEncoders(IDevice device, IFeedbackConfigurationData feedbackConfigurationData, ReadOnlyCollection<IEncoderDescription> allInstalledEncoderDescriptions)
        {
            // A null list gives an empty collection rather than an error; device and
            // feedbackConfigurationData are not used.
            List<IEncoderDescription> selectableEncoderDescriptions = new List<IEncoderDescription>();

            if (null != allInstalledEncoderDescriptions)
            {
                foreach (IEncoderDescription encoderDescription in allInstalledEncoderDescriptions)
                {
                    if (listOfBasicallySupportedEncoderInterfaces.Contains(encoderDescription.EncoderInterface))
                    {
                        // Add basically supported encoder types
                        selectableEncoderDescriptions.Add(encoderDescription);
                    }
                }
            }
            return new Result<ReadOnlyCollection<IEncoderDescription>>(new ReadOnlyCollection<IEncoderDescription>(selectableEncoderDescriptions), null);
        }

        /// <summary>
        /// Gets or sets the associated device
        /// </summary>
        public IDevice Device { get; set; }

        /// <summary>
        /// Gets the selected encoder
        /// </summary>
        public IEncoderDescription SelectedEncoder { get; private set; }

        /// <summary>
        /// Tracing instance
        /// </summary>
        public ITracing Tracing => tracing ?? (tracing = SystemManager.GetTracing(this));
    }
}

using System;
using System.Collections.Generic;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.DeviceStrategies.Strategies;
using Lanrovel.Engineering.Encoder.Contracts.Model;
using Lanrovel.Engineering.Encoder.Contracts.Strategies;
using DorsaVo;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using IParameterManager = Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager;

namespace Lanrovel.Engineering.DeviceI700.Strategies.DeviceStrategies
{
    /// <summary>
    /// Provides device-strategies for commissioning encoder.
    /// </summary>
    [StrategyComponent]
    public class EncoderCommissioningI700 : IEncoderCommissioning
    {
        /// <summary>
        /// Gets or sets the parameter manager.
        /// </summary>
        /// <value>The parameter manager.</value>
        [Dependency]
        public IIndexParameterManager ParameterManager
        {
            // The setter is the injection target; the getter injects lazily when the instance was
            // created without the container.
            get
            {
                if (this.parameterManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.parameterManager;
            }
            set { this.parameterManager = value; }
        }
        
        /// <summary>
        /// Matched by exact, case-sensitive string equality in GetSelectableEncoders, so an
        /// interface name differing only in case is filtered out.
        /// </summary>
        private static readonly IList<string> listOfBasicallySupportedEncoderInterfaces =
            new List<string>
                {
                    "Hiperface",
                    "SinCos"
                };

        private IIndexParameterManager parameterManager;
        private ITracing tracing;

        /// <summary>
        /// Gets or sets the device for this strategie.
        /// </summary>
        public IDevice Device { get; set; }

        /// <summary>
        /// Gets the selected encoder for this strategie.
        /// </summary>
        public IEncoderDescription SelectedEncoder { get; private set; }

        /// <summary>
        /// Gets the tracing object for this strategie.
        /// </summary>
        public ITracing Tracing
        {
            get { return this.tracing ?? (this.tracing = SystemManager.GetTracing(this)); }
        }

        /// <summary>
        /// Returns if linear feedback is supported by this strategy.
        /// </summary>
        /// <param name="device">Current device for this strategie</param>
        /// <returns>A boolean whether or not the linear axis is supported.</returns>
        public bool LinearFeedbackSupported(IDevice device)
        {
            return false;
        }

        /// <summary>
        /// Gets the encoder configuration data, which has to be for configuring.
        /// </summary>
        /// <param name="device">Current device for this strategy.</param>
        /// <param name="motorDescription">Currently selected motor description.</param>
        /// <returns>Configuration data for this encoder configuration.</returns>
        public IFeedbackConfigurationData GetFeedbackConfigurationData(
            IDevice device, 
            IMotorDescription motorDescription)
        {
            return null;
        }

        /// <summary>
        /// Gets the feedback parameterization.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterOffset">The parameter offset.</param>
        /// <param name="motorDescription">The motor description.</param>
        /// <param name="encoderDescription">The encoder description.</param>
        /// <param name="feedbackConfigurationData">The feedback configuration data.</param>
        public IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> GetFeedbackParameterization(
            IDevice device,
            int parameterOffset,
            IMotorDescription motorDescription,
            IEncoderDescription encoderDescription,
            IFeedbackConfigurationData feedbackConfigurationData)
        {
            var parameterValues = new Dictionary<ParameterId, IResult<object, IParameterValue>>();

            // All three are dereferenced below, so an incomplete description returns an empty
            // dictionary together with the message instead of throwing.
            if (encoderDescription.LxdEncoder == null ||
                encoderDescription.EncoderInterface == null ||
                string.IsNullOrEmpty(encoderDescription.LxdEncoder.EncoderId))
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(
                    parameterValues,
                    "Incomplete or invalid encoder description data.");
            }

            // Must be assigned before any SetWithEncoderEntry call, because that helper reads the
            // data items and the id from SelectedEncoder.
            SelectedEncoder = encoderDescription;
            // Any movement other than Rotary yields an empty dictionary with no message, matching
            // LinearFeedbackSupported returning false.
            if (encoderDescription.Movement == EncoderMovement.Rotary)
            {
                // An interface outside both cases also yields an empty, message-free result.
                switch (encoderDescription.EncoderInterface)
                {
                    case "SinCos":
                        // With parameterOffset 0 this writes index 11328 subindex 0 as "1"; the
                        // offset shifts every index by the same amount.
                        Set(11328 + parameterOffset, 0, "1", parameterValues);
                        SetWithEncoderEntry<uint>(11330 + parameterOffset, 1, "Increments / revolution", parameterValues);
                        SetWithEncoderEntry<double>(11330 + parameterOffset, 2, "Supply voltage", parameterValues);
                        break;
                    case "Hiperface":
                        Set(11328 + parameterOffset, 0, "2", parameterValues);
                        // A missing or rejected data item only traces an error and skips that
                        // parameter, so the result can hold fewer entries than listed here.
                        SetWithEncoderEntry<uint>(11329 + parameterOffset, 2, "Hiperface Type ID", parameterValues);
                        SetWithEncoderEntry<uint>(11329 + parameterOffset, 3, "Absolute revolutions", parameterValues);
                        SetWithEncoderEntry<uint>(11330 + parameterOffset, 1, "Increments / revolution", parameterValues);
                        SetWithEncoderEntry<double>(11330 + parameterOffset, 2, "Supply voltage", parameterValues);
                        break;
                }
            }

            return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(parameterValues, null);
        }

        /// <summary>
        /// Sets the with encoder entry.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="subIndex">The sub index.</param>
        /// <param name="encoderDescriptionDataItemName">Name of the encoder description data item.</param>
        /// <param name="result">The result.</param>
        private void SetWithEncoderEntry<T>(
            int index,
            int subIndex,
            string encoderDescriptionDataItemName,
            IDictionary<ParameterId, IResult<object, IParameterValue>> result)
        {
            // check, if this description exists
            LXDDataItem item = SelectedEncoder.LxdEncoder?.GetDataItem(encoderDescriptionDataItemName);
            // Missing items are traced and skipped rather than thrown, so one bad entry does not
            // abort the whole parameterization.
            if (item == null)
            {
                Tracing?.Error(
                    "Missing entry \"{0}\" in encoder with Id = \"{1}\"",
                    encoderDescriptionDataItemName,
                    SelectedEncoder.EncoderId);
                return;
            }

            // check, if this description has a value assigned
            if (string.IsNullOrEmpty(item.Value))
            {
                Tracing?.Error(
                    "Invalid entry \"{0}\" in encoder with Id = \"{1}\"",
                    encoderDescriptionDataItemName,
                    SelectedEncoder.EncoderId);
                return;
            }

            // check if this value is allowed and get value to be set
            string valueToBeSet = EncoderCommissioning.CheckAndGetValueToBeSet<T>(
                item.Value,
                encoderDescriptionDataItemName,
                SelectedEncoder.EncoderId,
                Tracing);

            // A null value means the shared check already rejected and reported it, so nothing is
            // added.
            if (valueToBeSet == null)
            {
                return;
            }

            // set this parameter
            Set(index, subIndex, valueToBeSet, result);
        }

        /// <summary>
        /// Sets this value to the result.
        /// </summary>
        /// <param name="index">The index of the parameter</param>
        /// <param name="subIndex">The subindex of the parameter</param>
        /// <param name="valueString">The value as a string of the parameter</param>
        /// <param name="result">Set method sets the results to this IDictionary</param>
        private void Set(
            int index,
            int subIndex,
            string valueString,
            IDictionary<ParameterId, IResult<object, IParameterValue>> result)
        {
            // Conversion from string and insertion into the result are done by the shared helper,
            // here always with 0 as its second argument.
            EncoderCommissioning.AddObjectValueStringToResultList(
                this.Device,
                0,
                ParameterManager,
                index,
                subIndex,
                valueString,
                result);
        }

        /// <summary>
        /// Gets all selectable encoders for the I700.
        /// </summary>
        /// <param name="device">The current device for this strategy.</param>
        /// <param name="feedbackConfigurationData">The feedback configuration.</param>
        /// <param name="allInstalledEncoderDescriptions">The collection of all installed encoderDescriptions.</param>
        /// <returns>All selectable encoders.</returns>
        public IResult<ReadOnlyCollection<IEncoderDescription>> GetSelectableEncoders(
            IDevice device,
            IFeedbackConfigurationData feedbackConfigurationData,
            ReadOnlyCollection<IEncoderDescription> allInstalledEncoderDescriptions)
        {
            var availableEncoder = new List<IEncoderDescription>();

            // A null collection gives an empty, error-free result rather than an exception.
            if (allInstalledEncoderDescriptions == null)
            {
                return new Result<ReadOnlyCollection<IEncoderDescription>>(
                    new ReadOnlyCollection<IEncoderDescription>(availableEncoder),
                    null);
            }

            foreach (IEncoderDescription encoder in allInstalledEncoderDescriptions)
            {
                // Only the interface name is checked; movement type is not filtered here.
                if (listOfBasicallySupportedEncoderInterfaces.Contains(encoder.EncoderInterface))
                {
                    availableEncoder.Add(encoder);
                }
            }

            return new Result<ReadOnlyCollection<IEncoderDescription>>(
                new ReadOnlyCollection<IEncoderDescription>(availableEncoder),
                null);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Encoder.Contracts;
using Lanrovel.Engineering.Encoder.Contracts.Model;
using Lanrovel.Engineering.Encoder.Contracts.Strategies;
using Lanrovel.Engineering.Lxd.Common;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// Commissioning strategy for I900 drives: filters installed encoder descriptions down to those
    /// the drive can use and builds the parameter writes for the selected encoder.
    /// </summary>
    [StrategyComponent]
    public class EncoderCommissioningI900 : IEncoderCommissioning
    {
        /// <summary>
        /// When we can assume, that no encoder description is available corresponding to a particular encoder interface, then we just add here the encoder interface. Hint: This list could be superset of the white list provided by feedback configuration data
        ///  or can be subset of the black list provided by feedback configuration data.
        /// </summary>
        private static readonly IList<string> listOfBasicallySupportedEncoderInterfaces =
            new List<string> { "EnDat", "Hiperface", "HTL", "SinCos", "SSI", "TTL" };

        private IIndexParameterManager parameterManager;

        private ITracing tracing;

        /// <summary>
        /// The getter asks the system manager to inject services when no value has been set yet, so
        /// a resolved instance works without explicit setup.
        /// </summary>
        [Dependency]
        public IIndexParameterManager ParameterManager
        {
            get
            {
                if (parameterManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return parameterManager;
            }
            set
            {
                parameterManager = value;
            }
        }

        #region Implementation of IEncoderCommissioning

        public bool LinearFeedbackSupported(IDevice device)
        {
            // True only if subindex 16 of object 11346 lists 1 among its allowed values; 1 is the
            // value written there for linear feedback.
            return ParameterSupportSelectValue(11346, 16, 1);
        }

        public IFeedbackConfigurationData GetFeedbackConfigurationData(IDevice device, IMotorDescription motorDescription)
        {
            // Always returns null, so callers get no feedback configuration data from this
            // strategy.
            return null;
        }

        /// <summary>
        /// Builds the parameter writes for the encoder. Each write lands in the dictionary with its
        /// value or error text. Entries missing from the encoder description are traced and
        /// skipped, so the result can be partial without reporting an error.
        /// </summary>
        public IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> GetFeedbackParameterization(IDevice device,
            int parameterOffset, IMotorDescription motorDescription, IEncoderDescription encoderDescription, IFeedbackConfigurationData feedbackConfigurationData)
        {
            Dictionary<ParameterId, IResult<object, IParameterValue>> result = new Dictionary<ParameterId, IResult<object, IParameterValue>>();

            // Anything other than I900 configuration data returns an empty dictionary with an
            // error message.
            if (!(feedbackConfigurationData is FeedbackConfigurationDataI900 feedbackConfigurationDataI900))
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(result, "Invalid feedback configuration data");
            }

            if (encoderDescription.LxdEncoder == null || encoderDescription.EncoderInterface == null ||
                string.IsNullOrEmpty(encoderDescription.LxdEncoder.EncoderId))
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(result, "Incomplete or invalid encoder description data.");
            }

            // Set before any write, because SetWithEncoderEntry reads its data items from this
            // property.
            SelectedEncoder = encoderDescription;

            // Linear encoders use the 11344/11346 objects whatever the feedback role is.
            if (encoderDescription.Movement == EncoderMovement.Linear)
            {
                if (encoderDescription.EncoderInterface == "SSI")
                {
                    // Set SSI Scaling
                    Set(11344, 0, "5", result);
                    SetWithEncoderEntry<double>(11346, 2, "Supply voltage", result);

                    // Set "SSI: Resolution (LMx)"
                    SetWithEncoderEntry<uint>(11346, 15, "SSI: Resolution", result);

                    // Set all SSI encoder parameters to default
                    Set(11354, 20, "1", result);

                    // Write SSI encoder parameters from Description
                    SetWithEncoderEntry<uint>(11354, 1, "SSI: Bit rate", result);
                    SetWithEncoderEntry<uint>(11354, 3, "SSI: Bits/revolution", result);
                    SetWithEncoderEntry<uint>(11354, 2, "SSI: Telegram length", result);
                    SetWithEncoderEntry<uint>(11354, 4, "SSI: Pos data start", result);
                    SetWithEncoderEntry<uint>(11354, 8, "SSI: Pos data length", result);
                    SetWithEncoderEntry<uint>(11354, 12, "SSI: Pos data coding", result);
                    SetWithEncoderEntry<uint>(11354, 5, "SSI: Data start", result);
                    SetWithEncoderEntry<uint>(11354, 9, "SSI: Data length", result);
                    SetWithEncoderEntry<uint>(11354, 13, "SSI: Data coding", result);
                    SetWithEncoderEntry<uint>(11354, 22, "SSI: Monoflop time", result);
                }

                // Linear feedback is always external
                Set(11346, 16, "1", result);
            }
            else
            {
                // The nonrotatory-configurable role selects objects 11344/11345/11346; otherwise
                // 11328/11329/11330. Interfaces with no case here get only the subindex 16 write
                // below.
                switch (encoderDescription.EncoderInterface)
                {
                    case "SinCos":
                        // Set SinCos scaling
                        Set((feedbackConfigurationDataI900.Role == FeedbackConfigurationDataI900.FeedbackRole.IfNonrotatoryConfigurable) ? 11344 : 11328, 0, "1", result);

                        // Set "Increments per revolution (LM0)"
                        SetWithEncoderEntry<uint>((feedbackConfigurationDataI900.Role == FeedbackConfigurationDataI900.FeedbackRole.IfNonrotatoryConfigurable) ? 11346 : 11330, 1, "Increments / revolution", result);
                        SetWithEncoderEntry<double>((feedbackConfigurationDataI900.Role == FeedbackConfigurationDataI900.FeedbackRole.IfNonrotatoryConfigurable) ? 11346 : 11330, 2, "Supply voltage", result);
                        break;
                    case "Hiperface":
                        // Set Hiperface scaling
                        Set((feedbackConfigurationDataI900.Role == FeedbackConfigurationDataI900.FeedbackRole.IfNonrotatoryConfigurable) ? 11344 : 11328, 0, "2", result);
                        // Set "Hiperface Type ID (LS2)"
                        SetWithEncoderEntry<uint>((feedbackConfigurationDataI900.Role == FeedbackConfigurationDataI900.FeedbackRole.IfNonrotatoryConfigurable) ? 11345 : 11329, 2, "Hiperface Type ID", result);

                        // Set "Absolute revolutions (LS3)
                        SetWithEncoderEntry<uint>((feedbackConfigurationDataI900.Role == FeedbackConfigurationDataI900.FeedbackRole.IfNonrotatoryConfigurable) ? 11345 : 11329, 3, "Absolute revolutions", result);

                        // Always write revolutions and supply voltage from Encoder Description
                        // Set "Increments per revolution (LM0)"
                        SetWithEncoderEntry<uint>((feedbackConfigurationDataI900.Role == FeedbackConfigurationDataI900.FeedbackRole.IfNonrotatoryConfigurable) ? 11346 : 11330, 1, "Increments / revolution", result);
                        SetWithEncoderEntry<double>((feedbackConfigurationDataI900.Role == FeedbackConfigurationDataI900.FeedbackRole.IfNonrotatoryConfigurable) ? 11346 : 11330, 2, "Supply voltage", result);
                        break;
                    case "TTL":
                        // Set TTL scaling
                        Set((feedbackConfigurationDataI900.Role == FeedbackConfigurationDataI900.FeedbackRole.IfNonrotatoryConfigurable) ? 11344 : 11328, 0, "3", result);

                        // Set "Increments per revolution (LM0)"
                        SetWithEncoderEntry<uint>((feedbackConfigurationDataI900.Role == FeedbackConfigurationDataI900.FeedbackRole.IfNonrotatoryConfigurable) ? 11346 : 11330, 1, "Increments / revolution", result);
                        SetWithEncoderEntry<double>((feedbackConfigurationDataI900.Role == FeedbackConfigurationDataI900.FeedbackRole.IfNonrotatoryConfigurable) ? 11346 : 11330, 2, "Supply voltage", result);
                        break;
                    // HTL writes no scaling and no supply voltage, unlike the other interfaces. It
                    // also sets object 9776, which does not depend on the role.
                    case "HTL":
                        // Set "Increments per revolution (LM0)"
                        SetWithEncoderEntry<uint>((feedbackConfigurationDataI900.Role == FeedbackConfigurationDataI900.FeedbackRole.IfNonrotatoryConfigurable) ? 11346 : 11330, 1, "Increments / revolution", result);

                        // Set "Track signal shape (LM10)"
                        Set((feedbackConfigurationDataI900.Role == FeedbackConfigurationDataI900.FeedbackRole.IfNonrotatoryConfigurable) ? 11346 : 11330, 10, "1", result);

                        // Set "Cable monitoring (LC03)"
                        Set(9776, 3, "2", result);
                        break;
                    case "EnDat":
                        // Set EnDat scaling
                        Set((feedbackConfigurationDataI900.Role == FeedbackConfigurationDataI900.FeedbackRole.IfNonrotatoryConfigurable) ? 11344 : 11328, 0, "4", result);
                        // Set "Increments per revolution (LM0)"
                        SetWithEncoderEntry<uint>((feedbackConfigurationDataI900.Role == FeedbackConfigurationDataI900.FeedbackRole.IfNonrotatoryConfigurable) ? 11346 : 11330, 1, "Increments / revolution", result);
                        SetWithEncoderEntry<double>((feedbackConfigurationDataI900.Role == FeedbackConfigurationDataI900.FeedbackRole.IfNonrotatoryConfigurable) ? 11346 : 11330, 2, "Supply voltage", result);
                        break;
                }

                // Rotatory feedback are always internal
                Set((feedbackConfigurationDataI900.Role == FeedbackConfigurationDataI900.FeedbackRole.IfNonrotatoryConfigurable) ? 11346 : 11330, 16, "0", result);
            }

            return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(result);
        }

        /// <summary>
        /// Does nothing if the data item is missing or empty, or if CheckAndGetValueToBeSet returns
        /// null; the first two cases are traced here.
        /// </summary>
        private void SetWithEncoderEntry<T>(int index, int subIndex, string encoderDescriptionDataItemName, IDictionary<ParameterId, IResult<object, IParameterValue>> result)
        {
            LXDDataItem lxdDataItem = SelectedEncoder.LxdEncoder?.GetDataItem(encoderDescriptionDataItemName);
            if (lxdDataItem == null)
            {
                Tracing?.Error("Missing entry \"{0}\" in encoder with Id = \"{1}\"", encoderDescriptionDataItemName, SelectedEncoder.EncoderId);
                return;
            }

            if (string.IsNullOrEmpty(lxdDataItem.Value))
            {
                Tracing?.Error("Invalid entry \"{0}\" in encoder with Id = \"{1}\"", encoderDescriptionDataItemName, SelectedEncoder.EncoderId);
                return;
            }

            string valueToBeSet = EncoderCommissioning.CheckAndGetValueToBeSet<T>(lxdDataItem.Value, encoderDescriptionDataItemName, SelectedEncoder.EncoderId, Tracing);
            if (valueToBeSet == null)
            {
                return;
            }

            Set(index, subIndex, valueToBeSet, result);
        }

        /// <summary>
        /// Set with object addressing index and subIndex:
        /// </summary>
        /// <param name="index">Index of the object to be set.</param>
        /// <param name="subIndex">Subindex of the object to be set.</param>
        /// <param name="valueString">String encoded value to be written.</param>
        /// <param name="result">Collection of parameter id's and corresponding value (either <paramref name="valueString"/> ot the write exception text if write failed).</param>
        private void Set(int index, int subIndex, string valueString, IDictionary<ParameterId, IResult<object, IParameterValue>> result)
        {
            // Passes 0 as the second argument for every write from this class.
            EncoderCommissioning.AddObjectValueStringToResultList(Device, 0, ParameterManager, index, subIndex, valueString, result);
        }

        /// <summary>
        /// A null encoder list gives an empty result with no error. Wrong configuration data gives
        /// an empty result with an error message.
        /// </summary>
        public IResult<ReadOnlyCollection<IEncoderDescription>> GetSelectableEncoders(IDevice device,
            IFeedbackConfigurationData feedbackConfigurationData, ReadOnlyCollection<IEncoderDescription> allInstalledEncoderDescriptions)
        {
            List<IEncoderDescription> availableEncoderDescriptions = new List<IEncoderDescription>();
            if (allInstalledEncoderDescriptions == null)
            {
                return new Result<ReadOnlyCollection<IEncoderDescription>>(new ReadOnlyCollection<IEncoderDescription>(availableEncoderDescriptions));
            }

            if (!(feedbackConfigurationData is FeedbackConfigurationDataI900 feedbackConfigurationDataI900))
            {
                return new Result<ReadOnlyCollection<IEncoderDescription>>(new ReadOnlyCollection<IEncoderDescription>(availableEncoderDescriptions),
                    "Invalid feedback configuration data");
            }

            foreach (IEncoderDescription encoderDescription in allInstalledEncoderDescriptions)
            {
                // First of all, we only add encoders with an encoder interface in a list we basically know e.g. EnDat, Hiperface, SinCos, SSI, TTL, HTL
                if (listOfBasicallySupportedEncoderInterfaces.Contains(encoderDescription.EncoderInterface))
                {
                    // Check if the encoder interface is supported by the drive controller (old software versions may not support some encoder interfaces)
                    // i.e. also exclude by encoder interface support by drive controller

                    if (feedbackConfigurationDataI900.Role == FeedbackConfigurationDataI900.FeedbackRole.IfNonrotatoryConfigurable)
                    {
                        // Nonrotatory encoders, e.g. Dual encoders
                        if ((
                                // Don't allow incremental TTL if not supported by software version
                                (encoderDescription.EncoderInterface.Equals("TTL") &&
                                 !ParameterSupportSelectValue(11743, 5, 4)) ||
                                // Don't allow EnDat if not supported by software version
                                (encoderDescription.EncoderInterface.Equals("EnDat") &&
                                 !ParameterSupportSelectValue(11743, 5, 6)) ||
                                // Don't allow SSI for non-linear encoders
                                (encoderDescription.EncoderInterface.Equals("SSI") && encoderDescription.Movement != EncoderMovement.Linear)))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // Rotatory encoders
                        if ((
                                // Don't allow incremental TTL if not supported by software version
                                (encoderDescription.EncoderInterface.Equals("TTL") &&
                                 !ParameterSupportSelectValue(11743, 6, 4)) ||
                                // Don't allow EnDat if not supported by software version
                                (encoderDescription.EncoderInterface.Equals("EnDat") &&
                                 !ParameterSupportSelectValue(11743, 6, 6)) ||
                                // Don't allow SSI for rotatory encoders
                                encoderDescription.EncoderInterface.Equals("SSI")))
                        {
                            continue;
                        }
                    }

                    // Then use only encoders in white and black list (no list -> no restriction)
                    if (feedbackConfigurationDataI900.EncoderInterfaceWhiteList == null ||
                        feedbackConfigurationDataI900.EncoderInterfaceWhiteList.Contains(encoderDescription.EncoderInterface))
                    {
                        if (feedbackConfigurationDataI900.EncoderInterfaceBlackList == null ||
                            !feedbackConfigurationDataI900.EncoderInterfaceBlackList.Contains(encoderDescription.EncoderInterface))
                        {
                            availableEncoderDescriptions.Add(encoderDescription);
                        }
                    }
                }
            }

            return new Result<ReadOnlyCollection<IEncoderDescription>>(new ReadOnlyCollection<IEncoderDescription>(availableEncoderDescriptions));
        }

        /// <summary>
        /// Returns true only if the parameter exists, has an allowed-value list, and one allowed
        /// device value converts to selectValue as an int.
        /// </summary>
        private bool ParameterSupportSelectValue(int index, int subIndex, int selectValue)
        {
            if (!(ParameterManager.GetIndexParameter(Device, index, subIndex) is IParameter parameter))
            {
                return false;
            }

            if (!(parameter.Option is IAllowedValueList allowedValueList))
            {
                return false;
            }

            foreach (IParameterValue allowedValue in allowedValueList.AllowedValues.Keys)
            {
                try
                {
                    int deviceValueAsInt = Convert.ToInt32(allowedValue.DeviceValue);
                    if (selectValue == deviceValueAsInt)
                    {
                        return true;
                    }
                }
                catch
                {
                    // Avoid inner checked exception, e.g. System.FormatException, when converting string without number as text
                }
            }


            return false;
        }
        #endregion

        #region Implementation of IDeviceStrategy

        public IDevice Device { get; set; }

        #endregion

        public IEncoderDescription SelectedEncoder { get; private set; }

        public ITracing Tracing
        {
            get
            {
                return tracing ?? (tracing = SystemManager.GetTracing(this));
            }
        }
    }
}

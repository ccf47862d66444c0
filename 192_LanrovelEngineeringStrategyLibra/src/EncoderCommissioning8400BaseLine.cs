/*
 * Offers and applies encoder feedback choices for drives that pass the IsMotec type check.
 * GetFeedbackConfigurationData fills the options shown to the user, and GetSelectableEncoders
 * narrows the installed encoders to HTL ones. Both also require the description version to reach
 * MotecVersion. GetFeedbackParameterization checks only IsMotec and turns the chosen option into a
 * list of code values, which EncoderCommissioning.ConvertCodeValueListToResult packages for the
 * device. Device type and version are read through the description manager obtained from
 * SystemManager.
 */
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DeviceStrategies.Strategies;
using Lanrovel.Engineering.Encoder.Contracts.Strategies;
using Lanrovel.Engineering.Encoder.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Lanrovel.Engineering.StrategyLibrary
{
    [StrategyComponent]
    public class EncoderCommissioning8400BaseLine : IEncoderCommissioning
    {
        /// <summary>
        /// Serves both as the only terminal key offered by GetFeedbackConfigurationData and as the
        /// value SelectedEncoderTerminal must equal for the encoder branch of
        /// GetFeedbackParameterization, so the two uses have to stay identical.
        /// </summary>
        private const string Di1Di2 = "DI1|DI2";

        private static readonly Version MotecVersion = new Version(2, 0, 0, 0);

        private ICodeParameterManager parameterManager;

        [Dependency]
        public ICodeParameterManager ParameterManager
        {
            // Resolves lazily: while the backing field is null, each read calls
            // SystemManager.InjectServices on this instance and then returns whatever the field
            // holds.
            get
            {
                if (this.parameterManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return parameterManager;
            }
            set
            { parameterManager = value; }
        }

        public bool LinearFeedbackSupported(IDevice device)
        {
            // linear feedback is not supported by motec
            return false;
        }

        public IFeedbackConfigurationData GetFeedbackConfigurationData(IDevice device, IMotorDescription motorDescription)
        {
            // Starts from the type's own defaults; a device failing the type or version check gets
            // this object unchanged.
            FeedbackConfigurationDataLorlaTix motorFeedbackConfigurationDataLorlaTix = new FeedbackConfigurationDataLorlaTix();

            IDeviceDescription deviceDescription = SystemManager.GetService<IDescriptionManager>().GetDescription(device);

            // The version is read only after IsMotec has passed, because && stops at the first
            // false operand.
            if (IsMotec(device) && deviceDescription.Identity.Version >= MotecVersion)
            {
                // Offers no feedback and an incremental encoder but no resolver. The encoder may
                // only use the DI1|DI2 pair with an HTL interface, which matches the filter in
                // GetSelectableEncoders.
                motorFeedbackConfigurationDataLorlaTix.EnableNoFeedback = true;
                motorFeedbackConfigurationDataLorlaTix.EnableResolver = false;
                motorFeedbackConfigurationDataLorlaTix.EnableEncoder = true;
                motorFeedbackConfigurationDataLorlaTix.EncoderTerminalsAndSupportedInterfaces = new Dictionary<string, IList<string>>
                {
                    { Di1Di2, new List<string>() { "HTL" } },
                };

                // With no feedback preselected, a user who changes nothing ends up in the
                // NoFeedback branch of GetFeedbackParameterization.
                motorFeedbackConfigurationDataLorlaTix.DefaultFeedbackType = FeedbackType.NoFeedback;
            }

            return motorFeedbackConfigurationDataLorlaTix;
        }

        /// <summary>
        /// Turns the user's feedback choice into drive code values. It returns an empty result when
        /// the configuration is not FeedbackConfigurationDataLorlaTix or the drive is not a Motec.
        /// parameterOffset is not used here.
        /// </summary>
        public IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> GetFeedbackParameterization(
            IDevice device,
            int parameterOffset,
            IMotorDescription motorDescription,
            IEncoderDescription encoderDescription,
            IFeedbackConfigurationData feedbackConfigurationData)
        {
            // Entries are kept in the order added, and every return path hands this list to
            // ConvertCodeValueListToResult, so callers always get a result, possibly with no
            // entries.
            List<CodeValue> result = new List<CodeValue>();

            FeedbackConfigurationDataLorlaTix motorFeedbackConfigurationDataLorlaTix = feedbackConfigurationData as FeedbackConfigurationDataLorlaTix;

            if (motorFeedbackConfigurationDataLorlaTix == null)
            {
                return EncoderCommissioning.ConvertCodeValueListToResult(device, result);
            }

            if (IsMotec(device))
            {
                // Only NoFeedback and Encoder are handled; any other selection, such as Resolver,
                // leaves the list empty.
                switch (motorFeedbackConfigurationDataLorlaTix.SelectedFeedbackType)
                {
                    case FeedbackType.NoFeedback:
                        {
                            // C00495=0 (no feedback)
                            result.Add(new CodeValue(495, 0, "0"));

                            // restore subcode value
                            EncoderCommissioning.SetDefaultValue(device, 498, 1, result);

                            break;
                        }

                    case FeedbackType.Encoder:
                        {
                            // Nothing is written unless an encoder was chosen and the terminal
                            // equals DI1|DI2 exactly (ordinal, case-sensitive). The resolution is
                            // Increments in invariant culture, e.g. 2048 becomes "2048".
                            if (encoderDescription != null && motorFeedbackConfigurationDataLorlaTix.SelectedEncoderTerminal == Di1Di2)
                            {
                                // C00495=1 (incremental encoder)
                                result.Add(new CodeValue(495, 0, "1"));

                                // C00115=2
                                result.Add(new CodeValue(115, 1, "2"));

                                // C00420 = resolution
                                result.Add(new CodeValue(420, 1, encoderDescription.Increments.ToString(CultureInfo.InvariantCulture)));

                                // restore subcode value
                                EncoderCommissioning.SetDefaultValue(device, 425, 1, result);

                                // C00496 = terminals (DI1|DI2 = 1 (HTL))
                                result.Add(new CodeValue(496, 0, "1"));

                                // restore subcode value
                                EncoderCommissioning.SetDefaultValue(device, 498, 1, result);

                                // restore subcode value
                                EncoderCommissioning.SetDefaultValue(device, 586, 0, result);

                                // Code 490 subcode 0 is touched only when the user asks to reuse
                                // motor feedback for position control.
                                if (motorFeedbackConfigurationDataLorlaTix.UseMotorFeedbackForPositionControl)
                                {
                                    // If GetCodeParameter returns null or the option isn't an
                                    // allowed-value list, no 490 entry is written at all.
                                    IAllowedValueList allowedValueList = EncoderCommissioning.GetCodeParameter(device, 490, 0)?.Option as IAllowedValueList;
                                    if (allowedValueList != null)
                                    {
                                        bool hasValue10 = EncoderCommissioning.HasCodeParameterWithAllowedValue(device, 490, 0, 10);
                                        // Value 10 is used when the allowed list contains it;
                                        // otherwise 1 is written.
                                        if (hasValue10)
                                        {
                                            // C00490 = 10 => Speed Controller + Position Controller = Position Controller
                                            result.Add(new CodeValue(490, 0, "10"));
                                        }
                                        else
                                        {
                                            // C00490 = 1 => Speed Controller + Position Controller = Speed (!) Controller
                                            result.Add(new CodeValue(490, 0, "1"));
                                        }
                                    }
                                }
                            }

                            break;
                        }
                }
            }

            return EncoderCommissioning.ConvertCodeValueListToResult(device, result);
        }

        public IResult<ReadOnlyCollection<IEncoderDescription>> GetSelectableEncoders(IDevice device, IFeedbackConfigurationData feedbackConfigurationData, ReadOnlyCollection<IEncoderDescription> allInstalledEncoderDescriptions)
        {
            List<IEncoderDescription> encoderDescriptions = new List<IEncoderDescription>();

            IDeviceDescription deviceDescription = SystemManager.GetService<IDescriptionManager>().GetDescription(device);

            // An empty selection is returned for a missing encoder list, a device failing IsMotec
            // or a version below MotecVersion. Short-circuiting means the version is read only
            // once the first two checks pass.
            if (allInstalledEncoderDescriptions == null || !IsMotec(device) || deviceDescription.Identity.Version < MotecVersion)
            {
                return new Result<ReadOnlyCollection<IEncoderDescription>>(new ReadOnlyCollection<IEncoderDescription>(encoderDescriptions), null);
            }

            foreach (IEncoderDescription encoderDescription in allInstalledEncoderDescriptions)
            {
                // Case-sensitive ordinal Equals, so only an interface string of exactly HTL is
                // kept and "htl" would be dropped.
                if (encoderDescription.EncoderInterface.Equals("HTL"))
                {
                    encoderDescriptions.Add(encoderDescription);
                }
            }

            return new Result<ReadOnlyCollection<IEncoderDescription>>(new ReadOnlyCollection<IEncoderDescription>(encoderDescriptions), null);
        }

        /// <summary>
        /// Index 3 must equal the constant's second letter 'D' and index 4 its third letter 'F',
        /// compared case-sensitively. The string must be longer than 7 characters, so a 7-character
        /// type fails. Null also fails, because comparing a null length yields false.
        /// </summary>
        private static bool IsMotec(string encodedType)
        {
            const string ControllerTechnology = "EDFL";
            const int ControllerTechnologyIndex = 3;

            try
            {
                if (encodedType?.Length > (ControllerTechnologyIndex + ControllerTechnology.Length))
                {
                    if (encodedType[ControllerTechnologyIndex + 0] == ControllerTechnology[ControllerTechnologyIndex - 2]
                        && encodedType[ControllerTechnologyIndex + 1] == ControllerTechnology[ControllerTechnologyIndex - 1])
                    {
                        return true;
                    }
                }
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (Exception)
#pragma warning restore CA1031 // Do not catch general exception types
            {
                /* Intentionally empty */
            }

            return false;
        }

        /// <summary>
        /// A missing service, description, identity or encoded type makes the device count as not
        /// matching.
        /// </summary>
        private static bool IsMotec(IDevice device)
        {
            IDeviceDescription deviceDescription = SystemManager.GetService<IDescriptionManager>()?.GetDescription(device);

            if (deviceDescription?.Identity?.EncodedType != null)
            {
                return IsMotec(deviceDescription.Identity.EncodedType);
            }

            return false;
        }

        public IDevice Device { get; set; }
    }
}

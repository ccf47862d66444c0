/*
 * Describes and applies feedback settings for drives whose encoded type begins with E94AF.
 * GetFeedbackConfigurationData offers a resolver on X7 and encoders on X8, plus no feedback only
 * for certain motors. GetSelectableEncoders limits installed encoders to the four interfaces
 * offered on X8. GetFeedbackParameterization maps the selection back to code values, reading
 * defaults and allowed values through EncoderCommissioning, and returns them via
 * ConvertCodeValueListToResult. The no-feedback rule is tested identically in the offer and in the
 * parameterization, so both must change together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DeviceStrategies.Strategies;
using Lanrovel.Engineering.Encoder.Contracts;
using Lanrovel.Engineering.Encoder.Contracts.Strategies;
using Lanrovel.Engineering.Encoder.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.StrategyLibrary
{
    [StrategyComponent]
    public class EncoderCommissioning9400 : IEncoderCommissioning
    {
        private const string X7 = "X7";
        /// <summary>
        /// Only encoder terminal offered; its interface list is the same set GetSelectableEncoders
        /// keeps.
        /// </summary>
        private const string X8 = "X8";

        private IIndexParameterManager parameterManager;

        [Dependency]
        public IIndexParameterManager ParameterManager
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
            return false;
        }

        public IFeedbackConfigurationData GetFeedbackConfigurationData(IDevice device, IMotorDescription motorDescription)
        {
            FeedbackConfigurationDataLorlaTix motorFeedbackConfigurationDataLorlaTix = new FeedbackConfigurationDataLorlaTix();

            // Devices failing Is9400 get a default-constructed object that this method leaves
            // unchanged.
            if (!Is9400(device))
            {
                return motorFeedbackConfigurationDataLorlaTix;
            }

            // No feedback starts disabled and is enabled only if every following condition holds.
            motorFeedbackConfigurationDataLorlaTix.EnableNoFeedback = false;

            // Before the product text is inspected, code 6 subcode 0 must exist on the device, a
            // motor description must be given and its product info text must be non-empty.
            if (EncoderCommissioning.GetCodeParameter(device, 6, 0) != null && motorDescription != null && !string.IsNullOrEmpty(motorDescription.LxdMotor.MotorIdentity.ProductInfoText))
            {
                // Compares the second character after upper-casing, so "xa..." qualifies like
                // "XA...". The option is then enabled only when code 6 subcode 0 lists 6 as an
                // allowed value.
                if (string.Equals(motorDescription.LxdMotor.MotorIdentity.ProductInfoText.ToUpper()[1], 'A'))
                {
                    if (EncoderCommissioning.HasCodeParameterWithAllowedValue(device, 6, 0, 6))
                    {
                        motorFeedbackConfigurationDataLorlaTix.EnableNoFeedback = true; // C00006=6 (no encoder)
                    }
                }
                else if (string.Equals(motorDescription.LxdMotor.MotorIdentity.ProductInfoText.ToUpper()[1], 'S'))
                {
                    // no feedback for SigmaLLoyd not available so far
                }
            }

            // Resolver and encoder are offered on every matching device, whatever the motor.
            motorFeedbackConfigurationDataLorlaTix.EnableResolver = true;
            motorFeedbackConfigurationDataLorlaTix.EnableEncoder = true;
            motorFeedbackConfigurationDataLorlaTix.EncoderTerminalsAndSupportedInterfaces = new Dictionary<string, IList<string>>
            {
                { X8, new List<string>() { "TTL", "SinCos", "Hiperface", "EnDat" } },
            };

            // With Resolver preselected on terminal X7, a user who changes nothing runs the
            // Resolver branch of GetFeedbackParameterization.
            motorFeedbackConfigurationDataLorlaTix.DefaultFeedbackType = FeedbackType.Resolver;

            motorFeedbackConfigurationDataLorlaTix.ResolverTerminal = X7;

            return motorFeedbackConfigurationDataLorlaTix;
        }

        public IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> GetFeedbackParameterization(
            IDevice device,
            int parameterOffset,
            IMotorDescription motorDescription,
            IEncoderDescription encoderDescription,
            IFeedbackConfigurationData feedbackConfigurationData)
        {
            // Every exit converts this list. A configuration of another type, a non-matching
            // device, or an encoder selection without an encoder description each yield a result
            // with no entries.
            List<CodeValue> result = new List<CodeValue>();

            FeedbackConfigurationDataLorlaTix motorFeedbackConfigurationDataLorlaTix = feedbackConfigurationData as FeedbackConfigurationDataLorlaTix;

            if (motorFeedbackConfigurationDataLorlaTix == null)
            {
                return EncoderCommissioning.ConvertCodeValueListToResult(device, result);
            }

            if (!Is9400(device))
            {
                return EncoderCommissioning.ConvertCodeValueListToResult(device, result);
            }

            // Each case appends in a fixed order; a feedback type with no case leaves the list
            // empty.
            switch (motorFeedbackConfigurationDataLorlaTix.SelectedFeedbackType)
            {
                case FeedbackType.NoFeedback:
                    // Repeats the offer rule from GetFeedbackConfigurationData. When it fails, no
                    // code 6 entry is written, but the two X8 entries below are still added.
                    if (EncoderCommissioning.GetCodeParameter(device, 6, 0) != null
                        && motorDescription != null && !string.IsNullOrEmpty(motorDescription.LxdMotor.MotorIdentity.ProductInfoText))
                    {
                        if (string.Equals(motorDescription.LxdMotor.MotorIdentity.ProductInfoText.ToUpper()[1], 'A'))
                        {
                            if (EncoderCommissioning.HasCodeParameterWithAllowedValue(device, 6, 0, 6))
                            {
                                result.Add(new CodeValue(6, 0, "6")); // C00006=6 (no encoder)
                            }
                        }
                        else if (string.Equals(motorDescription.LxdMotor.MotorIdentity.ProductInfoText.ToUpper()[1], 'S'))
                        {
                            // no feedback for SigmaLLoyd not available so far
                        }
                    }

                    // configure X8 as input
                    result.Add(new CodeValue(580, 0, "0"));

                    // configure X8 speed input
                    result.Add(new CodeValue(586, 0, "0"));
                    break;
                // Writes literal values and then restores a series of defaults through
                // SetDefaultValue, which is handed the same list.
                case FeedbackType.Resolver:

                    // resolver input
                    result.Add(new CodeValue(495, 0, "0"));

                    // restore subcode values
                    if (motorDescription.LanrovelMotorIdC86 != 0)
                    {
                        // Added only when the motor description carries a non-zero C86 motor id; a
                        // zero id leaves code 58 subcode 1 out of the list.
                        result.Add(new CodeValue(58, 1, "-90"));
                    }

                    EncoderCommissioning.SetDefaultValue(device, 80, 0, result);

                    // resolver resolution = base motor resolution
                    EncoderCommissioning.SetDefaultValue(device, 418, 0, result);

                    // pole pair
                    EncoderCommissioning.SetDefaultValue(device, 417, 0, result);

                    // configure X8 speed input
                    EncoderCommissioning.SetDefaultValue(device, 586, 0, result);

                    // configure X8 output
                    EncoderCommissioning.SetDefaultValue(device, 2862, 1, result);
                    EncoderCommissioning.SetDefaultValue(device, 2862, 2, result);

                    // set default value
                    EncoderCommissioning.SetDefaultValue(device, 2863, 0, result);

                    // HasCodeParameterWithAllowedValue alone decides: 10 when allowed, otherwise
                    // 0. A 490 entry is therefore always added when position control is requested.
                    if (motorFeedbackConfigurationDataLorlaTix.UseMotorFeedbackForPositionControl)
                    {
                        bool hasValue10 = EncoderCommissioning.HasCodeParameterWithAllowedValue(device, 490, 0, 10);
                        if (hasValue10)
                        {
                            // C00490 = 10 => Speed Controller + Position Controller = Position Controller
                            result.Add(new CodeValue(490, 0, "10"));
                        }
                        else
                        {
                            // C00490 = 0 => Speed Controller + Position Controller = Speed (!) Controller
                            result.Add(new CodeValue(490, 0, "0"));
                        }
                    }

                    break;
                case FeedbackType.Encoder:
                    // Without an encoder description nothing is written for this case, not even
                    // the feedback type.
                    if (encoderDescription != null)
                    {
                        result.Add(new CodeValue(495, 0, "1"));

                        // Code 58 subcode 2 is zeroed only for a non-zero C86 motor id combined
                        // with a Hiperface or EnDat encoder.
                        if (motorDescription.LanrovelMotorIdC86 != 0)
                        {
                            if (encoderDescription.EncoderInterface == "Hiperface" || encoderDescription.EncoderInterface == "EnDat")
                            {
                                result.Add(new CodeValue(58, 2, "0"));
                            }
                        }

                        if (encoderDescription.EncoderInterface == "Hiperface")
                        {
                            // boot delay depends on used controler firmware
                            ICodeParameter hfBootDelayParameter = EncoderCommissioning.GetCodeParameter(device, 412, 0);
                            int hfBootDelay;
                            // Takes the larger of the encoder's boot time and the parameter's
                            // default. With a default of 200, a BootTime of 500 writes "500",
                            // while 150 or 0 writes "200". If the default is missing or not an
                            // integer, no 412 entry is written.
                            if (hfBootDelayParameter?.DefaultValue != null &&
                                Int32.TryParse(hfBootDelayParameter.DefaultValue.ToString(), out hfBootDelay))
                            {
                                if (encoderDescription.BootTime > 0 && encoderDescription.BootTime > hfBootDelay)
                                {
                                    result.Add(new CodeValue(412, 0, encoderDescription.BootTime.ToString(CultureInfo.InvariantCulture)));
                                }
                                else
                                {
                                    result.Add(new CodeValue(412, 0, hfBootDelay.ToString(CultureInfo.InvariantCulture)));
                                }
                            }
                        }

                        // Codes 414, 415, 420 and 421 are each written only for positive values;
                        // zero or negative fields are simply left out of the list.
                        if (encoderDescription.HiperfaceTypeId > 0)
                        {
                            result.Add(new CodeValue(414, 0, encoderDescription.HiperfaceTypeId.ToString(CultureInfo.InvariantCulture)));
                        }

                        if (encoderDescription.AbsoluteRevolutions > 0)
                        {
                            result.Add(new CodeValue(415, 0, encoderDescription.AbsoluteRevolutions.ToString(CultureInfo.InvariantCulture)));
                        }

                        if (encoderDescription.Increments > 0)
                        {
                            result.Add(new CodeValue(420, 0, encoderDescription.Increments.ToString(CultureInfo.InvariantCulture)));
                        }

                        if (encoderDescription.SupplyVoltage > 0.0)
                        {
                            // Invariant culture keeps the decimal separator a point, e.g. 4.75
                            // becomes "4.75".
                            result.Add(new CodeValue(421, 0, encoderDescription.SupplyVoltage.ToString(CultureInfo.InvariantCulture)));
                        }

                        // Exact, case-sensitive match; any interface name not listed below adds no
                        // 422 entry.
                        switch (encoderDescription.EncoderInterface)
                        {
                            case "TTL":
                                result.Add(new CodeValue(422, 0, "0"));
                                break;
                            case "SinCos":
                                result.Add(new CodeValue(422, 0, "1"));
                                break;
                            case "Hiperface":
                                result.Add(new CodeValue(422, 0, "2"));
                                break;
                            case "EnDat":
                                result.Add(new CodeValue(422, 0, "3"));
                                break;
                            case "SSI":
                                result.Add(new CodeValue(422, 0, "4"));
                                break;
                        }

                        if (encoderDescription.EncoderInterface == "TTL")
                        {
                            // restore subcode value
                            EncoderCommissioning.SetDefaultValue(device, 427, 0, result);
                        }

                        // The no-feedback case writes literal 0 to codes 580 and 586, while the
                        // encoder case restores their defaults instead.
                        EncoderCommissioning.SetDefaultValue(device, 580, 0, result);  // configure X8 as input
                        EncoderCommissioning.SetDefaultValue(device, 586, 0, result);   // configure X8 speed input

                        // Same 490 rule as the resolver case: 10 when allowed, else 0.
                        if (motorFeedbackConfigurationDataLorlaTix.UseMotorFeedbackForPositionControl)
                        {
                            bool hasValue10 = EncoderCommissioning.HasCodeParameterWithAllowedValue(device, 490, 0, 10);
                            if (hasValue10)
                            {
                                // C00490 = 10 => Speed Controller + Position Controller = Position Controller
                                result.Add(new CodeValue(490, 0, "10"));
                            }
                            else
                            {
                                // C00490 = 0 => Speed Controller + Position Controller = Speed (!) Controller
                                result.Add(new CodeValue(490, 0, "0"));
                            }
                        }
                    }

                    break;
            }

            return EncoderCommissioning.ConvertCodeValueListToResult(device, result);
        }

        public IResult<ReadOnlyCollection<IEncoderDescription>> GetSelectableEncoders(IDevice device, IFeedbackConfigurationData feedbackConfigurationData, ReadOnlyCollection<IEncoderDescription> allInstalledEncoderDescriptions)
        {
            List<IEncoderDescription> encoderDescriptions = new List<IEncoderDescription>();

            // An empty list is returned for a missing encoder list or a device failing Is9400; the
            // second Result argument is null on both paths.
            if (allInstalledEncoderDescriptions == null || !Is9400(device))
            {
                return new Result<ReadOnlyCollection<IEncoderDescription>>(new ReadOnlyCollection<IEncoderDescription>(encoderDescriptions), null);
            }

            foreach (IEncoderDescription encoderDescription in allInstalledEncoderDescriptions)
            {
                // Exact, case-sensitive matches on the four interfaces offered on X8, so HTL and
                // SSI descriptions are dropped.
                if (encoderDescription.EncoderInterface.Equals("TTL")
                    || encoderDescription.EncoderInterface.Equals("SinCos")
                    || encoderDescription.EncoderInterface.Equals("Hiperface")
                    || encoderDescription.EncoderInterface.Equals("EnDat"))
                {
                    encoderDescriptions.Add(encoderDescription);
                }
            }

            return new Result<ReadOnlyCollection<IEncoderDescription>>(new ReadOnlyCollection<IEncoderDescription>(encoderDescriptions), null);
        }

        private static bool Is9400(string encodedType)
        {
            // Ordinal, case-insensitive prefix test, so "e94af..." matches too; a type shorter
            // than five characters never does.
            return encodedType.StartsWith("E94AF", StringComparison.OrdinalIgnoreCase);
        }

        private static bool Is9400(IDevice device)
        {
            // A missing service, description, identity or encoded type makes the device count as
            // not matching.
            IDeviceDescription deviceDescription = SystemManager.GetService<IDescriptionManager>()?.GetDescription(device);

            if (deviceDescription?.Identity?.EncodedType != null)
            {
                return Is9400(deviceDescription.Identity.EncodedType);
            }

            return false;
        }

        public IDevice Device { get; set; }
    }
}

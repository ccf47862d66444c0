/*
 * Builds encoder and resolver commissioning data for devices whose encoded type starts with "E84",
 * classifying each device by fixed character positions in that encoded type.
 * GetFeedbackConfigurationData tells the caller which feedback kinds and encoder terminals a
 * device family offers. The caller's selection comes back as a FeedbackConfigurationDataLorlaTix
 * into GetFeedbackParameterization, which turns it into code/subindex/value entries handed to the
 * shared EncoderCommissioning helpers. GetSelectableEncoders filters installed encoder
 * descriptions by the interfaces the family supports. The terminal constants tie the first two
 * methods together: an offered key must equal the terminal string tested later.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.DeviceStrategies.Strategies;
using Lanrovel.Engineering.Encoder.Contracts.Model;
using Lanrovel.Engineering.Encoder.Contracts.Strategies;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// Class EncoderCommissioning for 8400 devices.
    /// </summary>
    [StrategyComponent]
    public class EncoderCommissioning8400 : IEncoderCommissioning, IDeviceStrategy
    {
        /// <summary>
        /// Terminal names used both as keys of EncoderTerminalsAndSupportedInterfaces and in ==
        /// comparisons against SelectedEncoderTerminal. The comparison is ordinal and
        /// case-sensitive, so a string changed here must stay identical in both places. Otherwise
        /// the Encoder case adds nothing for that terminal and the parameterization comes back
        /// empty.
        /// </summary>
        private const string Di1Di2 = "DI1|DI2";
        private const string Di5Di6 = "DI5|DI6";
        private const string Di6Di7 = "DI6|DI7";
        /// <summary>
        /// The combined four-input terminal is offered only when code 495 subindex 0 lists 5 as an
        /// allowed value. That is the value GetFeedbackParameterization writes to 495 when this
        /// terminal is selected without PositionSensorOnly.
        /// </summary>
        private const string Di1Di2Di6Di7 = "DI1|DI2|DI6|DI7";
        /// <summary>
        /// X7 is used only as the resolver terminal of the TopLine families. X8 is the only
        /// terminal offered with TTL, SinCos and Hiperface.
        /// </summary>
        private const string X7 = "X7";
        private const string X8 = "X8";
        #region [ services ]        
        /// <summary>
        /// Backing field, filled either by the injected setter or lazily through the getter below.
        /// </summary>
        private ICodeParameterManager parameterManager;

        /// <summary>
        /// Unity's [Dependency] attribute marks this property for property injection when the
        /// container builds the instance.
        /// </summary>
        [Dependency]
        public ICodeParameterManager ParameterManager
        {
            get
            {
                // On a read while the field is still null, SystemManager.InjectServices is asked
                // to populate this instance. The field is then returned as it stands, so the
                // getter can still return null if nothing was assigned.
                if (this.parameterManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.parameterManager;
            }

            set => this.parameterManager = value;
        }
        #endregion

        /// <summary>
        /// LinearFeedback is not supported
        /// </summary>
        /// <param name="device">Device</param>
        public bool LinearFeedbackSupported(IDevice device) { return false; }

        /// <summary>
        /// Get all selectable methods for how control is working.
        /// </summary>
        /// <param name="device">Needed because somewhere in this function the parameter-
        /// manager is invoked which uses the device to identify features.</param>
        /// <param name="motorDescription">Motor description data</param>
        /// <returns>Feedback settings data based on hardware feedback.</returns>
        public IFeedbackConfigurationData GetFeedbackConfigurationData(IDevice device, IMotorDescription motorDescription)
        {
            // Starts from the type's own default values; a non-8400 device gets them untouched.
            FeedbackConfigurationDataLorlaTix result = new FeedbackConfigurationDataLorlaTix();

            // Is8400 and every family check below each fetch the device description anew through
            // SystemManager, so one call here can look it up several times.
            if (!Is8400(device))
            {
                return result;
            }

            // A device that is 8400 but matches none of the branches below gets back the default
            // FeedbackConfigurationDataLorlaTix unchanged, the same as a non-8400 device.
            if (IsStateLine(device) && !IsProtec(device))
            {
                // Branch order matters because the family checks overlap. Take a type like
                // "E84DxxH", with 'D' at index 3 and 'H' at index 6. It passes IsHighLine, but
                // IsProtec keeps it out of the HighLine branch. It lands in the IsProtecHL branch
                // and gets DI1|DI2 and DI5|DI6 rather than DI6|DI7.
                result.EnableNoFeedback = true;
                result.EnableResolver = false;
                result.EnableEncoder = true;
                // Non-Protec StateLine offers only the DI1|DI2 pair, with HTL.
                result.EncoderTerminalsAndSupportedInterfaces = new Dictionary<string, IList<string>>
                {
                    { EncoderCommissioning8400.Di1Di2, new List<string> { "HTL" } }
                };
                // Every family except TopLine defaults to no feedback.
                result.DefaultFeedbackType = FeedbackType.NoFeedback;
            }
            else if (IsHighLine(device) && !IsProtec(device))
            {
                result.EnableNoFeedback = true;
                result.EnableResolver = false;
                result.EnableEncoder = true;

                // Asks the shared helper whether code 495 subindex 0 accepts value 5; only then is
                // the combined DI1|DI2|DI6|DI7 entry added. Example: if 495 allows 0 to 4, the
                // result lists two terminals; if it also allows 5, it lists three.
                if (EncoderCommissioning.HasCodeParameterWithAllowedValue(device, 495, 0, 5))
                {
                    result.EncoderTerminalsAndSupportedInterfaces = new Dictionary<string, IList<string>>
                    {
                        { EncoderCommissioning8400.Di1Di2, new List<string> { "HTL" } },
                        { EncoderCommissioning8400.Di6Di7, new List<string> { "HTL" } },
                        { EncoderCommissioning8400.Di1Di2Di6Di7, new List<string> { "HTL" } }
                    };
                }
                else
                {
                    result.EncoderTerminalsAndSupportedInterfaces = new Dictionary<string, IList<string>>
                    {
                         { EncoderCommissioning8400.Di1Di2, new List<string> { "HTL" } },
                         { EncoderCommissioning8400.Di6Di7, new List<string> { "HTL" } }
                    };
                }

                result.DefaultFeedbackType = FeedbackType.NoFeedback;
            }
            else if (IsTopLine(device) || IsTopLineM(device) || IsTopLineW(device))
            {
                result.EnableNoFeedback = true;
                // TopLine families are the only ones with EnableResolver set to true. Their branch
                // has no IsProtec exclusion, so a 'D' at index 3 with "TC", "TP" or "TW" at
                // indexes 6 and 7 still gets this configuration.
                result.EnableResolver = true;
                result.EnableEncoder = true;

                // Same allowed-value test as the HighLine branch; TopLine adds X8 to either
                // terminal set.
                if (EncoderCommissioning.HasCodeParameterWithAllowedValue(device, 495, 0, 5))
                {
                    result.EncoderTerminalsAndSupportedInterfaces = new Dictionary<string, IList<string>>
                    {
                        { EncoderCommissioning8400.Di1Di2, new List<string> { "HTL" } },
                        { EncoderCommissioning8400.Di6Di7, new List<string> { "HTL" } },
                        { EncoderCommissioning8400.Di1Di2Di6Di7, new List<string> { "HTL" } },
                        { EncoderCommissioning8400.X8, new List<string> { "TTL", "SinCos", "Hiperface" } }
                    };
                }
                else
                {
                    result.EncoderTerminalsAndSupportedInterfaces = new Dictionary<string, IList<string>>
                    {
                        { EncoderCommissioning8400.Di1Di2, new List<string> { "HTL" } },
                        { EncoderCommissioning8400.Di6Di7, new List<string> { "HTL" } },
                        { EncoderCommissioning8400.X8, new List<string> { "TTL", "SinCos", "Hiperface" } }
                    };
                }

                // Only this branch sets a resolver default and ResolverTerminal; the other
                // branches leave ResolverTerminal at the type's default.
                result.DefaultFeedbackType = FeedbackType.Resolver;
                result.ResolverTerminal = EncoderCommissioning8400.X7;
            }
            else if (IsStateLine(device) && IsProtec(device))
            {
                // Reached only for Protec StateLine types, because the first branch took the
                // non-Protec ones. Protec families offer DI5|DI6 as the second pair instead of
                // DI6|DI7.
                result.EnableNoFeedback = true;
                result.EnableResolver = false;
                result.EnableEncoder = true;
                result.EncoderTerminalsAndSupportedInterfaces = new Dictionary<string, IList<string>>
                {
                    { EncoderCommissioning8400.Di1Di2, new List<string> { "HTL" } },
                    { EncoderCommissioning8400.Di5Di6, new List<string> { "HTL" } }
                };
                result.DefaultFeedbackType = FeedbackType.NoFeedback;
            }
            else if (IsProtecHL(device) && !IsProtecEms(device))
            {
                // IsProtecHL also returns true when index 6 is 'E', which is exactly what
                // IsProtecEms matches. The !IsProtecEms test therefore sends those types to the
                // next branch, which produces the same terminal set.
                result.EnableNoFeedback = true;
                result.EnableResolver = false;
                result.EnableEncoder = true;
                result.EncoderTerminalsAndSupportedInterfaces = new Dictionary<string, IList<string>>
                {
                    { EncoderCommissioning8400.Di1Di2, new List<string> { "HTL" } },
                    { EncoderCommissioning8400.Di5Di6, new List<string> { "HTL" } }
                };
                result.DefaultFeedbackType = FeedbackType.NoFeedback;
            }
            else if (IsProtecEms(device))
            {
                // Reached for 'D' at index 3 with 'E' at index 6. The configuration is identical
                // to the previous branch.
                result.EnableNoFeedback = true;
                result.EnableResolver = false;
                result.EnableEncoder = true;
                result.EncoderTerminalsAndSupportedInterfaces = new Dictionary<string, IList<string>>
                {
                    { EncoderCommissioning8400.Di1Di2, new List<string> { "HTL" } },
                    { EncoderCommissioning8400.Di5Di6, new List<string> { "HTL" } }
                };
                result.DefaultFeedbackType = FeedbackType.NoFeedback;
            }

            return result;
        }

        /// <summary>
        /// Get feedback parameterization.
        /// </summary>
        /// <param name="device">Needed because somewhere in this function the parameter-
        /// manager is invoked which uses the device to identify features.</param>
        /// <param name="parameterOffset">Not used.</param>
        /// <param name="motorDescription">Motor description data.</param>
        /// <param name="encoderDescription">Encoder description data. If null, no encoder parameters are set.</param>
        /// <param name="feedbackConfigurationData">Feedback configuration data.</param>
        /// <returns>Result that contains the feedback-parameterization. If the feedback-configuration-data is not supported
        /// or the device is no 8400 device, the parameterization is empty.</returns>
        public IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> GetFeedbackParameterization(IDevice device, int parameterOffset, IMotorDescription motorDescription, IEncoderDescription encoderDescription, IFeedbackConfigurationData feedbackConfigurationData)
        {
            // Entries are collected here in the order added. Every exit path hands this list to
            // ConvertCodeValueListToResult, so an early return or an unmatched case converts an
            // empty list.
            List<CodeValue> condifgurationValues = new List<CodeValue>();

            // Only FeedbackConfigurationDataLorlaTix carries the selected terminal and flags read
            // below; any other configuration type yields an empty parameterization.
            if (feedbackConfigurationData is FeedbackConfigurationDataLorlaTix ext == false)
            {
                return EncoderCommissioning.ConvertCodeValueListToResult(device, condifgurationValues);
            }

            if (!Is8400(device))
            {
                return EncoderCommissioning.ConvertCodeValueListToResult(device, condifgurationValues);
            }
            // When PositionSensorOnly is set, each feedback choice writes its selector value to
            // code 490, otherwise to code 495. The values are: resolver 4, DI1|DI2 1, DI5|DI6 or
            // DI6|DI7 2, all four inputs 5, X8 3. NoFeedback always writes 0 to 495. A feedback
            // type without a case here adds nothing.
            switch (ext.SelectedFeedbackType)
            {
                case FeedbackType.NoFeedback:

                    // A null motorDescription skips only the code 6 entry; 495 and 498 are still
                    // written below.
                    if (null != motorDescription)
                    {
                        // Only the text is checked for null or empty. LxdMotor and MotorIdentity
                        // are dereferenced unchecked, so a motor description lacking either throws
                        // here.
                        if (!string.IsNullOrEmpty(motorDescription.LxdMotor.MotorIdentity.ProductInfoText))
                        {
                            // After upper-casing with the current culture, the second character
                            // picks the value; a one-character text throws
                            // IndexOutOfRangeException. Example: "xa..." becomes "XA...", index 1
                            // is 'A', so code 6 gets "6". An 'S' gives "3", and any other letter
                            // adds no code 6 entry.
                            char MotorType = motorDescription.LxdMotor.MotorIdentity.ProductInfoText.ToUpper()[1];
                            if (MotorType.Equals('A'))
                            {
                                condifgurationValues.Add(new CodeValue(6, 0, "6"));
                            }
                            else if (MotorType.Equals('S'))
                            {
                                condifgurationValues.Add(new CodeValue(6, 0, "3"));
                            }
                        }
                    }
                    condifgurationValues.Add(new CodeValue(495, 0, "0"));
                    // Code 498 subindex 1 goes through SetDefaultValue here, in the resolver case
                    // and in every encoder terminal branch below.
                    EncoderCommissioning.SetDefaultValue(device, 498, 1, condifgurationValues);

                break;
                case FeedbackType.Resolver:

                    if (ext.PositionSensorOnly)
                    {
                        // No Controller communication enabled
                        condifgurationValues.Add(new CodeValue(490, 0, "4"));
                    }
                    else
                    {
                        // Controller communication enabled
                        condifgurationValues.Add(new CodeValue(495, 0, "4"));
                    }

                    // Set resolver angle for motors with a motor id in C86
                    if ((motorDescription != null) && (motorDescription.LanrovelMotorIdC86 != 0))
                    {
                        // A null motorDescription or a C86 id of 0 leaves code 926 subindex 1 out.
                        condifgurationValues.Add(new CodeValue(926, 1, "-90"));
                    }

                    //CopyDataBlock
                    EncoderCommissioning.SetDefaultValue(device, 925, 0, condifgurationValues);

                    //SET_ANALOG_VALUES
                    EncoderCommissioning.SetDefaultValue(device, 417, 0, condifgurationValues);

                    //AngleAdjust 
                    EncoderCommissioning.SetDefaultValue(device, 432, 1, condifgurationValues);

                    //FeedbackSystem
                    EncoderCommissioning.SetDefaultValue(device, 498, 1, condifgurationValues);

                    //Disturbance-action
                    EncoderCommissioning.SetDefaultValue(device, 603, 2, condifgurationValues);

                    //source xist3: x7/2
                    EncoderCommissioning.SetDefaultValue(device, 2862, 1, condifgurationValues);

                    //source xist4: x7/6
                    EncoderCommissioning.SetDefaultValue(device, 2862, 2, condifgurationValues);

                    //source phi: x7/3
                    EncoderCommissioning.SetDefaultValue(device, 2863, 0, condifgurationValues);

                    // If the parameter 490 supports value 10 ("Speed control with motor feedback, position control
                    // with terminal/X9"), then set that.
                    if (ext.UseMotorFeedbackForPositionControl && !ext.PositionSensorOnly)
                    {
                        // The outer test excludes PositionSensorOnly, so code 490 is written here
                        // at most once per call and never alongside the 490 selector above. If
                        // code 490 cannot be read, or its option is not an allowed-value list, no
                        // 490 entry is produced.
                        if (EncoderCommissioning.GetCodeParameter(device, 490, 0)?.Option is IAllowedValueList)
                        {
                            if (EncoderCommissioning.HasCodeParameterWithAllowedValue(device, 490, 0, 10))
                            {
                                condifgurationValues.Add(new CodeValue(490, 0, "10"));
                            }
                            else
                            {
                                // returned to default value of position control with HTL/X9 - by setting any other value other than dynamic.
                                // needed for change from X8 interface where parameter 490 = 3 --> invalid for selected feedback type resolver
                                condifgurationValues.Add(new CodeValue(490, 0, "4"));
                            }
                        }

                    }
                    break;
                case FeedbackType.Encoder:
                    // Without an encoder description the Encoder case adds nothing, not even the
                    // 490/495 selector. A SelectedEncoderTerminal that matches none of the
                    // constants has the same effect.
                    if (null != encoderDescription)
                    {
                        // Terminal strings are compared with ==, which is ordinal and
                        // case-sensitive.
                        if (ext.SelectedEncoderTerminal == EncoderCommissioning8400.Di1Di2)
                        {
                            if (ext.PositionSensorOnly)
                            {
                                // No Controller communication enabled
                                condifgurationValues.Add(new CodeValue(490, 0, "1"));
                            }
                            else
                            {
                                // Controller communication enabled
                                condifgurationValues.Add(new CodeValue(495, 0, "1"));
                            }

                            // Subindex 1 of codes 115, 420 and 425 serves this pair and subindex 2
                            // serves DI5|DI6 and DI6|DI7. The combined terminal writes both
                            // subindices.
                            condifgurationValues.Add(new CodeValue(115, 1, "2"));
                            // Increments is formatted with the invariant culture so the value
                            // string has no culture-specific formatting; for example, 1024 becomes
                            // "1024".
                            condifgurationValues.Add(new CodeValue(420, 1, encoderDescription.Increments.ToString(CultureInfo.InvariantCulture)));

                            //GEBER_EINGANG_DI1_DI2
                            EncoderCommissioning.SetDefaultValue(device,  425, 1, condifgurationValues);

                            //GEBER                                
                            if (IsStateLine(device))
                            {
                                // Code 496 gets "1" on StateLine devices and "2" on every other
                                // family reaching this branch. The combined terminal below repeats
                                // the same rule.
                                condifgurationValues.Add(new CodeValue(496, 0, "1"));
                            }
                            else
                            {
                                condifgurationValues.Add(new CodeValue(496, 0, "2"));
                            }

                            //Feedback parameter
                            EncoderCommissioning.SetDefaultValue(device, 498, 1, condifgurationValues);

                            //Cam 
                            EncoderCommissioning.SetDefaultValue(device, 586, 0, condifgurationValues);

                            // Set the value to 10 if switching Switch motor feedback for position control is selected
                            // and is present in the param 490 allowed values.
                            if (ext.UseMotorFeedbackForPositionControl && !ext.PositionSensorOnly)
                            {
                                if (EncoderCommissioning.GetCodeParameter(device, 490, 0)?.Option is IAllowedValueList)
                                {
                                    if (EncoderCommissioning.HasCodeParameterWithAllowedValue(device, 490, 0, 10))
                                    {
                                        condifgurationValues.Add(new CodeValue(490, 0, "10"));
                                    }
                                    else
                                    {
                                        // The fallback equals this terminal's selector value 1, so
                                        // when 10 is not allowed, 490 gets the value
                                        // PositionSensorOnly would have set. Each terminal branch
                                        // follows this pattern with its own selector value.
                                        condifgurationValues.Add(new CodeValue(490, 0, "1"));
                                    }
                                }

                            }
                        }
                        else if (ext.SelectedEncoderTerminal == EncoderCommissioning8400.Di5Di6 || ext.SelectedEncoderTerminal == EncoderCommissioning8400.Di6Di7)
                        {

                            // DI5|DI6 and DI6|DI7 share this branch and write the same values.
                            // Which pair is meant depends only on the family that offered it.
                            if (ext.PositionSensorOnly)
                            {
                                // No Controller communication enabled
                                condifgurationValues.Add(new CodeValue(490, 0, "2"));

                            }
                            else
                            {
                                // Controller communication enabled
                                condifgurationValues.Add(new CodeValue(495, 0, "2"));
                            }

                            // Unlike the DI1|DI2 and combined branches, no code 496 entry is
                            // written for this pair.
                            condifgurationValues.Add(new CodeValue(115, 2, "2"));
                            condifgurationValues.Add(new CodeValue(420, 2, encoderDescription.Increments.ToString(CultureInfo.InvariantCulture)));

                            //GEBER_EINGANG_DI5_DI6
                            EncoderCommissioning.SetDefaultValue(device, 425, 2, condifgurationValues);

                            //GEBER
                            EncoderCommissioning.SetDefaultValue(device, 498, 1, condifgurationValues);

                            //Cam
                            EncoderCommissioning.SetDefaultValue(device, 586, 0, condifgurationValues);

                            // Set the value to 10 if switching Switch motor feedback for position control is selected
                            // and is present in the param 490 allowed values.
                            if (ext.UseMotorFeedbackForPositionControl && !ext.PositionSensorOnly)
                            {
                                if (EncoderCommissioning.GetCodeParameter(device, 490, 0)?.Option is IAllowedValueList)
                                {
                                    if (EncoderCommissioning.HasCodeParameterWithAllowedValue(device, 490, 0, 10))
                                    {
                                        condifgurationValues.Add(new CodeValue(490, 0, "10"));
                                    }
                                    else
                                    {
                                        // Fallback equals this branch's selector value 2.
                                        condifgurationValues.Add(new CodeValue(490, 0, "2"));
                                    }
                                }

                            }
                        }
                        else if (ext.SelectedEncoderTerminal == EncoderCommissioning8400.Di1Di2Di6Di7)
                        {
                            // This terminal can only have been offered when code 495 allowed value
                            // 5, so the 495 entry written here matches an allowed value.
                            if (ext.PositionSensorOnly)
                            {
                                // No Controller communication enabled
                                condifgurationValues.Add(new CodeValue(490, 0, "5"));
                            }
                            else
                            {
                                // Controller communication enabled
                                condifgurationValues.Add(new CodeValue(495, 0, "5"));
                            }

                            // Both subindices get the same value for 115 and the same increment
                            // count for 420; 425 follows with both subindices.
                            condifgurationValues.Add(new CodeValue(115, 1, "2"));
                            condifgurationValues.Add(new CodeValue(115, 2, "2"));
                            condifgurationValues.Add(new CodeValue(420, 1, encoderDescription.Increments.ToString(CultureInfo.InvariantCulture)));
                            condifgurationValues.Add(new CodeValue(420, 2, encoderDescription.Increments.ToString(CultureInfo.InvariantCulture)));

                            EncoderCommissioning.SetDefaultValue(device, 425, 1, condifgurationValues);
                            EncoderCommissioning.SetDefaultValue(device, 425, 2, condifgurationValues);

                            if (IsStateLine(device))
                            {
                                condifgurationValues.Add(new CodeValue(496, 0, "1"));
                            }
                            else
                            {
                                condifgurationValues.Add(new CodeValue(496, 0, "2"));
                            }

                            //Feedback system
                            EncoderCommissioning.SetDefaultValue(device, 498, 1, condifgurationValues);

                            //Cam 
                            EncoderCommissioning.SetDefaultValue(device, 586, 0, condifgurationValues);

                            // Set the value to 10 if switching Switch motor feedback for position control is selected
                            // and is present in the param 490 allowed values.
                            if (ext.UseMotorFeedbackForPositionControl && !ext.PositionSensorOnly)
                            {
                                if (EncoderCommissioning.GetCodeParameter(device, 490, 0)?.Option is IAllowedValueList)
                                {
                                    if (EncoderCommissioning.HasCodeParameterWithAllowedValue(device, 490, 0, 10))
                                    {
                                        condifgurationValues.Add(new CodeValue(490, 0, "10"));
                                    }
                                    else
                                    {
                                        // Fallback equals this branch's selector value 5.
                                        condifgurationValues.Add(new CodeValue(490, 0, "5"));
                                    }
                                }

                            }
                        }
                        else if (ext.SelectedEncoderTerminal == X8)
                        {
                            if (ext.PositionSensorOnly)
                            {
                                // No Controller communication enabled
                                condifgurationValues.Add(new CodeValue(490, 0, "3"));
                            }
                            else
                            {
                                // Controller communication enabled
                                condifgurationValues.Add(new CodeValue(495, 0, "3"));
                            }

                            // Set HW encoder type 0 for 64-bit encoder
                            if ((motorDescription != null) && (motorDescription.LanrovelMotorIdC86 != 0))
                            {
                                condifgurationValues.Add(new CodeValue(926, 2, "0"));
                            }

                            //Encoder Type-Number
                            condifgurationValues.Add(new CodeValue(493, 0, encoderDescription.HiperfaceTypeId.ToString(CultureInfo.InvariantCulture)));

                            // Interface names are compared case-sensitively, so an encoder
                            // description reporting "hiperface" matches none of these tests.
                            if (encoderDescription.EncoderInterface == "Hiperface")
                            {
                                condifgurationValues.Add(new CodeValue(494, 1,
                                    encoderDescription.AbsoluteRevolutions.ToString(CultureInfo.InvariantCulture)));
                                // Subindex 2 gets 32 times the increment count; for example, 1024
                                // increments give "32768".
                                condifgurationValues.Add(new CodeValue(494, 2,
                                    Convert.ToString(32 * encoderDescription.Increments)));
                                                                
                            }

                            //Geberstriche Endstufe
                            if (encoderDescription.EncoderInterface == "TTL" || encoderDescription.EncoderInterface == "SinCos" || encoderDescription.EncoderInterface == "Hiperface")
                            {
                                // SSI is not in this list, so an SSI encoder gets no code 420
                                // subindex 3 entry.
                                condifgurationValues.Add(new CodeValue(420, 3, encoderDescription.Increments.ToString(CultureInfo.InvariantCulture)));
                            }

                            //Versorgungsspannung Geber
                            condifgurationValues.Add(new CodeValue(421, 0, encoderDescription.SupplyVoltage.ToString(CultureInfo.InvariantCulture)));

                            //Geberinitialisierungszeit
                            if (encoderDescription.EncoderInterface == "Hiperface")
                            {
                                // The boot time entry needs code 430 subindex 1 to exist, with a
                                // default that parses as an int. Otherwise no 430 entry is added.
                                ICodeParameter parameter = EncoderCommissioning.GetCodeParameter(device, 430, 1);

                                if (parameter != null && parameter.DefaultValue != null)
                                {
                                    if (int.TryParse(parameter.DefaultValue.ToString(), out int codeValue))
                                    {
                                        // The larger of the two wins. With a parsed default of
                                        // 100, a BootTime of 250 writes "250", while a BootTime of
                                        // 0 or 80 writes "100". A zero or negative BootTime always
                                        // falls back to the default.
                                        if (encoderDescription.BootTime > 0 && encoderDescription.BootTime > codeValue)
                                        {
                                            condifgurationValues.Add(new CodeValue(430, 1,
                                                encoderDescription.BootTime.ToString(CultureInfo.InvariantCulture)));
                                        }
                                        else
                                        {
                                            condifgurationValues.Add(new CodeValue(430, 1,
                                                codeValue.ToString(CultureInfo.InvariantCulture)));
                                        }
                                    }
                                }
                            }

                            //Physikalische Separierung Geberkanal
                            switch (encoderDescription.EncoderInterface)
                            {
                                case "TTL":
                                    condifgurationValues.Add(new CodeValue(422, 0, "0")); //Spur A/B
                                    break;
                                case "SinCos":
                                    condifgurationValues.Add(new CodeValue(422, 0, "1")); //unten gezeigt Spur C,D
                                    break;
                                case "Hiperface":
                                    condifgurationValues.Add(new CodeValue(422, 0, "2")); //benutzerdefinierte Spur
                                    break;
                                case "SSI":
                                    condifgurationValues.Add(new CodeValue(422, 0, "4"));
                                    break;
                            }

                            //Feedback system
                            EncoderCommissioning.SetDefaultValue(device, 498, 1, condifgurationValues);

                            // Activate source xist3 for hiperface, ssi from x8
                            EncoderCommissioning.SetDefaultValue(device, 603, 1, condifgurationValues);

                            // Activate source xist4 for hiperface, ssi from x8
                            EncoderCommissioning.SetDefaultValue(device, 603, 4, condifgurationValues);

                            // Set the value to 10 if switching Switch motor feedback for position control is selected
                            // and is present in the param 490 allowed values.
                            if (ext.UseMotorFeedbackForPositionControl && !ext.PositionSensorOnly)
                            {
                                if (EncoderCommissioning.GetCodeParameter(device, 490, 0)?.Option is IAllowedValueList)
                                {
                                    if (EncoderCommissioning.HasCodeParameterWithAllowedValue(device, 490, 0, 10))
                                    {
                                        condifgurationValues.Add(new CodeValue(490, 0, "10"));
                                    }
                                    else
                                    {
                                        // Fallback equals this branch's selector value 3.
                                        condifgurationValues.Add(new CodeValue(490, 0, "3"));
                                    }
                                }

                            }
                        }
                    }
                    break;
            }

            return EncoderCommissioning.ConvertCodeValueListToResult(device, condifgurationValues);
        }

        /// <summary>
        /// Get selectable encoders.
        /// </summary>
        /// <param name="device">Needed because somewhere in this function the parameter-
        /// manager is invoked which uses the device to identify features.</param>
        /// <param name="feedbackConfigurationData">Feedback settings data based on hardware feedback.</param>
        /// <param name="allInstalledEncoderDescriptions">Encoder description data.</param>
        /// <returns>Result that contains the encoders selectable for the device.</returns>
        public IResult<ReadOnlyCollection<IEncoderDescription>> GetSelectableEncoders(IDevice device, IFeedbackConfigurationData feedbackConfigurationData, ReadOnlyCollection<IEncoderDescription> allInstalledEncoderDescriptions)
        {
            // Despite its name, this list also collects TTL, SinCos, Hiperface and SSI encoders
            // for TopLine families.
            List<IEncoderDescription> encodersHTL = new List<IEncoderDescription>();

            // feedbackConfigurationData is not consulted. Filtering depends only on the device
            // family and each encoder's interface string. A null list or a non-8400 device gives
            // an empty collection with a null second argument.
            if (null == allInstalledEncoderDescriptions || !Is8400(device))
            {
                return new Result<ReadOnlyCollection<IEncoderDescription>>(new ReadOnlyCollection<IEncoderDescription>(encodersHTL), null);
            }

            // The device family is evaluated again for each encoder, with a fresh description
            // lookup through SystemManager each time.
            foreach (var encoderDescription in allInstalledEncoderDescriptions)
            {
                // The first matching family decides; the TopLine check also covers the TopLineM
                // and TopLineW variants. EncoderInterface must be non-null,
                // or Equals throws.
                if (IsStateLine(device))
                {
                    if (encoderDescription.EncoderInterface.Equals("HTL"))
                    {
                        encodersHTL.Add(encoderDescription);
                    }
                }
                else if (IsHighLine(device))
                {
                    if (encoderDescription.EncoderInterface.Equals("HTL"))
                    {
                        encodersHTL.Add(encoderDescription);
                    }
                }
                else if (IsTopLine(device) || IsTopLineM(device) || IsTopLineW(device))
                {
                    // The five names are compared ordinally and case-sensitively; any other
                    // spelling is filtered out.
                    if (encoderDescription.EncoderInterface.Equals("TTL")
                        || encoderDescription.EncoderInterface.Equals("HTL")
                        || encoderDescription.EncoderInterface.Equals("SinCos")
                        || encoderDescription.EncoderInterface.Equals("Hiperface")
                        || encoderDescription.EncoderInterface.Equals("SSI"))
                    {
                        encodersHTL.Add(encoderDescription);
                    }
                }

                else if(Is8400ProtecSL(device) || IsProtecHL(device) || IsProtecEms(device))
                {
                    // Reached for Protec types whose family letter matches none of the earlier
                    // checks, for example 'D' at index 3 with 'E' at index 6.
                    if(encoderDescription.EncoderInterface.Equals("HTL"))
                    {
                        encodersHTL.Add(encoderDescription);
                    }
                }
            }
            // Returns the filtered collection with null as the second argument, as the early exit
            // does.
            return new Result<ReadOnlyCollection<IEncoderDescription>>(new ReadOnlyCollection<IEncoderDescription>(encodersHTL), null);
        }

        #region [Helper]
        /// <summary>
        /// Case-insensitive prefix test. A null string would throw, but the device overload below
        /// passes only non-null encoded types.
        /// </summary>
        private static bool Is8400(string encodedType) => encodedType.StartsWith("E84", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Every IDevice overload has this shape. Any missing link makes the check false instead of
        /// throwing: no IDescriptionManager, a description that is not an IDeviceDescription, a
        /// null Identity or a null EncodedType.
        /// </summary>
        private static bool Is8400(IDevice device) =>
            SystemManager.GetService<IDescriptionManager>()?.GetDescription(device) is IDeviceDescription description &&
            description.Identity?.EncodedType is string encodedType
            && Is8400(encodedType);

        /// <summary>
        /// The family checks read fixed positions, where index 6 is the seventh character. For a
        /// type like "E84xxxH", index 6 is 'H', so this returns true. These comparisons are
        /// case-sensitive, unlike Is8400.
        /// </summary>
        private static bool IsHighLine(string encodedType)
        {
            try
            {
                // The length guard keeps the index in range, and the catch turns any other
                // exception into false.
                if (encodedType != null && encodedType.Length > 6 && encodedType[6] == 'H')
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        private static bool IsHighLine(IDevice device) =>
            SystemManager.GetService<IDescriptionManager>()?.GetDescription(device) is IDeviceDescription description &&
            description.Identity?.EncodedType is string encodedType
            && IsHighLine(encodedType);

        private static bool IsTopLine(string encodedType)
        {
            try
            {
                // TopLine needs 'T' at index 6 and 'C' at index 7, and Length > 7 guarantees index
                // 7 exists. "E84xxxTC" returns true here, while "E84xxxTP" is matched by
                // IsTopLineM and "E84xxxTW" by IsTopLineW.
                if (encodedType != null && encodedType.Length > 7 && encodedType[6] == 'T' && encodedType[7] == 'C')
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        private static bool IsTopLine(IDevice device) =>
            SystemManager.GetService<IDescriptionManager>()?.GetDescription(device) is IDeviceDescription description &&
            description.Identity?.EncodedType is string encodedType
            && IsTopLine(encodedType);

        private static bool IsTopLineM(string encodedType)
        {
            try
            {
                if (encodedType != null && encodedType.Length > 7 && encodedType[6] == 'T' && encodedType[7] == 'P')
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        private static bool IsTopLineM(IDevice device) =>
            SystemManager.GetService<IDescriptionManager>()?.GetDescription(device) is IDeviceDescription description &&
            description.Identity?.EncodedType is string encodedType
            && IsTopLineM(encodedType);

        private static bool IsTopLineW(string encodedType)
        {
            try
            {
                if (encodedType != null && encodedType.Length > 7 && encodedType[6] == 'T' && encodedType[7] == 'W')
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        private static bool IsTopLineW(IDevice device) =>
            SystemManager.GetService<IDescriptionManager>()?.GetDescription(device) is IDeviceDescription description &&
            description.Identity?.EncodedType is string encodedType
            && IsTopLineW(encodedType);

        private static bool IsStateLine(string encodedType)
        {
            try
            {
                // Only index 6 is examined, so Protec types with 'S' there match as well; callers
                // use IsProtec to tell the two apart.
                if (encodedType != null && encodedType.Length > 6 && encodedType[6] == 'S')
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        private static bool IsStateLine(IDevice device) =>
            SystemManager.GetService<IDescriptionManager>()?.GetDescription(device) is IDeviceDescription description &&
            description.Identity?.EncodedType is string encodedType
            && IsStateLine(encodedType);

        private static bool IsProtecEms(string encodedType)
        {
            try
            {
                // Requires 'D' at index 3 and 'E' at index 6; any type matching here also
                // satisfies IsProtecHL.
                if (encodedType != null && encodedType.Length > 6 &&  encodedType[3] == 'D' && encodedType[6] == 'E')
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        private static bool IsProtecEms(IDevice device) =>
            SystemManager.GetService<IDescriptionManager>()?.GetDescription(device) is IDeviceDescription description &&
            description.Identity?.EncodedType is string encodedType
            && IsProtecEms(encodedType);

        /// <summary>
        /// Case-insensitive prefix test with no null guard. Only the device overload calls it, and
        /// that overload passes a non-null string.
        /// </summary>
        private static bool Is8400ProtecSL(string encodedType) => encodedType.StartsWith("E84DFGSL", StringComparison.OrdinalIgnoreCase);

        private static bool Is8400ProtecSL(IDevice device) =>
            SystemManager.GetService<IDescriptionManager>()?.GetDescription(device) is IDeviceDescription description &&
            description.Identity?.EncodedType is string encodedType
            && Is8400ProtecSL(encodedType);

        private static bool IsProtecHL(string encodedType)
        {
            try
            {
                // True for 'D' at index 3 with either 'H' or 'E' at index 6, so every IsProtecEms
                // match passes this test too.
                if (encodedType != null && encodedType.Length > 6)
                {
                    if (encodedType[3] == 'D' && encodedType[6] == 'H')
                    {
                        return true;
                    }

                    if (encodedType[3] == 'D' && encodedType[6] == 'E')
                    {
                        return true;

                    }
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        private static bool IsProtecHL(IDevice device) =>
            SystemManager.GetService<IDescriptionManager>()?.GetDescription(device) is IDeviceDescription description &&
            description.Identity?.EncodedType is string encodedType
            && IsProtecHL(encodedType);

        private static bool IsProtec(string encodedType)
        {
            try
            {
                // Protec is identified only by 'D' at index 3, whatever the family letter at index
                // 6.
                if (encodedType != null && encodedType.Length > 3 && encodedType[3] == 'D')
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        private static bool IsProtec(IDevice device) =>
            SystemManager.GetService<IDescriptionManager>()?.GetDescription(device) is IDeviceDescription description &&
            description.Identity?.EncodedType is string encodedType
            && IsProtec(encodedType);
        #endregion
        public IDevice Device { get; set; }
    }
}

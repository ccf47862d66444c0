/*
 * Turns a selected encoder description into I900 feedback parameter values and filters the
 * installed encoders a user may pick. GetFeedbackParameterization validates its inputs and stores
 * the encoder in SelectedEncoder. It then picks index families by movement, interface and feedback
 * role, and fills a dictionary through Set and SetWithEncoderEntry, which read SelectedEncoder and
 * the Device property. GetSelectableEncoders reads the allowed values of two version parameters to
 * decide TTL and EnDat support, then applies role rules and the whitelist and blacklist.
 * ParameterManager is injected on first use if still empty.
 */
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
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Log = Lanrovel.Engineering.DeviceStrategies.Strategies.EncoderCommissioning;
using EncoderDescription = Lanrovel.Engineering.Encoder.Contracts.Model.IEncoderDescription;

namespace Lanrovel.Engineering.DeviceI900.Strategies.DeviceStrategies
{
    internal class EncoderCommissioningI900 : IEncoderCommissioning
    {
        [Dependency]
        public IIndexParameterManager ParameterManager
        {
            get
            {
                // Lazy fallback: when nothing was injected yet, asks SystemManager.InjectServices
                // to populate this instance and returns whatever the field holds afterwards.
                if (null == parameterManager)
                {
                    SystemManager.InjectServices(this);
                }
                return parameterManager;
            }
            set { parameterManager = value; }
        }

        /// <summary>
        /// Returns false when the parameter is missing or offers no allowed-value list.
        /// </summary>
        public bool LinearFeedbackSupported(IDevice device)
        {
            // Check if SelectValue = 1 is supported for C11346-16
            return ParameterSupportsSelectValue(ParameterManager.GetIndexParameter(device, 11346, 16), 1);
        }

        /// <summary>
        /// Because of this null, GetFeedbackParameterization and GetSelectableEncoders reject the
        /// data unless the caller supplies its own FeedbackConfigurationDataI900.
        /// </summary>
        public IFeedbackConfigurationData GetFeedbackConfigurationData(IDevice device, IMotorDescription motorDescription)
        {
            // This is an I900 device? So empty data is returned
            return null;
        }

        /// <summary>
        /// Entries are written through Set, which targets the Device property rather than the
        /// device argument. The returned error is null even when individual encoder entries were
        /// skipped; those are only traced.
        /// </summary>
        public IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> GetFeedbackParameterization(IDevice device, int parameterOffset, IMotorDescription motorDescription, EncoderDescription encoderDescription, IFeedbackConfigurationData feedbackConfigurationData)
        {
            var parametersAndValues = new Dictionary<ParameterId, IResult<object, IParameterValue>>();

            // A null or foreign configuration type returns the empty dictionary together with an
            // error message.
            var i900FeedbackConfigurationData = feedbackConfigurationData as FeedbackConfigurationDataI900;
            if (i900FeedbackConfigurationData == null)
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(parametersAndValues, "Invalid feedback configuration data");
            }

            // The check order keeps LxdEncoder.EncoderId from being read when LxdEncoder is null.
            if ((encoderDescription.LxdEncoder == null) ||
                (encoderDescription.EncoderInterface == null) ||
                (string.IsNullOrEmpty(encoderDescription.LxdEncoder.EncoderId)))
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(parametersAndValues, "Incomplete or invalid encoder description data.");
            }

            // SelectedEncoder is set only after validation succeeds. SetWithEncoderEntry reads it,
            // and it stays set after this call returns.
            SelectedEncoder = encoderDescription;

            if (encoderDescription.Movement == EncoderMovement.Linear)
            {
                // This is a linear encoder - so table configuration is not possible

                if (encoderDescription.EncoderInterface == "SSI")
                {
                    // SSI has to be parameterized on 11344
                    Set(0x2C50, 0, "5", parametersAndValues); // SSI
                    // SSI settings always go to the 0x2C50 family, whatever the feedback role.
                    SetWithEncoderEntry<double>(0x2C52, 2, "Supply voltage", parametersAndValues);
                    SetWithEncoderEntry<uint>(0x2C52, 15, "SSI: Resolution", parametersAndValues);
                    Set(0x2C5A, 20, "1", parametersAndValues); // Write enable
                    SetWithEncoderEntry<uint>(0x2C5A, 1, "SSI: Bit rate", parametersAndValues);
                    SetWithEncoderEntry<uint>(0x2C5A, 3, "SSI: Bits/revolution", parametersAndValues);
                    SetWithEncoderEntry<uint>(0x2C5A, 2, "SSI: Telegram length", parametersAndValues);
                    SetWithEncoderEntry<uint>(0x2C5A, 4, "SSI: Pos data start", parametersAndValues);
                    SetWithEncoderEntry<uint>(0x2C5A, 8, "SSI: Pos data length", parametersAndValues);
                    SetWithEncoderEntry<uint>(0x2C5A, 12, "SSI: Pos data coding", parametersAndValues);
                    SetWithEncoderEntry<uint>(0x2C5A, 5, "SSI: Data start", parametersAndValues);
                    SetWithEncoderEntry<uint>(0x2C5A, 9, "SSI: Data length", parametersAndValues);
                    SetWithEncoderEntry<uint>(0x2C5A, 13, "SSI: Data coding", parametersAndValues);
                    SetWithEncoderEntry<uint>(0x2C5A, 22, "SSI: Monoflop time", parametersAndValues);
                }

                // Set Write enable of Master encoder/Source of speed feedback.
                Set(0x2C52, 16, "1", parametersAndValues);
            }
            else // Rotary Motor
            {
                // This is a rotary encoder - so table configuration is possible

                int baseIndex;

                // The role picks the family. MotorFeedback uses 0x2C40/0x2C41/0x2C42; any other
                // role uses 0x2C50/0x2C51/0x2C52. For example, Hiperface with MotorFeedback writes
                // 0x2C40:0 = "2", then 0x2C41:2, 0x2C41:3, 0x2C42:1 and 0x2C42:2 from the encoder
                // data, and finally 0x2C42:16 = "0". An interface not listed here falls through
                // and only gets that final entry.
                switch (encoderDescription.EncoderInterface)
                {
                    case "SinCos":
                        // Sinus 1024 (11328)
                        // Sinus Master encoder (11344)

                        if (i900FeedbackConfigurationData.Role == FeedbackConfigurationDataI900.FeedbackRole.MotorFeedback)
                        {
                            baseIndex = 0x2C40;
                        }
                        else
                        {
                            baseIndex = 0x2C50;
                        }
                        Set(baseIndex, 0, "1", parametersAndValues); // SinCos
                        SetWithEncoderEntry<uint>((i900FeedbackConfigurationData.Role == FeedbackConfigurationDataI900.FeedbackRole.MotorFeedback) ? 0x2C42 : 0x2C52, 1, "Increments / revolution", parametersAndValues);
                        SetWithEncoderEntry<double>((i900FeedbackConfigurationData.Role == FeedbackConfigurationDataI900.FeedbackRole.MotorFeedback) ? 0x2C42 : 0x2C52, 2, "Supply voltage", parametersAndValues);
                        break;
                    case "Hiperface":
                        // Hiperface 1024 (11328)
                        // Hiperface Master encoder (11344)

                        if (i900FeedbackConfigurationData.Role == FeedbackConfigurationDataI900.FeedbackRole.MotorFeedback)
                        {
                            baseIndex = 0x2C40;
                        }
                        else
                        {
                            baseIndex = 0x2C50;
                        }
                        Set(baseIndex, 0, "2", parametersAndValues); // Hiperface
                        SetWithEncoderEntry<uint>((i900FeedbackConfigurationData.Role == FeedbackConfigurationDataI900.FeedbackRole.MotorFeedback) ? 0x2C41 : 0x2C51, 2, "Hiperface Type ID", parametersAndValues);
                        SetWithEncoderEntry<uint>((i900FeedbackConfigurationData.Role == FeedbackConfigurationDataI900.FeedbackRole.MotorFeedback) ? 0x2C41 : 0x2C51, 3, "Absolute revolutions", parametersAndValues);
                        SetWithEncoderEntry<uint>((i900FeedbackConfigurationData.Role == FeedbackConfigurationDataI900.FeedbackRole.MotorFeedback) ? 0x2C42 : 0x2C52, 1, "Increments / revolution", parametersAndValues);
                        SetWithEncoderEntry<double>((i900FeedbackConfigurationData.Role == FeedbackConfigurationDataI900.FeedbackRole.MotorFeedback) ? 0x2C42 : 0x2C52, 2, "Supply voltage", parametersAndValues);
                        break;
                    case "TTL":
                        // TTL 1024 (11328)
                        // TTL Master encoder (11344)

                        if (i900FeedbackConfigurationData.Role == FeedbackConfigurationDataI900.FeedbackRole.MotorFeedback)
                        {
                            baseIndex = 0x2C40;
                        }
                        else
                        {
                            baseIndex = 0x2C50;
                        }
                        Set(baseIndex, 0, "3", parametersAndValues); // TTL
                        SetWithEncoderEntry<uint>((i900FeedbackConfigurationData.Role == FeedbackConfigurationDataI900.FeedbackRole.MotorFeedback) ? 0x2C42 : 0x2C52, 1, "Increments / revolution", parametersAndValues);
                        SetWithEncoderEntry<double>((i900FeedbackConfigurationData.Role == FeedbackConfigurationDataI900.FeedbackRole.MotorFeedback) ? 0x2C42 : 0x2C52, 2, "Supply voltage", parametersAndValues);
                        break;
                    // HTL writes no type selector on the base index. It sets sub-index 10 and
                    // 0x2630:3 instead.
                    case "HTL":
                        // HTL 1024 (11330)
                        // HTL Master encoder (11346)

                        SetWithEncoderEntry<uint>((i900FeedbackConfigurationData.Role == FeedbackConfigurationDataI900.FeedbackRole.MotorFeedback) ? 0x2C42 : 0x2C52, 1, "Increments / revolution", parametersAndValues);
                        Set((i900FeedbackConfigurationData.Role == FeedbackConfigurationDataI900.FeedbackRole.MotorFeedback) ? 0x2C42 : 0x2C52, 10, "1", parametersAndValues);
                        Set(0x2630, 3, "2", parametersAndValues); // Relation of encoders (9776)
                        break;
                    case "EnDat":
                        // EnDat 1024 (11328)
                        // EnDat Master encoder (11344)

                        if (i900FeedbackConfigurationData.Role == FeedbackConfigurationDataI900.FeedbackRole.MotorFeedback)
                        {
                            baseIndex = 0x2C40;
                        }
                        else
                        {
                            baseIndex = 0x2C50;
                        }
                        Set(baseIndex, 0, "4", parametersAndValues); // EnDat
                        SetWithEncoderEntry<uint>((i900FeedbackConfigurationData.Role == FeedbackConfigurationDataI900.FeedbackRole.MotorFeedback) ? 0x2C42 : 0x2C52, 1, "Increments / revolution", parametersAndValues);
                        SetWithEncoderEntry<double>((i900FeedbackConfigurationData.Role == FeedbackConfigurationDataI900.FeedbackRole.MotorFeedback) ? 0x2C42 : 0x2C52, 2, "Supply voltage", parametersAndValues);
                        break;
                }

                // Set Write enable of Master encoder/Source of speed feedback.
                Set((i900FeedbackConfigurationData.Role == FeedbackConfigurationDataI900.FeedbackRole.MotorFeedback) ? 0x2C42 : 0x2C52, 16, "0", parametersAndValues);
            }

            // The dictionary holds only the entries that Set actually added.
            return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(parametersAndValues, null);
        }

        /// <summary>
        /// Skips the entry, with a traced error, when the data item is missing, its value is empty,
        /// or the checking helper returns null. Skipping leaves earlier and later entries
        /// unaffected.
        /// </summary>
        private void SetWithEncoderEntry<T>(int index, int subIndex, string encoderDescriptionDataItemName, IDictionary<ParameterId, IResult<object, IParameterValue>> result)
        {
            // If LxdEncoder is null, d is null and the "Missing entry" path is taken.
            var d = SelectedEncoder.LxdEncoder?.GetDataItem(encoderDescriptionDataItemName);
            if (d == null)
            {
                Tracing?.Error("Missing entry \"{0}\" in encoder with Id = \"{1}\"", encoderDescriptionDataItemName, SelectedEncoder.EncoderId);
                return;
            }
            if (string.IsNullOrEmpty(d.Value))
            {
                Tracing?.Error("Invalid entry \"{0}\" in encoder with Id = \"{1}\"", encoderDescriptionDataItemName, SelectedEncoder.EncoderId);
                return;
            }
            // The helper checks the text against type T and returns the string to write. A null
            // result means nothing is added for this parameter.
            var valueString = Log.CheckAndGetValueToBeSet<T>(d.Value, encoderDescriptionDataItemName, SelectedEncoder.EncoderId, Tracing);
            if(valueString == null)
            {
                return;
            }
            Set(index, subIndex, valueString, result);
        }

        private void Set(int index, int subIndex, string valueString, IDictionary<ParameterId, IResult<object, IParameterValue>> result)
        {
            // The device, the 0, the index manager and the target dictionary are all handed to the
            // shared helper, which adds the converted value for index:subIndex.
            Log.AddObjectValueStringToResultList(Device, 0, ParameterManager, index, subIndex, valueString, result);
        }

        /// <summary>
        /// Like Set, this reads the support parameters from the Device property, not from the
        /// device argument.
        /// </summary>
        public IResult<ReadOnlyCollection<EncoderDescription>> GetSelectableEncoders(IDevice device, IFeedbackConfigurationData feedbackConfigurationData, ReadOnlyCollection<EncoderDescription> allInstalledEncoderDescriptions)
        {
            var encoders = new List<EncoderDescription>();
            // A null list is not treated as an error, so the result is an empty collection with no
            // message.
            if (allInstalledEncoderDescriptions == null)
            {
                return new Result<ReadOnlyCollection<EncoderDescription>>(new ReadOnlyCollection<EncoderDescription>(encoders), null);
            }

            var i900FeedbackConfigurationData = feedbackConfigurationData as FeedbackConfigurationDataI900;
            if (i900FeedbackConfigurationData == null)
            {
                return new Result<ReadOnlyCollection<EncoderDescription>>(new ReadOnlyCollection<EncoderDescription>(encoders), "Invalid feedback configuration data");
            }

            var enDatMotorVersionP = ParameterManager.GetIndexParameter(Device, kEnDatMotorVersion, kEnDatMotorVersionIndex);
            // Support is derived from the allowed values. For example, if the motor version
            // parameter allows {4}, TTL is allowed but EnDat resolving is not. If it allows {6},
            // both are allowed.
            bool enDatMotorSupported = ParameterSupportsSelectValue(enDatMotorVersionP, kEndatMotorSelectValue) ||
                                       ParameterSupportsSelectValue(enDatMotorVersionP, kEndatMotorEnDatSelectValue);
            bool enDatResolvingSupported = ParameterSupportsSelectValue(enDatMotorVersionP, kEndatMotorEnDatSelectValue);

            var enDatMasterVersionP = ParameterManager.GetIndexParameter(Device, kEnDatMasterVersion, kEnDatMasterVersionIndex);
            bool enDatMasterSupported = ParameterSupportsSelectValue(enDatMasterVersionP, kEndatMotorSelectValue) ||
                                        ParameterSupportsSelectValue(enDatMasterVersionP, kEndatMotorEnDatSelectValue);
            bool enDatResolvingMasterSupported = ParameterSupportsSelectValue(enDatMasterVersionP, kEndatMotorEnDatSelectValue);

            foreach (var e in allInstalledEncoderDescriptions)
            {
                // Only these six interface names pass, compared case-sensitively. A null interface
                // fails Contains here, so the later Equals calls never see null.
                if (ListOfBasicallySupportedEncoderInterfaces.Contains(e.EncoderInterface))
                {
                    if (i900FeedbackConfigurationData.Role == FeedbackConfigurationDataI900.FeedbackRole.MotorFeedback)
                    {
                        // For motor feedback, SSI is always excluded and TTL or EnDat depend on
                        // the motor version flags.
                        if ((e.EncoderInterface.Equals("TTL") && !enDatMotorSupported) || (e.EncoderInterface.Equals("EnDat") && !enDatResolvingSupported) || e.EncoderInterface.Equals("SSI"))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // Because && binds tighter than ||, each interface is tested against its
                        // own condition. SSI is dropped only when it is not linear.
                        if (e.EncoderInterface.Equals("TTL") && !enDatMasterSupported ||
                            e.EncoderInterface.Equals("EnDat") && !enDatResolvingMasterSupported ||
                            e.EncoderInterface.Equals("SSI") && (e.Movement != EncoderMovement.Linear))
                        {
                            continue;
                        }
                    }
                    // A null whitelist admits every interface and a null blacklist removes none.
                    // An interface on both lists is removed.
                    if ((i900FeedbackConfigurationData.EncoderInterfaceWhiteList == null) ||
                        (i900FeedbackConfigurationData.EncoderInterfaceWhiteList.Contains(e.EncoderInterface)))
                    {
                        if ((i900FeedbackConfigurationData.EncoderInterfaceBlackList == null) ||
                            (!i900FeedbackConfigurationData.EncoderInterfaceBlackList.Contains(e.EncoderInterface)))
                        {
                            encoders.Add(e);
                        }
                    }
                }
            }

            return new Result<ReadOnlyCollection<EncoderDescription>>(new ReadOnlyCollection<EncoderDescription>(encoders), null);
        }

        /// <summary>
        /// Returns true when any allowed value's DeviceValue converts to selectValue. Keys that
        /// fail to convert are skipped. For example, keys 1 and 4 with selectValue 4 give true. A
        /// null parameter or a non-list Option gives false.
        /// </summary>
        private static bool ParameterSupportsSelectValue(IParameter parameter, int selectValue)
        {
            var allowed = parameter?.Option as IAllowedValueList;
            if(allowed == null)
            {
                return false;
            }
            foreach (var av in allowed.AllowedValues.Keys)
            {
                try
                {
                    int i = System.Convert.ToInt32(av.DeviceValue);
                    if (selectValue == i)
                    {
                        return true;   
                    }
                }
                catch
                {
                }
            }
            return false;
        }

        public IDevice Device { get; set; }

        /// <summary>
        /// Holds the last encoder accepted by GetFeedbackParameterization; SetWithEncoderEntry
        /// depends on it being set.
        /// </summary>
        public IEncoderDescription SelectedEncoder { get; private set; }

        /// <summary>
        /// Created on first access and cached for later calls.
        /// </summary>
        public ITracing Tracing => tracing ?? (tracing = SystemManager.GetTracing(this));

        /// <summary>
        /// Motor and master support share parameter 11743, read at sub-indices 5 and 6. Select
        /// value 4 enables TTL only, while 6 enables both TTL and EnDat.
        /// </summary>
        private const int kEnDatMotorVersion = 11743;
        private const int kEnDatMotorVersionIndex = 5;
        private const int kEnDatMasterVersion = 11743;
        private const int kEnDatMasterVersionIndex = 6;
        private const int kEndatMotorSelectValue = 4;
        private const int kEndatMotorEnDatSelectValue = 6;

        private static readonly IList<string> ListOfBasicallySupportedEncoderInterfaces = new List<string> {"EnDat", "Hiperface", "HTL", "SinCos", "SSI", "TTL"};

        private IIndexParameterManager parameterManager;
        private ITracing tracing;
    }
}

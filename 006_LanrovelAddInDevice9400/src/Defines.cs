namespace Lanrovel.AddIn.Device9400
{
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using DorsaVo;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Gui.ParameterDialogs;

    /// <summary>
    /// Key defines the add-in
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1053")]
    [System.CLSCompliant(false)]
    public class Defines
    {
        // Suppress CA1709 because I want if pdId names match the enclosing class name without Id I need to add Id. Otherwise this enclosing class name could also be a pdId.
        // But I need it to match for the description dialog generator tool.
        /// <summary>
        /// The pd id for the overview parameter dialog
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709")]
        public const string PdIdOverview = "PdIdOverview";

        /// <summary>
        /// The pd id for the basic setup parameter dialog
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709")]
        public const string PdIdBasicSetup = "PdIdBasicSetup";

        /// <summary>
        /// The pd id for the fieldbus setup parameter dialog
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709")]
        public const string PdIdFieldbusSetup = "PdIdFieldbusSetup";

        /// <summary>
        /// The pd id for the process data (1-16) parameter dialog
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709")]
        public const string PdIdProcessData1To16 = "PdIdProcessData1To16";

        /// <summary>
        /// The pd id for the process data (17-32) parameter dialog
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709")]
        public const string PdIdProcessData17To32 = "PdIdProcessData17To32";

        /// <summary>
        /// The pd id for the motor control parameter dialog
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709")]
        public const string PdIdMotorControl = "PdIdMotorControl";

        /// <summary>
        /// The pd id for the motor parameters parameter dialog
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709")]
        public const string PdIdMotorParameters = "PdIdMotorParameters";

        /// <summary>
        /// The pd id for the brake control parameter dialog
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709")]
        public const string PdIdBrakeControl = "PdIdBrakeControl";

        /// <summary>
        /// The pd id for the mechanics parameter dialog
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709")]
        public const string PdIdMechanics = "PdIdMechanics";

        /// <summary>
        /// The pd id for the speed follower parameter dialog
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709")]
        public const string PdIdSpeedFollower = "PdIdSpeedFollower";

        /// <summary>
        /// The pd id for the torque follower parameter dialog
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709")]
        public const string PdIdTorqueFollower = "PdIdTorqueFollower";

        /// <summary>
        /// The pd id for the position follower parameter dialog
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709")]
        public const string PdIdPositionFollower = "PdIdPositionFollower";

        /// <summary>
        /// The pd id for the positioning parameter dialog
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709")]
        public const string PdIdPositioning = "PdIdPositioning";

        /// <summary>
        /// The pd id for the homing parameter dialog
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709")]
        public const string PdIdHoming = "PdIdHoming";

        /// <summary>
        /// The pd id for the manual jog parameter dialog
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709")]
        public const string PdIdManualLog = "PdIdManualLog";

        /// <summary>
        /// The pd id for the Limiter parameter dialog
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709")]
        public const string PdIdLimiter = "PdIdLimiter";

        /// <summary>
        /// The pd id of the position follower.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709")]
        public const string PdIdPdIdPositionFollower = "PdIdPositionFollower";

        /// <summary>
        /// Gets the display name belonging to the pdId.
        /// </summary>
        /// <param name="pdId">The pdId.</param>
        /// <returns>The display name.</returns>
        public static string GetDisplayName(string pdId)
        {
            // The pdId doubles as the resource key, so a dialog id with no matching entry in
            // Strings shows "???" instead of throwing.
            string displayName = Strings.ResourceManager.GetString(pdId);
            if (displayName == null)
            {
                return "???";
            }

            return displayName;
        }

        /// <summary>
        /// Return the overview parameter dialog.
        /// </summary>
        /// <param name="device">The device. The description of which is relevant for filling the overview.</param>
        /// <returns>The overview parameter dialog description containing all the child dialogs.</returns>
        public static ParameterDialogDescription Overview(Lanrovel.Model.Device.IDevice device)
        {
            // Order of insertion is the order the child dialogs appear under the overview, so
            // reordering these calls reorders the dialog tree.
            List<ParameterDialogDescription> childDialogs = new List<ParameterDialogDescription>();

            childDialogs.Add(
                new ParameterDialogDescription(
                    Defines.PdIdBasicSetup,
                    Strings.PdIdBasicSetup,
                    typeof(Lanrovel.AddIn.Device9400.Settings.BasicSetup.BasicSetupControl)));

            childDialogs.Add(
                new ParameterDialogDescription(
                    Defines.PdIdBrakeControl,
                    Strings.PdIdBrakeControl,
                    typeof(Lanrovel.AddIn.Device9400.Settings.BrakeControl.BrakeControlControl)));
            childDialogs.Add(
                new ParameterDialogDescription(
                    Defines.PdIdHoming,
                    Strings.PdIdHoming,
                    typeof(Lanrovel.AddIn.Device9400.Settings.Homing.HomingControl)));
            childDialogs.Add(
                new ParameterDialogDescription(
                    Defines.PdIdManualLog,
                    Strings.PdIdManualLog,
                    typeof(Lanrovel.AddIn.Device9400.Settings.ManualJog.ManualJogControl)));
            childDialogs.Add(
                new ParameterDialogDescription(
                    Defines.PdIdMechanics,
                    Strings.PdIdMechanics,
                    typeof(Lanrovel.AddIn.Device9400.Settings.Mechanics.MechanicsControl)));
            childDialogs.Add(
                new ParameterDialogDescription(
                    Defines.PdIdLimiter,
                    Strings.PdIdLimiter,
                    typeof(Lanrovel.AddIn.Device9400.Settings.Limiter.LimiterControl)));
            childDialogs.Add(
                new ParameterDialogDescription(
                    Defines.PdIdMotorControl,
                    Strings.PdIdMotorControl,
                    typeof(Lanrovel.AddIn.Device9400.Settings.MotorControl.MotorControlControl)));
            childDialogs.Add(
                new ParameterDialogDescription(
                    Defines.PdIdMotorParameters,
                    Strings.PdIdMotorParameters,
                    typeof(Lanrovel.AddIn.Device9400.Settings.MotorParameters.MotorParametersControl)));

            // The slot is looked up once per check; Profinet and Profibus are exclusive results,
            // so at most one fieldbus page is added, and none when the module is Unknown.
            if (GetCommunicationModuleInSlot1(device) == CommunicationModule.Profinet)
            {
                // Both process data pages share ProcessDataControl; only the pdId tells the
                // control whether it shows entries 1 to 16 or 17 to 32.
                childDialogs.Add(
                    new ParameterDialogDescription(
                        Defines.PdIdFieldbusSetup,
                        Strings.PdIdFieldbusSetup,
                        typeof(Lanrovel.AddIn.Device9400.Settings.FieldbusSetup.ProfiNetControl),
                        new List<ParameterDialogDescription>()
                        {
                                new ParameterDialogDescription(
                                    Defines.PdIdProcessData1To16,
                                    Strings.PdIdProcessData1To16,
                                    typeof(Lanrovel.AddIn.Device9400.Settings.FieldbusSetup.ProcessDataControl)),
                                new ParameterDialogDescription(
                                    Defines.PdIdProcessData17To32,
                                    Strings.PdIdProcessData17To32,
                                    typeof(Lanrovel.AddIn.Device9400.Settings.FieldbusSetup.ProcessDataControl)),
                        }));
            }

            // Same page tree as the Profinet branch with only the fieldbus control swapped, so the
            // fieldbus pages keep the same pdIds and position whichever module is fitted.
            if (GetCommunicationModuleInSlot1(device) == CommunicationModule.Profibus)
            {
                childDialogs.Add(
                    new ParameterDialogDescription(
                        Defines.PdIdFieldbusSetup,
                        Strings.PdIdFieldbusSetup,
                        typeof(Lanrovel.AddIn.Device9400.Settings.FieldbusSetup.ProfibusControl),
                        new List<ParameterDialogDescription>()
                        {
                                new ParameterDialogDescription(
                                    Defines.PdIdProcessData1To16,
                                    Strings.PdIdProcessData1To16,
                                    typeof(Lanrovel.AddIn.Device9400.Settings.FieldbusSetup.ProcessDataControl)),
                                new ParameterDialogDescription(
                                    Defines.PdIdProcessData17To32,
                                    Strings.PdIdProcessData17To32,
                                    typeof(Lanrovel.AddIn.Device9400.Settings.FieldbusSetup.ProcessDataControl)),
                        }));
            }

            // These follower and positioning pages always come after the optional fieldbus page,
            // whatever module is installed.
            childDialogs.AddRange(
                new List<ParameterDialogDescription>()
                {
                    new ParameterDialogDescription(
                            Defines.PdIdPositionFollower,
                            Strings.PdIdPositionFollower,
                            typeof(Lanrovel.AddIn.Device9400.Settings.PositionFollower.PositionFollowerControl)),
                    new ParameterDialogDescription(
                            Defines.PdIdPositioning,
                            Strings.PdIdPositioning,
                            typeof(Lanrovel.AddIn.Device9400.Settings.Positioning.PositioningControl)),
                    new ParameterDialogDescription(
                            Defines.PdIdSpeedFollower,
                            Strings.PdIdSpeedFollower,
                            typeof(Lanrovel.AddIn.Device9400.Settings.SpeedFollower.SpeedFollowerControl)),
                    new ParameterDialogDescription(
                            Defines.PdIdTorqueFollower,
                            Strings.PdIdTorqueFollower,
                            typeof(Lanrovel.AddIn.Device9400.Settings.TorqueFollower.TorqueFollowerControl)),
                });

            // The overview is the root; every dialog built above hangs beneath it as a child.
            return new ParameterDialogDescription(Defines.PdIdOverview, Strings.PdIdOverview, typeof(Lanrovel.AddIn.Device9400.Settings.Overview.OverviewControl), childDialogs);
        }

        /// <summary>
        /// Gets the display name of the parameter defined by the parameterId.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterId">The parameter identifier.</param>
        /// <returns>The display name.</returns>
        public static string GetParameterDisplayName(Lanrovel.Model.Device.IDevice device, ParameterId parameterId)
        {
            // Every lookup in this class returns "???" rather than throwing when the id, service
            // or parameter is missing, so callers can show the result directly.
            if (parameterId == null)
            {
                return "???";
            }

            Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager parameterManager = Lanrovel.Engineering.SystemManager.GetService<Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager>();
            if (parameterManager == null)
            {
                return "???";
            }

            Lanrovel.Engineering.Parameter.Contracts.Model.IParameter parameter = parameterManager.GetParameter(device, parameterId);
            if (parameter == null)
            {
                return "???";
            }

            return parameter.DisplayName;
        }

        /// <summary>
        /// Gets the display name of the parameter defined by the parameterId.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterId">The parameter identifier.</param>
        /// <returns>The display name.</returns>
        public static string GetParameterDisplayNameInFrontOfColon(Lanrovel.Model.Device.IDevice device, ParameterId parameterId)
        {
            if (parameterId == null)
            {
                return "???";
            }

            Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager parameterManager = Lanrovel.Engineering.SystemManager.GetService<Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager>();
            if (parameterManager == null)
            {
                return "???";
            }

            Lanrovel.Engineering.Parameter.Contracts.Model.IParameter parameter = parameterManager.GetParameter(device, parameterId);
            if (parameter == null)
            {
                return "???";
            }

            string dispName = parameter.DisplayName;
            // Display names of the form "Prefix: Text" are split at the first colon; a name with
            // no colon, or one starting with a colon, yields "???".
            int collonPos = dispName.IndexOf(':');

            // A colon at position 0 is treated like no colon, because an empty prefix is not a
            // usable name.
            if (collonPos > 0)
            {
                return dispName.Substring(0, collonPos);
            }

            return "???";
        }

        /// <summary>
        /// Gets the display name of the parameter defined by the parameterId.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterId">The parameter identifier.</param>
        /// <returns>The display name.</returns>
        public static string GetParameterDisplayNameAfterColon(Lanrovel.Model.Device.IDevice device, ParameterId parameterId)
        {
            if (parameterId == null)
            {
                return "???";
            }

            Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager parameterManager = Lanrovel.Engineering.SystemManager.GetService<Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager>();
            if (parameterManager == null)
            {
                return "???";
            }

            Lanrovel.Engineering.Parameter.Contracts.Model.IParameter parameter = parameterManager.GetParameter(device, parameterId);
            if (parameter == null)
            {
                return "???";
            }

            string dispName = parameter.DisplayName;
            int colonPos = dispName.IndexOf(':');

            // Example: "C00011: Motor speed" returns "Motor speed"; the text after the colon is
            // trimmed.
            if (colonPos > 0)
            {
                return dispName.Substring(colonPos + 1).Trim();
            }

            return "???";
        }

        /// <summary>
        /// Gets the display name of the parameter defined by the parameterId.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterId">The parameter identifier.</param>
        /// <returns>The display name.</returns>
        public static string GetDisplayNameAfterColonOrComplete(Lanrovel.Model.Device.IDevice device, ParameterId parameterId)
        {
            string retStr = Defines.GetParameterDisplayNameAfterColon(device, parameterId);

            // "???" doubles as the failure marker, so a name whose text after the colon is
            // literally "???" also falls back to the full name.
            if (retStr.Equals("???"))
            {
                retStr = Defines.GetParameterDisplayName(device, parameterId);
            }

            return retStr;
        }

        /// <summary>
        /// Gets a text corresponding to the value name of the parameter defined by the parameterId.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterId">The parameter identifier.</param>
        /// <param name="value">The value.</param>
        /// <returns>The value name.</returns>
        public static string GetParameterValueName(Lanrovel.Model.Device.IDevice device, ParameterId parameterId, int value)
        {
            const string undefined = "???";
            string result = undefined;

            if (parameterId == null)
            {
                return result;
            }

            Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager parameterManager = Lanrovel.Engineering.SystemManager.GetService<Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager>();

            if (parameterManager == null)
            {
                return result;
            }

            Lanrovel.Engineering.Parameter.Contracts.Model.IParameter param = parameterManager.GetParameter(device, parameterId);

            if (param == null)
            {
                return result;
            }

            // Only parameters whose option is an allowed-value list have value texts; any other
            // option kind yields "???".
            Lanrovel.Engineering.Parameter.Contracts.Model.IAllowedValueList parameterOption = param.Option as Lanrovel.Engineering.Parameter.Contracts.Model.IAllowedValueList;

            if (parameterOption == null)
            {
                return result;
            }

            foreach (KeyValuePair<Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue, string> pair in parameterOption.AllowedValues)
            {
                int currentValue;

                // Device values are compared through their string form, so keys that do not parse
                // as int are skipped rather than failing; the first matching key wins.
                if (int.TryParse(pair.Key.DeviceValue.ToString(), out currentValue) && (currentValue == value))
                {
                    result = pair.Value;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets a text corresponding to the bit text name of the parameter defined by the parameterId.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterId">The parameter identifier.</param>
        /// <param name="bitIndex">The bit index.</param>
        /// <returns>The value name.</returns>
        public static string GetParameterBitValueName(Lanrovel.Model.Device.IDevice device, ParameterId parameterId, int bitIndex)
        {
            const string undefined = "???";
            string result = undefined;

            if (parameterId == null)
            {
                return result;
            }

            Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager parameterManager = Lanrovel.Engineering.SystemManager.GetService<Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager>();

            if (parameterManager == null)
            {
                return result;
            }

            Lanrovel.Engineering.Parameter.Contracts.Model.IParameter param = parameterManager.GetParameter(device, parameterId);

            if (param == null)
            {
                return result;
            }

            // Bit texts exist only for bit-field options; the text for an index is whatever
            // GetBitText returns for it.
            Lanrovel.Engineering.Parameter.Contracts.Model.IBitField parameterOption = param.Option as Lanrovel.Engineering.Parameter.Contracts.Model.IBitField;

            if (parameterOption == null)
            {
                return result;
            }

            result = parameterOption.GetBitText(bitIndex);

            return result;
        }

        /// <summary>
        /// Gets the unit of the parameter.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterId">The parameter identifier.</param>
        /// <returns>The unit of the parameter.</returns>
        public static string GetParameterUnit(Lanrovel.Model.Device.IDevice device, ParameterId parameterId)
        {
            if (parameterId == null)
            {
                return "???";
            }

            Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager parameterManager = Lanrovel.Engineering.SystemManager.GetService<Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager>();
            if (parameterManager == null)
            {
                return "???";
            }

            Lanrovel.Engineering.Parameter.Contracts.Model.IParameter parameter = parameterManager.GetParameter(device, parameterId);
            if (parameter == null)
            {
                return "???";
            }

            return parameter.Unit;
        }

        /// <summary>
        /// Determines whether the parameter exists.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterId">The parameter identifier.</param>
        /// <returns>True if the parameter exists.</returns>
        public static bool ExistsParameter(Lanrovel.Model.Device.IDevice device, ParameterId parameterId)
        {
            if (parameterId == null)
            {
                return false;
            }

            Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager parameterManager = Lanrovel.Engineering.SystemManager.GetService<Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager>();
            if (parameterManager == null)
            {
                return false;
            }

            Lanrovel.Engineering.Parameter.Contracts.Model.IParameter parameter = parameterManager.GetParameter(device, parameterId);

            if (parameter == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the major version of the device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The major version.</returns>
        public static int MajorVersion(Lanrovel.Model.Device.IDevice device)
        {
            // No null checks here: a missing service or description throws instead of returning a
            // default.
            return Lanrovel.Engineering.SystemManager.GetService<Lanrovel.Engineering.Device.Contracts.Services.IDescriptionManager>().GetDescription(device).Identity.Version.Major;
        }

        /// <summary>
        /// Determines whether Profibus communication module exists in Slot_ExtensionModule_1.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns><c>true</c> if a Profibus module exists; otherwise, <c>false</c>.</returns>
        public static bool ExistsProfibusModuleInSlot1(Lanrovel.Model.Device.IDevice device)
        {
            // Reads parameter 203 subindex 3 from the device and matches on the type code prefix,
            // unlike GetCommunicationModuleInSlot1 which uses the project's module description.
            return Defines.ParameterValueStartWith(device, new CodeId(203, 3), "E94AYCPM");
        }

        /// <summary>
        /// Determines whether Profinet communication module exists in Slot_ExtensionModule_1.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns><c>true</c> if a Profinet module exists; otherwise, <c>false</c>.</returns>
        public static bool ExistsProfinetModuleInSlot1(Lanrovel.Model.Device.IDevice device)
        {
            return Defines.ParameterValueStartWith(device, new CodeId(203, 3), "E94AYCER");
        }

        /// <summary>
        /// Gets the communication module that is currently installed in Slot_ExtensionModule_1.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>A <see cref="CommunicationModule"/> value.</returns>
        public static CommunicationModule GetCommunicationModuleInSlot1(Lanrovel.Model.Device.IDevice device)
        {
            CommunicationModule communicationModule = CommunicationModule.Unknown;

            Lanrovel.Engineering.Device.Contracts.Services.IDeviceModuleManager deviceModuleManager = Lanrovel.Engineering.SystemManager.GetService<Lanrovel.Engineering.Device.Contracts.Services.IDeviceModuleManager>();

            // The slot name must match the device description exactly; an unknown name gives a
            // null slot and the result stays Unknown.
            Lanrovel.Model.Device.ISlot slot = deviceModuleManager.GetSlot(device, "Slot_ExtensionModule_1");

            if (slot != null)
            {
                Lanrovel.Model.Device.IDeviceModule moduleDescription = deviceModuleManager.GetDeviceModule(slot);

                if (moduleDescription == null)
                {
                    return CommunicationModule.Unknown;
                }

                Lanrovel.Engineering.Device.Contracts.Services.ILxdDescriptionManager lxdDescriptionManager = Lanrovel.Engineering.SystemManager.GetService<Lanrovel.Engineering.Device.Contracts.Services.ILxdDescriptionManager>();

                if (lxdDescriptionManager == null)
                {
                    return CommunicationModule.Unknown;
                }

                LXDDeviceModuleBase lxdModuleDescription = lxdDescriptionManager.GetLxd(moduleDescription);

                // Every link of the identity chain may be absent; any gap, or a type code other
                // than the two known ones, falls through to Unknown.
                if (lxdModuleDescription != null && lxdModuleDescription.Identity != null && lxdModuleDescription.Identity.LanrovelSoftwareIdentification != null)
                {
                    // Exact equality is used here, whereas the online checks above only test the
                    // start of the read value.
                    if (lxdModuleDescription.Identity.LanrovelSoftwareIdentification.EncodedType == "E94AYCER")
                    {
                        return CommunicationModule.Profinet;
                    }
                    else if (lxdModuleDescription.Identity.LanrovelSoftwareIdentification.EncodedType == "E94AYCPM")
                    {
                        return CommunicationModule.Profibus;
                    }
                }
            }

            return communicationModule;
        }

        /// <summary>
        /// Determines whether the read parameter value starts with the given text.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameterId">The parameter identifier.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if the parameter value starts with; otherwise, <c>false</c>.</returns>
        private static bool ParameterValueStartWith(Lanrovel.Model.Device.IDevice device, ParameterId parameterId, string value)
        {
            Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager parameterManager = Lanrovel.Engineering.SystemManager.GetService<Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager>();

            if (parameterManager == null)
            {
                return false;
            }

            Lanrovel.Engineering.Parameter.Contracts.Model.IParameter parameter = parameterManager.GetParameter(device, parameterId);

            if (parameter == null)
            {
                return false;
            }

            Lanrovel.Engineering.Parameter.Contracts.Model.IParameterResult result = parameterManager.Read(parameter);

            // A failed read counts as no match; StartsWith uses the current culture comparison.
            if (!result.HasError && result.ParameterValue.Value.ToString().StartsWith(value))
            {
                return true;
            }

            return false;
        }
    }
}

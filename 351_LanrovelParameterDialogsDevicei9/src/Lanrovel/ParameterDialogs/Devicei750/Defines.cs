/*
 * Builds the tree of parameter dialog descriptions for this device family and chooses which
 * dialogs appear by probing the device with the inherited ExistsParameter check. SettingsOverview
 * assembles three top-level entries: basic setup, communication and optimizing. The first and last
 * of these hold nested sub-lists whose content and order depend on which parameters the device
 * reports. Most controls and resource texts come from the Devicei900 namespaces, and the rest come
 * from this device's own namespaces. A static helper returns the part of a parameter's display
 * name after its first colon, with "???" as the fallback. GetMainDialogs filters the three
 * top-level ids through the inherited ShowDialog check.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Model.Device;
using Lanrovel.ParameterDialogs.Devicei750.Basic.InputTerminals;
using Lanrovel.ParameterDialogs.Devicei750.Basic.MotorFeedback;
using Lanrovel.ParameterDialogs.Devicei750.Basic.MotorBrake;
using Lanrovel.ParameterDialogs.Devicei750.Basic.PowerSupply;
using Lanrovel.ParameterDialogs.Devicei750.Basic.QuickStop;
using Lanrovel.ParameterDialogs.Devicei750.Communication;
using Lanrovel.ParameterDialogs.Devicei900.Basic.ControlSettings;
using Lanrovel.ParameterDialogs.Devicei900.Basic.KinematicsCiA402;
using Lanrovel.ParameterDialogs.Devicei900.Optimizing;
using Lanrovel.ParameterDialogs.Devicei900.Optimizing.CommissioningSequence;
using Lanrovel.ParameterDialogs.Devicei900.Optimizing.AutoTuning;

#endregion

namespace Lanrovel.ParameterDialogs.Devicei750
{
    /// <summary>
    /// Extends the platform Defines base class, whose ExistsParameter and ShowDialog members are
    /// called unqualified below, so they must be reachable through this inheritance.
    /// </summary>
    public class Defines
        : Engineering.Device.ControllerPlatform.Gui.Defines
    {
        /// <summary>
        /// Dialog ids declared as constants here are used both as the id argument and, by the same
        /// name, as the key into this namespace's Resource texts; the other ids in this class
        /// appear only as string literals.
        /// </summary>
        public const string PdIdQuickStop = "PdIdQuickStop";
        public const string PdIdPowerSupply = "PdIdPowerSupply";
        public const string PdIdMotorFeedback = "PdIdMotorFeedback";
        /// <summary>
        /// Used only for the optional entry that SettingsOverview inserts at a fixed position when
        /// parameter 11367:1 exists.
        /// </summary>
        public const string PdIdManualOpenLoop = "PdIdManualOpenLoop";
        public const string PdIdInputTerminal = "PdIdInputTerminal";
        public const string PdIdMotorBrake = "PdIdMotorBrake";

        /// <summary>
        /// Every call rebuilds a fresh description tree from the device's current parameter set, so
        /// no list is shared between calls. Sub-lists are typed as IParameterDialogDescription,
        /// while the returned top level uses the concrete class.
        /// </summary>
        public IList<ParameterDialogDescription> SettingsOverview(IDevice device)
        {
            // The six fixed basic entries come first in this exact order, because the later
            // Insert(8) counts positions from this list.
            var parameterDialogs = new List<IParameterDialogDescription>
            {
                new ParameterDialogDescription(
                    PdIdPowerSupply,
                    Resource.PdIdPowerSupply,
                    typeof(PowerSupplyControl)),
                new ParameterDialogDescription(
                    PdIdInputTerminal,
                    Resource.PdIdInputTerminal,
                    typeof(InputTerminalControl)),
                new ParameterDialogDescription(
                    "PdIdMotor",
                    Devicei900.Resource.PdIdMotor,
                    typeof(Devicei900.Basic.Motor.MotorControl)),
                new ParameterDialogDescription(
                    PdIdMotorBrake,
                    Devicei900.Resource.PdIdMotorBrake,
                    typeof(MotorBrakeControl)),
                new ParameterDialogDescription(
                    PdIdMotorFeedback,
                    Resource.PdIdMotorFeedback,
                    typeof(MotorFeedbackControl)),
                new ParameterDialogDescription(
                    PdIdQuickStop,
                    Resource.PdIdQuickStop,
                    typeof(QuickStopControl)),
            };

            // Collects the optional children of the control settings entry, and each one is gated
            // on a separate parameter probe.
            var kinematicsSubpdList = new List<IParameterDialogDescription>();

            if (ExistsParameter(device, new IndexId(10532, 1)))
            {
                kinematicsSubpdList.Add(
                    new ParameterDialogDescription(
                        "PdIdKinematicsCiA402",
                        Devicei900.Resource.PdIdKinematicsCiA402,
                        typeof(KinematicsControl)));
            }

            if (ExistsParameter(device, new IndexId(10529, 4)))
            {
                kinematicsSubpdList.Add(
                    new ParameterDialogDescription(
                        "PdIdCommissioningSequence",
                        Devicei900.Resource.PdIdCommissioningSequence,
                        typeof(CommissioningSequenceControl)));
            }

            // Auto tuning appears if either 20490:170 or 20493:170 exists; one match is enough.
            if (ExistsParameter(device, new IndexId(20490, 170))
                || ExistsParameter(device, new IndexId(20493, 170)))
            {
                kinematicsSubpdList.Add(
                        new ParameterDialogDescription(
                        "PdIdAutoTuning",
                        Devicei900.Resource.PdIdAutoTuning,
                        typeof(AutoTuningControl)));
            }

            // An empty sub-list is replaced by null, so the control settings entry gets null
            // rather than an empty collection when none of the three probes matched.
            if (kinematicsSubpdList.Count == 0)
            {
                kinematicsSubpdList = null;
            }

            // Appends three entries after the six fixed ones, giving nine: control settings at
            // index 6, monitoring functions at 7 and system time at 8.
            parameterDialogs.AddRange(new List<IParameterDialogDescription>
            {
                new ParameterDialogDescription(
                                "PdIdControlSettingsControl",
                                Devicei900.Resource.PdIdControlSettingsControl,
                                typeof(ControlSettingsControl),
                                kinematicsSubpdList),
                new ParameterDialogDescription(
                                "PdIdMonitoringFunctions",
                                Devicei900.Resource.PdIdMonitoringFunctions,
                                typeof(Devicei900.Basic.MonitoringFunctions.MonitoringFunctionsControl)),
                new ParameterDialogDescription(
                                "PdIdSystemTime",
                                Devicei900.Resource.PdIdSystemTime,
                                typeof(Devicei900.Basic.SystemTime.SystemTimeControl)),
            });

            if (ExistsParameter(device, new IndexId(11367, 1)))
            {
                // This insert must run after the AddRange above. With nine entries, index 8 places
                // manual open loop just before system time, which moves to index 9. Run earlier,
                // the list would hold only six entries and Insert(8) would throw
                // ArgumentOutOfRangeException.
                parameterDialogs.Insert(8, new ParameterDialogDescription(
                    PdIdManualOpenLoop,
                    Devicei900.Resource.PdIdManualOpenLoop,
                    typeof(Devicei900.Basic.ManualOpenLoop.ManualOpenLoopControl)));
            }
                
            if (ExistsParameter(device, new IndexId(8253, 0)))
            {
                // Access protection is appended, so it always ends up last in the basic list,
                // after system time and after manual open loop if that was inserted.
                parameterDialogs.Add(new ParameterDialogDescription(
                    "PdIdAccessProtection",
                    Devicei900.Resource.PdIdAccessProtection,
                    typeof(Devicei900.Basic.AccessProtection.WriteAccessProtectionControl)));
            }

            // Only holds the signal flow entry. Signal flow in turn holds the conditional list,
            // and the detail dialogs entry holds the details list, giving three levels under
            // optimizing.
            var optimizingSubpdList = new List<IParameterDialogDescription>();
            var optimizingConditionalSubpdList = new List<IParameterDialogDescription>();

            var optimizingDetailsSubpdList = new List<IParameterDialogDescription>();

            // Whether parameter 20490:91 exists selects one of two sets of six signal-flow
            // children. Absent gives the CiA/cyclic-sync mode dialogs, and present gives the
            // motor/load position, velocity and torque dialogs. The same probe is repeated further
            // down for the details list, so both places must stay in agreement.
            if (!ExistsParameter(device, new IndexId(20490, 91)))
            {
                optimizingConditionalSubpdList.AddRange
                    (new List<ParameterDialogDescription>()
                    {
                        new ParameterDialogDescription(
                            "PdIdServoControlCiAVelocityMode",
                            Devicei900.Resource.PdIdServoControlCiAVelocityMode,
                            typeof(ServoControlCiAVelocityModeControl)),
                        new ParameterDialogDescription(
                            "PdIdServoControlCyclicSyncPositionMode",
                            Devicei900.Resource.PdIdServoControlCyclicSyncPositionMode,
                            typeof(ServoControlCyclicSyncPositionModeControl)),
                        new ParameterDialogDescription(
                            "PdIdServoControlCyclicSyncVelocityMode",
                            Devicei900.Resource.PdIdServoControlCyclicSyncVelocityMode,
                            typeof(ServoControlCyclicSyncVelocityModeControl)),
                        new ParameterDialogDescription(
                            "PdIdServoControlCyclicSyncTorqueMode",
                            Devicei900.Resource.PdIdServoControlCyclicSyncTorqueMode,
                            typeof(ServoControlCyclicSyncTorqueModeControl)),
                        new ParameterDialogDescription(
                            "PdIdVfControlCiAVelocityMode",
                            Devicei900.Resource.PdIdVfControlCiAVelocityMode,
                            typeof(VfControlCiAVelocityModeControl)),
                        new ParameterDialogDescription(
                            "PdIdVfControlCyclicSyncVelocityMode",
                            Devicei900.Resource.PdIdVfControlCyclicSyncVelocityMode,
                            typeof(VfControlCyclicSyncVelocityModeControl)),
                    });
            }
            else
            {  
                // Branch taken when 20490:91 exists; it also has exactly six entries, and the
                // detail dialogs entry is appended after it either way.
                optimizingConditionalSubpdList.AddRange
                    (new List<ParameterDialogDescription>()
                    {
                        new ParameterDialogDescription(
                            "PdIdServoControlMotorPositionControl",
                            Devicei900.Resource.PdIdServoControlMotorPositionControl,
                            typeof(ServoControlMotorPositionControl)),
                        new ParameterDialogDescription(
                            "PdIdServoControlLoadPositionControl",
                            Devicei900.Resource.PdIdServoControlLoadPositionControl,
                            typeof(ServoControlLoadPositionControl)),
                        new ParameterDialogDescription(
                            "PdIdServoControlVelocityControl",
                            Devicei900.Resource.PdIdServoControlVelocityControl,
                            typeof(ServoControlVelocityControl)),
                        new ParameterDialogDescription(
                            "PdIdServoControlTorqueControl",
                            Devicei900.Resource.PdIdServoControlTorqueControl,
                            typeof(ServoControlTorqueControl)),
                        new ParameterDialogDescription(
                            "PdIdVfControlVelocityControl",
                            Devicei900.Resource.PdIdVfControlVelocityControl,
                            typeof(VfControlVelocityControl)),
                        new ParameterDialogDescription(
                            "PdIdVfControlLoadPositionControl",
                            Devicei900.Resource.PdIdVfControlLoadPositionControl,
                            typeof(VfControlLoadPositionControl)),
                        });
            }

            // Seventeen detail entries in fixed order. The three cyclic-sync interpolation dialogs
            // sit at indices 0 to 2 and interpolation velocity at index 3, and the later inserts
            // rely on these positions.
            optimizingDetailsSubpdList.AddRange
                (new List<ParameterDialogDescription>()
                {
                    new ParameterDialogDescription(
                        "PdIdInterpolationCyclicSyncVelocityMode",
                        Devicei900.Resource.PdIdInterpolationCyclicSyncVelocityMode,
                        typeof(InterpolationCyclicSyncVelocityModeControl)),
                    new ParameterDialogDescription(
                        "PdIdInterpolationCyclicSyncPositionMode",
                        Devicei900.Resource.PdIdInterpolationCyclicSyncPositionMode,
                        typeof(InterpolationCyclicSyncPositionModeControl)),
                    new ParameterDialogDescription(
                        "PdIdInterpolationCyclicSyncTorqueMode",
                        Devicei900.Resource.PdIdInterpolationCyclicSyncTorqueMode,
                        typeof(InterpolationCyclicSyncTorqueModeControl)),
                    new ParameterDialogDescription(
                        "PdIdInterpolationVelocity",
                        Devicei900.Resource.PdIdInterpolationVelocity,
                        typeof(InterpolationVelocityControl)),
                    new ParameterDialogDescription(
                        "PdIdSpeedRangeLimitation",
                        Devicei900.Resource.PdIdSpeedRangeLimitation,
                        typeof(SpeedRangeLimitationControl)),
                    new ParameterDialogDescription(
                        "PdIdSpeedLimitation",
                        Devicei900.Resource.PdIdSpeedLimitation,
                        typeof(SpeedLimitationControl)),
                    new ParameterDialogDescription(
                        "PdIdTorqueLimitation",
                        Devicei900.Resource.PdIdTorqueLimitation,
                        typeof(TorqueLimitationControl)),
                    new ParameterDialogDescription(
                        "PdIdCurrentLimitation",
                        Devicei900.Resource.PdIdCurrentLimitation,
                        typeof(CurrentLimitationControl)),
                    new ParameterDialogDescription(
                        "PdIdOscillationDamping",
                        Devicei900.Resource.PdIdOscillationDamping,
                        typeof(OscillationDampingControl)),
                    new ParameterDialogDescription(
                        "PdIdMotorPositionController",
                        Devicei900.Resource.PdIdMotorPositionController,
                        typeof(PositionControllerControl)),
                    new ParameterDialogDescription(
                        "PdIdSpeedController",
                        Devicei900.Resource.PdIdSpeedController,
                        typeof(SpeedControllerControl)),
                    new ParameterDialogDescription(
                        "PdIdVfCharacteristic",
                        Devicei900.Resource.PdIdVfCharacteristic,
                        typeof(VfCharacteristicControl)),
                    new ParameterDialogDescription(
                        "PdIdFieldOrientedControlAsm",
                        Devicei900.Resource.PdIdFieldOrientedControlAsm,
                        typeof(FieldOrientedControlAsmControl)),
                    new ParameterDialogDescription(
                        "PdIdMotorModelAsm",
                        Devicei900.Resource.PdIdMotorModelAsm,
                        typeof(MotorModelAsm)),
                    new ParameterDialogDescription(
                        "PdIdFieldOrientedControlSm",
                        Devicei900.Resource.PdIdFieldOrientedControlSm,
                        typeof(FieldOrientedControlSmControl)),
                    new ParameterDialogDescription(
                        "PdIdMotorModelSm",
                        Devicei900.Resource.PdIdMotorModelSm,
                        typeof(MotorModelSm)),
                    new ParameterDialogDescription(
                        "PdIdPwmDcBrakingFlyingRestart",
                        Devicei900.Resource.PdIdPwmDcBrakingFlyingRestart,
                        typeof(PwmDcBrakingFlyingRestartControl)),
                });

            // Same condition as the branch above. The three inserts must run in this order,
            // because each index is counted after the previous insert has shifted the list.
            if (!ExistsParameter(device, new IndexId(20490, 91)))
            {
                // Ramp function 1 goes to the front, moving every original detail entry up by one.
                optimizingDetailsSubpdList.Insert(0, new ParameterDialogDescription(
                        "PdIdRampFunctionVelocity1",
                        Devicei900.Resource.PdIdRampFunctionVelocity1,
                        typeof(RampFunctionVelocity1Control)));

                // Ramp function 2 lands directly after ramp 1, so the cyclic-sync interpolation
                // dialogs now occupy indices 2 to 4 and interpolation velocity moves to index 5.
                optimizingDetailsSubpdList.Insert(1, new ParameterDialogDescription(
                        "PdIdRampFunctionVelocity2",
                        Devicei900.Resource.PdIdRampFunctionVelocity2,
                        typeof(RampFunctionVelocity2Control)));

                // Index 5 counts the two ramps. Trace: ramp1(0), ramp2(1), sync velocity(2), sync
                // position(3), sync torque(4), so the torque offset sits right after the
                // torque-mode interpolation and before interpolation velocity. The list ends with
                // 20 entries when 20490:91 is absent and 17 when it is present.
                optimizingDetailsSubpdList.Insert(5, new ParameterDialogDescription(
                        "PdIdInterpolationTorqueOffset",
                        Devicei900.Resource.PdIdInterpolationTorqueOffset,
                        typeof(InterpolationTorqueOffsetControl)));
            }

            // Detail dialogs is always the last child of signal flow. It carries the whole details
            // list plus a false flag passed as the fifth constructor argument.
            optimizingConditionalSubpdList.Add(new ParameterDialogDescription(
                                    "PdIdDetailDialogs",
                                    Devicei900.Resource.PdIdDetailDialogs,
                                    typeof(DetailDialogsControl),
                                    optimizingDetailsSubpdList,
                                    false));

            // Signal flow is the only child of the optimizing entry, and it receives the
            // conditional list that now ends with the detail dialogs entry.
            optimizingSubpdList.Add(
                new ParameterDialogDescription(
                "PdIdSignalFlow",
                Devicei900.Resource.PdIdSignalFlow,
                typeof(Devicei900.Optimizing.SignalFlow.SignalFlowControl),
                optimizingConditionalSubpdList));

            // The three top-level ids returned here are the same literals that GetMainDialogs
            // checks, so renaming one requires changing both methods.
            return new List<ParameterDialogDescription>
            {
                new ParameterDialogDescription(
                    "PdIdBasicSetup",
                    Devicei900.Resource.PdIdBasicSetup,
                    typeof(Basic.BasicControl),
                    parameterDialogs),
                new ParameterDialogDescription(
                    "PdIdCommunication",
                    Devicei900.Resource.PdIdCommunication,
                    typeof(CommunicationControl)),
                new ParameterDialogDescription(
                    "PdIdOptimizing",
                    Devicei900.Resource.PdIdOptimizing,
                    typeof(OptimizingControl),
                    optimizingSubpdList),
            };
        }

        /// <summary>
        /// Returns a string including all signs after the first occurrence of a colon in a parameter name.
        /// </summary>
        /// <param name="device">Device holding the associated parameter.</param>
        /// <param name="parameterId">ParameterID of the associated parameter.</param>
        /// <returns>String containing all signs after the first colon.</returns>
        public static string GetParameterDisplayNameAfterColon(IDevice device, ParameterId parameterId)
        {
            // Every failure path in this method returns the same "???" marker, so a caller cannot
            // tell a missing id, service, parameter or colon apart.
            if (parameterId == null)
            {
                return "???";
            }

            // The parameter manager is looked up through the service locator on every call rather
            // than cached, so a service registered later is still found.
            IParameterManager parameterManager = Engineering.SystemManager.GetService<IParameterManager>();
            if (parameterManager == null)
            {
                return "???";
            }

            // Resolution needs both the device and the id, because the same id is looked up within
            // that device's parameter set.
            IParameter parameter = parameterManager.GetParameter(device, parameterId);
            if (parameter == null)
            {
                return "???";
            }

            string displayName = parameter.DisplayName;
            // IndexOf finds only the first colon, so later colons stay in the returned text; it
            // returns -1 when there is none.
            int indexOfColon = displayName.IndexOf(':');
           
            // The check is greater than zero rather than not -1, so a name starting with a colon
            // also yields "???" even though text may follow it.
            if (indexOfColon > 0)
            {
                // Example: for "Speed: Max value" the colon is at index 5, Substring(6) gives "
                // Max value", and Trim returns "Max value". A name ending in its only colon, such
                // as "Abc:", returns an empty string rather than "???".
                return displayName.Substring(startIndex: indexOfColon + 1).Trim();
            }

            return "???";
        }

        /// <summary>
        /// Returns the ids of the visible top-level dialogs in the fixed order basic setup,
        /// communication, optimizing. Each id is kept only if ShowDialog approves it for this
        /// device, and the array is empty when none pass.
        /// </summary>
        public string[] GetMainDialogs(IDevice device)
        {
            var mainDialogs = new List<string>();

            if (ShowDialog(device, "PdIdBasicSetup"))
            {
                mainDialogs.Add("PdIdBasicSetup");
            }

            if (ShowDialog(device, "PdIdCommunication"))
            {
                mainDialogs.Add("PdIdCommunication");
            }

            if (ShowDialog(device, "PdIdOptimizing"))
            {
                mainDialogs.Add("PdIdOptimizing");
            }

            // The list is converted to a new array, so later changes to the local list cannot
            // affect what the caller receives.
            return mainDialogs.ToArray();
        }
    }
}

/*
 * Builds the whole parameter dialog tree for one device in a single pass and returns its first
 * level. That level is Basic setup, Communication, an optional Motion node, each technology
 * application node that ShowDialog admits, and Optimizing. Every level is a list of
 * ParameterDialogDescription entries whose optional last argument is the child list. Most pages
 * depend on ExistsParameter finding a given index and subindex on the device, and the rest on
 * ShowDialog. The Basic list is filled first and then patched with Insert at fixed indices, so its
 * entry order and the order of the Insert calls depend on each other.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Model;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Model.Device;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Strings = Lanrovel.ParameterDialogs.Devicei900.Resource;

namespace Lanrovel.ParameterDialogs.Devicei900
{
    public partial class Defines
    {
        /// <summary>
        /// Gets the list of descriptions of the first level of parameter dialogs, which include the subdialog descriptions of the second level of dialogs.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public IList<Lanrovel.Gui.ParameterDialogs.ParameterDialogDescription> SettingsOverview(IDevice device)
        {
            // These eight pages are always present and in a fixed order. The Insert calls below
            // rely on these positions and the three appended after them, so adding or reordering
            // entries here moves the kinematics and manual open-loop pages.
            List<IParameterDialogDescription> result = new List<IParameterDialogDescription>
            {
                // Part 1 - Basic settings ///////////////////////////////////////////////////////////////////////

                    new ParameterDialogDescription(
                        PdIdEquipment,
                        Resource.PdIdEquipment,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Basic.Equipment.EquipmentControl)
                    ),
                    new ParameterDialogDescription(
                        PdIdPowerSupply,
                        Resource.PdIdPowerSupply,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Basic.PowerSupply.PowerSupplyControl)
                    ),
                    new ParameterDialogDescription(
                        PdIdIoTerminals,
                        Resource.PdIdIoTerminals,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Basic.IoTerminals.IoTerminalsControl)
                    ),
                    new ParameterDialogDescription(
                        PdIdMotor,
                        Resource.PdIdMotor,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Basic.Motor.MotorControl)
                    ),
                    new ParameterDialogDescription(
                        PdIdMotorBrake,
                        Resource.PdIdMotorBrake,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.MotorBrakeControl)
                    ),
                    new ParameterDialogDescription(
                        PdIdMotorFeedback,
                        Resource.PdIdMotorFeedback,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Basic.MotorFeedback.MotorFeedbackControl)
                    ),
                    new ParameterDialogDescription(
                        PdIdApplicationFeedback,
                        Resource.PdIdApplicationFeedback,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Basic.ApplicationFeedback.ApplicationFeedbackControl)
                    ),
                    new ParameterDialogDescription(
                        PdIdQuickStop,
                        Resource.PdIdQuickStop,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.QuickStopControl)
                    ),
            };

            // Children of the control settings page. The checks run in this order, so when both
            // parameters exist the commissioning sequence page comes before auto tuning.
            var optimizingDialogs = new List<IParameterDialogDescription>();
            // Convert.ToUInt16 with base 16 accepts the "0x" prefix, so "0x2921" parses to the
            // same index as the literal 0x2921 used elsewhere.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x2921", 16), 4)))
            {
                // Only the presence of 0x2921/4 decides this page; ShowDialog is not consulted for
                // it.
                optimizingDialogs.Add(new ParameterDialogDescription(
                        "PdIdCommissioningSequence",
                        Resource.PdIdCommissioningSequence,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.CommissioningSequence.CommissioningSequenceControl)
                    ));
            }

            // Auto tuning is offered if subindex 170 exists under either 0x500A or 0x500D.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x500A", 16), 170)) ||
                ExistsParameter(device, new IndexId(Convert.ToUInt16("0x500D", 16), 170)))
            {
                // Added second. If 0x2921/4 is absent but either 170 subindex exists, auto tuning
                // is the only child of the control settings page.
                optimizingDialogs.Add(new ParameterDialogDescription(
                    "PdIdAutoTuning",
                    Resource.PdIdAutoTuning,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.AutoTuning.AutoTuningControl)
                ));
            }
            // An empty list is replaced by null, so the control settings description receives null
            // rather than an empty child list. The winder diameter, friction and tension sub-lists
            // below follow the same pattern. The fieldbus and technology application lists do not,
            // and may be passed empty.
            if (optimizingDialogs.Count == 0)
            {
                // Control settings, at index 8 before any insert, is the only Basic page that
                // takes children. It ends up with null, one child or two.
                optimizingDialogs = null;
            }
            // These three entries take indices 8, 9 and 10 before any Insert runs.
            result.AddRange(new List<IParameterDialogDescription>
            {
                new ParameterDialogDescription(
                    PdIdControlSettingsControl,
                    Resource.PdIdControlSettingsControl,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Basic.ControlSettings.ControlSettingsControl),
                    optimizingDialogs
                ),
                new ParameterDialogDescription(
                    PdIdMonitoringFunctions,
                    Resource.PdIdMonitoringFunctions,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Basic.MonitoringFunctions.MonitoringFunctionsControl)
                ),
                new ParameterDialogDescription(
                    PdIdSystemTime,
                    Resource.PdIdSystemTime,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Basic.SystemTime.SystemTimeControl)
                )
           });

                // This must be computed before both Insert calls below, because it chooses both
                // the Kinematics variant and the open-loop insert index.
                bool hasMainV84 = ShowDialog(device, "PdIdKinematics");
                // Before this insert the list is Equipment 0, PowerSupply 1, IoTerminals 2, Motor
                // 3, MotorBrake 4, MotorFeedback 5, ApplicationFeedback 6, QuickStop 7,
                // ControlSettings 8, MonitoringFunctions 9, SystemTime 10. Inserting at 7 puts
                // Kinematics before QuickStop and moves QuickStop to 8 and SystemTime to 11. The
                // index 20493 is 0x500D written in decimal. When subindex 37 exists under it, the
                // CiA advanced control type is used; otherwise the generic Kinematics type is
                // used.
                if (hasMainV84)
                {

                    //<20493,37> Main V8.4 Slice1 has Kinematics together with Advanced Motion
                    result.Insert(7, new ParameterDialogDescription(
                        "PdIdKinematics",
                        Resource.PdIdKinematics,
                        ExistsParameter(device, new IndexId(20493, 37)) ?
                            typeof(Lanrovel.ParameterDialogs.Devicei900.Basic.KinematicsCiAAdvanced.KinematicsControl) :
                            typeof(Lanrovel.ParameterDialogs.Devicei900.Basic.Kinematics.KinematicsControl)
                    ));
                }
                // The !hasMainV84 check means this is skipped whenever the Kinematics page was
                // already inserted. So at most one page lands at index 7.
                if (ShowDialog(device, "PdIdKinematicsCiA402") && !hasMainV84)
                {
                    // Uses the same index 7, so QuickStop and the three appended pages move up by
                    // one here as well. The control type is the CiA402 variant when 0x2924/1
                    // exists. Otherwise it is the same generic Kinematics type as in the branch
                    // above.
                    result.Insert(7, new ParameterDialogDescription(
                        "PdIdKinematicsCiA402",
                        Resource.PdIdKinematicsCiA402,
                    ExistsParameter(device, new IndexId(0x2924, 1)) ?
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Basic.KinematicsCiA402.KinematicsControl) :
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Basic.Kinematics.KinematicsControl)
                ));
                }

            // Gated by 0x2C67/1. Worked order with the Kinematics page: ControlSettings 9,
            // MonitoringFunctions 10, this page 11, SystemTime 12. With nothing inserted at 7:
            // ControlSettings 8, MonitoringFunctions 9, this page 10, SystemTime 11.
            if (ExistsParameter(device, new IndexId(0x2C67, 1)))
            {
                // With Kinematics inserted, SystemTime moves from index 10 to 11. Inserting at 11
                // rather than 10 keeps this page in the same place relative to SystemTime. Without
                // the Kinematics page, index 10 is SystemTime itself.
                result.Insert( hasMainV84?11:10,
                    new ParameterDialogDescription(
                        PdIdManualOpenLoop,
                        Resource.PdIdManualOpenLoop,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Basic.ManualOpenLoop.ManualOpenLoopControl)
                    )
                );
            }

            // Gated by 0x203D/0. With every optional page present, the Basic list holds 14
            // entries: 8 fixed, 3 appended, one Kinematics variant, manual open loop and this
            // page.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x203D", 16), 0)))
            {
                // Access protection is appended, so it always follows SystemTime and any page
                // inserted above.
                result.Add(new ParameterDialogDescription(
                    PdIdAccessProtection,
                    Resource.PdIdAccessProtection,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Basic.AccessProtection.WriteAccessProtectionControl)
                ));
            }

            // Part 8 - Communication settings ///////////////////////////////////////////////////////////////
            List<ParameterDialogDescription> profinetDialogs = new List<ParameterDialogDescription>();
            // This list collects whichever fieldbus pages the drive has, not only Profinet. All of
            // them hang under the Fieldbus page. If none exist, the list stays empty and is still
            // passed on.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x2380", 16), 0)))
            {
                // These five checks set the order of the children under the Fieldbus page:
                // Profinet, EtherCAT, EtherNet/IP, CANopen, Profibus. Each is gated on its own.
                // For example, a drive with only 0x2360/0 and 0x2342/1 gets EtherCAT followed by
                // Profibus.
                profinetDialogs.Add(new ParameterDialogDescription(
                    PdIdProfinet,
                    Resource.PdIdProfinet,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Communication.Profinet.ProfinetControl)
                ));
            }
            // This EtherCAT entry is a Fieldbus child gated by 0x2360/0. It is separate from the
            // onboard EtherCAT page further down, which every drive gets.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x2360", 16), 0)))
            {
                profinetDialogs.Add(new ParameterDialogDescription(
                    PdIdEtherCat,
                    Resource.PdIdEtherCat,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Communication.EtherCat.EtherCatControl)
                ));
            }
            // EtherNet/IP is gated by 0x23A0/0. Like Profinet and EtherCAT, it is tested at
            // subindex 0.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x23A0", 16), 0)))
            {
                profinetDialogs.Add(new ParameterDialogDescription(
                    PdIdEtherNetIP,
                    Resource.PdIdEtherNetIP,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Communication.EtherNetIP.EtherNetIpControl)
                ));
            }
            // CANopen, and Profibus below, are tested at subindex 1 of their index, not at
            // subindex 0.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x2301", 16), 1)))
            {
                profinetDialogs.Add(new ParameterDialogDescription(
                    PdIdCanOpen,
                    Resource.PdIdCanOpen,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Communication.CANopen.CANopenControl)
                ));
            }
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x2342", 16), 1)))
            {
                profinetDialogs.Add(new ParameterDialogDescription(
                    PdIdProfibus,
                    Resource.PdIdProfibus,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Communication.Profibus.ProfibusControl)
                ));
            }

            // The system bus page is always a child of the onboard EtherCAT page, regardless of
            // drive parameters.
            var systemBusMatrix = new List<ParameterDialogDescription>() {
                new ParameterDialogDescription(
                        PdIdSystemBus,
                        Resource.PdIdSystembus,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Communication.Systembus.SystembusControl)
                    )
            };
            SystemManager.GetService<IConfiguration>();

            // Fieldbus, onboard EtherCAT and engineering port always appear first. Firewall,
            // syslog and OPC UA follow, in this order, only when their parameters exist.
            var fieldBusDialogs = new List<ParameterDialogDescription>()
            {
                new ParameterDialogDescription(
                    PdIdFieldbus,
                    Resource.PdIdFieldbus,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Communication.Fieldbus.FieldbusControl),
                    profinetDialogs
                ),
                new ParameterDialogDescription(
                    PdIdOnboardEtherCAT,
                    Resource.PdIdOnboardEtherCAT,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Communication.OnboardEtherCAT.OnboardEtherCATControl),
                    systemBusMatrix
                ),
                new ParameterDialogDescription(
                    PdIdEngineeringPort,
                    Resource.PdIdEngineeringPort,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Communication.EngineeringPort.EngineeringPortControl)
                 )
            };
            // Gated by 0x5910/1. The FirewallControl page built from this entry has handlers for
            // notifications of indices 0x5911, 0x5912 and 0x5913.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5910", 16), 1)))
            {
                fieldBusDialogs.Add(
                    new ParameterDialogDescription(
                               PdIdFirewall,
                               Resource.PdIdFirewall,
                               typeof(Lanrovel.ParameterDialogs.Devicei900.Communication.Firewall.FirewallControl)
                               ));
            }
            // Syslog comes after the firewall when both exist. Without 0x5910/1 it directly
            // follows the engineering port.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5914", 16), 1)))
            {
                fieldBusDialogs.Add(
                    new ParameterDialogDescription(
                               PdIdSystemLoggingProtocol,
                               Resource.PdIdSystemLoggingProtocol,
                               typeof(Lanrovel.ParameterDialogs.Devicei900.Communication.SysLog.SystemLoggingProtocol)));
            }
            // OPC UA is the last possible Communication page. With all three optional pages, the
            // Communication list holds six entries.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x2473", 16), 1)))
            {
                fieldBusDialogs.Add(
                    new ParameterDialogDescription(
                               PdIdOpcUaServer,
                               Resource.PdIdOpcUaServer,
                               typeof(Lanrovel.ParameterDialogs.Devicei900.Communication.OpcUa.OpcUaServerControl)
                    ));
            }

            // Part 20 - Motion /////////////////////////////////////////////////////////////////////////
            var motion = new List<IParameterDialogDescription>();
            // When 0x500D/5 exists, the Motion subtree holds only the CiA advanced Limits page.
            // None of the first-generation pages in the else branch are added. The same parameter
            // selects the Motion control type further down.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x500D", 16), 5)))
            {
                // In this branch the Limits page uses the MotionCiAAdvanced type. The else branch
                // uses the same PdIdLimits id for the first-generation type, so the id names two
                // different controls, chosen by 0x500D/5.
                motion.Add(new ParameterDialogDescription(
                        PdIdLimits,
                        Resource.PdIdLimits,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.MotionCiAAdvanced.LimitsControl)));
            }
            else
            {

                // Basic motion is gated by 0x500A/30. It is checked first, so when present it
                // heads the Motion list.
                if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x500A", 16), 30)))
                {
                    motion.Add(new ParameterDialogDescription(
                        PdIdBasicMotion,
                        Resource.PdIdBasicMotion,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Motion.Basic.BasicControl)
                    ));
                }
                // Manual jog is skipped when 0x5020/27 exists, even if 0x500A/181 is present.
                // Homing below uses the same exclusion.
                if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x500A", 16), 181)) && !ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5020", 16), 27)))
                {
                    // Example: with 0x500A/181 present and 0x5020/27 absent, the jog page is
                    // added; with both present, it is not.
                    motion.Add(new ParameterDialogDescription(
                        PdIdManualJog,
                        Resource.PdIdManualJog,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Motion.ManualJogControl)
                    ));
                }
                // Homing needs 0x500A/70 or 0x500A/81, and then 0x5020/27 must be absent. For
                // example, with 81 present and 27 present, Motion gets no homing page.
                if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x500A", 16), 70)) ||
                    ExistsParameter(device, new IndexId(Convert.ToUInt16("0x500A", 16), 81)))
                {
                    // The CiA advanced technology application builds its own homing page under the
                    // same PdIdHoming id, gated by 0x6098/0 instead.
                    if (!ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5020", 16), 27)))
                    {
                        // 1st Generation
                        motion.Add(new ParameterDialogDescription(
                            PdIdHoming,
                            Resource.PdIdHoming,
                            typeof(Lanrovel.ParameterDialogs.Devicei900.Motion.HomingControl)
                        ));
                    }
                }
                // In the non-advanced branch the Limits page is always added, unlike the pages
                // around it.
                motion.Add(new ParameterDialogDescription(
                        PdIdLimits,
                        Resource.PdIdLimits,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Motion.LimitsControl)
                    ));
                // The three VM pages are added together, or not at all.
                if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5045", 16), 200)))
                {
                    // These pages are added after Limits, so when 0x5045/200 exists the three VM
                    // pages are the last Motion entries.
                    motion.Add(new ParameterDialogDescription(
                        PdIdBasicVM,
                        Resource.PdIdBasicVM,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Motion.BasicVM.BasicControlVM)
                    ));
                    motion.Add(new ParameterDialogDescription(
                        PdIdManualJogVM,
                        Resource.PdIdManualJogVM,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Motion.ManualJogControlVM)
                    ));
                    motion.Add(new ParameterDialogDescription(
                        PdIdLimitsVM,
                        Resource.PdIdLimitsVM,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Motion.LimitsControlVM)
                    ));
                }
            }

            // Part 30 - Technology Application /////////////////////////////////////////////////////////////

            // Speed
            var technologyApplicationSpeedInterface = new List<ParameterDialogDescription>();
            // 0x5022/0 gates the flexible-control sub-page of every technology application. A
            // drive has either all of them or none.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5022", 16), 0)))
            {
                // This flexible control entry never enters the tree directly. It can only appear
                // as the child of the speed interface page below.
                technologyApplicationSpeedInterface.Add(new ParameterDialogDescription(
                    PdIdSpeedFlexibleControl,
                    Resource.PdIdSpeedFlexibleControl,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Speed.FlexibleControl)
                ));
            }
            // Children of the speed technology application node, in check order: interface,
            // profiles, signal flow.
            var technologyApplicationSpeed = new List<IParameterDialogDescription>();
            // The interface page takes the flexible control list as its children. So the flexible
            // control page needs both 0x5030/201 and 0x5022/0; with only 0x5022/0 it is built but
            // never attached.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5030", 16), 201)))
            {
                technologyApplicationSpeed.Add(new ParameterDialogDescription(
                    PdIdSpeedInterface,
                    Resource.PdIdSpeedInterface,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Speed.InterfaceControl),
                    technologyApplicationSpeedInterface
                ));
            }
            // Profiles is gated by 0x5030/202 and has no child list.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5030", 16), 202)))
            {
                technologyApplicationSpeed.Add(new ParameterDialogDescription(
                    PdIdSpeedProfiles,
                    Resource.PdIdSpeedProfiles,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Speed.ProfilesControl)
                ));
            }
            // Index 0x5030 is shared across applications. Subindices 201 to 203 gate speed, 205 to
            // 207 table positioning, and 209 and 210 the AC drive profile.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5030", 16), 203)))
            {
                technologyApplicationSpeed.Add(new ParameterDialogDescription(
                    PdIdSpeedSignalFlow,
                    Resource.PdIdSpeedSignalFlow,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Speed.SignalFlow)
                ));
            }
            // Each technology application node is built for every drive. It only appears in the
            // tree if ShowDialog allows it where firstLevelDialogs is filled. Its child list may
            // be empty.
            var technologyApplicationSpeedControl = new ParameterDialogDescription(
                "PdIdTechnologyApplicationSpeedControl",
                Strings.PdIdTechnologyApplicationSpeedControl,
                typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Speed.SpeedControl),
                technologyApplicationSpeed
            );

            // TablePositioning
            var technologyApplicationTablePositioningInterface = new List<ParameterDialogDescription>();
            // Same 0x5022/0 test as for speed, so table positioning builds a flexible control page
            // exactly when speed does, here with the TablePositioning type.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5022", 16), 0)))
            {
                technologyApplicationTablePositioningInterface.Add(new ParameterDialogDescription(
                    PdIdTablePosFlexibleControl,
                    Resource.PdIdTablePosFlexibleControl,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.TablePositioning.FlexibleControl)
                ));
            }
            var technologyApplicationTablePositioning = new List<IParameterDialogDescription>();
            // As with speed, the flexible control child only shows through this interface page,
            // which is gated by 0x5030/205.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5030", 16), 205)))
            {
                technologyApplicationTablePositioning.Add(new ParameterDialogDescription(
                    PdIdTablePositioningInterface,
                    Resource.PdIdTablePositioningInterface,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.TablePositioning.InterfaceControl),
                    technologyApplicationTablePositioningInterface
                ));
            }
            // Profiles (206) and then signal flow (207) follow the interface page in this order.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5030", 16), 206)))
            {
                technologyApplicationTablePositioning.Add(new ParameterDialogDescription(
                    PdIdTablePositioningProfiles,
                    Resource.PdIdTablePositioningProfiles,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.TablePositioning.ProfilesControl)
                ));
            }
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5030", 16), 207)))
            {
                technologyApplicationTablePositioning.Add(new ParameterDialogDescription(
                    PdIdTablePositioningSignalFlow,
                    Resource.PdIdTablePositioningSignalFlow,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.TablePositioning.SignalFlowControl)
                ));
            }
            // The literal id here is the same string that ShowDialog receives further down when
            // the node is added. The two are written separately and must stay equal.
            var technologyApplicationTablePositioningControl = new ParameterDialogDescription(
                "PdIdTechnologyApplicationTablePositioning",
                Strings.PdIdTechnologyApplicationTablePositioning,
                typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.TablePositioning.TablePosControl),
                technologyApplicationTablePositioning
            );

            // ElectronicGearbox
            var technologyApplicationElectronicGearboxInterface = new List<ParameterDialogDescription>();
            // The gearbox flexible control uses the same 0x5022/0 test and can only be reached
            // through the interface page at 0x5040/201.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5022", 16), 0)))
            {
                technologyApplicationElectronicGearboxInterface.Add(new ParameterDialogDescription(
                    PdIdElectronicGearboxFlexibleControl,
                    Resource.PdIdElectronicGearboxFlexibleControl,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.ElectronicGearbox.FlexibleControl)
                ));
            }
            // Children in check order: interface 201, clutching 203, trimming and velocity offset
            // 204, signal flow 202. Signal flow is tested last, so it is the last child even
            // though its subindex is lower.
            var technologyApplicationElectronicGearbox = new List<IParameterDialogDescription>();
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5040", 16), 201)))
            {
                technologyApplicationElectronicGearbox.Add(new ParameterDialogDescription(
                    PdIdElectronicGearboxInterface,
                    Resource.PdIdElectronicGearboxInterface,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.ElectronicGearbox.InterfaceControl),
                    technologyApplicationElectronicGearboxInterface
                ));
            }
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5040", 16), 203)))
            {
                technologyApplicationElectronicGearbox.Add(new ParameterDialogDescription(
                    PdIdElectronicGearboxClutching,
                    Resource.PdIdElectronicGearboxClutching,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.ElectronicGearbox.Clutching)
                ));
            }
            // The id PdIdElectronicGearboxTrimmingVelOffset is paired with the resource
            // PdIdElectronicGearboxTrimming_VelOffset; the two names differ by an underscore.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5040", 16), 204)))
            {
                technologyApplicationElectronicGearbox.Add(new ParameterDialogDescription(
                    PdIdElectronicGearboxTrimmingVelOffset,
                    Resource.PdIdElectronicGearboxTrimming_VelOffset,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.ElectronicGearbox.TrimmingAndVelocityOffset)
                ));
            }
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5040", 16), 202)))
            {
                technologyApplicationElectronicGearbox.Add(new ParameterDialogDescription(
                    PdIdElectronicGearboxSignalFlow,
                    Resource.PdIdElectronicGearboxSignalFlow,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.ElectronicGearbox.Signalflow)
                ));
            }
            // The gearbox node may hold zero to four children, depending on the four 0x5040 tests
            // above.
            var technologyApplicationElectronicGearboxControl = new ParameterDialogDescription(
                "PdIdTechnologyApplicationElectronicGearbox",
                Strings.PdIdTechnologyApplicationElectronicGearbox,
                typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.ElectronicGearbox.ElectronicGearboxControl),
                technologyApplicationElectronicGearbox
            );

            // WinderDancer
            var technologyApplicationWinderDancerInterface = new List<ParameterDialogDescription>();
            // The dancer flexible control uses 0x5022/0 again and appears only under the dancer
            // interface page.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5022", 16), 0)))
            {
                technologyApplicationWinderDancerInterface.Add(new ParameterDialogDescription(
                    PdIdWinderDancerFlexibleControl,
                    Resource.PdIdWinderDancerFlexibleControl,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderDancer.FlexibleControl)
                ));
            }
            // Dancer children follow the order of the checks below: interface 221, diameter
            // calculation 223, jog 202, dancer position 225, closed loop 226, inertia 206,
            // acceleration 207, length counter 0x5051/45, speed control 205, diameter
            // identification 224, profile velocity master 4, signal flow 222, monitoring 227.
            var technologyApplicationWinderDancer = new List<IParameterDialogDescription>();
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 221)))
            {
                // The dancer and tension subtrees reuse the same ids (PdIdWinderInterface,
                // PdIdWinderJog, PdIdWinderInertia and others) with different or shared control
                // types. An id alone does not tell the two subtrees apart.
                technologyApplicationWinderDancer.Add(new ParameterDialogDescription(
                    PdIdWinderInterface,
                    Resource.PdIdWinderInterface,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderDancer.InterfaceControl),
                    technologyApplicationWinderDancerInterface
                ));
            }
            // The diameter calculation page appears when 0x5050/223 exists. Its adaptation
            // sub-page also needs 0x5050/214. Without it, the page has a null child list.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 223)))
            {
                // A new list is made for each subtree, so the dancer and tension diameter pages
                // each get their own adaptation entry of the shared Winder type.
                var technologyApplicationWinderDancerDiameterCalculation = new List<ParameterDialogDescription>();
                // Example: with 223 and 214 present, the diameter page has one child. With 223
                // alone, its child list becomes null below.
                if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 214)))
                {
                    technologyApplicationWinderDancerDiameterCalculation.Add(new ParameterDialogDescription(
                        PdIdWinderDiameterAdaptation,
                        Resource.PdIdWinderDiameterAdaptation,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Winder.SetDiameterApadtionCurve)
                    ));
                }
                if (technologyApplicationWinderDancerDiameterCalculation.Count == 0)
                {
                    technologyApplicationWinderDancerDiameterCalculation = null;
                }
                // The dancer diameter page uses the DiameterCalculationDancer type. The tension
                // subtree adds a page under the same id with DiameterCalculationTension.
                technologyApplicationWinderDancer.Add(new ParameterDialogDescription(
                    PdIdWinderDancerDiameterCalculation,
                    Resource.PdIdWinderDancerDiameterCalculation,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderDancer.DiameterCalculationDancer),
                    technologyApplicationWinderDancerDiameterCalculation
                ));
            }
            // Jog, inertia, acceleration and speed control take their control types from the
            // Winder namespace. Dancer and tension therefore show the same control class for these
            // pages.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 202)))
            {
                technologyApplicationWinderDancer.Add(new ParameterDialogDescription(
                    PdIdWinderJog,
                    Resource.PdIdWinderJog,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Winder.ManualLineJogging)
                ));
            }
            // Dancer position evaluation, gated by 0x5050/225, exists only in the dancer subtree.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 225)))
            {
                technologyApplicationWinderDancer.Add(new ParameterDialogDescription(
                    PdIdWinderDancerPosition,
                    Resource.PdIdWinderDancerPosition,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderDancer.DancerPositionEvaluation)
                ));
            }
            // Closed-loop dancer control, gated by 0x5050/226, is also dancer-only.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 226)))
            {
                technologyApplicationWinderDancer.Add(new ParameterDialogDescription(
                    PdIdWinderDancerClosedLoopControl,
                    Resource.PdIdWinderDancerClosedLoopControl,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderDancer.DancerControlClosedLoop)
                ));
            }
            // The tension subtree uses the same 0x5050/206 test, so inertia identification appears
            // in both subtrees or in neither.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 206)))
            {
                technologyApplicationWinderDancer.Add(new ParameterDialogDescription(
                    PdIdWinderInertia,
                    Resource.PdIdWinderInertia,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Winder.IdentificationOfMomentOfInertia)
                ));
            }
            // Acceleration compensation shares 0x5050/207 with the tension subtree in the same
            // way.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 207)))
            {
                technologyApplicationWinderDancer.Add(new ParameterDialogDescription(
                    PdIdWinderAcceleration,
                    Resource.PdIdWinderAcceleration,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Winder.AccelerationCompensation)
                ));
            }
            // This is written as a literal 0x5051, which is the same value as
            // Convert.ToUInt16("0x5051", 16).
            if (ExistsParameter(device, new IndexId(0x5051, 45)))
            {
                // The tension subtree uses the same 0x5051/45 test, but with the tension id and
                // control type.
                technologyApplicationWinderDancer.Add(new ParameterDialogDescription(
                    PdIdWinderDancerLenghtCounterAndLandingCalculator,
                    Resource.PdIdWinderDancerLenghtCounterAndLandingCalculator,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderDancer.LengthCounterAndLandingCalculator)
                ));
            }
            // Speed control gain adaption, gated by 0x5050/205, is shared with tension and uses
            // the same Winder type.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 205)))
            {
                technologyApplicationWinderDancer.Add(new ParameterDialogDescription(
                    PdIdWinderSpeedControl,
                    Resource.PdIdWinderSpeedControl,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Winder.SpeedControlGainAdaption)
                ));
            }
            // Diameter identification, gated by 0x5050/224, is dancer-only.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 224)))
            {
                technologyApplicationWinderDancer.Add(new ParameterDialogDescription(
                    PdIdWinderDancerDiameterIdentification,
                    Resource.PdIdWinderDancerDiameterIdentification,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderDancer.DiameterIdent)
                ));
            }
            // Profile velocity master is gated at subindex 4 here and at subindex 3 in the tension
            // subtree.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 4)))
            {
                technologyApplicationWinderDancer.Add(new ParameterDialogDescription(
                    PdIdWinderDancerProfileVelocityMaster,
                    Resource.PdIdWinderDancerProfileVelocityMaster,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderDancer.ProfileVelocityMaster)
                ));
            }
            // The dancer signal flow page is gated by 222; the tension one uses 203.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 222)))
            {
                technologyApplicationWinderDancer.Add(new ParameterDialogDescription(
                    PdIdWinderDancerSignalFlow,
                    Resource.PdIdWinderDancerSignalFlow,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderDancer.SignalFlow)
                ));
            }
            // Dancer monitoring is gated by 227; tension monitoring uses 217.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 227)))
            {
                technologyApplicationWinderDancer.Add(new ParameterDialogDescription(
                    PdIdWinderDancerMonitoring,
                    Resource.PdIdWinderDancerMonitoring,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderDancer.MonitoringConfigurationDancer)
                ));
            }
            // The dancer node can hold up to thirteen children, one for each check above.
            var technologyApplicationWinderDancerControl = new ParameterDialogDescription(
                "PdIdTechnologyApplicationWinderDancer",
                Strings.PdIdTechnologyApplicationWinderDancer,
                typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderDancer.WinderDancerControl),
                technologyApplicationWinderDancer
            );

            // WinderTension
            var technologyApplicationWinderTensionInterface = new List<ParameterDialogDescription>();
            // The tension flexible control also uses 0x5022/0 and can only be reached through the
            // tension interface at 0x5050/201.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5022", 16), 0)))
            {
                technologyApplicationWinderTensionInterface.Add(new ParameterDialogDescription(
                    PdIdWinderTensionFlexibleControl,
                    Resource.PdIdWinderTensionFlexibleControl,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderTension.FlexibleControl)
                ));
            }
            // Tension children in check order: interface 201, diameter calculation 204, jog 202,
            // friction compensation 213, tension control loop 209, inertia 206, acceleration 207,
            // length counter 0x5051/45, speed control 205, profile velocity master 3, signal flow
            // 203, monitoring 217.
            var technologyApplicationWinderTension = new List<IParameterDialogDescription>();
            // The tension interface is gated by 0x5050/201. The dancer interface is gated by
            // 0x5050/221, so a drive can show one interface without the other.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 201)))
            {
                // This page has the same PdIdWinderInterface id and title as the dancer interface,
                // but the WinderTension control type.
                technologyApplicationWinderTension.Add(new ParameterDialogDescription(
                    PdIdWinderInterface,
                    Resource.PdIdWinderInterface,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderTension.InterfaceControl),
                    technologyApplicationWinderTensionInterface
                ));
            }
            // The tension diameter page is gated by 204, while the dancer one needs 223. Both use
            // 214 for their adaptation child.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 204)))
            {
                var technologyApplicationWinderTensionDiameterCalculation = new List<ParameterDialogDescription>();
                if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 214)))
                {
                    technologyApplicationWinderTensionDiameterCalculation.Add(new ParameterDialogDescription(
                        PdIdWinderDiameterAdaptation,
                        Resource.PdIdWinderDiameterAdaptation,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Winder.SetDiameterApadtionCurve)
                    ));
                }
                if (technologyApplicationWinderTensionDiameterCalculation.Count == 0)
                {
                    technologyApplicationWinderTensionDiameterCalculation = null;
                }
                // The id and title are the dancer's PdIdWinderDancerDiameterCalculation. Only the
                // DiameterCalculationTension type marks this as the tension page.
                technologyApplicationWinderTension.Add(new ParameterDialogDescription(
                    PdIdWinderDancerDiameterCalculation,
                    Resource.PdIdWinderDancerDiameterCalculation,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderTension.DiameterCalculationTension),
                    technologyApplicationWinderTensionDiameterCalculation
                ));
            }
            // Jog uses the same 0x5050/202 test and the same Winder control type as in the dancer
            // subtree.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 202)))
            {
                technologyApplicationWinderTension.Add(new ParameterDialogDescription(
                    PdIdWinderJog,
                    Resource.PdIdWinderJog,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Winder.ManualLineJogging)
                ));
            }
            // Friction compensation needs 0x5050/213. Each of its two sub-pages needs its own
            // parameter, 211 or 212. If neither exists, the children are null but the page is
            // still added.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 213)))
            {
                // The two sub-pages keep this order: friction identification (211) before friction
                // curve (212).
                var technologyApplicationWinderTensionFrictionCompensation = new List<ParameterDialogDescription>();
                if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 211)))
                {
                    technologyApplicationWinderTensionFrictionCompensation.Add(new ParameterDialogDescription(
                        PdIdWinderTensionFrictionIdentification,
                        Resource.PdIdWinderTensionFrictionIdentification,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderTension.FrictionIdentification)
                    ));
                }
                // Example: with 213 and 212 but no 211, the friction compensation page has only
                // the curve child.
                if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 212)))
                {
                    technologyApplicationWinderTensionFrictionCompensation.Add(new ParameterDialogDescription(
                        PdIdWinderTensionFrictionCurve,
                        Resource.PdIdWinderTensionFrictionCurve,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderTension.FrictionCurve.FrictionCurveControl)
                    ));
                }
                if (technologyApplicationWinderTensionFrictionCompensation.Count == 0)
                {
                    technologyApplicationWinderTensionFrictionCompensation = null;
                }
                technologyApplicationWinderTension.Add(new ParameterDialogDescription(
                    PdIdWinderTensionFrictionCompensation,
                    Resource.PdIdWinderTensionFrictionCompensation,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderTension.FrictionCompensation),
                    technologyApplicationWinderTensionFrictionCompensation
                ));
            }
            // The tension control loop page needs 0x5050/209. The tension characteristic sub-page
            // also needs 0x5050/208.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 209)))
            {
                // Becomes null below when 208 is absent, the same as the other sub-lists.
                var technologyApplicationWinderTensionTensionChars = new List<ParameterDialogDescription>();
                if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 208)))
                {
                    technologyApplicationWinderTensionTensionChars.Add(new ParameterDialogDescription(
                        PdIdWinderTensionTensionChars,
                        Resource.PdIdWinderTensionTensionChars,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderTension.TensionCharacteristic)
                    ));
                }
                if (technologyApplicationWinderTensionTensionChars.Count == 0)
                {
                    technologyApplicationWinderTensionTensionChars = null;
                }
                // The tension characteristic is the only possible child of the control loop page.
                technologyApplicationWinderTension.Add(new ParameterDialogDescription(
                    PdIdWinderTensionControlLoop,
                    Resource.PdIdWinderTensionControlLoop,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderTension.TensionControlLoop),
                    technologyApplicationWinderTensionTensionChars
                ));
            }
            // Same 0x5050/206 test and Winder type as dancer inertia.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 206)))
            {
                technologyApplicationWinderTension.Add(new ParameterDialogDescription(
                    PdIdWinderInertia,
                    Resource.PdIdWinderInertia,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Winder.IdentificationOfMomentOfInertia)
                ));
            }
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 207)))
            {
                technologyApplicationWinderTension.Add(new ParameterDialogDescription(
                    PdIdWinderAcceleration,
                    Resource.PdIdWinderAcceleration,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Winder.AccelerationCompensation)
                ));
            }
            // Same 0x5051/45 test as the dancer length counter, with the WinderTension type.
            if (ExistsParameter(device, new IndexId(0x5051, 45)))
            {
                technologyApplicationWinderTension.Add(new ParameterDialogDescription(
                    PdIdWinderTensionLenghtCounterAndLandingCalculator,
                    Resource.PdIdWinderTensionLenghtCounterAndLandingCalculator,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderTension.LengthCounterAndLandingCalculator)
                ));
            }
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 205)))
            {
                technologyApplicationWinderTension.Add(new ParameterDialogDescription(
                    PdIdWinderSpeedControl,
                    Resource.PdIdWinderSpeedControl,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Winder.SpeedControlGainAdaption)
                ));
            }
            // Subindex 3 here, not 4 as in the dancer subtree.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 3)))
            {
                technologyApplicationWinderTension.Add(new ParameterDialogDescription(
                    PdIdWinderTensionProfileVelocityMaster,
                    Resource.PdIdWinderTensionProfileVelocityMaster,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderTension.ProfileVelocityMaster)
                ));
            }
            // Tension signal flow is gated by 203 and monitoring below by 217.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 203)))
            {
                technologyApplicationWinderTension.Add(new ParameterDialogDescription(
                    PdIdWinderTensionSignalFlow,
                    Resource.PdIdWinderTensionSignalFlow,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderTension.SignalFlow)
                ));
            }
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5050", 16), 217)))
            {
                technologyApplicationWinderTension.Add(new ParameterDialogDescription(
                    PdIdWinderTensionMonitoring,
                    Resource.PdIdWinderTensionMonitoring,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderTension.MonitoringConfigurationTension)
                ));
            }
            // The tension node can hold up to twelve children, one for each check above.
            var technologyApplicationWinderTensionControl = new ParameterDialogDescription(
                "PdIdTechnologyApplicationWinderTension",
                Strings.PdIdTechnologyApplicationWinderTension,
                typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderTension.WinderTensionControl),
                technologyApplicationWinderTension
            );

            // SyncAndCorrection
            var technologyApplicationSyncAndCorrection = new List<IParameterDialogDescription>();
            // Sync and correction shares index 0x5040 with the electronic gearbox, using 207 to
            // 213 where the gearbox uses 201 to 204. The check order is interface 207, trimming
            // 210, clutching 209, master value 211, tool 213, signal flow 208.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5040", 16), 207)))
            {
                technologyApplicationSyncAndCorrection.Add(new ParameterDialogDescription(
                    PdIdSynchronizeAndCorrectionInterface,
                    Resource.PdIdSynchronizeAndCorrectionInterface,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.SyncAndCorrection.InterfaceControl)
                ));
            }
            // Trimming and position offset (210) is listed second, before clutching (209), so list
            // order does not follow subindex order.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5040", 16), 210)))
            {
                technologyApplicationSyncAndCorrection.Add(new ParameterDialogDescription(
                    PdIdSynchronizeAndCorrectionTrimmingOffset,
                    Resource.PdIdSynchronizeAndCorrectionTrimmingOffset,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.SyncAndCorrection.TrimmingAndPositionOffset)
                ));
            }
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5040", 16), 209)))
            {
                technologyApplicationSyncAndCorrection.Add(new ParameterDialogDescription(
                    PdIdSynchronizeAndCorrectionClutching,
                    Resource.PdIdSynchronizeAndCorrectionClutching,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.SyncAndCorrection.Clutching)
                ));
            }
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5040", 16), 211)))
            {
                technologyApplicationSyncAndCorrection.Add(new ParameterDialogDescription(
                    PdIdSynchronizeAndCorrectionMasterValue,
                    Resource.PdIdSynchronizeAndCorrectionMasterValue,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.SyncAndCorrection.MasterValueCorrection)
                ));
            }
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5040", 16), 213)))
            {
                technologyApplicationSyncAndCorrection.Add(new ParameterDialogDescription(
                    PdIdSynchronizeAndCorrectionTool,
                    Resource.PdIdSynchronizeAndCorrectionTool,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.SyncAndCorrection.ToolCorrection)
                ));
            }
            // Signal flow (208) is checked last and so ends the list.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x5040", 16), 208)))
            {
                technologyApplicationSyncAndCorrection.Add(new ParameterDialogDescription(
                    PdIdSynchronizeAndCorrectionSignalFlow,
                    Resource.PdIdSynchronizeAndCorrectionSignalFlow,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.SyncAndCorrection.SignalFlow)
                ));
            }
            var technologyApplicationSyncAndCorrectionControl = new ParameterDialogDescription(
                "PdIdTechnologyApplicationSyncAndCorrection",
                Strings.PdIdTechnologyApplicationSyncAndCorrection,
                typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.SyncAndCorrection.SyncAndCorrectionControl),
                technologyApplicationSyncAndCorrection
            );

            // CiA402Advanced
            var technologyApplicationCiAAdvanced = new List<ParameterDialogDescription>();

            // Homing under CiA advanced depends on object 0x6098/0. The first-generation homing
            // page depends on 0x500A/70 or 81.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x6098", 16), 0)))
            {
                // Homing is the only possible child of the CiA advanced node. Without 0x6098/0 the
                // node has an empty list.
                technologyApplicationCiAAdvanced.Add(new ParameterDialogDescription(
                    PdIdHoming,
                    Resource.PdIdHoming,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.CiA402Advanced.HomingControl)
                ));
            }

            var technologyApplicationCiAAdvancedControl = new ParameterDialogDescription(
                "PdIdTechnologyApplicationCiAAdvanced",
                Strings.PdIdTechnologyApplicationCiAAdvanced,
                typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.CiA402Advanced.TACiA402AdvancedControl),
                technologyApplicationCiAAdvanced
            );

            // ACDriveProfile
            var technologyApplicationACDriveProfile = new List<IParameterDialogDescription>();
            // 0x5030 is written as a literal here. It is the same value as the
            // Convert.ToUInt16("0x5030", 16) used for speed and table positioning. The interface
            // is at 209 and signal flow at 210.
            if (ExistsParameter(device, new IndexId(0x5030, 209)))
            {
                technologyApplicationACDriveProfile.Add(new ParameterDialogDescription(
                    PdIdACDriveProfileInterface,
                    Resource.PdIdACDriveProfileInterface,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.ACDriveProfile.InterfaceControl)
                ));
            }

            if (ExistsParameter(device, new IndexId(0x5030, 210)))
            {
                technologyApplicationACDriveProfile.Add(new ParameterDialogDescription(
                    PdIdACDriveProfileSignalFlow,
                    Resource.PdIdACDriveProfileSignalFlow,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.ACDriveProfile.SignalFlowControl)
                ));
            }

            var technologyApplicationACDriveProfileControl = new ParameterDialogDescription(
                "PdIdTechnologyApplicationACDriveProfile",
                Strings.PdIdTechnologyApplicationACDriveProfile,
                typeof(Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.ACDriveProfile.ACDriveProfileControl),
                technologyApplicationACDriveProfile
            );

            // Part 40 - Optimizing //////////////////////////////////////////////////////////////////////
            var optimizing = new List<IParameterDialogDescription>();
            // Children of the signal flow page: the mode and control-loop pages that ShowDialog
            // admits, in the order tested below, then the detail dialogs node.
            var detSignalFlow = new List<IParameterDialogDescription>();
            // Children of the detail dialogs node: four interpolation pages, thirteen common
            // pages, and up to three ShowDialog pages inserted at the front and in the middle.
            var detDetailDialogs = new List<IParameterDialogDescription>();

            // Unlike most of the tree, these pages depend on ShowDialog called with the page's own
            // id, not on ExistsParameter. The id tested is the id of the entry added.
            if (ShowDialog(device, PdIdServoControlCiAVelocityMode))
            {
                detSignalFlow.Add(new ParameterDialogDescription(
                    PdIdServoControlCiAVelocityMode,
                    Resource.PdIdServoControlCiAVelocityMode,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.ServoControlCiAVelocityModeControl)
                ));
            }
            if (ShowDialog(device, PdIdServoControlCyclicSyncPositionMode))
            {
                detSignalFlow.Add(new ParameterDialogDescription(
                    PdIdServoControlCyclicSyncPositionMode,
                    Resource.PdIdServoControlCyclicSyncPositionMode,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.ServoControlCyclicSyncPositionModeControl)
                ));
            }
            if (ShowDialog(device, PdIdServoControlCyclicSyncVelocityMode))
            {
                detSignalFlow.Add(new ParameterDialogDescription(
                    PdIdServoControlCyclicSyncVelocityMode,
                    Resource.PdIdServoControlCyclicSyncVelocityMode,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.ServoControlCyclicSyncVelocityModeControl)
                ));
            }
            if (ShowDialog(device, PdIdServoControlCyclicSyncTorqueMode))
            {
                detSignalFlow.Add(new ParameterDialogDescription(
                    PdIdServoControlCyclicSyncTorqueMode,
                    Resource.PdIdServoControlCyclicSyncTorqueMode,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.ServoControlCyclicSyncTorqueModeControl)
                ));
            }
            // The V/f variants of the CiA velocity and cyclic sync velocity modes follow the four
            // servo mode pages.
            if (ShowDialog(device, PdIdVfControlCiAVelocityMode))
            {
                detSignalFlow.Add(new ParameterDialogDescription(
                    PdIdVfControlCiAVelocityMode,
                    Resource.PdIdVfControlCiAVelocityMode,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.VfControlCiAVelocityModeControl)
                ));
            }
            if (ShowDialog(device, PdIdVfControlCyclicSyncVelocityMode))
            {
                detSignalFlow.Add(new ParameterDialogDescription(
                    PdIdVfControlCyclicSyncVelocityMode,
                    Resource.PdIdVfControlCyclicSyncVelocityMode,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.VfControlCyclicSyncVelocityModeControl)
                ));
            }

            // Servo
            if (ShowDialog(device, PdIdServoControlMotorPositionControl))
            {
                // Control-loop pages start here: servo motor position, load position, velocity and
                // torque, then V/f velocity and load position.
                detSignalFlow.Add(new ParameterDialogDescription(
                    PdIdServoControlMotorPositionControl,
                    Resource.PdIdServoControlMotorPositionControl,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.ServoControlMotorPositionControl)

                ));
            }
            if (ShowDialog(device, PdIdServoControlLoadPositionControl))
            {
                detSignalFlow.Add(new ParameterDialogDescription(
                    PdIdServoControlLoadPositionControl,
                    Resource.PdIdServoControlLoadPositionControl,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.ServoControlLoadPositionControl)
                ));
            }
            if (ShowDialog(device, PdIdServoControlVelocityControl))
            {
                detSignalFlow.Add(new ParameterDialogDescription(
                    PdIdServoControlVelocityControl,
                    Resource.PdIdServoControlVelocityControl,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.ServoControlVelocityControl)
                ));
            }
            if (ShowDialog(device, PdIdServoControlTorqueControl))
            {
                detSignalFlow.Add(new ParameterDialogDescription(
                    PdIdServoControlTorqueControl,
                    Resource.PdIdServoControlTorqueControl,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.ServoControlTorqueControl)
                ));
            }

            //V/f
            if (ShowDialog(device, PdIdVfControlVelocityControl))
            {
                detSignalFlow.Add(new ParameterDialogDescription(
                    PdIdVfControlVelocityControl,
                    Resource.PdIdVfControlVelocityControl,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.VfControlVelocityControl)
                 ));
            }
            if (ShowDialog(device, PdIdVfControlLoadPositionControl))
            {
                detSignalFlow.Add(new ParameterDialogDescription(
                    PdIdVfControlLoadPositionControl,
                    Resource.PdIdVfControlLoadPositionControl,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.VfControlLoadPositionControl)
                ));
            }

            // This is the same parameter ShowDialog uses to choose between the mode pages and the
            // control-loop pages. When it exists, the interpolation pages named after control
            // loops are used. Otherwise the pages named after cyclic sync modes are used.
            if (ExistsParameter(device, new IndexId(Convert.ToUInt16("0x500A", 16), 91)))
            {
                // The control-loop set holds load position/velocity, motor position, torque and
                // V/f interpolation pages, at indices 0 to 3 before any insert.
                detDetailDialogs.AddRange(new List<IParameterDialogDescription>
                {
                    new ParameterDialogDescription(
                        PdIdInterpolationLoadPositionVelocityControl,
                        Resource.PdIdInterpolationLoadPositionVelocityControl,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.InterpolationLoadPositionVelocityControl)
                    ),
                    new ParameterDialogDescription(
                        PdIdInterpolationMotorPositionControl,
                        Resource.PdIdInterpolationMotorPositionControl,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.InterpolationMotorPositionControl)
                    ),
                    new ParameterDialogDescription(
                        PdIdInterpolationTorqueControl,
                        Resource.PdIdInterpolationTorqueControl,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.InterpolationTorqueControl)
                    ),
                    new ParameterDialogDescription(
                        PdIdInterpolationVFControl,
                        Resource.PdIdInterpolationVFControl,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.InterpolationVfControl)
                    )

                });
            }
            else
            {
                // The mode set holds cyclic sync velocity, position and torque, and interpolation
                // velocity, at indices 0 to 3 before any insert.
                detDetailDialogs.AddRange(new List<IParameterDialogDescription>
                {
                   new ParameterDialogDescription(
                        PdIdInterpolationCyclicSyncVelocityMode,
                        Resource.PdIdInterpolationCyclicSyncVelocityMode,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.InterpolationCyclicSyncVelocityModeControl)
                    ),
                    new ParameterDialogDescription(
                        PdIdInterpolationCyclicSyncPositionMode,
                        Resource.PdIdInterpolationCyclicSyncPositionMode,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.InterpolationCyclicSyncPositionModeControl)
                    ),
                    new ParameterDialogDescription(
                        PdIdInterpolationCyclicSyncTorqueMode,
                        Resource.PdIdInterpolationCyclicSyncTorqueMode,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.InterpolationCyclicSyncTorqueModeControl)
                    ),
                    new ParameterDialogDescription(
                        PdIdInterpolationVelocity,
                        Resource.PdIdInterpolationVelocity,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.InterpolationVelocityControl)
                    )
                });
            }

            // These detail pages are added for every drive, whichever interpolation set was chosen
            // above.
            detDetailDialogs.AddRange(new List<IParameterDialogDescription>
            {

                new ParameterDialogDescription(
                    PdIdSpeedRangeLimitation,
                    Resource.PdIdSpeedRangeLimitation,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.SpeedRangeLimitationControl)
                ),
                new ParameterDialogDescription(
                    PdIdSpeedLimitation,
                    Resource.PdIdSpeedLimitation,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.SpeedLimitationControl)
                ),
                new ParameterDialogDescription(
                    PdIdTorqueLimitation,
                    Resource.PdIdTorqueLimitation,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.TorqueLimitationControl)
                ),
                new ParameterDialogDescription(
                    PdIdCurrentLimitation,
                    Resource.PdIdCurrentLimitation,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.CurrentLimitationControl)
                ),
                new ParameterDialogDescription(
                    PdIdOscillationDamping,
                    Resource.PdIdOscillationDamping,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.OscillationDampingControl)
                ),
                new ParameterDialogDescription(
                    PdIdMotorPositionController,
                    Resource.PdIdMotorPositionController,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.PositionControllerControl)
                ),
                new ParameterDialogDescription(
                    PdIdSpeedController,
                    Resource.PdIdSpeedController,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.SpeedControllerControl)
                ),

                new ParameterDialogDescription(
                    PdIdVfCharacteristic,
                    Resource.PdIdVfCharacteristic,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.VfCharacteristicControl)
                ),

                new ParameterDialogDescription(
                    PdIdFieldOrientedControlAsm,
                    Resource.PdIdFieldOrientedControlAsm,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.FieldOrientedControlAsmControl)
                ),
                new ParameterDialogDescription(
                    PdIdMotorModelAsm,
                    Resource.PdIdMotorModelAsm,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.MotorModelAsm)
                ),

                new ParameterDialogDescription(
                    PdIdFieldOrientedControlSm,
                    Resource.PdIdFieldOrientedControlSm,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.FieldOrientedControlSmControl)
                ),
                new ParameterDialogDescription(
                    PdIdMotorModelSm,
                    Resource.PdIdMotorModelSm,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.MotorModelSm)
                ),
                new ParameterDialogDescription(
                    PdIdPwmDcBrakingFlyingRestart,
                    Resource.PdIdPwmDcBrakingFlyingRestart,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.PwmDcBrakingFlyingRestartControl)
                )});
            // Before any insert the detail list holds 4 + 13 = 17 entries. With both ramp pages
            // and the torque offset page it holds 20.
            if (ShowDialog(device, PdIdRampFunctionVelocity1))
            {
                // Both ramp pages and the torque offset page use the same ShowDialog condition, so
                // all three are inserted or none is. Index 0 puts this page at the head of the
                // detail list.
                detDetailDialogs.Insert(0,
                    new ParameterDialogDescription(
                        PdIdRampFunctionVelocity1,
                        Resource.PdIdRampFunctionVelocity1,
                        typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.RampFunctionVelocity1Control)
                    ));
            }
            if (ShowDialog(device, PdIdRampFunctionVelocity2))
            {
                // Index 1 holds the intended place only because the page above is always inserted
                // together with this one. If this page were shown alone, it would land after the
                // first interpolation page instead.
                detDetailDialogs.Insert(1, new ParameterDialogDescription(
                               PdIdRampFunctionVelocity2,
                               Resource.PdIdRampFunctionVelocity2,
                               typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.RampFunctionVelocity2Control)
                           ));
            }

            if (ShowDialog(device, PdIdInterpolationTorqueOffset))
            {
                // When this runs, the else branch above has filled the list, and both ramp pages
                // are at 0 and 1. The list is then Ramp1 0, Ramp2 1, CyclicSyncVelocity 2,
                // CyclicSyncPosition 3, CyclicSyncTorque 4, InterpolationVelocity 5. Index 5
                // places the torque offset page between the cyclic torque page and the
                // interpolation velocity page. Changing the order of the entries above shifts this
                // position.
                detDetailDialogs.Insert(5,
                    new ParameterDialogDescription(
                               PdIdInterpolationTorqueOffset,
                               Resource.PdIdInterpolationTorqueOffset,
                               typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.InterpolationTorqueOffsetControl)
                           ));
            }

            // The detail pages always come last under the signal-flow page, after whichever mode
            // or control-loop pages passed ShowDialog.
            detSignalFlow.Add(
                    new ParameterDialogDescription(
                       PdIdDetailDialogs,
                       Resource.PdIdDetailDialogs,
                       typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.DetailDialogsControl),
                       detDetailDialogs,
                        false
                    )
                 );

            // The signal flow page is the only child of the Optimizing node. It carries all mode,
            // control-loop and detail pages collected above.
            optimizing.Add(
                new ParameterDialogDescription(
                    "PdIdSignalFlow",
                    Resource.PdIdSignalFlow,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.SignalFlow.SignalFlowControl),
                    detSignalFlow)
            );

            // The Optimizing node is appended as the last first-level node for every drive,
            // without a ShowDialog test.
            var optimizingControl = new ParameterDialogDescription(
                "PdIdOptimizing",
                Resource.PdIdOptimizing,
                typeof(Lanrovel.ParameterDialogs.Devicei900.Optimizing.OptimizingControl),
                optimizing
            );

            // Device //////////////////////////////////////////////////////////////////////////////////////
            var firstLevelDialogs = new List<ParameterDialogDescription>()
            {

                new ParameterDialogDescription(
                    "PdIdBasicSetup",
                    Resource.PdIdBasicSetup,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Basic.BasicControl),
                    result
                ),
                new ParameterDialogDescription(
                    "PdIdCommunication",
                    Resource.PdIdCommunication,
                    typeof(Lanrovel.ParameterDialogs.Devicei900.Communication.CommunicationControl),
                    fieldBusDialogs
                )

            };
            // The Motion node's control type depends on 0x500D/5, the same parameter that chose
            // which pages went into motion above.
            if (ShowDialog(device, "PdIdMotion"))
            {
                // The motion list is never empty here. The advanced branch holds one Limits page,
                // and the other branch always adds Limits. ShowDialog decides only whether the
                // node appears, not its children.
                firstLevelDialogs.AddRange(
                    new List<ParameterDialogDescription>()
                    {
                       new ParameterDialogDescription(
                            "PdIdMotion",
                            Resource.PdIdMotion,
                            ExistsParameter(device, new IndexId(Convert.ToUInt16("0x500D", 16), 5)) ? typeof(Lanrovel.ParameterDialogs.Devicei900.MotionCiAAdvanced.MotionControl) :
                                                        typeof(Lanrovel.ParameterDialogs.Devicei900.Motion.BasicMotionControl),
                            motion
                       )
                    }
                );
            }
            // The order of these checks fixes the order of the technology application nodes in the
            // tree. GetMainDialogs and GetFirstTechnologyApplication test the same ids in the same
            // order.
            if (ShowDialog(device, "PdIdTechnologyApplicationSpeedControl"))
            {
                // When allowed, speed is the first technology node, right after Motion, or right
                // after Communication when there is no Motion node.
                firstLevelDialogs.Add(technologyApplicationSpeedControl);
            }
            if (ShowDialog(device, "PdIdTechnologyApplicationTablePositioning"))
            {
                firstLevelDialogs.Add(technologyApplicationTablePositioningControl);
            }
            if (ShowDialog(device, "PdIdTechnologyApplicationElectronicGearbox"))
            {
                firstLevelDialogs.Add(technologyApplicationElectronicGearboxControl);
            }
            // Dancer and tension are separate nodes. A drive that ShowDialog allows for both gets
            // both, each with its own subtree built above.
            if (ShowDialog(device, "PdIdTechnologyApplicationWinderDancer"))
            {
                firstLevelDialogs.Add(technologyApplicationWinderDancerControl);
            }
            if (ShowDialog(device, "PdIdTechnologyApplicationWinderTension"))
            {
                firstLevelDialogs.Add(technologyApplicationWinderTensionControl);
            }
            if (ShowDialog(device, "PdIdTechnologyApplicationSyncAndCorrection"))
            {
                firstLevelDialogs.Add(technologyApplicationSyncAndCorrectionControl);
            }
            // The CiA advanced node is added with its homing list, which may be empty.
            if (ShowDialog(device, "PdIdTechnologyApplicationCiAAdvanced"))
            {
                firstLevelDialogs.Add(technologyApplicationCiAAdvancedControl);
            }
            if (ShowDialog(device, "PdIdTechnologyApplicationACDriveProfile"))
            {
                // When allowed, the AC drive profile is the last technology node before
                // Optimizing.
                firstLevelDialogs.Add(technologyApplicationACDriveProfileControl);
            }
            // Optimizing is always the last first-level node.
            firstLevelDialogs.AddRange(new List<ParameterDialogDescription>() {
                optimizingControl
            });

            // The tree is Basic setup, Communication, optional Motion, each technology application
            // that passes ShowDialog, then Optimizing.
            return firstLevelDialogs;
        }

    }
}

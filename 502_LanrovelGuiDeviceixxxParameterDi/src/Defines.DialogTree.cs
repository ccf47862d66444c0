/*
 * Builds the tree of parameter dialog pages for a device. ActuatingSpeedOverview fills one list of
 * ParameterDialogDescription per group, each entry giving an id, a resource title, the page's
 * control type and, for a group, its list of children, and then nests these lists under one root
 * overview description. Which pages appear, and where, depends on the device: most optional pages
 * are added only when ExistsParameter finds a given IndexId, and others depend on
 * ExistsParameterValue, device family checks, the fieldbus type or services from SystemManager.
 * Each child list is complete before the description that holds it is created, and the order of
 * the Add and Insert calls sets the order of the entries in every list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.AccDecAndFreqLimits;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.ActuatingSpeedOverview;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.AccDecNo2Selection;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.AdvMotSetup;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.Advanced;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.AnalogInput;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.AnalogOutput;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.Basic;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalInput;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.EncoderInterface;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.EncoderSetup;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.LossOfLoadDetection;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.MotorControl;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.DualRating;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.FaultReactConfig;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.FrequencyThreshold;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.FunctionAndIo;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.LineVoltage;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.MainsFailureControl;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.MotorBrakeControl;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.MotorControlOptimization;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.MotorProtection;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.MotorRotationalDirection;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.OpFixedFreqVarVoltage;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.OscillationDamping;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.OverridePofWeak;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.PositionCounter;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.ProcessController;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.Protection;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.AnalogSignalScaling;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.QuickStop;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.SShapedRamps;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.Sequencer;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.SetpointSelection;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.SkipFrequencies;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.SleepAndRinse;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.SlipCompensation;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.SwitchingFrequency;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.TorqueCtrlFreqLim;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.UserInitTripSel;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.Keypad;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.WlanSetup;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.IoLinkOverview;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs
{
	public partial class Defines
	{
		/// <summary>
		/// Every check below queries the device passed in, so one method gives different trees for
		/// different devices. Each call creates all of its lists anew, and nothing is cached or
		/// shared between calls. Entries without children pass null as the fourth argument, and
		/// every entry passes true as the last one.
		/// </summary>
		public static ParameterDialogDescription ActuatingSpeedOverview(Lanrovel.Model.Device.IDevice device)
		{
			// Children of the basic setup page; basicDialogList passes this list further down. The
			// starting/stopping behaviour page is unconditional and is always the first child, and
			// the pages below are appended after it in the order of the code.
			var ioLinkDialogList = new List<ParameterDialogDescription>
			{

					new ParameterDialogDescription(
						PdIdStartingStoppingBehaviorSetup,
						Resource.PdIdStartingStoppingBehaviorSetup,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.StartingStoppingBehavior.StartingStoppingBehaviorControl),
						null,
						true)
			};

			// The dual rating page comes second, right after starting/stopping behaviour, but only
			// when ExistsParameter finds IndexId(11587, 1). Without it the line voltage page moves
			// up into second place.
			if (ExistsParameter(device, new IndexId(11587, 1)))
			{
				ioLinkDialogList.Add(
					new ParameterDialogDescription(
						PdIdDualRating,
						Resource.PdIdDualRating,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.DualRating.DualRatingControl),
						null, 
						true));
			}

		    // Three unconditional pages that keep this relative order. With dual rating present
		    // they take places three to five; without it they take places two to four.
		    ioLinkDialogList.AddRange(new List<ParameterDialogDescription>
		    {
		        new ParameterDialogDescription(
		            PdIdLineVoltageSetup,
		            Resource.PdIdLineVoltageSetup,
		            typeof (Lanrovel.Gui.Deviceixxx.ParameterDialogs.LineVoltage.LineVoltageControl),
		            null,
		            true),
		        new ParameterDialogDescription(
		            PdIdAccelerationDecelerationAndFrequencyLimits,
		            Resource.PdIdAccelerationDecelerationAndFrequencyLimits,
		            typeof (Lanrovel.Gui.Deviceixxx.ParameterDialogs.AccDecAndFreqLimits.AccDecAndFreqLimitsControl),
		            null,
		            true),
		        new ParameterDialogDescription(
		            PdIdQuickStopSetup,
		            Resource.PdIdQuickStopSetup,
		            typeof (Lanrovel.Gui.Deviceixxx.ParameterDialogs.QuickStop.QuickStopCtrl),
		            null,
		            true)
		    });

			// The S-shaped ramps page sits after quick stop and before monitoring functions, and
			// only when IndexId(10526, 1) exists.
			if (ExistsParameter(device, new IndexId(10526, 1)))
			{
				ioLinkDialogList.AddRange(
					new List<ParameterDialogDescription>
					{
						new ParameterDialogDescription(
							PdIdSShapedRamps,
							Resource.PdIdSShapedRamps,
							typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.SShapedRamps.SShapedRamps),
							null,
							true)
					});
			}

			// The monitoring functions page is unconditional and is always the last basic setup
			// child, because nothing else is added to this list after it.
			ioLinkDialogList.AddRange(
				new List<ParameterDialogDescription>
					        	{
					        		new ParameterDialogDescription(
					        			PdIdMonitoringFunctions, 
										Resource.PdIdMonitoringFunctions,
										typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Basic.MonitoringFunctions.MonitoringFunctionsControl),
										null,
										true)					        		
					        	});

			// Children of the motor control optimization page. The list is built, and the optional
			// entry inserted, before the description that carries it is created, so the list is
			// already complete when it is handed over.
			var motorControlOptimizationDialogList =
				new List<ParameterDialogDescription>
				{
					new ParameterDialogDescription(
						PdIdBoosts, 
						Resource.PdIdBoosts,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Boosts.BoostsControl),
						null,
						true),
					new ParameterDialogDescription(
						PdIdSlipCompensation,
						Resource.PdIdSlipCompensation,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.SlipCompensation.SlipCompensationControl),
						null,
						true),
					new ParameterDialogDescription(
						PdIdOscillationDamping, 
						Resource.PdIdOscillationDamping,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.OscillationDamping.OscillationDampingControl), 
						null,
						true),
					new ParameterDialogDescription(
						PdIdOverridePointOfFieldWeakening, 
						Resource.PdIdOverridePointOfFieldWeakening,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.OverridePofWeak.OverridePointOfFieldWeakeningControl),
						null, 
						true)
				};

			// This uses Insert at index 1 rather than Add, so skip frequencies lands right after
			// boosts. Example: with IndexId(10527, 1) present the order is boosts, skip
			// frequencies, slip compensation, oscillation damping, override point of field
			// weakening; without it the four pages keep the order of the initializer above.
			if (ExistsParameter(device, new IndexId(10527, 1)))
			{
				motorControlOptimizationDialogList.Insert(
					1,
					new ParameterDialogDescription(
						PdIdSkipFrequencies,
						Resource.PdIdSkipFrequencies,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.SkipFrequencies.SkipFrequenciesControl),
						null,
						true));					
			}

			// Children of the motor control page. The V/f shape and rotational direction pages are
			// unconditional and always come first and second.
			var motorControlDialogList =
				new List<ParameterDialogDescription>
						        	{
										new ParameterDialogDescription(
											PdIdVfShapeSelectionAndSetup,
											Resource.PdIdVfShapeSelectionAndSetup,
											typeof (Lanrovel.Gui.Deviceixxx.ParameterDialogs.OperatingModeAndVfShape.VfShapeControl),
											null,
											true),
										new ParameterDialogDescription(
											PdIdRotationalDirectionSetup,
											Resource.PdIdRotationalDirectionSetup,
											typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.MotorRotationalDirection.MotorRotationalDirCtrl),
											null,
											true)
						        	};

			// One switching frequency page is added, always under the same id
			// PdIdSwitchingFrequencySetup and title, and only the control type differs with the
			// device family. IsMotec is checked first, so a device for which both checks hold gets
			// the Motec control.
			if (IsMotec(device))
			{
				motorControlDialogList.Add(
					new ParameterDialogDescription(
						PdIdSwitchingFrequencySetup,
						Resource.PdIdSwitchingFrequencySetup,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.SwitchingFrequency.SwitchingFrequencyMotecControl),
						null,
						true));
			}
			else if (IsProtec(device))
			{
				// This branch is reached only when IsMotec is false, and the Protec control is
				// chosen only then.
				motorControlDialogList.Add(
					new ParameterDialogDescription(
						PdIdSwitchingFrequencySetup,
						Resource.PdIdSwitchingFrequencySetup,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.SwitchingFrequency.SwitchingFrequencyProtecControl),
						null,
						true));				
			}
			else
			{
				// This is the fallback control, used when neither family check holds; it keeps the
				// switching frequency page in third place for every device.
				motorControlDialogList.Add(
					new ParameterDialogDescription(
						PdIdSwitchingFrequencySetup,
						Resource.PdIdSwitchingFrequencySetup,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.SwitchingFrequency.SwitchingFrequencyControl),
						null,
						true));
			}

			// These unconditional pages take places four to six. The optimization page carries
			// motorControlOptimizationDialogList as its children, which makes it a group nested
			// inside the motor control group.
			motorControlDialogList.AddRange(
				new List<ParameterDialogDescription>
						{
							new ParameterDialogDescription(
								PdIdMotorProtection,
								Resource.PdIdMotorProtection,
								typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.MotorProtection.MotorProtectionControl),
								null,
								true),
							new ParameterDialogDescription(
								PdIdMotorControlOptimization,
								Resource.PdIdMotorControlOptimization,
								typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.MotorControlOptimization.MotorControlOptimizationControl),
								motorControlOptimizationDialogList,
								true),
							new ParameterDialogDescription(
								PdIdAdvancedMotorSetup,
								Resource.PdIdAdvancedMotorSetup,
								typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.AdvMotSetup.AdvMotSetupControl),
								null,
								true)
						});

			// When IndexId(10568, 1) exists, torque control frequency limits comes last, after
			// advanced motor setup, because it is appended after the AddRange above.
			if (ExistsParameter(device, new IndexId(10568, 1)))
			{
				motorControlDialogList.Add(
					new ParameterDialogDescription(
						PdIdTorqueCtrlFreqLim,
						Resource.PdIdTorqueCtrlFreqLim,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.TorqueCtrlFreqLim.TorqueCtrlFreqLimControl),
						null,
						true));
			}
			
			// Children of the function and I/O page, whose own control is FuncAndIoGridView. These
			// five pages are unconditional and keep this order. DcBrakeManualActivationControl is
			// a ParameterDialogBase subclass with no members, so that entry shows a page that has
			// only the base class behaviour.
			var functionAndIoDialogList =
				new List<ParameterDialogDescription>
						        	{
										new ParameterDialogDescription(
											PdIdInhibitingStartingStoppingQuickStopRotationalDirectionSetup, 
											Resource.PdIdInhibitingStartingStoppingQuickStopRotationalDirectionSetup,
											typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.InhibitStartStop.InhibitingStartingStoppingControl),
											null,
											true),
										new ParameterDialogDescription(
											PdIdSetpointSelection, 
											Resource.PdIdSetpointSelection, 
											typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.SetpointSelection.SetpointSelectionControl), 
											null, 
											true),
										new ParameterDialogDescription(
											PdIdFaultResetSetup,
											Resource.PdIdFaultResetSetup, 
											typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.FaultReset.FaultResetSetupControl),
											null,
											true),
										new ParameterDialogDescription(
											PdIdDcBrakeManualActivation,
											Resource.PdIdDcBrakeManualActivation, 
											typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.DcBrakeManualActivation.DcBrakeManualActivationControl),
											null,
											true),
										new ParameterDialogDescription(
											PdIdAccelerationDecelerationNo2Selection,
											Resource.PdIdAccelerationDecelerationNo2Selection, 
											typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.AccDecNo2Selection.AccDecNo2SelectionControl),
											null,
											true)
						        	};

			// User-initiated trip selection becomes the sixth child only when IndexId(9777, 43)
			// exists. The frequency threshold page follows it in either case.
			if (ExistsParameter(device, new IndexId(9777, 43)))
			{
				functionAndIoDialogList.Add(new ParameterDialogDescription(
					PdIdUserInitiatedTripSelection,
					Resource.PdIdUserInitiatedTripSelection,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.UserInitTripSel.UserInitTripSelControl),
					null,
					true));
			}

			// This page is unconditional, so it is the sixth or seventh child depending on the
			// check above.
			functionAndIoDialogList.Add(new ParameterDialogDescription(
					PdIdFrequencyThresholdSetup,
					Resource.PdIdFrequencyThresholdSetup,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.FrequencyThreshold.FrequencyThresholdControl),
					null,
					true));

			// The same IndexId(9776, 10) is tested here with one sense and in two later checks
			// with the opposite sense. For any given answer from ExistsParameter, only one layout
			// is built: either the combined input and output page, or the separate digital input
			// and digital output pages.
			if (ExistsParameter(device, new IndexId(9776, 10)))
			{
				functionAndIoDialogList.AddRange(
					new List<ParameterDialogDescription>
					        	{
					        		new ParameterDialogDescription(
					        			PdIdInputAndOutputConfiguration,
					        			Resource.PdIdInputAndOutputConfiguration,
					        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.InputAndOutput.InputAndOutputControl),
					        			null,
					        			true)
					        	});
			}

            // This is the complement of the check above, so the digital input page takes the place
            // the combined page would otherwise hold.
            if (!ExistsParameter(device, new IndexId(9776, 10)))
            {
                functionAndIoDialogList.AddRange(
                    new List<ParameterDialogDescription>
					        	{
					        		new ParameterDialogDescription(
					        			PdIdDigitalInputConfiguration,
					        			Resource.PdIdDigitalInputConfiguration,
					        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalInput.DigitalInputControl),
					        			null,
					        			true)
					        	});
            }

			// Analog input setup is added when either IndexId(9782, 1) or IndexId(9783, 1) exists;
			// the || stops at the first id that is found. It sits between the input page and the
			// digital output page.
			if (ExistsParameter(device, new IndexId(9782, 1)) || ExistsParameter(device, new IndexId(9783, 1)))
			{
				functionAndIoDialogList.AddRange(
					new List<ParameterDialogDescription>
					        	{
					        		new ParameterDialogDescription(
					        			PdIdAnalogInputSetup, 
										Resource.PdIdAnalogInputSetup,
					        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.AnalogInput.AnalogInputControl),
					        			null,
					        			true)					        		
					        	});
			}

			// This is the second half of the separate layout. Example: without IndexId(9776, 10)
			// and with IndexId(9782, 1), the order is digital input, analog input, digital/relay
			// output. With IndexId(9776, 10) present, the order is input and output, then analog
			// input, and no output page follows.
			if (!ExistsParameter(device, new IndexId(9776, 10)))
			{
				functionAndIoDialogList.AddRange(
					new List<ParameterDialogDescription>
					        	{
					        		new ParameterDialogDescription(PdIdDigitalOutputAndRelayOutputConfiguration, 
										Resource.PdIdDigitalOutputAndRelayOutputConfiguration,
					        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalOutput.DigitalOutputControl),
					        			null,
					        			true)
					        	});
			}

			// Analog output setup follows the I/O pages above when IndexId(9785, 1) exists.
			if (ExistsParameter(device, new IndexId(9785, 1)))
			{
				functionAndIoDialogList.AddRange(
					new List<ParameterDialogDescription>
					        	{
					        		new ParameterDialogDescription(
					        			PdIdAnalogOutputSetup,
										Resource.PdIdAnalogOutputSetup,
					        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.AnalogOutput.AnalogOutputControl),
					        			null,
					        			true)
					        	});
			}
			

			// The encoder interface page is added as the last function and I/O child when
			// IndexId(9776, 11) exists. That index is the same one tested with other subindices
			// elsewhere in this method.
			if (ExistsParameter(device, new IndexId(9776, 11)))
			{
				functionAndIoDialogList.Add(
					new ParameterDialogDescription(
						PdIdEncoderInterface,
						Resource.PdIdEncoderInterface,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.EncoderInterface.EncoderInterfaceControl),
						null,
						true));				
			}

			// Children of the advanced page. The list starts empty, and the optional keypad and
			// WLAN pages come first, so the unconditional DC braking page ends up first, second or
			// third.
			var advancedDialogList = new List<ParameterDialogDescription>();

			// The keypad setup page is added only when IndexId(10339, 0) exists.
			if (ExistsParameter(device, new IndexId(10339, 0)))
			{
				advancedDialogList.Add(
					new ParameterDialogDescription(
						PdIdKeypadSetup,
						Resource.PdIdKeypadSetup,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Keypad.KeypadCtrl),
						null,
						true));
			}

			// The WLAN setup page is added only when IndexId(9280, 0) exists, after keypad if both
			// are present.
			if (ExistsParameter(device, new IndexId(9280, 0)))
			{
				advancedDialogList.Add(
				new ParameterDialogDescription(
					PdIdWLanSetup,
					Resource.PdIdWLanSetup,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.WlanSetup.WlanSetupControl),
					null,
					true));
			}

			// This page is unconditional. DcBrakingCtrl is a ParameterDialogBase subclass with no
			// members, so the entry shows a page with only the base class behaviour under this
			// title.
			advancedDialogList.Add(
				new ParameterDialogDescription(
					PdIdDcBrakingSetup,
					Resource.PdIdDcBrakingSetup,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.DcBraking.DcBrakingCtrl),
					null,
					true));

			// Dynamic brake follows DC braking when IndexId(9537, 1) exists.
			if (ExistsParameter(device, new IndexId(9537, 1)))
			{
				advancedDialogList.Add(
					new ParameterDialogDescription(
						PdIdDynamicBrakeSetup,
						Resource.PdIdDynamicBrakeSetup,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.DynamicBrake.DynamicBrakeCtrl),
						null,
						true));
			}

			// Loss of load detection is added when IndexId(16390, 1) exists.
			if (ExistsParameter(device, new IndexId(16390, 1)))
			{
				advancedDialogList.Add(
					new ParameterDialogDescription(
						PdIdLossOfLoadDetection,
						Resource.PdIdLossOfLoadDetection,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.LossOfLoadDetection.LossOfLoadDetectionCtrl),
						null,
						true));
			}

            // Checked next to IndexId(16390, 1) but independently of it, so either page can appear
            // without the other. The type CurrentMonitoringForOverload is a ParameterDialogBase
            // subclass with no members, so this entry gives a page with only the base class
            // behaviour.
            if(ExistsParameter(device,new IndexId(16391,1)))
            {
                advancedDialogList.Add(
                    new ParameterDialogDescription(
                        PdIdCurrentMonitoringForOverload,
                        Resource.PdIdCurrentMonitoringForOverload,
                        typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.CurrentMonitoringForOverload.CurrentMonitoringForOverload),
                        null,
                        true));
            }

			// Access protection requires four conditions in turn: IndexId(8253, 0) exists; an
			// IWriteAccessProtectionManager service is registered; that manager reports a write
			// access protection state for the device; and either no ISecurityService is registered
			// or it reports that the device provides no security functions. If any of them fails,
			// the page is left out and no error is raised.
			if (ExistsParameter(device, new IndexId(8253, 0)))
			{
                var writeAccessProtectionManager =
                    SystemManager.GetService<Engineering.WriteAccessProtection.Contracts.Services.IWriteAccessProtectionManager>();

                // The null check skips the page when GetService returns no manager, instead of
                // calling into a null reference.
                if (writeAccessProtectionManager != null)
                {
                    var hasWriteAccessProtectionState = writeAccessProtectionManager.HasWriteAccessProtectionState(device);
                    if (hasWriteAccessProtectionState)
                    {
                        // The security service is looked up only after a protection state has been
                        // found for the device.
                        var securityService = SystemManager.GetService<Engineering.Security.Contracts.Services.ISecurityService>();
                        // An absent security service counts the same as a device without security
                        // functions, so the page is shown in both cases. Only a registered service
                        // that reports security functions for the device hides it.
                        if (securityService == null || !securityService.ProvidesSecurityFunctions(device))
                        {
                            advancedDialogList.Add(
                                new ParameterDialogDescription(
                                    PdIdAccessProtection,
                                    Resource.PdIdAccessProtection,
                                    typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Protection.WriteAccessProtectionControl),
                                    null,
                                    true));
                        }
                    }
                }

			}
			
			// Multiple parameter set setup is added when IndexId(16454, 0) exists; its control
			// type is ParameterSetChangeoverControl.
			if (ExistsParameter(device, new IndexId(16454, 0)))
			{
				advancedDialogList.Add(
					new ParameterDialogDescription(
						PdIdMultipleParameterSetSetup,
						Resource.PdIdMultipleParameterSetSetup,
                        typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Psco.ParameterSetChangeoverControl),
						null,
						true));
			}

			// Three unconditional pages. They follow the optional protection and parameter set
			// pages and come before the optional pages added below.
			advancedDialogList.AddRange(
				new List<ParameterDialogDescription>
					        	{
					        		new ParameterDialogDescription(
					        			PdIdMotorBrakeControl,
					        			Resource.PdIdMotorBrakeControl,
					        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.MotorBrakeControl.MotorBrakeControl),
					        			null,
					        			true),
					        		new ParameterDialogDescription(
					        			PdIdFlyingStartConfiguration,
					        			Resource.PdIdFlyingStartConfiguration,
					        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.FlyingStartConfiguration.FlyingStartConfigurationControl),
					        			null,
					        			true),
					        		new ParameterDialogDescription(
					        			PdIdFaultReactionConfiguration,
					        			Resource.PdIdFaultReactionConfiguration,
					        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.FaultReactConfig.FaultReactionConfigControl),
					        			null,
					        			true)
					        	});


            // Operation at fixed frequency with variable voltage is added when IndexId(11027, 1)
            // exists.
            if (ExistsParameter(device, new IndexId(11027, 1)))
            {
                advancedDialogList.Add(
                    new ParameterDialogDescription(
                        PdIdOpFixedFreqVarVoltage,
                        Resource.PdIdOpFixedFreqVarVoltage,
                        typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.OpFixedFreqVarVoltage.OpFixedFreqVarVoltageControl),
                        null,
                        true));

          }

            // The position counter page is added when IndexId(11337, 1) exists.
            if (ExistsParameter(device, new IndexId(11337, 1)))
			{
				advancedDialogList.Add(
					new ParameterDialogDescription(
						PdIdPositionCounter,
						Resource.PdIdPositionCounter,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.PositionCounter.PositionCounterControl),
						null,
						true));
			}

			// Encoder setup needs IndexId(9776, 2) to exist and ExistsParameterValue to report
			// value 1, 2 or 3 for it. The value checks run only after the outer check succeeds,
			// and the || stops at the first match. Any other value leaves the page out.
			if (ExistsParameter(device, new IndexId(9776, 2)))
			{
				if (ExistsParameterValue(device, new IndexId(9776, 2), 1) || 
					ExistsParameterValue(device, new IndexId(9776, 2), 2) ||  
					ExistsParameterValue(device, new IndexId(9776, 2), 3))
				{
					advancedDialogList.Add(
					new ParameterDialogDescription(
						PdIdEncoderSetup,
						Resource.PdIdEncoderSetup,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.EncoderSetup.EncoderSetupControl),
						null,
						true));				
				}
			}
			

			// The mains failure control page is added when IndexId(11622, 1) exists.
			if (ExistsParameter(device, new IndexId(11622, 1)))
			{
				advancedDialogList.Add(
					new ParameterDialogDescription(
						PdIdMainsFailureControl,
						Resource.PdIdMainsFailureControl,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.MainsFailureControl.MainsFailureControlControl),
						null,
						true));
			}

			// The emergency mode page is added when IndexId(9777, 55) exists.
			if (ExistsParameter(device, new IndexId(9777, 55)))
			{
				advancedDialogList.Add(
					new ParameterDialogDescription(
						PdIdEmergencyMode,
                        Resource.PdIdEmergencyMode,                        
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.EmergencyMode.EmergencyModeControl),
						null,
						true));
			}

			// Analog signal scaling is the last optional advanced child and is added when
			// IndexId(9812, 1) exists.
			if (ExistsParameter(device, new IndexId(9812, 1)))
			{
				advancedDialogList.Add(
					new ParameterDialogDescription(
						PdIdAnalogSignalScaling,
						Resource.PdIdAnalogSignalScaling,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.AnalogSignalScaling.AnalogSignalScalingControl),
						null,
						true));
			}

			#region HasSequencer
			// The three sequencer pages are built for every device, but the list is attached only
			// when HasSequencer holds further down; otherwise it is dropped.
			var sequencerDialogList =
				new List<ParameterDialogDescription>
				        	{
				        		new ParameterDialogDescription(PdIdSequencerBasicSetup,
				        		     Resource.PdIdSequencerBasicSetup,
				        		     typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Sequencer.BasicSetupControl),
				        		     null,
				        		     true),
				        		new ParameterDialogDescription(PdIdSequencerSequencesSetup, 
				        		     Resource.PdIdSequencerSequencesSetup,
				        		     typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Sequencer.SequencesSetupControl),
				        		     null,
				        		     true),
				        		new ParameterDialogDescription(PdIdSequencerSegmentsSetup, 
				        			 Resource.PdIdSequencerSegmentsSetup,
				        		     typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Sequencer.SegmentsSetupControl),
				        		     null,
				        		     true)
				        	};
			#endregion			

			// Top-level children of the overview. Basic setup, motor control and function and I/O
			// are always the first three, and each carries one of the lists built above. Later
			// top-level pages are appended in the order of the checks below.
			var basicDialogList = new List<ParameterDialogDescription>
					        	{
					        		new ParameterDialogDescription(PdIdBasicSetup, 
					        			Resource.PdIdBasicSetup,
					        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Basic.BasicControl),
					        			ioLinkDialogList,
					        			true),
					        		new ParameterDialogDescription(PdIdMotorControl, 
					        			Resource.PdIdMotorControl,
					        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.MotorControl.MotorControlControl),
					        			motorControlDialogList,
					        			true),
					        		new ParameterDialogDescription(PdIdFunctionAndIoSetup,
					        			Resource.PdIdFunctionAndIoSetup,
										typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.FunctionAndIo.FuncAndIoGridView),
										functionAndIoDialogList,
										true)
					        	};

			// The IO-Link overview page comes fourth when IndexId(9377, 16) exists.
			if (ExistsParameter(device, new IndexId(9377, 16)))
			{
				basicDialogList.Add(
					new ParameterDialogDescription(
						PdIdIoLinkOverviewControl,
						Resource.PdIdIoLinkOverviewControl,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.IoLinkOverview.IoLinkOverviewControl),
						null,
						true));
			}

			#region HasFieldBus
			// At most one fieldbus page is added, chosen by GetFieldBusType. Every case uses the
			// id PdIdFieldbusSetup and a title built from Resource.Fieldbus, " - " and that bus's
			// resource string, so only the title and control type change with the bus. The switch
			// has no default, so a type without a case adds no fieldbus page.
			switch (Lanrovel.Gui.Deviceixxx.ParameterDialogs.Defines.GetFieldBusType(device))
			{
				case FieldbusTypes.CanOpen:
					basicDialogList.Add(
						new ParameterDialogDescription(
							PdIdFieldbusSetup,
							Resource.Fieldbus + " - " + Resource.PdIdCanOpen,
							typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.CanOpen.CanOpenControl),
							null,
							true));
					break;
				case FieldbusTypes.Modbus:
					basicDialogList.Add(
						new ParameterDialogDescription(
							PdIdFieldbusSetup,
							Resource.Fieldbus + " - " + Resource.PdIdModbus,
							typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Modbus.ModbusControl),
							null,
							true));
					break;
				case FieldbusTypes.Profibus:
					basicDialogList.Add(
						new ParameterDialogDescription(
							PdIdFieldbusSetup,
							Resource.Fieldbus + " - " + Resource.PdIdProfibus,
							typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Profibus.ProfibusControl),
							null,
							true));
					break;
				case FieldbusTypes.ProfiNet:
					basicDialogList.Add(
						new ParameterDialogDescription(
							PdIdFieldbusSetup,
							Resource.Fieldbus + " - " + Resource.PdIdProfiNet,
							typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.ProfiNet.ProfiNetControl),
							null,
							true));
					break;
				case FieldbusTypes.EtherCat:
					basicDialogList.Add(
						new ParameterDialogDescription(
							PdIdFieldbusSetup,
							Resource.Fieldbus + " - " + Resource.PdIdEtherCat,
							typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.EtherCat.EtherCatControl),
							null,
							true));
					break;
				case FieldbusTypes.EtherNetIp:
					basicDialogList.Add(
						new ParameterDialogDescription(
							PdIdFieldbusSetup,
							Resource.Fieldbus + " - " + Resource.PdIdEtherNetIp,
							typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.EtherNetIp.EtherNetIpControl),
							null,
							true));
					break;
				case FieldbusTypes.ModbusTcp:
					basicDialogList.Add(
						new ParameterDialogDescription(
							PdIdFieldbusSetup,
							Resource.Fieldbus + " - " + Resource.PdIdModbusTcp,
							typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.ModbusTcp.ModbusTcpControl),
							null,
							true));
					break;
				case FieldbusTypes.PowerLink:
					basicDialogList.Add(
						new ParameterDialogDescription(
							PdIdFieldbusSetup,
							Resource.Fieldbus + " - " + Resource.PdIdPowerLink,
							typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Powerlink.PowerlinkControl),
							null,
							true));
					break;
				case FieldbusTypes.BacNet:
					basicDialogList.Add(
						new ParameterDialogDescription(
							PdIdFieldbusSetup,
							Resource.Fieldbus + " - " + Resource.PdIdBacNet,
							typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.BacNet.BacNetControl),
							null,
							true));
					break;
				// This fieldbus page is separate from the IO-Link overview page added above; both
				// appear when IndexId(9377, 16) exists and the bus type is IoLink.
				case FieldbusTypes.IoLink:
					basicDialogList.Add(
						new ParameterDialogDescription(
							PdIdFieldbusSetup,
							Resource.Fieldbus + " - " + Resource.PdIdIoLink,
							typeof(IoLink.IoLinkControl),
							null,
							true));
					break;
			}
			#endregion

			// Eight positioning pages in a fixed order. They are built for every device but
			// attached only when IndexId(20490, 30) exists.
			var positioningDialogList = new List<ParameterDialogDescription>
			        	{
			        		new ParameterDialogDescription(
			        			PdIdPositioningKinematics,
			        			Resource.PdIdPositioningKinematics,
			        			typeof(Positioning.Kinematics.KinematicsControl),
			        			null,
			        			true),
			        		new ParameterDialogDescription(
			        			PdIdPositioningBasic,
			        			Resource.PdIdPositioningBasic,
			        			typeof(Positioning.Basic.BasicControl),
			        			null,
			        			true),
			        		new ParameterDialogDescription(
			        			PdIdPositioningManualJog,
			        			Resource.PdIdPositioningManualJog,
			        			typeof(Positioning.ManualJog.ManualJogControl),
			        			null,
			        			true),
			        		new ParameterDialogDescription(
			        			PdIdPositioningHoming,
			        			Resource.PdIdPositioningHoming,
			        			typeof(Positioning.Homing.HomingControl),
			        			null,
			        			true),
			        		new ParameterDialogDescription(
			        			PdIdPositioningLimits,
			        			Resource.PdIdPositioningLimits,
			        			typeof(Positioning.Limits.LimitsControl),
			        			null,
			        			true),
			        		new ParameterDialogDescription(
			        			PdIdPositioningInterface,
			        			Resource.PdIdPositioningInterface,
			        			typeof(Positioning.Interface.InterfaceControl),
			        			null,
			        			true),
			        		new ParameterDialogDescription(
			        			PdIdPositioningProfiles,
			        			Resource.PdIdPositioningProfiles,
			        			typeof(Positioning.Profiles.ProfilesControl),
			        			null,
			        			true),
			        		new ParameterDialogDescription(
			        			PdIdPositioningSignalFlow,
			        			Resource.PdIdPositioningSignalFlow,
			        			typeof(Positioning.SignalFlow.SignalFlowControl),
			        			null,
			        			true)
			        	};

			// The positioning group follows the fieldbus page, or the earlier pages when there is
			// none, and carries positioningDialogList.
			if (ExistsParameter(device, new IndexId(20490, 30)))
			{
				basicDialogList.Add(
				new ParameterDialogDescription(
					PdIdPositioning,
					Resource.PdIdPositioning,
					typeof(Positioning.PositioningControl),
					positioningDialogList,
					true));
			}

			// The PLC configuration page is added when IndexId(22544, 1) exists.
			if (ExistsParameter(device, new IndexId(22544, 1)))
			{
				basicDialogList.Add(
				new ParameterDialogDescription(
					PdIdPLCConfiguration,
					Resource.PdIdPLCConfiguration,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.PLCConfiguration.PLCConfigurationControl),
					null,
					true));
			}

			if (ExistsParameter(device, new IndexId(16416, 1)))
			{
				// This list is created inside the branch, so the sleep and rinse page, its only
				// child, exists only when the process controller does.
				var processControllerDialogList = new List<ParameterDialogDescription>
					        	{
					        		new ParameterDialogDescription(
					        			PdIdSleepAndRinseSetup,
					        			Resource.PdIdSleepAndRinseSetup,
					        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.SleepAndRinse.SleepAndRinseControl),
					        			null,
					        			true),
					        	};
				basicDialogList.Add(
				new ParameterDialogDescription(
					PdIdProcessControllerSetup,
					Resource.PdIdProcessControllerSetup,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.ProcessController.ProcessControllerControl),
					processControllerDialogList,
					true));
			}

			// The advanced page is unconditional and comes after the optional positioning, PLC and
			// process controller pages. Its list always holds at least the four unconditional
			// advanced children.
			basicDialogList.Add(
			new ParameterDialogDescription(
				PdIdAdvanced,
				Resource.PdIdAdvanced,
				typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Advanced.AdvancedControl),
				advancedDialogList,
				true));

			// Only here does sequencerDialogList become part of the tree; the sequencer group
			// follows the advanced page.
			if (HasSequencer(device))
			{
				basicDialogList.Add(
				new ParameterDialogDescription(
					PdIdSequencer,
					Resource.PdIdSequencer,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Sequencer.SequencerControl),
					sequencerDialogList,
					true));
			}

			// The optimizing page gets one child, the CiA velocity mode group. That group's
			// children are collected in cia402DialogList by the six blocks below.
			var optimizingDialogList = new List<ParameterDialogDescription>();
			var cia402DialogList = new List<ParameterDialogDescription>();

			#region automationInterface

			#region cia402Interface
			// Each of the six blocks adds one control mode group when ExistsParameterValue reports
			// its value, 2, 3, 4, 6, 7 or 8, for IndexId(11264, 0). The blocks are independent, so
			// several groups can be added, and they appear in value order. Each block builds its
			// own local dialogList.
			if (ExistsParameter(device, new IndexId(11264, 0)) && 
				ExistsParameterValue(device, new IndexId(11264, 0), 2))
			{
				// The ramp function child uses a string literal as its id, made of the shared ramp
				// function name plus this group's suffix. RampFunctionCtrl appears in all six
				// groups, and these differing ids keep the entries apart when several groups are
				// added.
				var dialogList = new List<ParameterDialogDescription>
				        	{
				        		new ParameterDialogDescription(
				        			"PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunctionServoControlScAsm",
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunction,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.RampFunctionCtrl),
				        			null,
				        			true),
				        		new ParameterDialogDescription(
				        			PdIdSignalFlowCiAVelocityModeServoControlScAsmFieldOrientedControl, 
									Resource.PdIdSignalFlowCiAVelocityModeServoControlScAsmFieldOrientedControl,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.ServoCtrlScAsm.FieldOrientedControl),
				        			null,
				        			true)
				        	};

				cia402DialogList.Add(
				new ParameterDialogDescription(
					PdIdSignalFlowCiAVelocityModeServoControl,
					Resource.PdIdSignalFlowCiAVelocityModeServoControl,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.ServoCtrlScAsm.ServoCtrlScAsmCtrl),
					dialogList,
					true));
			}

			if (ExistsParameter(device, new IndexId(11264, 0)) &&
				ExistsParameterValue(device, new IndexId(11264, 0), 3))
			{
				// Same pattern for value 3. The ramp function id ends in SlessCtrlSlPsmCtrl, and
				// the field-oriented control comes from the SlessCtrlSlPsm namespace.
				var dialogList = new List<ParameterDialogDescription>
				        	{
				        		new ParameterDialogDescription(
				        			"PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunctionSlessCtrlSlPsmCtrl",
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunction,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.RampFunctionCtrl),
				        			null,
				        			true),
				        		new ParameterDialogDescription(
				        			PdIdSignalFlowCiAVelocityModeSensorLessCtrlSlPsmCtrlFieldOrientedControl, 
									Resource.PdIdSignalFlowCiAVelocityModeServoControlScAsmFieldOrientedControl,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.SlessCtrlSlPsm.FieldOrientedControl),
				        			null,
				        			true)
				        	};

				cia402DialogList.Add(
				new ParameterDialogDescription(
					PdIdSignalFlowCiAVelocityModeSensorLessControl,
					Resource.PdIdSignalFlowCiAVelocityModeSensorLessControl,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.SlessCtrlSlPsm.SlessCtrlSlPsmCtrl),
					dialogList,
					true));
			}
			
			if (ExistsParameter(device, new IndexId(11264, 0)) &&
				ExistsParameterValue(device, new IndexId(11264, 0), 4))
			{
				// Same pattern for value 4. The ramp function id ends in SlessVecSlvc, and the
				// field-oriented control comes from the SlessVecSlvc namespace.
				var dialogList = new List<ParameterDialogDescription>
				        	{
				        		new ParameterDialogDescription(
				        			"PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunctionSlessVecSlvc",
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunction,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.RampFunctionCtrl),
				        			null,
				        			true),
				        		new ParameterDialogDescription(
				        			PdIdSignalFlowCiAVelocityModeSensorLessVecSlvcFieldOrientedControl, 
									Resource.PdIdSignalFlowCiAVelocityModeSlessVecSlvcFieldOrientedControl,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.SlessVecSlvc.FieldOrientedControl),
				        			null,
				        			true)
				        	};

				cia402DialogList.Add(
				new ParameterDialogDescription(
					PdIdSignalFlowCiAVelocityModeSensorLessVector,
					Resource.PdIdSignalFlowCiAVelocityModeSensorLessVector,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.SlessVecSlvc.SlessVecSlvcCtrl),
					dialogList,
					true));
			}

			if (ExistsParameter(device, new IndexId(11264, 0)) &&
				ExistsParameterValue(device, new IndexId(11264, 0), 6))
			{
				// This group is the only one that uses the constant
				// PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunction itself. It has five
				// children: ramp function, speed limitation, Imax controller, V/f characteristic,
				// and PWM/DC braking/flying restart.
				var dialogList = new List<ParameterDialogDescription>
				        	{
				        		new ParameterDialogDescription(
				        			PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunction,
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunction,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.RampFunctionCtrl),
				        			null,
				        			true),
				        		new ParameterDialogDescription(PdIdSignalFlowCiAVelocityModeVfControlOpenLoopSpeedLimitation,
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopSpeedLimitation,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.SpeedLimitCtrl),
				        			null,
				        			true),
				        		new ParameterDialogDescription(
				        			PdIdSignalFlowCiAVelocityModeVfControlOpenLoopImaxController,
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopImaxController,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.ImaxControllerCtrl),
				        			null,
				        			true),
				        		new ParameterDialogDescription(
				        			PdIdSignalFlowCiAVelocityModeVfControlOpenLoopVfCharacteristic,
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopVfCharacteristic,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.VfCharacteristicCtrl),
				        			null,
				        			true),
				        		new ParameterDialogDescription(
				        			PdIdSignalFlowCiAVelocityModeVfControlOpenLoopPwmDcBrakingFlyingRestart,
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopPwmDcBrakingFlyingRestart,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.PwmDcBrFlyRestartCtrl),
				        			null,
				        			true)
				        	};

				cia402DialogList.Add(
				new ParameterDialogDescription(
					PdIdSignalFlowCiAVelocityModeVfControlOpenLoop,
					Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoop,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.VfOpenLoopCtrl),
					dialogList,
					true));
			}

			if (ExistsParameter(device, new IndexId(11264, 0)) &&
				ExistsParameterValue(device, new IndexId(11264, 0), 7))
			{
				// Uses the same five control types as the open-loop group, each under a literal id
				// ending in VfControlClosedLoop, so that when both values are present no id
				// repeats the open-loop group's. The group itself uses VfCtrlClosedLoopCtrl.
				var dialogList = new List<ParameterDialogDescription>
				        	{
				        		new ParameterDialogDescription(
				        			"PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunctionVfControlClosedLoop",
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunction,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.RampFunctionCtrl),
				        			null,
				        			true),
				        		new ParameterDialogDescription(
				        			"PdIdSignalFlowCiAVelocityModeVfControlOpenLoopSpeedLimitationVfControlClosedLoop",
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopSpeedLimitation,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.SpeedLimitCtrl),
				        			null,
				        			true),
				        		new ParameterDialogDescription(
				        			"PdIdSignalFlowCiAVelocityModeVfControlOpenLoopImaxControllerVfControlClosedLoop",
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopImaxController,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.ImaxControllerCtrl),
				        			null,
				        			true),
				        		new ParameterDialogDescription(
				        			"PdIdSignalFlowCiAVelocityModeVfControlOpenLoopVfCharacteristicVfControlClosedLoop",
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopVfCharacteristic,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.VfCharacteristicCtrl),
				        			null,
				        			true),
				        		new ParameterDialogDescription(
				        			"PdIdSignalFlowCiAVelocityModeVfControlOpenLoopPwmDcBrakingFlyingRestartVfControlClosedLoop",
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopPwmDcBrakingFlyingRestart,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.PwmDcBrFlyRestartCtrl),
				        			null,
				        			true)
				        	};

				cia402DialogList.Add(
				new ParameterDialogDescription(
					PdIdSignalFlowCiAVelocityModeVfControlClosedLoop,
					Resource.PdIdSignalFlowCiAVelocityModeVfControlClosedLoop,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlClosedLoop.VfCtrlClosedLoopCtrl),
					dialogList,
					true));
			}

			if (ExistsParameter(device, new IndexId(11264, 0)) &&
				ExistsParameterValue(device, new IndexId(11264, 0), 8))
			{
				// Value 8 group: a ramp function child with its own literal id, plus the
				// field-oriented control from the SLSMPSM namespace.
				var dialogList = new List<ParameterDialogDescription>
				        	{
				        		new ParameterDialogDescription(
				        			"PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunctionSCtrlSlsmPsmCtrl",
				        			Resource.PdIdSignalFlowCiAVelocityModeVfControlOpenLoopRampFunction,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.VfCtrlOpenLoop.RampFunctionCtrl),
				        			null,
				        			true),
				        		new ParameterDialogDescription(
				        			PdIdSignalFlowCiAVelocityModeSLSMPSMCtrlFieldOrientedControl,
									Resource.PdIdSignalFlowCiAVelocityModeSLSMPSMCtrlFieldOrientedControl,
				        			typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.SLSMPSM.FieldOrientedControl),
				        			null,
				        			true)
				        	};

				// This is the last CiA group, so when value 8 is present its entry always comes
				// last in cia402DialogList.
				cia402DialogList.Add(
				new ParameterDialogDescription(
					PdIdSignalFlowCiAVelocityModeSLSMPSM,
					Resource.PdIdSignalFlowCiAVelocityModeSLSMPSM,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.SLSMPSM.SLSMPSMCtrl),
					dialogList,
					true));
			}

			// The CiA velocity mode group is added regardless of the checks above. When no mode
			// value matched, its children list is empty.
			optimizingDialogList.Add(
				new ParameterDialogDescription(
					PdIdSignalFlowCiAVelocityMode,
					Resource.PdIdSignalFlowCiAVelocityMode,
					typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.CiaVelMode),
					cia402DialogList,
					true));
			#endregion //Cia402Interface
			#endregion //automationInterface

			// The optimizing page is left out only for a device where Isi510 is false and Isi410
			// is true. Examples: Isi510 true adds the page whatever Isi410 reports, and both false
			// also adds it.
			if (Isi510(device) || !Isi410(device))
			{
				basicDialogList.Add(
					new ParameterDialogDescription(
						PdIdOptimizing, 
						Resource.PdIdOptimizing,
						typeof(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.OptimizingCtrl),
						optimizingDialogList,
						true));
			}

			// Root of the tree: the overview page, with basicDialogList as its children. The
			// caller receives only this description, and every other list is reached through it.
			return new ParameterDialogDescription(
				PdIdOverview,
				Resource.PdIdOverview,
				typeof (Lanrovel.Gui.Deviceixxx.ParameterDialogs.ActuatingSpeedOverview.ActuatingSpeedOverviewControl),
				basicDialogList,
				true);		
		}
	}
}

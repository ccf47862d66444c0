/*
 * Validates a slave's communication parameters (watchdog, RT class, send clock, reduction ratio,
 * phase) and appends results tagged with the slave GUID. The constructors build a controller model
 * only when the first pdev's interface info has structVersion 3 or higher; the second constructor
 * also attaches the slave model. Validate checks against the controller model first. Two flags
 * from those checks keep the slave model from reporting the same RT class or send clock problem
 * again. The slave checks form an else-if chain, so each call adds at most one slave-side result.
 * The Update calls change model state, so the order of the steps matters.
 */
using PELTELOR.ElreVia.ProfinetIO.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
	internal class CommunicationSettingsValidator : Validator<ISlaveParamters>
	{
		/// <summary>
		/// Stays null when the two-argument constructor is used, and then every slave-side check is
		/// skipped.
		/// </summary>
		private readonly ICommunicationModel slaveCom;
		/// <summary>
		/// Null unless the interface info qualifies; when null, the RT class, send clock and
		/// interval checks against the controller are skipped.
		/// </summary>
		private readonly CommunicationModel controllerCom;

		private Guid slaveGuid = Guid.Empty;

		#region - Constructor -
		internal CommunicationSettingsValidator(PNIOConfig pnConfig, Guid slaveGuid)
		{
			this.slaveGuid = slaveGuid;

			// init controller communication model if parameters are available
			if (pnConfig != null && pnConfig.pdevs.Count > 0 &&
				pnConfig.pdevs[0].interfaceInfo != null && pnConfig.pdevs[0].interfaceInfo.structVersion >= 3)
			{
				// Only the first pdev's interface is used, together with the master's
				// MinDeviceInterval.
				this.controllerCom = new Config.CommunicationModel();
				this.controllerCom.Init(pnConfig.pdevs[0].interfaceInfo, pnConfig.masterConfig.MinDeviceInterval);
			}
		}
		/// <summary>
		/// Chains to the other constructor, so the controller model is built before slaveCom is
		/// assigned.
		/// </summary>
		internal CommunicationSettingsValidator(PNIOConfig pnConfig, Guid slaveGuid, ICommunicationModel slaveCom) : this(pnConfig, slaveGuid)
		{
			this.slaveCom = slaveCom;
		}
		#endregion

		#region - Internal methods -
		internal override void Validate(ISlaveParamters slaveParams, List<ValidationResult> validationResults)
		{
			// watchdog
			if (slaveParams.WatchdogInterval < 3)
			{
				// This runs independently of the models and can add a second DataholdFactor result
				// next to the one from UpdateDataholdFactor below.
				string valRes = ValidationRes.ErrorInvalidWatchdog;
				ValidationResult validationResult = new ValidationResult(this.slaveGuid, valRes, ValidationPos.DataholdFactor, ElreVia.Core.Messages.Severity.Warning);
				validationResults.Add(validationResult);
			}

			bool controllerCheckError = false;
			bool controllerCheckSndError = false;
			if (controllerCom != null)
			{
				// RTClass is stored as a ushort and cast to the enum for lookups.
				if (!controllerCom.SupportedRTClasses.Contains((RT_Class)slaveParams.RTClass))
				{
					controllerCheckError = true;
					string valRes = ValidationRes.ErrorUnsuppRTClassController;
					ValidationResult validationResult = new ValidationResult(slaveGuid, valRes, ValidationPos.RT_Class);
					validationResults.Add(validationResult);
				}
				else
				{
					// The controller model is set to this RT class before its send clock list is
					// read.
					controllerCom.UpdateRTClass((RT_Class)slaveParams.RTClass);
					if (!controllerCom.SendClockValues.Contains(slaveParams.SendClock))
					{
						controllerCheckSndError = true;
						string valRes = ValidationRes.ErrorUnsuppSendClockController;
						ValidationResult validationResult = new ValidationResult(slaveGuid, valRes, ValidationPos.SendClock, ElreVia.Core.Messages.Severity.Warning);
						validationResults.Add(validationResult);
					}
					else if (controllerCom.MinDeviceInterval > slaveParams.SendClock * slaveParams.ReductionRatio)
					{
						// The send interval is SendClock × ReductionRatio; for example, 32 × 2 =
						// 64, which is reported when MinDeviceInterval is 128.
						string valRes = ValidationRes.ErrorSendIntervalController;
						ValidationResult validationResult = new ValidationResult(slaveGuid, valRes, ValidationPos.ReductionRatio);
						validationResults.Add(validationResult);
					}
				}
			}

			if (slaveCom != null)
			{
				// If the controller already rejected the RT class, the slave's UpdateRTClass is
				// not called and the chain moves on to the send clock check.
				if (!controllerCheckError && !slaveCom.UpdateRTClass((RT_Class)slaveParams.RTClass))
				{
					string valRes = ValidationRes.ErrorUnsuppRTClass;
					// RTC3 and RTC4 escalate to Error; every other class is only a Warning.
					var severity = (slaveParams.RTClass == (ushort)RT_Class.RTC3 || slaveParams.RTClass == (ushort)RT_Class.RTC4) ? ElreVia.Core.Messages.Severity.Error : ElreVia.Core.Messages.Severity.Warning;
					ValidationResult validationResult = new ValidationResult(slaveGuid, valRes, ValidationPos.RT_Class, severity);
					validationResults.Add(validationResult);
				}
				else if (!controllerCheckSndError && !slaveCom.UpdateSendClock(slaveParams.SendClock))
				{
					string valRes = ValidationRes.ErrorUnsuppSendClock;
					ValidationResult validationResult = new ValidationResult(slaveGuid, valRes, ValidationPos.SendClock, ElreVia.Core.Messages.Severity.Warning);
					validationResults.Add(validationResult);
				}
				else if (!slaveCom.UpdateReduction(slaveParams.ReductionRatio))
				{
					string valRes = ValidationRes.ErrorUnsuppReduction;
					ValidationResult validationResult = new ValidationResult(slaveGuid, valRes, ValidationPos.ReductionRatio, ElreVia.Core.Messages.Severity.Warning);
					validationResults.Add(validationResult);
				}
				else if (!slaveCom.UpdateDataholdFactor(slaveParams.WatchdogInterval))
				{
					string valRes = ValidationRes.ErrorInvalidWatchdog;
					ValidationResult validationResult = new ValidationResult(slaveGuid, valRes, ValidationPos.DataholdFactor, ElreVia.Core.Messages.Severity.Warning);
					validationResults.Add(validationResult);
				}
				else if (!slaveCom.UpdatePhase(slaveParams.Phase))
				{
					// Phase is reached only when all earlier slave updates succeeded.
					string valRes = ValidationRes.ErrorInvalidPhase;
					ValidationResult validationResult = new ValidationResult(slaveGuid, valRes, ValidationPos.Phase);
					validationResults.Add(validationResult);
				}
			}
		}
		#endregion
	}
}

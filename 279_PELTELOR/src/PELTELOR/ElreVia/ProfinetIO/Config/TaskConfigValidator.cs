/*
 * Validates the bus cycle task. When the controller IP editor is hidden and a bus cycle task is
 * set, only a cyclic task with one of six listed cycle times passes, and each slave is then
 * checked by SlaveComSettingsValidator. Any other task type or cycle time adds one result and
 * returns. When the editor is shown and the CIFX external event flag is set for a cyclic task with
 * a positive cycle time, the check warns if twice the smallest slave send clock, in 31.25 steps,
 * exceeds the cycle time.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
	class TaskConfigValidator : Validator<PNIOConfig>
	{
		internal TaskConfigValidator()
		{
		}

		#region Validator<PNIOConfig> Members

		internal override void Validate(PNIOConfig pnConfig, List<ValidationResult> validationResults)
		{
			if (!pnConfig.configOptions.ShowControllerIPParameterEditor)
			{
				if (pnConfig.masterConfig.busCycleTaskGuid != Guid.Empty)
				{
					Guid useTaskGUID = pnConfig.masterConfig.busCycleTaskGuid;
					Int64 cycleTime = pnConfig.masterConfig.busCycleTime;
					TaskConfig.KindOfTask taskKind = pnConfig.masterConfig.busCycleType;

					string valRes = ValidationRes.ErrorInvalidBusCycleTime;

					// Non-cyclic task types are rejected at once with the same message as an
					// unlisted time.
					if (pnConfig.masterConfig.busCycleType == TaskConfig.KindOfTask.Cyclic)
					{
						switch (pnConfig.masterConfig.busCycleTime)
						{
							case 125:
							case 250:
							case 500:
							case 1000:
							case 2000:
							case 4000:
								// The per-slave send clock, reduction and phase checks run only
								// for accepted cycle times.
								foreach (SlaveConfig conf in pnConfig.slaveDevices)
								{
									SlaveComSettingsValidator validator = new SlaveComSettingsValidator(conf.guid, pnConfig);
									validator.Validate(conf.slaveParams, validationResults);
								}
								break;
							default:
							{
								ValidationResult validationResult = new ValidationResult(useTaskGUID, valRes, ValidationPos.None);
								validationResults.Add(validationResult);
								return;
							}
						}
					}
					else
					{
						ValidationResult validationResult = new ValidationResult(useTaskGUID, valRes, ValidationPos.None);
						validationResults.Add(validationResult);
						return;
					}
				}
			}
			else if( pnConfig.masterConfig.externalEventCIFX == true &&
				pnConfig.masterConfig.busCycleTaskGuid != Guid.Empty &&
				pnConfig.masterConfig.busCycleType == TaskConfig.KindOfTask.Cyclic &&
				pnConfig.masterConfig.busCycleTime > 0 )
			{

				// Starting at 128 caps the minimum, so with no slaves, or with all send clocks at
				// 128 or above, 128 is used.
				UInt16 minSndClock = 128;	// maximum value for send clock

				foreach (SlaveConfig conf in pnConfig.slaveDevices)
				{
					if (conf.slaveParams.SendClock < minSndClock)
						minSndClock = conf.slaveParams.SendClock;
				}

				// For example, a smallest send clock of 32 gives 32 × 31.25 × 2 = 2000, which
				// exceeds a cycle time of 1000 and triggers a warning.
				if ((minSndClock * 31.25 * 2.0) > pnConfig.masterConfig.busCycleTime)
				{
					Guid useTaskGUID = pnConfig.masterConfig.busCycleTaskGuid;
					// The suggested value divides by 1000 and is rounded by Convert.ToUInt16, so
					// 2000 becomes 2.
					UInt16 newBusCycleVal = Convert.ToUInt16((minSndClock * 31.25 * 2.0) / 1000.0);
					string valRes = string.Format(ValidationRes.WarningCriticalBusCycleTimeCIFX, newBusCycleVal);
					ValidationResult validationResult = new ValidationResult(useTaskGUID, valRes, ValidationPos.None, ElreVia.Core.Messages.Severity.Warning);
					validationResults.Add(validationResult);
				}
			}
		}
		#endregion
	}
}

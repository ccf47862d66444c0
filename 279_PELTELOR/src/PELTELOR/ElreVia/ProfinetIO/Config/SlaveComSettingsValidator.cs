using PELTELOR.ElreVia.ProfinetIO.Data;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
	/// <summary>
	/// Checks a device's send clock, reduction ratio and phase against the bus cycle, all in 31.25
	/// us ticks.
	/// </summary>
	class SlaveComSettingsValidator : Validator<ISlaveParamters>
	{
		private Guid slaveGuid;
		private readonly PNIOConfig pnConfig;

		internal SlaveComSettingsValidator(Guid slaveGuid, PNIOConfig pnConfig)
		{
			this.slaveGuid = slaveGuid;
			this.pnConfig = pnConfig;
		}

		internal override void Validate(ISlaveParamters slaveParams, List<ValidationResult> validationResults)
		{
			if (!pnConfig.configOptions.ShowControllerIPParameterEditor && pnConfig.masterConfig.busCycleTaskGuid != Guid.Empty)
			{
				// Converts the bus cycle to ticks, e.g. 1000 us / 31.25 = 32; cycles under 31.25
				// us give 0.
				UInt16 busCycle = (UInt16)(pnConfig.masterConfig.busCycleTime / 31.25);
				UInt16 sendClock = slaveParams.SendClock;
				UInt16 reduction = slaveParams.ReductionRatio;
				UInt16 phase = slaveParams.Phase;

				if (busCycle == 0)
				{
					// Busycycle not correct; already checked with TaskConfigValidation
					//  send clock is not important...
					return;
				}
				// A send clock at or above the bus cycle must be a whole multiple of it, e.g. 64
				// over 32 passes, 48 over 32 fails.
				if (sendClock >= busCycle) // valid send clock larger or equal to bus cycle
				{
					UInt16 modulo = (UInt16)(sendClock % busCycle);
					if (modulo != 0)
					{
						// valid send clock larger than bus cycle
						//  modulo must be 0
						string valRes = string.Format(ValidationRes.ErrorSendClock, (float)(slaveParams.SendClock * 31.25 / 1000.0), (float)(busCycle * 31.25 / 1000.0));

						ValidationResult validationResult = new ValidationResult(slaveGuid, valRes, ValidationPos.SendClock);
						validationResults.Add(validationResult);
					}
				}
				else // send clock is lower than bus cycle
				{
					// The send interval is send clock times reduction, e.g. 8 * 4 = 32 ticks.
					UInt16 cycleTimeByReduction = (UInt16)((sendClock * reduction));
					if (cycleTimeByReduction >= busCycle) // are the sended telegrams send inside the global time interval
					{
						// if yes -> phase must check if the send telegram in link to the Phase or not
						if (phase > 1)
						{
							List<UInt16> AllowedPhases = new List<ushort>();

							// Allowed phases are the 1-based positions whose offset is a whole
							// multiple of the bus cycle, e.g. clock 8, reduction 8, cycle 32 gives
							// phases 1 and 5.
							for (UInt16 i = 0; i < reduction; i++)
							{
								UInt16 phaseFit = (UInt16)(i * sendClock);
								if ((phaseFit % busCycle) == 0)
								{
									AllowedPhases.Add((UInt16)(i + 1));
								}
							}

							if (!AllowedPhases.Contains(phase))
							{
								string allowedString = string.Empty;
								foreach (UInt16 ap in AllowedPhases)
								{
									if (!string.IsNullOrEmpty(allowedString))
									{
										allowedString += ", ";
									}
									allowedString += ap.ToString();
								}

								string valRes = string.Format(ValidationRes.ErrorPhaseBusCycle, allowedString);

								ValidationResult validationResult = new ValidationResult(slaveGuid, valRes, ValidationPos.Phase);
								validationResults.Add(validationResult);
							}
						}
					}
					else
					{
						string valRes = string.Format(ValidationRes.ErrorSendCycle, (float)(cycleTimeByReduction * 31.25 / 1000.0), (float)(busCycle * 31.25 / 1000.0));

						ValidationResult validationResult = new ValidationResult(slaveGuid, valRes, ValidationPos.ReductionRatio);
						validationResults.Add(validationResult);
					}
				}
			}
		}
	}

}

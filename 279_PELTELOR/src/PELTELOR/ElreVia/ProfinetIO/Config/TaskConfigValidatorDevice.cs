/*
 * Checks a device configuration's bus cycle task as part of validation. When a check fails, it
 * appends a ValidationResult with ErrorInvalidBusCycleTime, tied to the task's Guid, to the
 * caller's list. Nothing is added when the controller IP parameter editor is shown or when no bus
 * cycle task is set.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    // check that the bus cycle task is cyclic with a supported cycle time
    class TaskConfigValidatorDevice : Validator<DeviceConfig>
    {
        internal TaskConfigValidatorDevice()
        {
        }

        internal override void Validate(DeviceConfig pnConfig, List<ValidationResult> validationResults)
        {
            // Both gates must hold before any check runs; an empty Guid means no bus cycle task is
            // assigned.
            if (pnConfig.configOptions.ShowControllerIPParameterEditor == false)
                if (pnConfig.busCycleTaskGuid != Guid.Empty)
                {
                    Guid busCycleTaskGuid = pnConfig.busCycleTaskGuid;
                    long busCycleTime = pnConfig.busCycleTime;
                    KindOfTask busCycleType = pnConfig.busCycleType;

                    // The same message is used for a non-cyclic task and for an unsupported time.
                    string pouMessage = ValidationRes.ErrorInvalidBusCycleTime;

                    if (pnConfig.busCycleType != KindOfTask.Cyclic)
                    {
                        ValidationResult validationResult = new ValidationResult(busCycleTaskGuid, pouMessage, ValidationPos.None);
                        validationResults.Add(validationResult);
                    }
                    else
                    {
                        // Only these six values pass, each double the one before. A value such as
                        // 3000 or 100 adds an error.
                        switch (pnConfig.busCycleTime)
                        {
                            case 125:
                            case 250:
                            case 500:
                            case 1000:
                            case 2000:
                            case 4000:
                                break;
                            default:
                                {
                                    ValidationResult validationResult = new ValidationResult(busCycleTaskGuid, pouMessage, ValidationPos.None);
                                    validationResults.Add(validationResult);
                                }
                                break;
                        }
                    }
                }
        }
    }
}

/*
 * Validates a redundant station name and adds at most one result at position StationNameR. It
 * rejects empty names, names that StationNameValidator.CheckStationName refuses, names equal to
 * the controller's main station name, and names already used by another slave that is not
 * excluded. All name comparisons ignore case and use the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
  internal class ControllerSRValidator : Validator<string>
  {
    #region - Fields - 

    private readonly PNIOConfig config;
    private Guid objectGuid;
    private readonly StationNameValidator stationNameValidator;

    #endregion - Fields - 


    #region - Constructor - 

    internal ControllerSRValidator(Guid objectGuid, PNIOConfig pnConfig)
    {
      this.objectGuid = objectGuid;
      config = pnConfig;
      stationNameValidator = new StationNameValidator(objectGuid, pnConfig);
    }

    #endregion - Constructor - 


    #region - Internal methods - 

    internal override void Validate(string stationName, List<ValidationResult> validationResults)
    {
      string valRes = string.Empty;

      if (string.IsNullOrEmpty(stationName))
      {
        valRes = Strings.ErrorStationNameEmpty;
      }
      else if (!StationNameValidator.CheckStationName(stationName))
      {
        valRes = Strings.ErrorStationName;
      }
      else if (string.Compare(config.masterConfig.StationName, stationName, true, CultureInfo.InvariantCulture) == 0)
      {
        // The match ignores case, so "PLC-A" equals "plc-a". The message names the controller's
        // deviceName.
        valRes = string.Format(ValidationRes.ErrorDuplicateStationName, config.deviceName);
      }
      else
      {
        foreach (SlaveConfig slaveDevice in config.slaveDevices)
        {
          // The object's own entry is skipped so it cannot match itself, and excluded slaves are
          // ignored.
          if (slaveDevice.guid != objectGuid)
          {
            if (slaveDevice.exclude)
            {
              continue;
            }

            if (string.Compare(slaveDevice.slaveCom.StationName, stationName, true, CultureInfo.InvariantCulture) == 0)
            {
              valRes = string.Format(ValidationRes.ErrorDuplicateStationName, slaveDevice.deviceName);
              // Only the first conflicting slave is reported.
              break;
            }
          }
        }
      }

      if (!string.IsNullOrEmpty(valRes))
      {
        ValidationResult validationResult = new ValidationResult(objectGuid, valRes, ValidationPos.StationNameR);
        validationResults.Add(validationResult);
      }
    }

    #endregion - Internal methods - 

  }
}

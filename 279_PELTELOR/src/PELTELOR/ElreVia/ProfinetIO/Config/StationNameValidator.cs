using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
  /// <summary>
  /// Validates a station name against syntax rules and uniqueness among the controller and devices.
  /// </summary>
  internal class StationNameValidator : Validator<string>
  {
    #region - Fields - 

    private readonly PNIOConfig config;
    private Guid objectGuid;

    #endregion - Fields - 


    #region - Constructor - 

    internal StationNameValidator(Guid objectGuid, PNIOConfig pnConfig)
    {
      this.objectGuid = objectGuid;
      config = pnConfig;
    }

    #endregion - Constructor - 


    #region - Internal methods - 

    /// <summary>
    /// Only the first problem found is reported; the redundancy-name clash is checked only when all
    /// others pass.
    /// </summary>
    internal override void Validate(string stationName, List<ValidationResult> validationResults)
    {
      // When editing the controller itself, comparing with the controller's own name would always
      // report a duplicate.
      bool editStationName = (objectGuid == config.guid);
      string valRes = string.Empty;

      if (string.IsNullOrEmpty(stationName))
      {
		  valRes = Strings.ErrorStationNameEmpty;//"Name field needs a value";
	  }
      else if (!CheckStationName(stationName))
      {
		valRes = Strings.ErrorStationName;
		}
		else if (!editStationName && string.Compare(config.masterConfig.StationName, stationName, true, CultureInfo.InvariantCulture) == 0)
      {
        valRes = string.Format(ValidationRes.ErrorDuplicateStationName, config.deviceName);
      }
      else
      {
        foreach (SlaveConfig slaveDevice in config.slaveDevices)
        {
          if (slaveDevice.guid != objectGuid)
          {
            if (slaveDevice.exclude)
            {
              continue;
            }

            if (string.Compare(slaveDevice.slaveCom.StationName, stationName, true, CultureInfo.InvariantCulture) == 0)
            {
              valRes = string.Format(ValidationRes.ErrorDuplicateStationName, slaveDevice.deviceName);
              break;
            }
          }
        }
      }

	 if(string.IsNullOrEmpty(valRes))
		{
			// Plc redundancy is active, add validation for station name redundancy.
			if(config.IsPlcRedundancyActive &&
				(string.Compare(config.masterConfig.StationNameR, stationName, true, CultureInfo.InvariantCulture) == 0)
			  )
			{
				valRes = string.Format(ValidationRes.ErrorDuplicateStationNameR, config.deviceName);
			}
		}

		if (!string.IsNullOrEmpty(valRes))
      {
        ValidationResult validationResult = new ValidationResult(objectGuid, valRes, ValidationPos.StationName);
        validationResults.Add(validationResult);
      }
    }

    /// <summary>
    /// Returns true only for a name of at most 80 characters, before and after IDN conversion,
    /// whose labels all pass CheckLabel, which is not an IP address and whose first label is not
    /// "port-" plus 3 digits, optionally plus "-" and 5 digits. Any conversion exception yields
    /// false.
    /// </summary>
    internal static bool CheckStationName(string stationName)
    {
      try
      {
        if (!string.IsNullOrEmpty(stationName))
        {
          // The domain name field may have a maximum of 80 ASCII characters.
          if (stationName.Length > 80)
          {
            return false;
          }

          IdnMapping mapping = new IdnMapping();

          // Convert to punycode
          string punycode = mapping.GetAscii(stationName);

          if (punycode.Length > 80)
          {
            return false;
          }

          // Check each label
          string[] labels = stationName.Split('.');

          if (labels.Length > 0)
          {
            foreach (string label in labels)
            {
              if (!CheckLabel(label))
              {
                return false;
              }
            }

            IPAddress result;
            if (!IPAddress.TryParse(stationName, out result))
            {
              Regex re1 = new Regex(@"^(port-([0-9]){3})$");

              if (!re1.IsMatch(labels[0]))
              {
                Regex re2 = new Regex(@"^(port-([0-9]){3}-([0-9]){5})$");

                if (!re2.IsMatch(labels[0]))
                {
                  return true;
                }
              }
            }
          }
        }
      }
      catch (Exception)
      {
        return false;
      }
      return false;
    }

    /// <summary>
    /// Check the station name visible on display (i.e. with encoding character at beginning of label where nessesary)
    /// </summary>
    internal static bool CheckVisibleStationName(string stationName)
    {
      try
      {
        if (!string.IsNullOrEmpty(stationName))
        {
          // The domain name field may have a maximum of 80 ASCII characters.
          if (stationName.Length > 80)
          {
            return false;
          }

          // Convert to punycode
          string punycode = FormatUtil.EncodeStationname(stationName);

          if (punycode.Length > 80)
          {
            return false;
          }

          // Check each label
          string[] labels = punycode.Split('.');

          if (labels.Length > 0)
          {
            foreach (string label in labels)
            {
              if (!CheckLabel(label))
              {
                return false;
              }
            }

            IPAddress result;
            if (!IPAddress.TryParse(stationName, out result))
            {
              Regex re1 = new Regex(@"^(port-([0-9]){3})$");

              if (!re1.IsMatch(labels[0]))
              {
                Regex re2 = new Regex(@"^(port-([0-9]){3}-([0-9]){5})$");

                if (!re2.IsMatch(labels[0]))
                {
                  return true;
                }
              }
            }
          }
        }
      }
      catch (Exception)
      {
        return false;
      }
      return false;
    }

    /// <summary>
    /// Accepts a plain ASCII label of 1 to 63 letters, digits and hyphens, or an "xn--" label of at
    /// most 59 characters whose decoded form differs in length from its suffix and neither starts
    /// nor ends with a hyphen.
    /// </summary>
    private static bool CheckLabel(string label)
    {
      // Between 1 and 63 ASCII characters long
      // Cannot start or end with a hyphen [-]
      // Only a-z, A-Z, 0-9, and hyphen allowed

      if (!string.IsNullOrEmpty(label) && !label.StartsWith("-") && !label.EndsWith("-"))
      {
        bool startsWithxnhyphen = label.StartsWith("xn--");
        if (startsWithxnhyphen)
        {
          // This label is an alabel

          if (label.Length > 4)
          {
            string ulabel = label.Substring(4);

            IdnMapping mapping = new IdnMapping();

            // Convert label to a U-Label
            string punycode = mapping.GetUnicode(label);

            // A decoded length equal to the suffix length is taken to mean the suffix was not real
            // punycode, so the label is rejected.
            bool conversionLengthDiff = (punycode.Length != ulabel.Length);

            if (conversionLengthDiff && !punycode.StartsWith("-") && !punycode.EndsWith("-"))
            {
              // The A-label is at most 59 characters long
              if ((ulabel.Length >= 1) && (label.Length <= 59))
              {
                Regex re1 = new Regex(@"^(?:[a-zA-Z0-9-]){1,63}$");
                if (re1.IsMatch(label))
                {
                  return true;
                }
              }
            }
          }
        }
        else
        {
          // Between 1 and 63 ASCII characters long
          if ((label.Length >= 1) && (label.Length <= 63))
          {
            Regex re1 = new Regex(@"^(?:[a-zA-Z0-9-]){1,63}$");
            if (re1.IsMatch(label))
            {
              return true;
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Check label visible on display (i.e. with encoding character at beginning of label where nessesary)
    /// </summary>
    private static bool CheckVisibleLabel(string label)
    {
      // Between 1 and 63 ASCII characters long
      // Cannot start or end with a hyphen [-]
      // Only a-z, A-Z, 0-9, and hyphen allowed

      if (!string.IsNullOrEmpty(label) && !label.StartsWith("-") && !label.EndsWith("-") && !label.StartsWith("xn--"))
      {
        IdnMapping mapping = new IdnMapping();

        // Encode utf-8 characters
        string punycode = mapping.GetAscii(label);

        if((punycode.Length >= 1) && (punycode.Length <= 63))
        {
          Regex re1 = new Regex(@"^(?:[a-zA-Z0-9-]){1,63}$");
          if (re1.IsMatch(punycode))
          {
            return true;
          }
        }
      }

      return false;
    }

    #endregion - Internal methods - 
  }
}

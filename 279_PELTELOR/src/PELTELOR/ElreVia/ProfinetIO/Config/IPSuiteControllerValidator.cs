/*
 * Validates controller network settings. It first delegates the station name to
 * StationNameValidator, then checks the IP address, subnet mask and gateway, the first/last
 * address range, and the default slave mask and gateway. Addresses are compared as UInt32 values
 * from IPTool.ConvertIPBytes, and subnet membership is tested by ANDing with a mask. When
 * config.masterConfig has an Ethernet adapter GUID, IP, mask and gateway are read from there
 * instead of the argument, and several results are tagged with the adapter GUID. Later checks
 * depend on earlier ones: the range-to-subnet checks need both range ends valid, and the default
 * slave checks need the first IP inside the controller subnet.
 */
using PELTELOR.ElreVia.IniFile;
using PELTELOR.ElreVia.ProfinetIO.Data;
using System;
using System.Collections.Generic;
using System.Net;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
  internal class IPSuiteControllerValidator : Validator<IMasterConfig>
  {
    #region - Fields - 

    private readonly PNIOConfig config;
    private Guid objectGuid;
    private readonly StationNameValidator stationNameValidator;

    #endregion - Fields - 


    #region - Constructor - 

    internal IPSuiteControllerValidator(Guid objectGuid, PNIOConfig pnConfig)
    {
      this.objectGuid = objectGuid;
      config = pnConfig;
      stationNameValidator = new StationNameValidator(objectGuid, pnConfig);
    }

    #endregion - Constructor - 
    

    #region - Internal methods - 

    internal override void Validate(IMasterConfig masterConfig, List<ValidationResult> validationResults)
    {
      // station name check
      stationNameValidator.Validate(masterConfig.StationName, validationResults);

      // ip address check
      String valRes = string.Empty;

      Guid useAdapterGUID = Guid.Empty;
      // These argument values are used only when no adapter GUID is configured.
      UInt32 controllerIP = IPTool.ConvertIPBytes(masterConfig.IPAddress);
      UInt32 subnetmask = IPTool.ConvertIPBytes(masterConfig.SubnetMask);
      UInt32 defaultgateway = IPTool.ConvertIPBytes(masterConfig.DefaultGateway);
      // With an adapter selected, the stored configuration overrides the argument's IP, mask and
      // gateway.
      if (config.masterConfig.ethernetAdpaterGUID != Guid.Empty)
      {
        useAdapterGUID = config.masterConfig.ethernetAdpaterGUID;

        controllerIP = IPTool.ConvertIPBytes(config.masterConfig.IPAddress);
        subnetmask = IPTool.ConvertIPBytes(config.masterConfig.SubnetMask);
        defaultgateway = IPTool.ConvertIPBytes(config.masterConfig.DefaultGateway);

        // A null or whitespace-only interface name is reported against the adapter GUID.
        if (config.masterConfig.interfaceName == null || string.IsNullOrEmpty(config.masterConfig.interfaceName.Trim()))
        {
          ValidationResult validationResult = new ValidationResult(useAdapterGUID, Strings.ErrorNoEthernetInterface,
            ValidationPos.IP);
          validationResults.Add(validationResult);
        }
      }
      else
      {
        // Without an adapter, adapter-related results fall back to the object's GUID.
        useAdapterGUID = objectGuid;
      }

      // Slaves are compared without checking their exclude flag; the first slave whose IP equals
      // the controller's is reported and the loop stops.
      foreach (SlaveConfig slaveDevice in config.slaveDevices)
      {
        UInt32 slaveIP = IPTool.ConvertIPBytes(slaveDevice.slaveCom.IPAddress);
        if (slaveIP == controllerIP)
        {
          valRes = string.Format(ValidationRes.ErrorDuplicateIP, slaveDevice.deviceName);
          break;
        }
      }

      if (!string.IsNullOrEmpty(valRes))
      {
        ValidationResult validationResult = new ValidationResult(useAdapterGUID, valRes, ValidationPos.IP);
        validationResults.Add(validationResult);
      }

      // An invalid mask skips the IP and gateway validity checks that depend on it.
      if (!IPTool.CheckSubnetmaskValid(subnetmask))
      {
        valRes = Strings.ErrorSubnetmaskInvalid; //"Subnetmask invalid"
        ValidationResult validationResult = new ValidationResult(useAdapterGUID, valRes, ValidationPos.Subnet);
        validationResults.Add(validationResult);
      }
      else
      {
        // valid subnetmask, check IP address
        if (!IPTool.CheckIPValid(controllerIP, subnetmask))
        {
          valRes = Strings.ErrorInvalidIP;
          ValidationResult validationResult = new ValidationResult(objectGuid, valRes, ValidationPos.IP);
          validationResults.Add(validationResult);
        }

        // gatway can be 0 for no gateway
        if (defaultgateway > 0 && !IPTool.CheckIPValid(defaultgateway, subnetmask))
        {
          valRes = Strings.ErrorInvalidIP;
          ValidationResult validationResult = new ValidationResult(objectGuid, valRes, ValidationPos.Gateway);
          validationResults.Add(validationResult);
        }

      }

      // check matching gateway and subnetmask
      // we don't have to check gateway when 0, since it doesn't match to subnetmask
      if (defaultgateway > 0 && (controllerIP & subnetmask) != (defaultgateway & subnetmask))
      {
        valRes = Strings.ErrorGatewayNotMatch;
        ValidationResult validationResult = new ValidationResult(useAdapterGUID, valRes, ValidationPos.Gateway);
        validationResults.Add(validationResult);
      }


      // The range ends always come from the argument, even when the adapter settings replaced the
      // controller IP.
      UInt32 firstIP = IPTool.ConvertIPBytes(masterConfig.FirstIPAddress);
      UInt32 lastIP = IPTool.ConvertIPBytes(masterConfig.LastIPAddress);
      // Set only when the first IP lies in the controller subnet; the result of the last IP check
      // does not affect it.
      bool valid = false;
      bool ipPatternInvalid = false;
      if (!IPTool.CheckIPValid(firstIP, subnetmask))
      {
        valRes = Strings.ErrorInvalidIP;
        ValidationResult validationResult = new ValidationResult(objectGuid, valRes, ValidationPos.ControllerFirstIP);
        validationResults.Add(validationResult);
        // A failure at either end skips both subnet comparisons below.
        ipPatternInvalid = true;
      }

      if (!IPTool.CheckIPValid(lastIP, subnetmask))
      {
        valRes = Strings.ErrorInvalidIP;
        ValidationResult validationResult = new ValidationResult(objectGuid, valRes, ValidationPos.ControllerLastIP);
        validationResults.Add(validationResult);
        ipPatternInvalid = true;
      }

      if (!ipPatternInvalid)
      {
        // ip range is valid, now check if it fits to the local subnet
        if ((controllerIP & subnetmask) != (firstIP & subnetmask))
        {
          valRes = Strings.ErrorFirstIPSubnet;
          ValidationResult validationResult = new ValidationResult(objectGuid, valRes,
            ValidationPos.ControllerFirstIP);
          validationResults.Add(validationResult);
        }
        else
        {
          valid = true;
        }

        if ((controllerIP & subnetmask) != (lastIP & subnetmask))
        {
          valRes = Strings.ErrorLastIPSubnet;
          ValidationResult validationResult = new ValidationResult(objectGuid, valRes, ValidationPos.ControllerLastIP);
          validationResults.Add(validationResult);
        }
      }

      if (valid)
      {
        UInt32 controllerSubnetmask = IPTool.ConvertIPBytes(masterConfig.DefaultSlaveSubnetMask);
        UInt32 controllerGateway = IPTool.ConvertIPBytes(masterConfig.DefaultSlaveGateway);

        // check matching gateway and controller subnetmask
        // we don't have to check gateway when 0, since it doesn't match to subnetmask
        if (controllerGateway > 0 && (firstIP & controllerSubnetmask) != (controllerGateway & controllerSubnetmask))
        {
          // The default gateway is compared with the first range address under the default slave
          // mask.
          valRes = Strings.ErrorGatewayNotMatch;
          ValidationResult validationResult = new ValidationResult(objectGuid, valRes, ValidationPos.ControllerGatewayDefault);
          validationResults.Add(validationResult);
        }

        // check subnetmask for controller
        if (!IPTool.CheckSubnetmaskValid(controllerSubnetmask))
        {
          valRes = Strings.ErrorSubnetmaskInvalid; //"Subnetmask invalid"
          ValidationResult validationResult = new ValidationResult(objectGuid, valRes, ValidationPos.ControllerSubnetDefault);
          validationResults.Add(validationResult);
          // Returning here skips only the final subnet match check.
          return;
        }

        // valid subnetmask, check matching subnetmask to controller ip
        UInt32 subnet = (controllerIP & subnetmask);
        UInt32 controllerSubnet = (controllerIP & controllerSubnetmask);
        if (subnet != controllerSubnet)
        {
          valRes = Strings.ErrorSubnetNotMatch;
          ValidationResult validationResult = new ValidationResult(objectGuid, valRes, ValidationPos.ControllerSubnetDefault);
          validationResults.Add(validationResult);
        }
      }
    }

    #endregion - Internal methods - 
  }
}

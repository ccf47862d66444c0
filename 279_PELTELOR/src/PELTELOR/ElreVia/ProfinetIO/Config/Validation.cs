/*
 * Checks PROFINET network settings and collects problems as ValidationResult entries instead of
 * throwing. Validator<T> sets the pattern: a subclass appends findings to a list the caller
 * supplies, and the one-argument Validate wraps that with a new list. IPSuiteValidator checks a
 * device's station name, address, subnet mask and gateway for consistency, against the master's
 * network and address range, and against the other slaves' addresses. IPSuiteControllerSRValidator
 * checks the master's R address settings: a missing interface name, clashes with the master's own
 * and the slaves' addresses, and consistency of address, mask and gateway. Each result names the
 * object to highlight and a ValidationPos telling which field is wrong.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    internal class Validation
    {
    }

    /// <summary>
    /// One validation finding; severity stays Error for the constructors that do not take one.
    /// </summary>
    class ValidationResult
    {
        internal Guid objectGuid;
        internal string message;
        internal ValidationPos position;
        internal Severity severity = Severity.Error;
        internal int submoduleNr;

        internal ValidationResult(Guid objectGuid, string message, ValidationPos position, Severity severity)
        {
            this.objectGuid = objectGuid;
            this.message = message;
            this.position = position;
            this.severity = severity;
        }

        internal ValidationResult(Guid objectGuid, string message, ValidationPos position)
        {
            this.objectGuid = objectGuid;
            this.message = message;
            this.position = position;
        }

        /// <summary>
        /// Folds the submodule number into the position so that one value identifies both field and
        /// submodule. Example: submoduleNr 3 with a position of value 5 gives 0x3005; the raw
        /// number is also kept in submoduleNr.
        /// </summary>
        internal ValidationResult(Guid objectGuid, string message, int submoduleNr, ValidationPos position)
        {
            this.objectGuid = objectGuid;
            this.message = message;
            this.position = (ValidationPos)(submoduleNr * 0x1000 + (long)position);
            this.submoduleNr = submoduleNr;
        }

        internal ValidationResult(Guid objectGuid, string message, int submoduleNr, ValidationPos position, Severity severity)
        {
            this.objectGuid = objectGuid;
            this.message = message;
            this.position = (ValidationPos)(submoduleNr * 0x1000 + (long)position);
            this.severity = severity;
            this.submoduleNr = submoduleNr;
        }
    }

    /// <summary>
    /// Base for validators of T. The subclasses here only append to the list passed in, so several
    /// validators can share one list.
    /// </summary>
    internal abstract class Validator<T>
    {
        internal abstract void Validate(T target, List<ValidationResult> validationResults);

        /// <summary>
        /// Returns a new list holding only the findings for target.
        /// </summary>
        internal List<ValidationResult> Validate(T target)
        {
            List<ValidationResult> results = new List<ValidationResult>();
            Validate(target, results);
            return results;
        }
    }

    /// <summary>
    /// Validates one device's IP suite; most results are attached to the objectGuid given at
    /// construction.
    /// </summary>
    internal class IPSuiteValidator : Validator<IPNIODeviceIdentificationBase>
    {
        readonly PNIOConfig config;
        Guid objectGuid;
        readonly StationNameValidator stationNameValidator;

        internal IPSuiteValidator(Guid objectGuid, PNIOConfig pnConfig)
        {
            this.objectGuid = objectGuid;
            this.config = pnConfig;
            stationNameValidator = new StationNameValidator(objectGuid, pnConfig);
        }

        /// <summary>
        /// Checks run in order and some end early. An invalid subnet mask stops every check after
        /// it, and a network number different from the master's stops the range and duplicate
        /// checks. A gateway that converts to 0 counts as not set and skips both gateway checks.
        /// All values are compared as converted by IPTool.ConvertIPBytes.
        /// </summary>
        internal override void Validate(IPNIODeviceIdentificationBase ipSuite, List<ValidationResult> validationResults)
        {
            stationNameValidator.Validate(ipSuite.StationName, validationResults);

            // check conditions with Master
            uint masterIP = IPTool.ConvertIPBytes(config.masterConfig.IPAddress);
            uint masterSubnet = IPTool.ConvertIPBytes(config.masterConfig.SubnetMask);
            uint firstIp = IPTool.ConvertIPBytes(config.masterConfig.FirstIPAddress);
            uint lastIp = IPTool.ConvertIPBytes(config.masterConfig.LastIPAddress);
            string msg = string.Empty;

            // check conditions own slave device
            uint ip = IPTool.ConvertIPBytes(ipSuite.IPAddress);
            uint subnet = IPTool.ConvertIPBytes(ipSuite.SubnetMask);
            uint gw = IPTool.ConvertIPBytes(ipSuite.DefaultGateway);
            
            // check Gateway
            if (gw > 0 && (ip & subnet) != (gw & subnet))
            {
                msg = Strings.ErrorGatewayNotMatch;
                ValidationResult result = new ValidationResult(objectGuid, msg, ValidationPos.Gateway);
                validationResults.Add(result);
            }

            if (!IPTool.CheckSubnetmaskValid(subnet))
            {
                msg = Strings.ErrorSubnetmaskInvalid;
                ValidationResult result = new ValidationResult(objectGuid, msg, ValidationPos.Subnet);
                validationResults.Add(result);
                return;
            }

            if (!IPTool.CheckIPValid(ip, subnet))
            {
                msg = Strings.ErrorInvalidIP;
                ValidationResult result = new ValidationResult(objectGuid, msg, ValidationPos.IP);
                validationResults.Add(result);
            }

            if (gw > 0 && !IPTool.CheckIPValid(gw, subnet))
            {
                msg = Strings.ErrorInvalidIP;
                ValidationResult result = new ValidationResult(objectGuid, msg, ValidationPos.Gateway);
                validationResults.Add(result);
            }

            // Each side's network number is its address ANDed with its own mask.
            uint masterNetNr = masterIP & masterSubnet;
            uint slaveNetNr = ip & subnet;
            if (masterNetNr != slaveNetNr)
            {
                // With equal masks the address is what differs, so the IP field is flagged;
                // otherwise the mask is flagged.
                if (subnet == masterSubnet)
                {
                    msg = Strings.ErrorSubnetNotMatch;
                    ValidationResult result = new ValidationResult(objectGuid, msg, ValidationPos.IP);
                    validationResults.Add(result);
                    return;
                }
                else
                {
                    msg = Strings.ErrorSubnetNotMatch;
                    ValidationResult result = new ValidationResult(objectGuid, msg, ValidationPos.Subnet);
                    validationResults.Add(result);
                    return;
                }
            }

            // At most one of the out-of-range, master-duplicate and slave-duplicate errors is
            // reported, checked in that order. The range check is inclusive at both ends and
            // compares the converted values as unsigned numbers.
            msg = string.Empty;
            // check IP is between FirstIPAddress and LastIPAddress of Master
            if (ip < firstIp || ip > lastIp)
                msg = ValidationRes.ErrorSlaveIPNotInRange;
            // check IP is not the Master's IP
            else if (masterIP == ip)
                msg = string.Format(ValidationRes.ErrorDuplicateIP, config.deviceName);
            else
            {
                // Another slave clashes only if it is not this device and not excluded; the first
                // clash found is reported.
                foreach (SlaveConfig slave in config.slaveDevices)
                {
                    uint slaveIP = IPTool.ConvertIPBytes(slave.slaveCom.IPAddress);
                    if (slave.guid != objectGuid && !slave.exclude && slaveIP == ip)
                    {
                        msg = string.Format(ValidationRes.ErrorDuplicateIP, slave.deviceName);
                        break;
                    }
                }
            }

            if (!string.IsNullOrEmpty(msg))
            {
                ValidationResult result = new ValidationResult(objectGuid, msg, ValidationPos.IP);
                validationResults.Add(result);
            }
        }
    }

    /// <summary>
    /// Validates the master's R network settings: IPAddressR, SubnetMaskR and DefaultGatewayR.
    /// </summary>
    internal class IPSuiteControllerSRValidator : Validator< MasterConfig>
    {
        private readonly PNIOConfig pnConfig;
        Guid objectGuid;

        internal IPSuiteControllerSRValidator(Guid objectGuid, PNIOConfig pnConfig)
        {
            this.objectGuid = objectGuid;
            this.pnConfig = pnConfig;
        }

        internal override void Validate(MasterConfig masterConfig, List<ValidationResult> validationResults)
        {
            string msg = string.Empty;
            Guid msgObjectGuid = Guid.Empty;

            uint ipRedundancy = IPTool.ConvertIPBytes(masterConfig.IPAddressR);
            uint subnetRedundancy = IPTool.ConvertIPBytes(masterConfig.SubnetMaskR);
            uint gwRedundancy = IPTool.ConvertIPBytes(masterConfig.DefaultGatewayR);

            // When the master has an ethernet adapter GUID, a null or blank interfaceNameR is an
            // error, and the interface, duplicate, mask and gateway-network results are attached
            // to that adapter; otherwise they go to objectGuid.
            if (pnConfig.masterConfig.ethernetAdpaterGUID != System.Guid.Empty)
            {
                msgObjectGuid = pnConfig.masterConfig.ethernetAdpaterGUID;
                if (pnConfig.masterConfig.interfaceNameR == null || string.IsNullOrEmpty(pnConfig.masterConfig.interfaceNameR.Trim()))
                {
                    ValidationResult result = new ValidationResult(msgObjectGuid, ValidationRes.ErrorNoEthernetInterfaceR,
                                                                    ValidationPos.IP);
                    validationResults.Add(result);
                }
            }
            else
            {
                msgObjectGuid = objectGuid;
            }

            // check r-network settings against network settings of this device
            uint lanIp = IPTool.ConvertIPBytes(masterConfig.IPAddress);
            // The R address must differ from the master's own LAN address.
            if (lanIp == ipRedundancy)
            {
                msg = string.Format(ValidationRes.ErrorDuplicateIP, pnConfig.deviceName);
                ValidationResult result = new ValidationResult(msgObjectGuid, msg, ValidationPos.IP);
                validationResults.Add(result);
            }

            // Unlike IPSuiteValidator, every slave is compared, including excluded ones; the loop
            // stops at the first slave whose address equals the R address.
            foreach (SlaveConfig slave in pnConfig.slaveDevices)
            {
                uint slaveIP = IPTool.ConvertIPBytes(slave.slaveCom.IPAddress);
                if (slaveIP == ipRedundancy)
                {
                    msg = string.Format(ValidationRes.ErrorDuplicateIP, slave.deviceName);
                    break;
                }
            }
            
            if (!string.IsNullOrEmpty(msg))
            {
                ValidationResult result = new ValidationResult(msgObjectGuid, msg, ValidationPos.IP);
                validationResults.Add(result);
            }

            // check conditions own slave device
            if (!IPTool.CheckSubnetmaskValid(subnetRedundancy))
            {
                msg = Strings.ErrorSubnetmaskInvalid;
                ValidationResult result = new ValidationResult(msgObjectGuid, msg, ValidationPos.Subnet);
                validationResults.Add(result);
            }
            else
            {
                if (!IPTool.CheckIPValid(ipRedundancy, subnetRedundancy))
                {
                    msg = Strings.ErrorInvalidIP;
                    ValidationResult result = new ValidationResult(objectGuid, msg, ValidationPos.IP);
                    validationResults.Add(result);
                }

                if (gwRedundancy > 0 && !IPTool.CheckIPValid(gwRedundancy, subnetRedundancy))
                {
                    msg = Strings.ErrorInvalidIP;
                    ValidationResult result = new ValidationResult(objectGuid, msg, ValidationPos.Gateway);
                    validationResults.Add(result);
                }
            }

            // A gateway that converts to 0 counts as not set.
            if (gwRedundancy > 0 && (ipRedundancy & subnetRedundancy) != (gwRedundancy & subnetRedundancy))
            {
                msg = Strings.ErrorGatewayNotMatch;
                ValidationResult result = new ValidationResult(msgObjectGuid, msg, ValidationPos.Gateway);
                validationResults.Add(result);
            }     
        }
    }
}

/*
 * Totals a slave's cyclic input and output lengths and its submodule count. The totals cover the
 * device's internal submodules, its non-excluded submodule entries, and its non-excluded modules
 * with their submodules. Submodules on interfaces or ports marked ParameterizationDisallowed are
 * collected first and removed from the device-level totals by subslot number. The totals are
 * checked against the slave's MaxInputLength, MaxOutputLength, MaxDataLength,
 * MaxNumberOfSubmodules and a fixed 1440 cap. Modules without internal submodules are also
 * reported when none of their non-excluded submodules is enabled. Lengths come from the
 * ConfigManager in APEnvironment and are summed with the IODataLen + operator.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
  internal class SlaveIOConfigValidator : Validator<SlaveConfig>
  {
    internal override void Validate(SlaveConfig slaveDevice, List<ValidationResult> validationResults)
    {
      ConfigManager configManager = APEnvironment.ConfigController.ConfigManager;

      // Entries are later matched only by subslotNumber, not by object identity.
      List<Submodule> disallowed = new List<Submodule>();
      foreach (PDevConfig pdev in slaveDevice.pdevs)
      {
        if (pdev.interfaceInfo != null && pdev.interfaceInfo.ParameterizationDisallowed)
        {
          disallowed.Add(pdev.interfaceSubmodule);
        }
        foreach (PortData port in pdev.ports)
        {
          if (port.portInfo != null && port.portInfo.ParameterizationDisallowed)
          {
            // A port's internal submodule takes precedence; otherwise the port submodule's
            // submodule is used, and nothing is added when both are null.
            if (port.internalSubmodule != null)
            {
              disallowed.Add(port.internalSubmodule);
            }
            else if (port.portSubmodule.submodule != null)
            {
              disallowed.Add(port.portSubmodule.submodule);
            }
          }
        }
      }

      // Keeps the internal submodules whose subslot number matches no disallowed entry.
      List<Submodule> subModules = slaveDevice.internalSubmodules.FindAll((Predicate<Submodule>)
            delegate(Submodule s)
            {
              return !disallowed.Exists((Predicate<Submodule>)
                delegate(Submodule d)
                {
                  return s.subslotNumber == d.subslotNumber;
                });
            });
      ConfigManager.IODataLen ioDataLen = configManager.GetIODataLen(subModules);
      int numOfSubmod = subModules.Count;

      foreach (SubmoduleConfig submod in slaveDevice.submoduleDevices.FindAll(delegate(SubmoduleConfig s) { return !s.exclude; }))
      {
        List<Submodule> submodules = new List<Submodule>();
        // Each non-excluded entry adds at most one submodule. A disallowed subslot leaves the list
        // empty, so it adds nothing to the count.
        if (!disallowed.Exists((Predicate<Submodule>)
          delegate(Submodule d)
          {
            return submod.submodule.subslotNumber == d.subslotNumber;
          }))
        {
          submodules.Add(submod.submodule);
        }

        ConfigManager.IODataLen ioDataLenSub = configManager.GetIODataLen(submodules);
        ioDataLen += ioDataLenSub;
        numOfSubmod += submodules.Count;
      }

      List<ModuleConfig> modules = slaveDevice.moduleDevices.FindAll(delegate(ModuleConfig m) { return !m.exclude; });
      foreach (ModuleConfig module in modules)
      {
        // Module submodules are not filtered against the disallowed list.
        ConfigManager.IODataLen ioDataLenModule = configManager.GetIODataLen(module.internalSubmodules);
        ioDataLen += ioDataLenModule;
        numOfSubmod += module.internalSubmodules.Count;
        foreach (SubmoduleConfig submodule in module.submoduleDevices.FindAll(delegate(SubmoduleConfig s) { return !s.exclude; }))
        {
          List<Submodule> submodules = new List<Submodule>();
          submodules.Add(submodule.submodule);
          ConfigManager.IODataLen ioDataLenSub = configManager.GetIODataLen(submodules);
          ioDataLen += ioDataLenSub;
          numOfSubmod++;
        }
        // A module without internal submodules needs at least one enabled, non-excluded submodule.
        // The loop stops at the first one found, so the counter is only ever 0 or 1.
        if (module.internalSubmodules.Count == 0)
        {
          uint countUsedSubmodAllowed = 0;
          foreach (SubmoduleConfig submodule in module.submoduleDevices.FindAll(delegate(SubmoduleConfig s) { return !s.exclude; }))
          {
            if (submodule.enabled)
            {
              countUsedSubmodAllowed++;
              break;
            }
          }
          if (countUsedSubmodAllowed == 0)
          {
            string valRes = ValidationRes.ErrorSubmoduleMissing;
            ValidationResult validationResult = new ValidationResult(module.guid, valRes, ValidationPos.None);
            validationResults.Add(validationResult);
          }
        }
      }

      bool valError = false;
      // Exceeding the device maximum gives a Warning, and exceeding 1440 gives an Error. For
      // example, an input length of 1500 with a MaxInputLength of 2000 is an Error.
      if (ioDataLen.inputLen > slaveDevice.slaveParams.MaxInputLength || ioDataLen.inputLen > 1440)
      {
        valError = true;
        string valRes = string.Format(ValidationRes.ErrorMaxInputLength, ioDataLen.inputLen, ioDataLen.inIOxS, slaveDevice.slaveParams.MaxInputLength);
        PELTELOR.ElreVia.Core.Messages.Severity severity = (ioDataLen.inputLen > 1440) ? ElreVia.Core.Messages.Severity.Error : ElreVia.Core.Messages.Severity.Warning;
        ValidationResult validationResult = new ValidationResult(slaveDevice.guid, valRes, ValidationPos.None, severity);
        validationResults.Add(validationResult);
      }
      if (ioDataLen.outputLen > slaveDevice.slaveParams.MaxOutputLength || ioDataLen.outputLen > 1440)
      {
        valError = true;
        string valRes = string.Format(ValidationRes.ErrorMaxOutputLength, ioDataLen.outputLen, ioDataLen.outIOxS, slaveDevice.slaveParams.MaxOutputLength);
        PELTELOR.ElreVia.Core.Messages.Severity severity = (ioDataLen.outputLen > 1440) ? ElreVia.Core.Messages.Severity.Error : ElreVia.Core.Messages.Severity.Warning;
        ValidationResult validationResult = new ValidationResult(slaveDevice.guid, valRes, ValidationPos.None, severity);
        validationResults.Add(validationResult);
      }
      // The combined check runs only when neither direction failed. For example, input 600 plus
      // output 700 is 1300, which exceeds a MaxDataLength of 1200 and gives a Warning.
      if (!valError && (ioDataLen.inputLen + ioDataLen.outputLen) > slaveDevice.slaveParams.MaxDataLength)
      {
        string valRes = string.Format(ValidationRes.ErrorMaxIODataLength, ioDataLen.inputLen + ioDataLen.outputLen, ioDataLen.inIOxS + ioDataLen.outIOxS, slaveDevice.slaveParams.MaxDataLength);
        ValidationResult validationResult = new ValidationResult(slaveDevice.guid, valRes, ValidationPos.None, ElreVia.Core.Messages.Severity.Warning);
        validationResults.Add(validationResult);
      }

      // A MaxNumberOfSubmodules of 0 turns this check off.
      if (slaveDevice.slaveParams.MaxNumberOfSubmodules > 0 && numOfSubmod > slaveDevice.slaveParams.MaxNumberOfSubmodules)
      {
        string valRes = string.Format(ValidationRes.ErrorMaxNumberOfSubmodules, numOfSubmod, slaveDevice.slaveParams.MaxNumberOfSubmodules);
        ValidationResult validationResult = new ValidationResult(slaveDevice.guid, valRes, ValidationPos.None, ElreVia.Core.Messages.Severity.Warning);
        validationResults.Add(validationResult);
      }
    }
  }
}

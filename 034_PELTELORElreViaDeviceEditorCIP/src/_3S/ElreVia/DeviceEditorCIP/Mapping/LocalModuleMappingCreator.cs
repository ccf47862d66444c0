/*
 * Rebuilds a local module connector's IO channel parameters from the module EDS. For each proxied
 * assembly the adapter EDS resolves, it takes the first input and the first output assembly. For
 * every assembly parameter it creates a channel parameter and a matching online parameter, then
 * stores the adapter's assembly instance in a reference parameter. Input uses channels from 10000
 * and reference ID 10; output uses channels from 20000 and ID 11. Channels left over in each
 * 10000-wide block are deleted. Changes are bracketed by BeginUpdate and EndUpdate when the set
 * implements IParameterSet5.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCIP;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.Mapping;

namespace _3S.ElreVia.DeviceEditorCIP.Mapping
{
  public class LocalModuleMappingCreator : CipParameterMappingCreator
  {
    private readonly Version _configVersion;

    public LocalModuleMappingCreator(IConnector connector, Version configVersion)
      : base(connector, true)
    {
      this._configVersion = configVersion;
    }

    public void CreateModuleMapping(CIPEDSFile moduleEds, CIPEDSFile adapterEds)
    {
      try
      {
        (this.Connector.HostParameterSet as IParameterSet5)?.BeginUpdate();
        uint? inputAssemblyId = new uint?();
        uint? outputAssemblyId = new uint?();
        Dictionary<string, CIPAssembly> assemblies = moduleEds.Assemblies;
        // The reference parameters are removed up front, so a direction with no matching assembly
        // keeps none. CreateAssemblyReferenceParam adds them back for directions that are found.
        this.Connector.HostParameterSet.RemoveParameter(10L);
        this.Connector.HostParameterSet.RemoveParameter(11L);
        foreach (CIPAssembly assemblyValue in assemblies.Values)
        {
          if (assemblyValue.Type == AssemblyType.ProxiedAssem)
          {
            CIPAssembly cipAssembly = adapterEds.ResolveModuleAssembly(assemblyValue);
            if (cipAssembly != null)
            {
              this.CreateAssemblyMapping(adapterEds, assemblyValue, cipAssembly, ref inputAssemblyId, ref outputAssemblyId);
              // Stops once both directions are claimed. Later assemblies of a claimed direction
              // would be ignored in any case.
              if (inputAssemblyId.HasValue && outputAssemblyId.HasValue)
                break;
            }
          }
        }
        // No input assembly was found, so the whole input channel block is cleared.
        if (!inputAssemblyId.HasValue)
          this.DeleteChannelRange(10000L, 19999L);
        if (!outputAssemblyId.HasValue)
          this.DeleteChannelRange(20000L, 29999L);
      }
      finally
      {
        (this.Connector.HostParameterSet as IParameterSet5)?.EndUpdate();
      }
    }

    private ChannelType GetChannelType(
      CIPEDSFile adapterEds,
      CIPAssembly assem,
      CIPAssembly adapterAssem)
    {
      ChannelType channelType = ChannelType.None;
      // Older configurations classify only by the name prefixes. Any other name stays None and
      // gets no mapping.
      if (this._configVersion < new Version(3, 5, 12, 0))
      {
        if (assem.Name.StartsWith("Input Assembly"))
          channelType = ChannelType.Input;
        else if (assem.Name.StartsWith("Output Assembly"))
          channelType = ChannelType.Output;
      }
      else
        channelType = adapterEds.GetAssemblyChannelType(adapterAssem);
      return channelType;
    }

    private void CreateAssemblyMapping(
      CIPEDSFile adapterEds,
      CIPAssembly proxiedAssembly,
      CIPAssembly adapterAssembly,
      ref uint? inputAssemblyId,
      ref uint? outputAssemblyId)
    {
      ChannelType assemblyType = this.GetChannelType(adapterEds, proxiedAssembly, adapterAssembly);
      // Only the first assembly of each direction claims its slot. The ref arguments carry the
      // claimed instance back to the loop in CreateModuleMapping.
      if (assemblyType == ChannelType.Input && !inputAssemblyId.HasValue)
        inputAssemblyId = adapterAssembly.AssemblyInstance;
      else if (assemblyType == ChannelType.Output && !outputAssemblyId.HasValue)
        outputAssemblyId = adapterAssembly.AssemblyInstance;
      else
        return;
      proxiedAssembly.ReloadIoMapping(this.Connector);
      this.CreateAssemblyMapping(proxiedAssembly, assemblyType, adapterAssembly);
    }

    private void CreateAssemblyMapping(
      CIPAssembly assembly,
      ChannelType channelType,
      CIPAssembly adapterAssem)
    {
      if (channelType != ChannelType.Input && channelType != ChannelType.Output)
        return;
      // Example: an input assembly with 3 parameters creates channels 10000 to 10002 and reference
      // parameter 10, then deletes from 10003 up to 19999.
      int firstChannelId = channelType == ChannelType.Input ? 10000 : 20000;
      int channelId = firstChannelId;
      int referenceParameterId = channelType == ChannelType.Input ? 10 : 11;
      try
      {
        (this.Connector.HostParameterSet as IParameterSet5)?.BeginUpdate();
        if (assembly != null && adapterAssem != null)
        {
          foreach (AssemblyParameter assemblyParameter in assembly.AssemblyParameters)
          {
            string iecType = CIPHelper.GetIecType(assemblyParameter.Datatype, assemblyParameter.AssemblyBitSize, true);
            // Computed before channelId is incremented, so the online ID belongs to the channel
            // added on the next line.
            long paramId = AssemblyParameter.CalculateOnlineParamIdByChannelId((long) channelId, true);
            this.AddChannelMappingParameter((long) channelId, iecType, (EthernetIpConnection) null, assemblyParameter);
            ++channelId;
            this.AddOnlineParameter(paramId, (EthernetIpConnection) null, assemblyParameter);
          }
          this.CreateAssemblyReferenceParam((long) referenceParameterId, channelType, adapterAssem);
        }
        // Also runs when either assembly is null, which clears the block from its first ID.
        this.DeleteChannelRange((long) channelId, (long) (firstChannelId + 10000 - 1));
      }
      catch
      {
      }
      finally
      {
        (this.Connector.HostParameterSet as IParameterSet5)?.EndUpdate();
      }
    }

    /// <summary>
    /// Removes a channel together with the online parameter derived from it by the same calculation
    /// used at creation.
    /// </summary>
    private void DeleteChannel(long parameterId)
    {
      if (this.Connector == null)
        return;
      this.Connector.HostParameterSet.RemoveParameter(parameterId);
      long paramId = AssemblyParameter.CalculateOnlineParamIdByChannelId(parameterId, true);
      this.Connector.HostParameterSet.RemoveParameter(paramId);
    }

    private void DeleteChannelRange(long startParameterId, long endParameterId)
    {
      if (this.Connector == null)
        return;
      try
      {
        // Stops at the first ID missing from the set, as well as at the end ID, so it only clears
        // a contiguous run. Example: if 10003 is absent, 10004 is kept.
        for (long parameterId = startParameterId; this.Connector.HostParameterSet.Contains(parameterId) && parameterId <= endParameterId; ++parameterId)
          this.DeleteChannel(parameterId);
      }
      catch
      {
      }
    }

    private void CreateAssemblyReferenceParam(
      long parameterId,
      ChannelType channelType,
      CIPAssembly assem)
    {
      if (this.Connector == null)
        return;
      try
      {
        if (assem != null && assem.AssemblyInstance.HasValue)
        {
          // The instance number is converted to a decimal IEC integer and stored as the value of a
          // read-only UDINT parameter whose name depends on direction.
          IConverterToIEC converterToIec = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);
          string name = channelType == ChannelType.Input ? "ConsumingAssemblyID" : "ProducingAssemblyID";
          // Removed first so that AddParameter creates the parameter fresh. When there is no
          // assembly instance, the else branch removes it instead.
          this.Connector.HostParameterSet.RemoveParameter(parameterId);
          ((IDataElement) this.Connector.HostParameterSet.AddParameter(parameterId, name, AccessRight.Read, AccessRight.Read, ChannelType.None, "std:UDINT")).Value = converterToIec.GetInteger((object) assem.AssemblyInstance.Value, TypeClass.UDInt);
        }
        else
          this.Connector.HostParameterSet.RemoveParameter(parameterId);
      }
      catch
      {
      }
    }
  }
}

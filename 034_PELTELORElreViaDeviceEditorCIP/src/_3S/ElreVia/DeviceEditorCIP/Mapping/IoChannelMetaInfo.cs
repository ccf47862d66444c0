/*
 * Takes a snapshot of a channel parameter's editable settings and later writes it back onto a data
 * element, such as one that has been regenerated. The snapshot holds name, unit, description, user
 * comment, IEC address mode and variable mappings, and it recurses into sub-elements.
 * LoadFromConfig finds the channel by ID on the connector's host parameter set and builds the
 * tree. RestoreChannel reapplies it node by node, pairing sub-channels by index. A special case
 * moves the first bit's mapping onto the element when a saved BYTE channel is restored onto a
 * BOOL-typed element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCIP;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.Mapping;

namespace _3S.ElreVia.DeviceEditorCIP.Mapping
{
  public class IoChannelMetaInfo
  {
    public string Name { get; set; } = string.Empty;

    public string Unit { get; set; } = string.Empty;

    public string Description { get; set; } = string.Empty;

    public string DataType { get; set; } = string.Empty;

    private string UserComment { get; set; } = string.Empty;

    private bool AutomaticIecAddress { get; set; } = true;

    private string ManualAddress { get; set; } = string.Empty;

    private List<IVariableMapping2> Mappings { get; } = new List<IVariableMapping2>();

    private List<IoChannelMetaInfo> SubChannels { get; } = new List<IoChannelMetaInfo>();

    /// <summary>
    /// True when this channel or any descendant had at least one variable mapping at load time.
    /// </summary>
    private bool ContainsChannelVariables { get; set; }

    public static IoChannelMetaInfo LoadFromConfig(
      IConnector connector,
      long channelId)
    {
      // A null connector or host parameter set gives a null channel, which the overload below
      // turns into a null result.
      return IoChannelMetaInfo.LoadFromConfig((IDataElement) connector?.HostParameterSet?.GetParameter(channelId));
    }

    private static IoChannelMetaInfo LoadFromConfig(
      IDataElement channel)
    {
      if (channel == null)
        return (IoChannelMetaInfo) null;
      try
      {
        IoChannelMetaInfo channelMetaInfo = new IoChannelMetaInfo()
        {
          Name = channel.VisibleName,
          Unit = channel.Unit,
          Description = channel.Description,
          UserComment = channel.UserComment,
          AutomaticIecAddress = channel.IoMapping.AutomaticIecAddress,
          ManualAddress = channel.IoMapping.IecAddress
        };
        // DataType stays empty unless the element reports a base type through IDataElement2.
        if ((channel as IDataElement2)?.HasBaseType ?? false)
          channelMetaInfo.DataType = channel.BaseType;
        foreach (IVariableMapping2 mapping in (IEnumerable) channel.IoMapping.VariableMappings)
        {
          channelMetaInfo.Mappings.Add(mapping);
          channelMetaInfo.ContainsChannelVariables = true;
        }
        foreach (IDataElement subChannel in (IEnumerable) channel.SubElements)
        {
          // If a sub-channel load returns null, reading its flag on the next line throws, and the
          // outer catch then makes the whole load return null.
          IoChannelMetaInfo fromConfig = IoChannelMetaInfo.LoadFromConfig(subChannel);
          channelMetaInfo.ContainsChannelVariables = fromConfig.ContainsChannelVariables || channelMetaInfo.ContainsChannelVariables;
          channelMetaInfo.SubChannels.Add(fromConfig);
        }
        return channelMetaInfo;
      }
      catch
      {
        return (IoChannelMetaInfo) null;
      }
    }

    private bool NeedsBoolRestoration(IDataElement dataElement)
    {
      // IEC type names for a single BYTE and a single BOOL, compared without regard to case.
      string byteType = CIPHelper.GetIecType(CipDataType.BYTE, (ushort) 1, false);
      string boolType = CIPHelper.GetIecType(CipDataType.BOOL, (ushort) 1, false);
      return this.DataType.Equals(byteType, StringComparison.InvariantCultureIgnoreCase) && dataElement.BaseType.Equals(boolType, StringComparison.InvariantCultureIgnoreCase);
    }

    private void RestoreBool(IDataElement dataElement)
    {
      // Leaves the element unchanged unless the first saved sub-channel has a mapping with a
      // non-empty variable, so the mappings RestoreChannel just wrote stay in place.
      if (!this.SubChannels.Any<IoChannelMetaInfo>() || !this.SubChannels[0].Mappings.Any<IVariableMapping2>() || string.IsNullOrEmpty(this.SubChannels[0].Mappings[0].Variable))
        return;
      // Clearing first means the element ends up with exactly the first sub-channel's mappings,
      // not those added to the ones RestoreChannel wrote.
      while (dataElement.IoMapping.VariableMappings.Count > 0)
        dataElement.IoMapping.VariableMappings.RemoveAt(0);
      foreach (IVariableMapping2 mapping in this.SubChannels[0].Mappings)
        dataElement.IoMapping.VariableMappings.AddMapping(mapping.Variable, mapping.CreateVariable);
    }

    public void RestoreChannel(
      IDataElement dataElement,
      IStringTable stringTable)
    {
      // The name is only overwritten when the saved name is non-empty and differs. Description,
      // unit and comment are skipped only on null, so an empty saved value clears them. Elements
      // lacking IDataElement8 or IParameter12 keep their values.
      if (!string.IsNullOrEmpty(this.Name) && !string.Equals(dataElement.VisibleName, this.Name))
        (dataElement as IDataElement8)?.SetName(stringTable.CreateStringRef(string.Empty, string.Empty, this.Name));
      if (this.Description != null && !string.Equals(dataElement.Description, this.Description))
        (dataElement as IDataElement8)?.SetDescription(stringTable.CreateStringRef(string.Empty, string.Empty, this.Description));
      if (this.Unit != null && !string.Equals(dataElement.Unit, this.Unit))
        (dataElement as IParameter12)?.SetUnit(stringTable.CreateStringRef(string.Empty, string.Empty, this.Unit));
      if (this.UserComment != null && dataElement is IDataElement8 && !string.Equals((dataElement as IDataElement8).UserComment, this.UserComment))
        (dataElement as IDataElement8).UserComment = this.UserComment;
      // Mappings are replaced as a whole: existing ones are removed from index 0 until none
      // remain, then the saved ones are re-added with their CreateVariable flag.
      while (dataElement.IoMapping.VariableMappings.Count > 0)
        dataElement.IoMapping.VariableMappings.RemoveAt(0);
      foreach (IVariableMapping2 mapping in this.Mappings)
        dataElement.IoMapping.VariableMappings.AddMapping(mapping.Variable, mapping.CreateVariable);
      dataElement.IoMapping.AutomaticIecAddress = this.AutomaticIecAddress;
      // The manual address is written only when automatic addressing is off.
      if (!this.AutomaticIecAddress)
        dataElement.IoMapping.IecAddress = this.ManualAddress;
      // Runs after the general mapping restore so that it can replace those mappings.
      if (this.NeedsBoolRestoration(dataElement))
        this.RestoreBool(dataElement);
      if (!dataElement.HasSubElements)
        return;
      this.RestoreSubChannels(dataElement, stringTable);
    }

    private void RestoreSubChannels(IDataElement dataElement, IStringTable stringTable)
    {
      // Saved child i restores element child i. Saved children beyond the element's count are
      // dropped.
      int index = 0;
      while (index < this.SubChannels.Count)
      {
        if (index < dataElement.SubElements.Count)
        {
          IDataElement subElement = dataElement.SubElements[index];
          this.SubChannels[index].RestoreChannel(subElement, stringTable);
        }
        ++index;
      }
      // Element children past the saved count get a default snapshot with empty strings, automatic
      // addressing and no mappings. That clears their mappings, description, unit and comment but
      // keeps their names. Example: with 4 element children and 2 saved, indices 2 and 3 are
      // reset.
      for (; index < dataElement.SubElements.Count; ++index)
      {
        IDataElement subElement = dataElement.SubElements[index];
        new IoChannelMetaInfo()
        {
          AutomaticIecAddress = true,
          ContainsChannelVariables = false
        }.RestoreChannel(subElement, stringTable);
      }
    }
  }
}

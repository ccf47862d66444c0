/*
 * Carries a terminal function's process-data configuration over from its predecessor, and lists
 * the device index parameters that may be offered for direct mapping or as output SAV sources.
 * InitializePdCollectionUsageWithOldConfiguration walks the predecessor's input and output mapping
 * entries. It keeps each old signal flow whose signal still matches the new PD description and
 * whose kind (binary pool, analog pool or direct parameter) the terminal can still accept. It then
 * places the kept flows on the terminal's mapping addresses in ascending bit order and registers
 * the result as the active PdUsage. DetermineSelectionParametersForDirectInputMapping,
 * DetermineSelectionParametersForDirectOutputMapping and DetermineSourceParameterForOutputSav
 * share one pattern: fetch the IIndexParameterManager service, gather excluded parameters through
 * the Get helpers, and append every remaining parameter that has the required access flag and a
 * small integer or Bool type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using ParameterAttribute = Lanrovel.Engineering.Parameter.Contracts.Model.ParameterAttributes;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Iodd;

namespace Engineering.Implementations.IoLink
{
  public partial class IoLinkConfigurationManager : IIoLinkConfigurationManager
  {
    /// <summary>
    /// Builds a new PdUsage for the given PD description from the predecessor terminal function's
    /// mappings and active usage, then adds it to this terminal function's PdCollectionUsage and
    /// makes it active. Input and output are handled independently. Each side is built only when
    /// all of its prerequisite lists exist, and nothing is added when neither side is built.
    /// </summary>
    private void InitializePdCollectionUsageWithOldConfiguration(IDevice device, TerminalFunction terminalFunction,
      ITerminalCapabilities terminalCapabilities,
      global::Iodd.Abstractions.PdDescription pdDescription)
    {
      // Stays null unless every prerequisite below is present, which tells the final check that no
      // input side was built.
      Iodd.ApplicationConfiguration.PdInUsage pdInUsage = null;
      // Four lists are required: the new input signal descriptions, the terminal's input mapping
      // addresses, the predecessor's input mapping entries and the predecessor's active input
      // signal flows.
      if ((pdDescription.PdiInDescription?.SignalDescriptions != null) &&
          (terminalCapabilities.Input?.MappingAddressList != null) &&
          (terminalFunction.Predecessor?.InputMapping?.MappingEntryList != null) &&
          (terminalFunction.Predecessor?.ApplicationConfiguration?.PdCollectionUsage?.ActivePdUsage
            ?.ProcessDataInUsage?.SignalFlows != null))
      {
        pdInUsage = new Iodd.ApplicationConfiguration.PdInUsage();
        pdInUsage.Id = pdDescription.PdiInDescription.Id;

        // Both maps are keyed by the signal's bit offset in the predecessor's input image, and
        // oldSignalFlows[k] holds the predecessor flow that produced newSignalFlows[k].
        // SortedDictionary makes the placement loop visit the keys in ascending order.
        SortedDictionary<int, Iodd.ApplicationConfiguration.InputSignalFlow> oldSignalFlows =
          new SortedDictionary<int, Iodd.ApplicationConfiguration.InputSignalFlow>();
        SortedDictionary<int, Iodd.ApplicationConfiguration.InputSignalFlow> newSignalFlows =
          new SortedDictionary<int, Iodd.ApplicationConfiguration.InputSignalFlow>();
        // These count the binary and analog signal blocks already used. They start at 1, so a
        // selector equal to the block list's Count still refers to the last free block.
        int binaryBlockSelector = 1, analogBlockSelector = 1;
        // Running bit position within the predecessor's input mapping, summed from the DataLength
        // of every earlier entry, including entries without a parameter.
        int oldBitOffset = 0;
        foreach (MappingEntry mappingEntry in terminalFunction.Predecessor.InputMapping.MappingEntryList.Values)
        {
          // An entry that has a parameter and reports IsEmpty ends the walk; later entries are
          // ignored and add no offset. Entries without a parameter never stop it.
          if ((null != mappingEntry.Parameter) && mappingEntry.IsEmpty) break;

          if (null != mappingEntry.Parameter)
          {
            Iodd.Abstractions.PdiSignalDescription signalDescription =
              pdDescription.PdiInDescription.GetSignalDescription(oldBitOffset);
            Iodd.ApplicationConfiguration.InputSignalFlow oldSignalFlow =
              terminalFunction.Predecessor.ApplicationConfiguration.PdCollectionUsage.ActivePdUsage
                .ProcessDataInUsage.GetSignalFlow(oldBitOffset);
            // An old flow is reused only if the new PD description has a signal starting at the
            // same bit offset with exactly the mapped DataLength. For example, an 8-bit entry at
            // offset 16 needs an 8-bit signal description at offset 16.
            if (null != signalDescription && null != oldSignalFlow && signalDescription.BitLength == mappingEntry.DataLength)
            {
              var signalPool = oldSignalFlow.SignalPool;
              // A binary pool is carried over only when the new signal is also binary. A binary
              // pool over a non-binary signal is dropped, because the analog branch tests for an
              // analog pool and the direct branch requires a null pool.
              if ((null != signalPool) &&
                  ((signalPool.Type == Iodd.ApplicationConfiguration.SignalPoolType.Binary) &&
                   (signalDescription.DataType == Iodd.Abstractions.PdiSignalDescription.SignalDataType.Binary)))
              {
                // Only as many binary flows are taken as the terminal has binary input signal
                // blocks. Further binary candidates are skipped, but the walk continues, so analog
                // and direct flows can still be taken.
                if ((terminalCapabilities.Input.BinarySignalBlockList != null) &&
                    (binaryBlockSelector <= terminalCapabilities.Input.BinarySignalBlockList.Count))
                {
                  // The new flow gets a fresh binary pool and no destination parameter; the old
                  // flow's settings are applied later by InitializeSignalFlowWithOldConfiguration.
                  newSignalFlows.Add(oldBitOffset,
                    new Iodd.ApplicationConfiguration.InputSignalFlow(oldBitOffset,
                      new Iodd.ApplicationConfiguration.InputSignalPool(
                        Iodd.ApplicationConfiguration.SignalPoolType.Binary), null));
                  oldSignalFlows.Add(oldBitOffset, oldSignalFlow);
                  ++binaryBlockSelector;
                }
              }
              else if ((null != signalPool) &&
                       (signalPool.Type == Iodd.ApplicationConfiguration.SignalPoolType.Analog))
              {
                // Analog pools accept Integer and UInteger signals, and Float32 signals only when
                // the terminal input reports Float32Support.
                if ((signalDescription.DataType ==
                     Iodd.Abstractions.PdiSignalDescription.SignalDataType.Integer) ||
                    (signalDescription.DataType ==
                     Iodd.Abstractions.PdiSignalDescription.SignalDataType.UInteger) ||
                    ((signalDescription.DataType ==
                      Iodd.Abstractions.PdiSignalDescription.SignalDataType.Float32) &&
                     (terminalCapabilities.Input.Float32Support)))
                {
                  if ((terminalCapabilities.Input.AnalogSignalBlockList != null) &&
                      (analogBlockSelector <= terminalCapabilities.Input.AnalogSignalBlockList.Count))
                  {
                    newSignalFlows.Add(oldBitOffset,
                      new Iodd.ApplicationConfiguration.InputSignalFlow(oldBitOffset,
                        new Iodd.ApplicationConfiguration.InputSignalPool(
                          Iodd.ApplicationConfiguration.SignalPoolType.Analog), null));
                    oldSignalFlows.Add(oldBitOffset, oldSignalFlow);
                    ++analogBlockSelector;
                  }
                }
              }
              else if ((signalPool == null) && (oldSignalFlow.DestinationParameter != null))
              {
                if ((signalDescription.DataType ==
                     Iodd.Abstractions.PdiSignalDescription.SignalDataType.Integer) ||
                    (signalDescription.DataType ==
                     Iodd.Abstractions.PdiSignalDescription.SignalDataType.UInteger))
                {
                  newSignalFlows.Add(oldBitOffset,
                    new Iodd.ApplicationConfiguration.InputSignalFlow(oldBitOffset, null,
                      oldSignalFlow.DestinationParameter));
                  oldSignalFlows.Add(oldBitOffset, oldSignalFlow);
                }
              }
            }
          }

          // Advancing after every entry, matched or not, keeps oldBitOffset aligned with the bit
          // positions passed to GetSignalDescription and GetSignalFlow.
          oldBitOffset += mappingEntry.DataLength;
        }

        // bitOffset1 marks the first bit after the last placed signal. mappingAddressSelector
        // counts the mapping addresses used so far, starting at 1, so placement stops once it
        // exceeds MappingAddressList.Count.
        int bitOffset1 = 0;
        int mappingAddressSelector = 1;
        // Keys come out in ascending order, so mapping addresses are assigned in the bit order of
        // the predecessor's image.
        foreach (int bitOffset in newSignalFlows.Keys)
        {
          Iodd.ApplicationConfiguration.InputSignalFlow newSignalFlow = newSignalFlows[bitOffset];
          if (null != newSignalFlow)
          {
            // This check runs before any work, so an exhausted address list ends placement; the
            // remaining flows are dropped, not deferred.
            if (terminalCapabilities.Input.MappingAddressList.Count < mappingAddressSelector) break;

            Iodd.Abstractions.PdiSignalDescription pdiSignalDescription =
              pdDescription.PdiInDescription.GetSignalDescription(bitOffset);
            if (null != pdiSignalDescription)
            {
              // This is the number of bits between the end of the previous placed signal and the
              // start of this one. Convert.ToUInt32 throws OverflowException on a negative value,
              // so this relies on no key lying inside the previous signal.
              uint byteDistance = Convert.ToUInt32(bitOffset - bitOffset1);
              // A gap uses one extra mapping address before the signal itself. Example with three
              // addresses: 8-bit signals at 0 and 8 take addresses 1 and 2, leaving bitOffset1 at
              // 16. A signal at 24 then sees a gap of 8, the selector goes from 3 to 4, and the
              // loop stops without placing it.
              if (0 < byteDistance)
              {
                bitOffset1 = bitOffset;
                mappingAddressSelector++;

                if (terminalCapabilities.Input.MappingAddressList.Count < mappingAddressSelector) break;
              }

              // Each placed signal uses exactly one mapping address, whatever its bit length.
              mappingAddressSelector++;

              // The old flow stored under the same key supplies the settings to carry over. A
              // signal whose description lookup returned null is skipped without using an address.
              InitializeSignalFlowWithOldConfiguration(device, newSignalFlow, pdiSignalDescription.BitLength,
                pdiSignalDescription.DataType, terminalCapabilities, oldSignalFlows[bitOffset]);
              pdInUsage.AddSignalFlow(newSignalFlow);

              // After a gap, bitOffset1 was moved to this signal's start, so in both cases adding
              // the length leaves it at the signal's end.
              bitOffset1 += pdiSignalDescription.BitLength;
            }
          }
        }
      }

      // The output side mirrors the input side, using output lists and SourceParameter instead of
      // DestinationParameter. It also tracks the offsets already claimed by pooled flows.
      Iodd.ApplicationConfiguration.PdOutUsage pdOutUsage = null;
      if ((pdDescription.PdiOutDescription?.SignalDescriptions != null) &&
          (terminalCapabilities.Output?.MappingAddressList != null) &&
          (terminalFunction.Predecessor?.OutputMapping?.MappingEntryList != null) &&
          (terminalFunction.Predecessor?.ApplicationConfiguration?.PdCollectionUsage?.ActivePdUsage
            ?.ProcessDataOutUsage?.SignalFlows != null))
      {
        pdOutUsage = new Iodd.ApplicationConfiguration.PdOutUsage();
        pdOutUsage.Id = pdDescription.PdiOutDescription.Id;

        SortedDictionary<int, Iodd.ApplicationConfiguration.OutputSignalFlow> oldSignalFlows =
          new SortedDictionary<int, Iodd.ApplicationConfiguration.OutputSignalFlow>();
        SortedDictionary<int, Iodd.ApplicationConfiguration.OutputSignalFlow> newSignalFlows =
          new SortedDictionary<int, Iodd.ApplicationConfiguration.OutputSignalFlow>();
        int binaryBlockSelector = 1, analogBlockSelector = 1;
        int oldBitOffset = 0;
        // Holds bit offsets already covered by a chosen output flow. A pooled flow claims every
        // offset at which its parameter is mapped, so that parameter produces a single output
        // flow.
        List<int> alreadySelectedBitOffsets = new List<int>();
        foreach (MappingEntry mappingEntry in terminalFunction.Predecessor.OutputMapping.MappingEntryList.Values)
        {
          // Same stop rule as FindAllBitOffsetsWithSameMappingEntry, which keeps the offsets
          // computed there aligned with oldBitOffset.
          if ((null != mappingEntry.Parameter) && mappingEntry.IsEmpty) break;

          if (null != mappingEntry.Parameter)
          {
            Iodd.Abstractions.PdiSignalDescription signalDescription =
              pdDescription.PdiOutDescription.GetSignalDescription(oldBitOffset);
            Iodd.ApplicationConfiguration.OutputSignalFlow oldSignalFlow =
              terminalFunction.Predecessor.ApplicationConfiguration.PdCollectionUsage.ActivePdUsage
                .ProcessDataOutUsage.GetSignalFlow(oldBitOffset);
            // Offsets claimed by an earlier pooled flow are skipped here, but they still advance
            // oldBitOffset below.
            if (null != signalDescription && null != oldSignalFlow &&
                signalDescription.BitLength == mappingEntry.DataLength &&
                !alreadySelectedBitOffsets.Contains(oldBitOffset))
            {
              var signalPool = oldSignalFlow.SignalPool;
              if ((null != signalPool) &&
                  ((signalPool.Type == Iodd.ApplicationConfiguration.SignalPoolType.Binary) &&
                   (signalDescription.DataType == Iodd.Abstractions.PdiSignalDescription.SignalDataType.Binary)))
              {
                if ((terminalCapabilities.Output.BinarySignalBlockList != null) &&
                    (binaryBlockSelector <= terminalCapabilities.Output.BinarySignalBlockList.Count))
                {
                  // Collects the offsets at which this entry's parameter appears in the
                  // predecessor's output mapping, computed with the same offset accumulation as
                  // this loop. The new pooled flow is built over that whole list.
                  List<int> allBitOffsets =
                    FindAllBitOffsetsWithSameMappingEntry(mappingEntry.Parameter,
                      terminalFunction.Predecessor.OutputMapping.MappingEntryList);
                  newSignalFlows.Add(oldBitOffset,
                    new Iodd.ApplicationConfiguration.OutputSignalFlow(allBitOffsets,
                      new Iodd.ApplicationConfiguration.OutputSignalPool(
                        Iodd.ApplicationConfiguration.SignalPoolType.Binary), null));
                  oldSignalFlows.Add(oldBitOffset, oldSignalFlow);
                  ++binaryBlockSelector;
                  // Claiming all of the parameter's offsets prevents a second flow for it when its
                  // later entries are reached.
                  alreadySelectedBitOffsets.AddRange(allBitOffsets);
                }
              }
              else if ((null != signalPool) &&
                       (signalPool.Type == Iodd.ApplicationConfiguration.SignalPoolType.Analog))
              {
                // Unlike the input side, analog output pools accept only Integer and UInteger
                // signals; Float32 is not considered here.
                if ((signalDescription.DataType ==
                     Iodd.Abstractions.PdiSignalDescription.SignalDataType.Integer) ||
                    (signalDescription.DataType ==
                     Iodd.Abstractions.PdiSignalDescription.SignalDataType.UInteger))
                {
                  if ((terminalCapabilities.Output.AnalogSignalBlockList != null) &&
                      (analogBlockSelector <= terminalCapabilities.Output.AnalogSignalBlockList.Count))
                  {
                    List<int> allBitOffsets =
                      FindAllBitOffsetsWithSameMappingEntry(mappingEntry.Parameter,
                        terminalFunction.Predecessor.OutputMapping.MappingEntryList);
                    newSignalFlows.Add(oldBitOffset,
                      new Iodd.ApplicationConfiguration.OutputSignalFlow(allBitOffsets,
                        new Iodd.ApplicationConfiguration.OutputSignalPool(
                          Iodd.ApplicationConfiguration.SignalPoolType.Analog), null));
                    oldSignalFlows.Add(oldBitOffset, oldSignalFlow);
                    ++analogBlockSelector;
                    alreadySelectedBitOffsets.AddRange(allBitOffsets);
                  }
                }
              }
              else if ((signalPool == null) && (oldSignalFlow.SourceParameter != null))
              {
                if ((signalDescription.DataType ==
                     Iodd.Abstractions.PdiSignalDescription.SignalDataType.Integer) ||
                    (signalDescription.DataType ==
                     Iodd.Abstractions.PdiSignalDescription.SignalDataType.UInteger))
                {
                  // A direct output flow covers only its own offset and keeps the old
                  // SourceParameter.
                  newSignalFlows.Add(oldBitOffset,
                    new Iodd.ApplicationConfiguration.OutputSignalFlow(new List<int>() { oldBitOffset }, null,
                      oldSignalFlow.SourceParameter));
                  oldSignalFlows.Add(oldBitOffset, oldSignalFlow);
                  alreadySelectedBitOffsets.Add(oldBitOffset);
                }
              }
            }
          }

          oldBitOffset += mappingEntry.DataLength;
        }

        // Output flows are placed with the same address counting as the input loop. A pooled flow
        // is placed once, under the offset where it was first chosen, and its bit length comes
        // from the description at that offset.
        int bitOffset1 = 0;
        int mappingAddressSelector = 1;
        foreach (int bitOffset in newSignalFlows.Keys)
        {
          Iodd.ApplicationConfiguration.OutputSignalFlow newSignalFlow = newSignalFlows[bitOffset];
          if (null != newSignalFlow)
          {
            // Placement stops when the output mapping addresses run out; flows at higher offsets
            // are dropped.
            if (terminalCapabilities.Output.MappingAddressList.Count < mappingAddressSelector) break;

            Iodd.Abstractions.PdiSignalDescription pdiSignalDescription =
              pdDescription.PdiOutDescription.GetSignalDescription(bitOffset);
            if (null != pdiSignalDescription)
            {
              // Same gap rule as on the input side: a gap before the signal uses an extra output
              // mapping address, and a negative difference would make Convert.ToUInt32 throw.
              uint byteDistance = Convert.ToUInt32(bitOffset - bitOffset1);
              if (0 < byteDistance)
              {
                bitOffset1 = bitOffset;
                mappingAddressSelector++;

                if (terminalCapabilities.Output.MappingAddressList.Count < mappingAddressSelector) break;
              }

              mappingAddressSelector++;

              InitializeSignalFlowWithOldConfiguration(device, newSignalFlow, pdiSignalDescription.BitLength,
                pdiSignalDescription.DataType, terminalCapabilities, oldSignalFlows[bitOffset]);
              pdOutUsage.AddSignalFlow(newSignalFlow);

              bitOffset1 += pdiSignalDescription.BitLength;
            }
          }
        }
      }

      // If neither direction was built, the terminal function is left unchanged.
      if (null == pdInUsage && null == pdOutUsage)
      {
        return;
      }

      // One side may still be null when only the other direction had all its prerequisites. The
      // new usage is then added and selected as active by its Id.
      var pdUsage = new Iodd.ApplicationConfiguration.PdUsage(pdDescription.Id, pdInUsage, pdOutUsage);
      terminalFunction.ApplicationConfiguration.PdCollectionUsage.AddPdUsage(pdUsage);
      terminalFunction.ApplicationConfiguration.PdCollectionUsage.SetActivePdUsage(pdUsage.Id);
    }

    /// <summary>
    /// Returns every bit offset at which the given parameter is mapped, in walk order. It uses the
    /// same offset accumulation and the same IsEmpty stop rule as
    /// InitializePdCollectionUsageWithOldConfiguration, so its offsets match that method's
    /// oldBitOffset values. The list is empty when the parameter does not occur before the stop.
    /// </summary>
    private static List<int> FindAllBitOffsetsWithSameMappingEntry(IndexId parameter,
      SortedDictionary<int, MappingEntry> mappingEntryList)
    {
      List<int> allBitOffsets = new List<int>();

      int bitOffset = 0;
      foreach (MappingEntry mappingEntry in mappingEntryList.Values)
      {
        if ((null != mappingEntry.Parameter) && mappingEntry.IsEmpty) break;

        // Entries without a parameter match nothing but still advance the bit offset.
        if ((null != mappingEntry.Parameter) && mappingEntry.Parameter.Equals(parameter))
        {
          allBitOffsets.Add(bitOffset);
        }

        bitOffset += mappingEntry.DataLength;
      }

      return allBitOffsets;
    }

    /// <summary>
    /// Appends to parameterList each writable index parameter of the device with type Bool,
    /// Integer8, Integer16, Unsigned8, Unsigned16 or Unsigned32, unless it is the input-value
    /// parameter of an IO-Link signal block. The list is not cleared first, and nothing is added
    /// when the IIndexParameterManager service is unavailable.
    /// </summary>
    private static void DetermineSelectionParametersForDirectInputMapping(IDevice device,
      IList<IParameter> parameterList)
    {
      IIndexParameterManager indexParameterManager =
        SystemManager.GetService<IIndexParameterManager>();
      if (null == indexParameterManager) return;

      // These are the parameters bound to the signal blocks' input value addresses; an empty list
      // means nothing is excluded.
      IList<IIndexParameter> ioLinkInputValueParameters =
        GetParametersRepresentingIoLinkInputValues(device, indexParameterManager);
      foreach (IIndexParameter indexParameter in indexParameterManager.GetIndexParameters(device))
      {
        // Bitwise test: WriteAccess must be among the attribute flags, whatever other flags are
        // set.
        if (ParameterAttribute.WriteAccess == (indexParameter.Attributes & ParameterAttribute.WriteAccess))
        {
          if ((indexParameter.ItemDataType == ItemDataType.Bool) ||
              (indexParameter.ItemDataType == ItemDataType.Integer8) ||
              (indexParameter.ItemDataType == ItemDataType.Integer16) ||
              (indexParameter.ItemDataType == ItemDataType.Unsigned8) ||
              (indexParameter.ItemDataType == ItemDataType.Unsigned16) ||
              (indexParameter.ItemDataType == ItemDataType.Unsigned32))
          {
            // Exclusion compares Index and SubIndex rather than object identity, so a different
            // parameter object at the same address is still excluded.
            if ((null != ioLinkInputValueParameters) && (0 < ioLinkInputValueParameters.Count))
            {
              bool isIoLinkInputValueParameter = false;
              foreach (IIndexParameter ioLinkInputValueParameter in ioLinkInputValueParameters)
              {
                if ((ioLinkInputValueParameter.Index == indexParameter.Index) &&
                    (ioLinkInputValueParameter.SubIndex == indexParameter.SubIndex))
                {
                  isIoLinkInputValueParameter = true;
                  break;
                }
              }

              if (isIoLinkInputValueParameter) continue;
            }

            // this is no input value of an IO-Link device and thus allowed for direct mapping
            parameterList.Add(indexParameter);
          }
        }
      }
    }

    /// <summary>
    /// Same filter as the input variant, except that it requires ReadAccess and excludes the
    /// parameters at the signal blocks' output value addresses.
    /// </summary>
    private static void DetermineSelectionParametersForDirectOutputMapping(IDevice device,
      IList<IParameter> parameterList)
    {
      IIndexParameterManager indexParameterManager =
        SystemManager.GetService<IIndexParameterManager>();
      if (null == indexParameterManager) return;

      IList<IIndexParameter> ioLinkOutputValueParameters =
        GetParametersRepresentingIoLinkOutputValues(device, indexParameterManager);
      foreach (IIndexParameter indexParameter in indexParameterManager.GetIndexParameters(device))
      {
        if (ParameterAttribute.ReadAccess == (indexParameter.Attributes & ParameterAttribute.ReadAccess))
        {
          if ((indexParameter.ItemDataType == ItemDataType.Bool) ||
              (indexParameter.ItemDataType == ItemDataType.Integer8) ||
              (indexParameter.ItemDataType == ItemDataType.Integer16) ||
              (indexParameter.ItemDataType == ItemDataType.Unsigned8) ||
              (indexParameter.ItemDataType == ItemDataType.Unsigned16) ||
              (indexParameter.ItemDataType == ItemDataType.Unsigned32))
          {
            if ((null != ioLinkOutputValueParameters) && (0 < ioLinkOutputValueParameters.Count))
            {
              bool isIoLinkOutputValueParameter = false;
              foreach (IIndexParameter ioLinkOutputValueParameter in ioLinkOutputValueParameters)
              {
                if ((ioLinkOutputValueParameter.Index == indexParameter.Index) &&
                    (ioLinkOutputValueParameter.SubIndex == indexParameter.SubIndex))
                {
                  isIoLinkOutputValueParameter = true;
                  break;
                }
              }

              if (isIoLinkOutputValueParameter) continue;
            }

            // this is no output value of an IO-Link device and thus allowed for direct mapping
            parameterList.Add(indexParameter);
          }
        }
      }
    }

    /// <summary>
    /// Appends readable Bool, Integer8, Integer16, Unsigned8, Unsigned16 or Unsigned32 index
    /// parameters, leaving out those returned by GetNotAllowedSavSourceParameters. It has the same
    /// shape as the direct output filter but a wider exclusion set.
    /// </summary>
    private static void DetermineSourceParameterForOutputSav(IDevice device, IList<IParameter> parameterList)
    {
      IIndexParameterManager indexParameterManager =
        SystemManager.GetService<IIndexParameterManager>();
      if (null == indexParameterManager) return;

      IList<IIndexParameter> notAllowedSavSourceParameters =
        GetNotAllowedSavSourceParameters(device, indexParameterManager);
      foreach (IIndexParameter indexParameter in indexParameterManager.GetIndexParameters(device))
      {
        if (ParameterAttribute.ReadAccess == (indexParameter.Attributes & ParameterAttribute.ReadAccess))
        {
          if ((indexParameter.ItemDataType == ItemDataType.Bool) ||
              (indexParameter.ItemDataType == ItemDataType.Integer8) ||
              (indexParameter.ItemDataType == ItemDataType.Integer16) ||
              (indexParameter.ItemDataType == ItemDataType.Unsigned8) ||
              (indexParameter.ItemDataType == ItemDataType.Unsigned16) ||
              (indexParameter.ItemDataType == ItemDataType.Unsigned32))
          {
            if ((null != notAllowedSavSourceParameters) && (0 < notAllowedSavSourceParameters.Count))
            {
              bool isNotAllowedSavParameter = false;
              foreach (IIndexParameter notAllowedSavParameter in notAllowedSavSourceParameters)
              {
                if ((notAllowedSavParameter.Index == indexParameter.Index) &&
                    (notAllowedSavParameter.SubIndex == indexParameter.SubIndex))
                {
                  isNotAllowedSavParameter = true;
                  break;
                }
              }

              if (isNotAllowedSavParameter) continue;
            }

            parameterList.Add(indexParameter);
          }
        }
      }
    }

    /// <summary>
    /// Collects the index parameters at the InputValueAddress of every binary and analog input
    /// signal block of every terminal. A missing device, manager, strategy or capability object
    /// yields an empty list, never null.
    /// </summary>
    private static IList<IIndexParameter> GetParametersRepresentingIoLinkInputValues(IDevice device,
      IIndexParameterManager indexParameterManager)
    {
      List<IIndexParameter> ioLinkInputValueParameters =
        new List<IIndexParameter>();

      if ((null == device) || (null == indexParameterManager))
        return ioLinkInputValueParameters;

      IIoLinkFunctionStrategy ioLinkFunctionStrategy =
        SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
      if (null == ioLinkFunctionStrategy) return ioLinkInputValueParameters;

      IDeviceCapabilities deviceCapabilities =
        ioLinkFunctionStrategy.GetDeviceCapabilities(device);
      if (null == deviceCapabilities) return ioLinkInputValueParameters;

      // Terminal indices are 1-based and CountOfTerminals is inclusive; a count of 4 queries
      // terminals 1 to 4, and a count of 0 queries none.
      for (int terminalIndex = 1; terminalIndex <= deviceCapabilities.CountOfTerminals; terminalIndex++)
      {
        ITerminalCapabilities terminalCapabilities =
          deviceCapabilities.GetTerminalCapabilities(terminalIndex);
        if (null != terminalCapabilities)
        {
          if (null != terminalCapabilities.Input?.BinarySignalBlockList)
          {
            foreach (InputSignalBlock signalBlockEntry in terminalCapabilities.Input.BinarySignalBlockList)
            {
              // Blocks without an address, or whose address resolves to no parameter, are skipped.
              // The same parameter may be added more than once; callers only test membership, so
              // this changes nothing.
              if (null != signalBlockEntry.InputValueAddress)
              {
                IIndexParameter ioLinkInputValueParameter =
                  indexParameterManager.GetIndexParameter(device, signalBlockEntry.InputValueAddress.Index,
                    signalBlockEntry.InputValueAddress.SubIndex);
                if (null != ioLinkInputValueParameter) ioLinkInputValueParameters.Add(ioLinkInputValueParameter);
              }
            }
          }

          if (null != terminalCapabilities.Input?.AnalogSignalBlockList)
          {
            foreach (InputSignalBlock signalBlockEntry in terminalCapabilities.Input.AnalogSignalBlockList)
            {
              if (null != signalBlockEntry.InputValueAddress)
              {
                IIndexParameter ioLinkInputValueParameter =
                  indexParameterManager.GetIndexParameter(device, signalBlockEntry.InputValueAddress.Index,
                    signalBlockEntry.InputValueAddress.SubIndex);
                if (null != ioLinkInputValueParameter) ioLinkInputValueParameters.Add(ioLinkInputValueParameter);
              }
            }
          }
        }
      }

      return ioLinkInputValueParameters;
    }

    /// <summary>
    /// Output counterpart: collects the index parameters at the OutputValueAddress of every binary
    /// and analog output signal block, with the same empty-list fallbacks.
    /// </summary>
    private static IList<IIndexParameter> GetParametersRepresentingIoLinkOutputValues(IDevice device,
      IIndexParameterManager indexParameterManager)
    {
      List<IIndexParameter> ioLinkOutputValueParameters =
        new List<IIndexParameter>();

      if ((null == device) || (null == indexParameterManager))
        return ioLinkOutputValueParameters;

      IIoLinkFunctionStrategy ioLinkFunctionStrategy =
        SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
      if (null == ioLinkFunctionStrategy) return ioLinkOutputValueParameters;

      IDeviceCapabilities deviceCapabilities =
        ioLinkFunctionStrategy.GetDeviceCapabilities(device);
      if (null == deviceCapabilities) return ioLinkOutputValueParameters;

      for (int terminalIndex = 1; terminalIndex <= deviceCapabilities.CountOfTerminals; terminalIndex++)
      {
        ITerminalCapabilities terminalCapabilities =
          deviceCapabilities.GetTerminalCapabilities(terminalIndex);
        if (null != terminalCapabilities)
        {
          if (null != terminalCapabilities.Output?.BinarySignalBlockList)
          {
            foreach (OutputSignalBlock signalBlockEntry in terminalCapabilities.Output.BinarySignalBlockList)
            {
              if (null != signalBlockEntry.OutputValueAddress)
              {
                IIndexParameter ioLinkOutputValueParameter =
                  indexParameterManager.GetIndexParameter(device, signalBlockEntry.OutputValueAddress.Index,
                    signalBlockEntry.OutputValueAddress.SubIndex);
                if (null != ioLinkOutputValueParameter) ioLinkOutputValueParameters.Add(ioLinkOutputValueParameter);
              }
            }
          }


          if (null != terminalCapabilities.Output?.AnalogSignalBlockList)
          {
            foreach (OutputSignalBlock signalBlockEntry in terminalCapabilities.Output.AnalogSignalBlockList)
            {
              if (null != signalBlockEntry.OutputValueAddress)
              {
                IIndexParameter ioLinkOutputValueParameter =
                  indexParameterManager.GetIndexParameter(device, signalBlockEntry.OutputValueAddress.Index,
                    signalBlockEntry.OutputValueAddress.SubIndex);
                if (null != ioLinkOutputValueParameter) ioLinkOutputValueParameters.Add(ioLinkOutputValueParameter);
              }
            }
          }
        }
      }

      return ioLinkOutputValueParameters;
    }

    /// <summary>
    /// Builds the exclusion set for SAV sources from the output value addresses of the binary and
    /// analog output blocks, and from the OutputValueAddress of analog input blocks. Binary input
    /// blocks contribute nothing, and any missing prerequisite yields an empty list.
    /// </summary>
    private static IList<IIndexParameter> GetNotAllowedSavSourceParameters(IDevice device,
      IIndexParameterManager indexParameterManager)
    {
      List<IIndexParameter> notAllowedSavSourceParameters =
        new List<IIndexParameter>();

      if ((null == device) || (null == indexParameterManager))
        return notAllowedSavSourceParameters;

      IIoLinkFunctionStrategy ioLinkFunctionStrategy =
        SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
      if (null == ioLinkFunctionStrategy) return notAllowedSavSourceParameters;

      IDeviceCapabilities deviceCapabilities =
        ioLinkFunctionStrategy.GetDeviceCapabilities(device);
      if (null == deviceCapabilities) return notAllowedSavSourceParameters;

      for (int terminalIndex = 1; terminalIndex <= deviceCapabilities.CountOfTerminals; terminalIndex++)
      {
        ITerminalCapabilities terminalCapabilities =
          deviceCapabilities.GetTerminalCapabilities(terminalIndex);
        if (null != terminalCapabilities)
        {
          // output
          if (null != terminalCapabilities.Output?.BinarySignalBlockList)
          {
            foreach (OutputSignalBlock signalBlockEntry in terminalCapabilities.Output.BinarySignalBlockList)
            {
              if (null != signalBlockEntry.OutputValueAddress)
              {
                IIndexParameter notAllowedSavSourceParameter =
                  indexParameterManager.GetIndexParameter(device, signalBlockEntry.OutputValueAddress.Index,
                    signalBlockEntry.OutputValueAddress.SubIndex);
                if (null != notAllowedSavSourceParameter)
                  notAllowedSavSourceParameters.Add(notAllowedSavSourceParameter);
              }
            }
          }

          // Analog input blocks also carry an OutputValueAddress, and the parameters found there
          // are excluded as SAV sources too.
          if (null != terminalCapabilities.Input?.AnalogSignalBlockList)
          {
            foreach (InputSignalBlock signalBlockEntry in terminalCapabilities.Input.AnalogSignalBlockList)
            {
              if (null != signalBlockEntry.OutputValueAddress)
              {
                IIndexParameter notAllowedSavSourceParameter =
                  indexParameterManager.GetIndexParameter(device, signalBlockEntry.OutputValueAddress.Index,
                    signalBlockEntry.OutputValueAddress.SubIndex);
                if (null != notAllowedSavSourceParameter)
                  notAllowedSavSourceParameters.Add(notAllowedSavSourceParameter);
              }
            }
          }

          if (null != terminalCapabilities.Output?.AnalogSignalBlockList)
          {
            foreach (OutputSignalBlock signalBlockEntry in terminalCapabilities.Output.AnalogSignalBlockList)
            {
              if (null != signalBlockEntry.OutputValueAddress)
              {
                IIndexParameter notAllowedSavSourceParameter =
                  indexParameterManager.GetIndexParameter(device, signalBlockEntry.OutputValueAddress.Index,
                    signalBlockEntry.OutputValueAddress.SubIndex);
                if (null != notAllowedSavSourceParameter)
                  notAllowedSavSourceParameters.Add(notAllowedSavSourceParameter);
              }
            }
          }
        }
      }

      // Callers only check Count and look for Index and SubIndex matches, so duplicate entries in
      // this list have no effect.
      return notAllowedSavSourceParameters;
    }
  }
}

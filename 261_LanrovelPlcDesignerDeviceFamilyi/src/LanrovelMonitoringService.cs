using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace Lanrovel.PlcDesigner.DeviceFamilyi9xx.Plugin
{

  /// <summary>Provides functions of Lanrovel.DeviceLib.SafetyMotion.Monitor-namespace</summary>
  internal class LanrovelMonitoringService
  {

    /// <summary>Command-ID of command "Get Current TA Selection" and "Get Min and Max PTA", both cminands are in one Service</summary>
    private const ushort CommandSrvGetCurrectTaSelection = 31;

    /// <summary>Command-ID of command "Set TA Selection"</summary>
    private const ushort CommandSrvSetTaSelection = 32;

    /// <summary>TagResponse of Command-ID 31, i.e. current TA</summary>
    private const ushort TagResponseCurrentTaSelection = 22;

    /// <summary>Set the new TA selection</summary>
    private const ushort TagResponseSetTaSelection = 23;

    /// <summary>Gets current TA selection of device</summary>
    /// <param name="onlineDevice">Online device to check</param>
    /// <param name="error">Sets if online communication fails</param>
    /// <returns>Device TA value</returns>
    internal static TaSelection GetCurrentTaSelection(IOnlineDevice onlineDevice, out bool error)
    {
      // On every failure path error is true and a default TaSelection with all fields zero is
      // returned.
      error = false;
      TaSelection taSelection = new TaSelection();

      // Skips communication when the device is offline or monitoring has already flagged
      // communication lost, avoiding a blocking request.
      if ((onlineDevice != null)
          && (onlineDevice.IsConnected)
          && !(onlineDevice is IOnlineDevice10 onlineDevice10 && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(onlineDevice10.DeviceObjectGuid)))
      {
        ITaggedServiceWriter taggedServiceWriter = onlineDevice.CreateService(
            APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor,
            CommandSrvGetCurrectTaSelection);

        IServiceReader serviceReader;
        try
        {
          // Any exception from the service call is treated as a communication error rather than
          // propagated.
          serviceReader = APEnvironment.LanrovelEssential.LanrovelMonitoringService.ExecuteWriter(onlineDevice, taggedServiceWriter);
        }
        catch
        {
          error = true;
          return taSelection;
        }

        if (serviceReader == null || serviceReader.Header == null)
        {
          error = true;
          return taSelection;
        }

        // A reply from a different command group counts as an error and returns the default zero
        // values.
        if (serviceReader.Header.CommandGroup == APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitorReplay)
        {
          bool dataWasRead = false;
          try
          {
            foreach (IServiceTagReader reader in serviceReader)
            {
              if (reader.TagId == TagResponseCurrentTaSelection)
              {
                // The three values are read in this fixed order from the same tag: current TA,
                // then minimum PTA, then maximum PTA.
                taSelection.CurrentTa = reader.ReadUInt();
                taSelection.MinPta = reader.ReadUInt();
                taSelection.MaxPta = reader.ReadUInt();
                dataWasRead = true;
              }
            }

            // A reply without the expected tag counts as an error.
            if (!dataWasRead)
            {
              error = true;
            }
          }
          catch
          {
            error = true;
          }
        }
        else
        {
          error = true;
        }
      }
      else
      {
        error = true;
      }
      return taSelection;
    }

    /// <summary>Writes the new TA selection to device. Currently only IE does support this logic.</summary>
    /// <param name="onlineDevice">Online device to write data</param>
    /// <param name="newTaSelection">New TA to write</param>
    /// <returns>Flag if writing failed</returns>
    internal static bool SetNewTaSelection(IOnlineDevice onlineDevice, uint newTaSelection)
    {
      if (onlineDevice == null
          || !onlineDevice.IsConnected
          || (onlineDevice is IOnlineDevice10 onlineDevice10 && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(onlineDevice10.DeviceObjectGuid)))
      {
        // Returns false, meaning nothing was written, when the device is not reachable.
        return false;
      }

      ITaggedServiceWriter taggedServiceWriter = onlineDevice.CreateService(APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, CommandSrvSetTaSelection);
      // The new selection is sent as a single unsigned value in the set-selection tag.
      taggedServiceWriter.AddDataTag(TagResponseSetTaSelection, ContentAlignment.Align40).Write(newTaSelection);

      return !APEnvironment.LanrovelEssential.LanrovelMonitoringService.IsServiceFailed(APEnvironment.LanrovelEssential.LanrovelMonitoringService.ExecuteWriter(onlineDevice, taggedServiceWriter));
    }

    #region NestedType: TaSelection

    /// <summary>Range to set TA value</summary>
    internal struct TaSelection
    {

      /// <summary>Current TA-value from device</summary>
      public uint CurrentTa;

      /// <summary>Max possible TA value after parameter readout</summary>
      public uint MaxPta;

      /// <summary>Min possible TA value after parameter readout</summary>
      public uint MinPta;

      /// <summary>Explicit constructor</summary>
      /// <param name="theCurrentTa">Value of current TA</param>
      /// <param name="theMinPta">Value of min PTA</param>
      /// <param name="theMaxPta">Value of max PTA</param>
      public TaSelection(uint theCurrentTa, uint theMinPta, uint theMaxPta)
      {
        CurrentTa = theCurrentTa;
        MinPta = theMinPta;
        MaxPta = theMaxPta;
      }
    }

    #endregion NestedType: TaSelection

  }
}

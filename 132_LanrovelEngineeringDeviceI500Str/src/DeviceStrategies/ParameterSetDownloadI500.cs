#region Using Directives

using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

#endregion

namespace Lanrovel.Engineering.DeviceI500.Strategies.DeviceStrategies
{
  /// <summary>
  /// Download of the parameter set for device type i500.
  /// </summary>
  public class ParameterSetDownloadi500 : IParameterSetDownload
  {
    #region Constants

    /// <summary>
    /// Values are written in groups of at most this many per ParameterManager.Write call.
    /// </summary>
    private const int BlockSize = 32; // Size of one transfer block

    #endregion
    #region Private Fields

    private bool aborted;
    private const int TotalNumberOfParameterSets = 1;

    #endregion

    #region IParameterSetDownload Members

    /// <summary>
    /// Gets or sets the parameter manager.
    /// </summary>
    /// <value>
    /// The parameter manager.
    /// </value>
    [Dependency]
    public IParameterManager ParameterManager { get; set; }

    /// <summary>
    /// Gets or sets the LxdDescriptionManager.
    /// </summary>
    /// <value>
    /// The LxdDescriptionManager.
    /// </value>
    [Dependency]
    public ILxdDescriptionManager LxdDescriptionManager { get; set; }

    /// <summary>
    /// Gets the target device the strategy is used for.
    /// </summary>
    /// <value>
    /// The device.
    /// </value>
    public IDevice Device { get; set; }

    /// <summary>
    /// Gets a value indicating whether a parameter set download has been implemented.
    /// </summary>
    /// <value>
    /// <c>true</c> if a parameter set download is implemented; otherwise <c>false</c>.
    /// </value>
    public virtual bool HasParameterSetDownload
    {
      get { return true; }
    }

    /// <summary>
    /// Gets the number of parameter sets supported.
    /// </summary>
    /// <value>
    /// The number of parameter sets supported.
    /// </value>
    public int NumberOfParameterSets
    {
      get { return TotalNumberOfParameterSets; }
    }

    /// <summary>
    /// Writes the parameter set regarding to the passed parameter set number.
    /// </summary>
    /// <param name="parameterSetNumber">The parameter set number. This could be one of 0...NumberOfParameterSets.</param>
    /// <param name="values">All loaded parameters for all parameter sets.</param>
    /// <param name="notification">The notification interface to realize a progress bar.</param>
    /// <returns>
    ///   <c>true</c> if parameter set could be successfully transmitted to the device; otherwise <c>false</c>
    /// </returns>
    public bool DownloadParameterSet(int parameterSetNumber, Dictionary<int, ReadOnlyCollection<IParameterValue>> values, IParameterSetTransferNotification notification)
    {
      // Only set 0 is valid; negative numbers pass this check and then fail the key lookup in
      // BuildTransferList.
      if (parameterSetNumber >= TotalNumberOfParameterSets)
        return false;

      // The flag is reset on each call, so an Abort from an earlier run does not cancel this one.
      aborted = false;
      List<IParameterValue> blockList = new List<IParameterValue>(BlockSize);

      ReadOnlyCollection<IParameterValue> transferList = BuildTransferList(parameterSetNumber, values);
      if (null == transferList)
        return false;
      int i = 0;
      foreach (IParameterValue value in transferList)
      {
        // An abort stops before the next value; values already in the pending block are not
        // written.
        if (aborted)
          break;

        blockList.Add(value);
        // The last element flushes a partial block. Example: 70 values give writes of 32, 32 and
        // 6, with progress reported at 32, 64 and 70.
        if (blockList.Count >= BlockSize || i == transferList.Count - 1)
        {
          foreach (IParameterResult result in ParameterManager.Write(blockList))
          {
            if (result.HasError)
            {
              // Write errors are reported but do not stop the transfer, and the method still
              // returns true.
              notification.NotifyError(result);
            }
          }
          blockList.Clear();
          notification.NotifyProgress(i + 1, transferList.Count, "");
        }
        i++;
      }
      return i == transferList.Count;
    }

    /// <summary>
    /// Aborts the download of the parameter set.
    /// </summary>
    public void Abort()
    {
      aborted = true;
    }

    #endregion

    #region Private Helper

    private ReadOnlyCollection<IParameterValue> BuildTransferList(int parameterSetNumber, Dictionary<int, ReadOnlyCollection<IParameterValue>> values)
    {
      // A missing set number yields null, which the caller turns into false.
      if (false == values.ContainsKey(parameterSetNumber))
        return null;

      List<IParameterValue> transferList = new List<IParameterValue>();
      foreach (IParameterValue value in values[parameterSetNumber])
      {
        if (null != value && null != value.Parameter && (ParameterId)null != value.Parameter.Id)
        {
          IndexId indexId = value.Parameter.Id as IndexId;
          if ((ParameterId)null != indexId)
          {
            // exclude transmission of the index ranges 0x1400...0x14ff, 0x1600...0x16ff
            if (0x1400 <= indexId.Index && indexId.Index <= 0x14ff)
            {
              continue;
            }
            if (0x1600 <= indexId.Index && indexId.Index <= 0x16ff)
            {
              continue;
            }
            // exclude transmission of the index ranges 0x1800...0x18ff, 0x1a00...0x1aff
            if (0x1800 <= indexId.Index && indexId.Index <= 0x18ff)
            {
              continue;
            }
            if (0x1a00 <= indexId.Index && indexId.Index <= 0x1aff)
            {
              continue;
            }
            // exclude transmission of 0x24E0, 0x24E1
            if (0x24e0 == indexId.Index || 0x24e1 == indexId.Index)
            {
              continue;
            }

            transferList.Add(value);
          }
        }
      }

      return new ReadOnlyCollection<IParameterValue>(transferList);
    }

    #endregion
  }

  /// <summary>
  /// Download of the parameter set for device type i500, enclosed by device commands
  /// written before and after the transfer.
  /// </summary>
  public class ParameterSetDownloadi500WithFieldbusPar : IParameterSetDownload
  {
    #region Constants

    private const int BlockSize = 32; // Size of one transfer block

    #endregion
    #region Private Fields

    private bool aborted;
    private const int TotalNumberOfParameterSets = 1;

    #endregion

    #region IParameterSetDownload Members

    /// <summary>
    /// Gets or sets the parameter manager.
    /// </summary>
    /// <value>
    /// The parameter manager.
    /// </value>
    [Dependency]
    public IParameterManager ParameterManager { get; set; }

    /// <summary>
    /// Gets or sets the LxdDescriptionManager.
    /// </summary>
    /// <value>
    /// The LxdDescriptionManager.
    /// </value>
    [Dependency]
    public ILxdDescriptionManager LxdDescriptionManager { get; set; }

    /// <summary>
    /// Gets the target device the strategy is used for.
    /// </summary>
    /// <value>
    /// The device.
    /// </value>
    public IDevice Device { get; set; }

    /// <summary>
    /// Gets a value indicating whether a parameter set download has been implemented.
    /// </summary>
    /// <value>
    /// <c>true</c> if a parameter set download is implemented; otherwise <c>false</c>.
    /// </value>
    public virtual bool HasParameterSetDownload
    {
      get { return true; }
    }

    /// <summary>
    /// Gets the number of parameter sets supported.
    /// </summary>
    /// <value>
    /// The number of parameter sets supported.
    /// </value>
    public int NumberOfParameterSets
    {
      get { return TotalNumberOfParameterSets; }
    }

    /// <summary>
    /// Writes the parameter set regarding to the passed parameter set number.
    /// </summary>
    /// <param name="parameterSetNumber">The parameter set number. This could be one of 0...NumberOfParameterSets.</param>
    /// <param name="values">All loaded parameters for all parameter sets.</param>
    /// <param name="notification">The notification interface to realize a progress bar.</param>
    /// <returns>
    ///   <c>true</c> if parameter set could be successfully transmitted to the device; otherwise <c>false</c>
    /// </returns>
    public bool DownloadParameterSet(int parameterSetNumber, Dictionary<int, ReadOnlyCollection<IParameterValue>> values, IParameterSetTransferNotification notification)
    {
      if (parameterSetNumber >= TotalNumberOfParameterSets)
        return false;

      aborted = false;
      List<IParameterValue> blockList = new List<IParameterValue>(BlockSize);

      ReadOnlyCollection<IParameterValue> transferList = BuildTransferList(parameterSetNumber, values);
      if (null == transferList)
        return false;
      // enter configuration mode
      IParameter msrvParam = ParameterManager.GetParameter(Device, new IndexId(0x2022, 0x20));
      IParseResult msrvParse = ParameterManager.Parse(msrvParam, "1");
      // Errors from this command write are not checked; the transfer proceeds regardless.
      ParameterManager.Write(msrvParse.Value);
      int i = 0;
      foreach (IParameterValue value in transferList)
      {
        if (aborted)
          break;

        blockList.Add(value);
        if (blockList.Count >= BlockSize || i == transferList.Count - 1)
        {
          foreach (IParameterResult result in ParameterManager.Write(blockList))
          {
            if (result.HasError)
            {
              notification.NotifyError(result);
            }
          }
          blockList.Clear();
          notification.NotifyProgress(i + 1, transferList.Count, "");
        }
        i++;
      }
      // re-enter online mode
      IParameter monParam = ParameterManager.GetParameter(Device, new IndexId(0x2022, 0x21));
      IParseResult monParse = ParameterManager.Parse(monParam, "1");
      ParameterManager.Write(monParse.Value);
      return i == transferList.Count;
    }

    /// <summary>
    /// Aborts the download of the parameter set.
    /// </summary>
    public void Abort()
    {
      aborted = true;
    }

    #endregion

    #region Private Helper

    private ReadOnlyCollection<IParameterValue> BuildTransferList(int parameterSetNumber, Dictionary<int, ReadOnlyCollection<IParameterValue>> values)
    {
      if (false == values.ContainsKey(parameterSetNumber))
        return null;

      List<IParameterValue> transferList = new List<IParameterValue>();
      foreach (IParameterValue value in values[parameterSetNumber])
      {
        if (null != value && null != value.Parameter && (ParameterId)null != value.Parameter.Id)
        {
          IndexId indexId = value.Parameter.Id as IndexId;
          // Unlike ParameterSetDownloadi500, every index-addressed value is sent, with no ranges
          // excluded.
          if ((ParameterId)null != indexId)
          {
            transferList.Add(value);
          }
        }
      }

      return new ReadOnlyCollection<IParameterValue>(transferList);
    }

    #endregion
  }
}

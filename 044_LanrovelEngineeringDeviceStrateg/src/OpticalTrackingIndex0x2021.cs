using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using IOpticalTracking = Lanrovel.Engineering.Device.Contracts.Strategies.IOpticalTracking;

namespace Lanrovel.Engineering.DeviceStrategies.Strategies
{
  [System.CLSCompliant(false)]
  public class OpticalTrackingIndex0x2021 : IOpticalTracking
  {
    /// <summary>
    /// Gets the parameter communication
    /// </summary>
    [Dependency]
    public IParameterCommunication ParameterCommunication { get; set; }

    /// <summary>
    /// Gets the LXD description manager
    /// </summary>
    [Dependency]
    public ILxdDescriptionManager LxdDescriptionManager { get; set; }

    /// <summary>
    /// Gets the device that implements this strategy
    /// </summary>
    public IDevice Device { get; set; }

    /// <summary>
    /// Gets the HasOpticalTracking
    /// </summary>
    public bool HasOpticalTracking
    {
      get
      {
        try
        {
          // Any exception from the LXD lookup is logged below and reported as no optical tracking.
          var obj = LxdDescriptionManager.GetLxd(Device).ObjectList.GetObject(0x2021);
          if (obj == null)
          {
            return false;
          }

          // Sub-index 1 (start/stop) and sub-index 2 (time) are both written, so fewer than two
          // children means the feature cannot be driven.
          if (obj.SubObjectRecord.ChildCount < 2)
          {
            return false;
          }
        }
        catch (System.Exception ex)
        {
          SystemManager.GetTracing(this).Error("LxdObjectList for " + Device.DisplayName + ": Error in Index 0x2021 ", ex);
          return false;
        }

        return true;
      }
    }

    /// <summary>
    /// Starts the optical tracking.
    /// </summary>
    /// <param name="trackTime">The track time in seconds</param>
    /// <returns>The error object </returns>
    public object StartOpticalTracking(ushort trackTime)
    {
      // Caps the time at 6000 seconds; the lower check cannot trigger because ushort is never
      // negative.
      if (trackTime > 6000)
      {
        trackTime = 6000;
      }

      if (trackTime < 0)
      {
        trackTime = 0;
      }

      // The time is written before the start flag so the device blinks for the new duration; the
      // start write is skipped if the time write fails.
      var result = ParameterCommunication.WriteUShort(Device, new IndexId(0x2021, 2) { }, trackTime);
      if (!result.HasError)
      {
        result = ParameterCommunication.WriteByte(Device, new IndexId(0x2021, 1) { }, 1);
      }

      // Returns null on success, otherwise the error of whichever write failed first.
      if (result.HasError)
      {
        return result.ErrorObject;
      }

      return null;
    }

    /// <summary>
    /// Stops the optical tracking.
    /// </summary>
    /// <returns>null or the error object</returns>
    public object StopOpticalTracking()
    {
      // Writing 0 to sub-index 1 stops the blinking.
      var result = ParameterCommunication.WriteByte(Device, new IndexId(0x2021, 1) { }, 0);

      if (result.HasError)
      {
        return result.ErrorObject;
      }

      return null;
    }

    /// <summary>
    /// Returns the actual time span value that is used for stopping the optical tracking
    /// if it was not started by the method Method StartOpticalTracking
    /// </summary>
    /// <returns>The actual time span value, default value is 0x0a = 10</returns>
    public uint GetActualTimeSpanValue()
    {
      var result = ParameterCommunication.ReadUShort(Device, new IndexId(0x2021, 2) { });
      if (result.HasError)
      {
        // A failed read falls back to 10 rather than reporting the error.
        return 10u;
      }

      return result.ResultObject;
    }
  }
}

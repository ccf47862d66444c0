using System;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.SafetyOnline.SK1.Internal;

namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
  /// <summary>
  /// Monitoring tag conforming to ISafetyMonitoringTag, used to publish the current value of a SOS variable watch.
  /// </summary>
  [TypeGuid("{A604779C-F1D9-4FF0-B543-7A99128E779F}")]
  [ConditionalActivateMessages("AP.Safety")]
  public class SosMonitoringTag : ISafetyMonitoringTag
  {
    /// <summary>
    /// All fields are set only in the constructor, so a tag does not change after it is created; a
    /// failed parse uses null path, device and value.
    /// </summary>
    int[]  _anBinaryInstancePath = null;
    string _stDevice = null;
    Object _value = null;
    /// <summary>
    /// The cycle counter from the reply is a uint and is widened here to ulong.
    /// </summary>
    ulong _ulCycle = 0;

    /// <summary>
    /// default parameterless constructor (required for xtension)
    /// </summary>
    public SosMonitoringTag()
    {
    }
    /// <summary>
    /// parameterized constructor (required for copy-ctor semantics)
    /// </summary>
    /// <param name="nBinaryInstancePath"></param>
    /// <param name="stDevice"></param>
    /// <param name="val"></param>
    /// <param name="ulCycle"></param>
    public SosMonitoringTag(int[] nBinaryInstancePath, string stDevice, Object val, ulong ulCycle)
    {
      _anBinaryInstancePath = nBinaryInstancePath;
      _stDevice = stDevice;
      _value = val;
      _ulCycle = ulCycle;
    }


    #region ISafetyMonitoringTag Members

    /// <summary>
    /// The returned array is the one passed to the constructor, so a change to it is seen by every
    /// holder of this tag.
    /// </summary>
    public int[] GetBinaryInstancePath()
    {
      return _anBinaryInstancePath;
    }

    /// <summary>
    /// Name of the device holding the variable
    /// </summary>
    public string Device
    {
      get
      {
        return _stDevice;
      }
    }

    /// <summary>
    /// Value of this monitoring task
    /// </summary>
    public object Value
    {
      get
      {
        return _value;
      }
    }

    /// <summary>
    /// SafetyOnlineController cycle timestamp of reading this monitor value
    /// </summary>
    public ulong Cycle
    {
      get
      {
        return _ulCycle;
      }
    }

    #endregion

  }
}

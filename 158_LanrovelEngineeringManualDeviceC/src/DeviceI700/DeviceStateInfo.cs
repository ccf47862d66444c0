/*
 * Holds the last known state of a device axis as nullable fields, so callers can tell whether a
 * value was ever assigned. The getters return zero when nothing is set. Clear resets the axis,
 * command, activation and drive-mode fields.
 */
namespace Lanrovel.Engineering.ManualDeviceControl.StrategyLibrary.DeviceI700
{
  public class DeviceStateInfo
  {
    /// <summary>
    /// Null means "not yet assigned". Each public getter maps null to zero, so only the Is...Set
    /// properties tell an unset value from a real zero.
    /// </summary>
    private int? axis = default(int?);
    private byte? axisCommand = default(byte?);
    private byte? cyclicControlActivation = default(byte?);
    private byte? driveMode = default(byte?);
    private double? speed = default(double?);

    /// <summary>
    /// There is no matching "is set" check for Axis, so an unset axis reads as 0, the same as axis
    /// 0.
    /// </summary>
    public int Axis
    {
      get
      {
        return this.axis.GetValueOrDefault();
      }
      set
      {
        this.axis = new int?(value);
      }
    }

    public byte AxisCommand
    {
      get
      {
        return this.axisCommand.GetValueOrDefault();
      }
      set
      {
        this.axisCommand = new byte?(value);
      }
    }

    public byte CyclicControlActivation
    {
      get
      {
        return this.cyclicControlActivation.GetValueOrDefault();
      }
      set
      {
        this.cyclicControlActivation = new byte?(value);
      }
    }

    public byte DriveMode
    {
      get
      {
        return this.driveMode.GetValueOrDefault();
      }
      set
      {
        this.driveMode = new byte?(value);
      }
    }

    /// <summary>
    /// This reports whether AxisCommand was ever assigned, even if the assigned value was 0, since
    /// the check reads the nullable field rather than the value.
    /// </summary>
    public bool IsAxisCommandSet
    {
      get
      {
        return this.axisCommand.HasValue;
      }
    }

    public bool IsCyclicControlActivationSet
    {
      get
      {
        return this.cyclicControlActivation.HasValue;
      }
    }

    public bool IsDriveModeSet
    {
      get
      {
        return this.driveMode.HasValue;
      }
    }

    /// <summary>
    /// Speed also has no "is set" check, so an unset value reads as 0.0.
    /// </summary>
    public double Speed
    {
      get
      {
        return this.speed.GetValueOrDefault();
      }

      set
      {
        this.speed = new double?(value);
      }
    }

    /// <summary>
    /// Speed is not reset here, so after Clear it keeps its last assigned value.
    /// </summary>
    public void Clear()
    {
      this.axisCommand = default(byte?);
      this.axis = default(int?);
      this.cyclicControlActivation = default(byte?);
      this.driveMode = default(byte?);
    }
  }
}

/*
 * Holds one code description as settable properties without validation. A new instance reads by
 * default: Direction starts true and Error false, and the other members keep their type defaults.
 */
using Lanrovel.Engineering.Firmware.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Model;

namespace Lanrovel.Implementations.Firmware
{
  /// <summary>
  /// Is used for the check if checked CAN devices are to check in the next step
  /// </summary>
  internal class RawCodeDescription : IRawCodeDescription
  {
    public string ProductFamily { get; set; }
    public bool Error { get; set; }
    public CheckType CheckTypeReadResult { get; set; }
    public bool WaitForResult { get; set; }
    /// <summary>
    /// True means Read and false means Write, as documented on Direction.
    /// </summary>
    private bool direction = true;

    /// <summary>
    /// COde direction (true: Read/False: Write)
    /// </summary>
    public bool Direction
    {
      get
      {
        return direction;
      }
      set
      {
        direction = value;
      }
    }

    public bool Hide { get; set; }
    public bool Display { get; set; }
    public bool IsIndex { get; set; }
    public CodeDescriptionTag CodeDescriptionTag { get; set; }
    #region IRawCodeDescription Members

    public int Code
    {
      get;
      set;
    }

    public int SubCode
    {
      get;
      set;
    }

    public ItemDataType DataType
    {
      get;
      set;
    }

    /// <summary>
    /// Typed as object, so nothing here checks that the stored value matches DataType.
    /// </summary>
    public object Value
    {
      get;
      set;
    }

    public bool HexadecimalDisplay { get; set; }

    public bool AllowedToFail { get; set; }

    #endregion

    public RawCodeDescription()
    {
      Error = false;
    }
  }
}

/*
 * Gives readable names to the VTTypes codes that DrvParameter.DataType holds, as ushort constants
 * usable in switch cases. DrvError gives names to two SoltanoErrDrv codes with the same numeric
 * values.
 */
namespace Soltano.Driver.Core.Common
{
  using Soltano.Driver.Contracts;

  /// <summary>Data types of DrvParameter.DataType by their plain names.</summary>
  public static class DrvDataType
  {
    public const ushort Boolean = (ushort)VTTypes.Bool;
    public const ushort Int8 = (ushort)VTTypes.I1;
    public const ushort Int16 = (ushort)VTTypes.I2;
    public const ushort Int32 = (ushort)VTTypes.I4;
    public const ushort Int64 = (ushort)VTTypes.I8;
    public const ushort Unsigned8 = (ushort)VTTypes.UI1;
    public const ushort Unsigned16 = (ushort)VTTypes.UI2;
    public const ushort Unsigned32 = (ushort)VTTypes.UI4;
    public const ushort Unsigned64 = (ushort)VTTypes.UI8;
    public const ushort Real32 = (ushort)VTTypes.R4;
    public const ushort Real64 = (ushort)VTTypes.R8;
    public const ushort VisibleString = (ushort)VTTypes.Bstr;
    /// <summary>VarEnum VT_DATE.</summary>
    public const ushort TimeOfDay = 7;
  }
}

namespace Soltano.Error.Codes
{
  using Soltano.ErrorCodes;

  /// <summary>Driver error codes by the names the links use.</summary>
  public enum DrvError : uint
  {
    /// <summary>
    /// Each member takes its SoltanoErrDrv value, so a cast converts between the two enums without
    /// changing the number.
    /// </summary>
    IllegalRqst = SoltanoErrDrv.InvalidCall,
    BusDataCorrupted = SoltanoErrDrv.InvalidData,
  }
}

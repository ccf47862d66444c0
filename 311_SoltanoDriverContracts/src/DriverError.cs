/*
 * Carries a driver failure as an error class plus a numeric code, serializable through data
 * contracts. A code of zero counts as no error whatever the class, and derived result types copy,
 * compare and print this pair.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.Serialization;
using Soltano.ErrorCodes;

namespace Soltano.Driver.Contracts
{
  /// <summary>Describes driver error.</summary>
  [DataContractAttribute]
  public class DriverError
  {
    [DataMember] 
    public LanrovelExtErrorClass ErrorClass { get; set; }
    public DriverError()
    {
      ErrorCode = 0;
      ErrorClass = LanrovelExtErrorClass.LanrovelExtErr;
    }
    public DriverError(uint errorCode, LanrovelExtErrorClass errorClass)
    {
      ErrorCode = errorCode;
      ErrorClass = errorClass;
    }

    [DataMember]
    public uint ErrorCode { get; set; }

    /// <summary>
    /// A code given without a class is filed under DrvErr, while the parameterless constructor uses
    /// LanrovelExtErr.
    /// </summary>
    public DriverError(uint errorCode)
    {
      ErrorCode = errorCode;
      ErrorClass = LanrovelExtErrorClass.DrvErr;
    }

    public DriverError(DriverError err)
    {
      ErrorCode = err.ErrorCode;
      ErrorClass = err.ErrorClass;
    }

    public bool IsEmpty => ( ErrorCode == 0 );

    public bool IsOk => ( ErrorCode == 0 );

    public bool IsError => ( ErrorCode != 0 );

    /// <summary>
    /// Returns true for null or when either the class or the code differs, so two errors match only
    /// when both fields are equal.
    /// </summary>
    public bool IsDifferent(DriverError error)
    {
      if(null == error)
        return true;

      if (ErrorClass != error.ErrorClass)
        return true;

      if (ErrorCode != error.ErrorCode)
        return true;

      return false;
    }

    public override string ToString()
    {
      // Prints both values in hex, for example class 1 with code 255 gives "0x1/0xFF".
      return string.Format (CultureInfo.InvariantCulture, "0x{0:X}/0x{1:X}", ErrorClass, ErrorCode);
    }
  }
}

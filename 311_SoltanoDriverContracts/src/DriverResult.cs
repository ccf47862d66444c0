/*
 * Extends a driver error with Success and Failed flags, which every constructor sets from the code
 * or from the copied result, so a zero code reads as success.
 */
using Soltano.ErrorCodes;

namespace Soltano.Driver.Contracts
{

  /// <summary>Describes result of operation.</summary>
  public class DriverResult : DriverError
  {
    public bool Success { get; set; }
    public bool Failed { get; set; }
    public DriverResult()
    {
      SetSuccess(true);
    }
    public DriverResult(DriverError error)
      : base(error)
    {
      SetSuccess(error.IsEmpty);
    }

    public DriverResult(uint errorCode, LanrovelExtErrorClass errorClass)
      : base(errorCode, errorClass)
    {
      SetSuccess(errorCode == 0);
    }

    /// <summary>
    /// A negative code is stored as its unsigned bit pattern, so -1 becomes 0xFFFFFFFF, while
    /// success still tests the signed value.
    /// </summary>
    public DriverResult(int errorCode, LanrovelExtErrorClass errorClass)
      : base((uint)errorCode, errorClass)
    {
      SetSuccess(errorCode == 0);
    }

    public DriverResult(uint errorCode) : base(errorCode)
    {
      SetSuccess( errorCode == 0);
    }

    public DriverResult(DriverResult res) : base(res.ErrorCode, res.ErrorClass)
    {
      SetSuccess(res.Success);
    }

    /// <summary>
    /// Writes both flags at once so that Failed is always the negation of Success.
    /// </summary>
    public  void SetSuccess(bool success)
    {
      Success = success;
      Failed = !success;
    }

  }
}

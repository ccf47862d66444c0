/*
 * Pairs a parameter's read outcome with the value read, taking the parameter from the write
 * result. Only the success constructor and the one taking data store a value.
 */
using System.Collections;
using Soltano.ErrorCodes;

namespace Soltano.Driver.Contracts
{
  public class DrvReadParameterResult : DrvWriteParameterResult
  {
    public object Value { get; }
    /// <summary>
    /// Keeps the default success, because the parameterless base constructor marks the result as
    /// succeeded.
    /// </summary>
    public DrvReadParameterResult(DrvParameter parameter, object value) : base(parameter)
    {
      Value = value;
    }

    public DrvReadParameterResult(DrvParameter parameter, uint errorCode) : base(parameter, errorCode)
    {
      Value = null;
    }

    public DrvReadParameterResult(DrvParameter parameter, uint errorCode, LanrovelExtErrorClass errorClass)  : base(parameter, errorCode, errorClass)
    {
      Value = null;
    }

    public DrvReadParameterResult(DrvParameter parameter, DriverResult res) : base(parameter, res)
    {
      Value = null;
    }

    public DrvReadParameterResult(DrvParameter parameter, DriverError res) : base(parameter, res)
    {
      Value = null;
    }

    public DrvReadParameterResult(DrvParameter parameter, DriverResult res, IEnumerable data) : base(parameter, res)
    {
      Value = data;
    }
  }
}

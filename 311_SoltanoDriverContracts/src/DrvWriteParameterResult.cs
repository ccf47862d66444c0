/*
 * Links a driver result to the parameter it concerns. Constructors either take a code, with or
 * without a class, or copy an existing error or result.
 */
using Soltano.ErrorCodes;

namespace Soltano.Driver.Contracts
{
  public class DrvWriteParameterResult : DriverResult
  {
    public DrvParameter Parameter { get; }

    /// <summary>
    /// Without an error the result counts as succeeded, because the base constructor sets success.
    /// </summary>
    public DrvWriteParameterResult(DrvParameter parameter)
    {
      Parameter = parameter;
    }

    public DrvWriteParameterResult(DrvParameter parameter, uint errorCode, LanrovelExtErrorClass errorClass)
      : base(errorCode, errorClass)
    {
      Parameter = parameter;
    }

    public DrvWriteParameterResult(DrvParameter parameter, DriverResult drvRes) : base(drvRes)
    {
      Parameter = parameter;
    }
    public DrvWriteParameterResult(DrvParameter parameter, DriverError drvErr) : base(drvErr)
    {
      Parameter = parameter;
    }
    public DrvWriteParameterResult(DrvParameter parameter, uint errCode) : base(errCode)
    {
      Parameter = parameter;
    }
  }
}

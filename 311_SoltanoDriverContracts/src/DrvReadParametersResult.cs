/*
 * Gathers per-parameter read results into one list with an overall error class, code and success
 * flag. The batch error constructors give each parameter its own failed entry carrying the same
 * error. Add merges single results or whole batches, and the overall flag turns true once any
 * merged part has succeeded.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Soltano.ErrorCodes;

namespace Soltano.Driver.Contracts
{
  public class DrvReadParametersResult : DriverResult
  {


    public IList<DrvReadParameterResult> ReadResults { get; }

    public uint NoErrCnt { get; set; }

    public DrvReadParametersResult()
    {
      ReadResults = new List<DrvReadParameterResult>();
    }
    public DrvReadParametersResult(IEnumerable<DrvReadParameterResult> readResults)
      : base()
    {
      // The argument is copied into a new list.
      ReadResults = readResults != null ? new List<DrvReadParameterResult>(readResults) : null;
    }



    public DrvReadParametersResult(uint errorCode) : base(errorCode, LanrovelExtErrorClass.DrvErr)
    {
      ReadResults = new List<DrvReadParameterResult>();
    }
    public DrvReadParametersResult(IEnumerable<DrvParameter> parameters, uint errorCode) : base(errorCode, LanrovelExtErrorClass.DrvErr)
    {
      ReadResults = new List<DrvReadParameterResult>();
      foreach (DrvParameter param in parameters)
      {
        ReadResults.Add(new DrvReadParameterResult(param, errorCode));
      }
    }

    public DrvReadParametersResult(IEnumerable<DrvParameter> parameters, DriverError drvErr) : base(drvErr)
    {
      ReadResults = new List<DrvReadParameterResult>();
      foreach (DrvParameter param in parameters)
      {
        ReadResults.Add(new DrvReadParameterResult(param, drvErr));
      }
    }

    /// <summary>Do not use the method name Configure - strong dependency in PI-LLD!.</summary>
    public void SetDrvRes(DriverResult res)
    {
      ErrorCode = res.ErrorCode;
      ErrorClass = res.ErrorClass;
      SetSuccess(res.Success || SoltanoErr.IsInfo(ErrorCode));
    }

    public void Add(DrvReadParametersResult readResults)
    {
      // While the list is still empty, the incoming flag is copied as is, even when false. After
      // that, a merge can only raise the flag to true and never lowers it.
      if (ReadResults.Count == 0)
      {   // first one
        SetSuccess(readResults.Success);
      }
      else if (readResults.Success)
      {   // make the global Success equal to true - if one read of concurrent operations was success
        SetSuccess(true);
      }

      if (readResults.ReadResults != null)
        foreach (DrvReadParameterResult res in readResults.ReadResults)
        {
          ReadResults.Add(res);
        }
    }

    /// <summary>
    /// A single successful entry marks the whole batch successful, while a failed one leaves the
    /// flag unchanged.
    /// </summary>
    public void Add(DrvReadParameterResult readResult)
    {
      ReadResults.Add(readResult);
      if (readResult.Success)
        SetSuccess(true);
    }

  }
}

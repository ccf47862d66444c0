using System.Collections;
using System.Collections.Generic;
using Soltano.ErrorCodes;

namespace Soltano.Driver.Contracts
{
  /// <summary>
  /// Aggregates per-parameter writes; NoErrCnt is counted only by the enumerable constructor.
  /// </summary>
  public class DrvWriteParametersResult : DriverResult
  {

    public IList<DrvWriteParameterResult>  WriteResults { get; } = new List<DrvWriteParameterResult>();
    public uint NoErrCnt { get; set; }
    public DrvWriteParametersResult() 
    { 
      WriteResults = new List<DrvWriteParameterResult>();
    }
    public DrvWriteParametersResult(IEnumerable<DrvWriteParameterResult> writeResults)
    {
      WriteResults = new List<DrvWriteParameterResult>();
      foreach (DrvWriteParameterResult wr in writeResults)
      {
        WriteResults.Add(wr);
        if (wr.Success)
          NoErrCnt++;
      }
    }


    /// <summary>
    /// Gives every requested parameter its own failed entry, so callers still get one result per
    /// parameter; without a request collection WriteResults starts empty.
    /// </summary>
    public DrvWriteParametersResult(DriverError res) : base(res)
    {
    }

    public DrvWriteParametersResult(uint errCode) : base(errCode)
    {
    }

    public DrvWriteParametersResult(ICollection<DrvWriteParameterRequest> valuesPerParameters, uint errCode) : base(errCode)
    {
      foreach (DrvWriteParameterRequest request in valuesPerParameters)
        WriteResults.Add(new DrvWriteParameterResult(request.Parameter, errCode));
    }

    public DrvWriteParametersResult(ICollection<DrvWriteParameterRequest> valuesPerParameters, uint errCode, LanrovelExtErrorClass errClass) : base(errCode, errClass)
    {
      foreach (DrvWriteParameterRequest request in valuesPerParameters)
        WriteResults.Add(new DrvWriteParameterResult(request.Parameter, errCode, errClass));
    }

    public DrvWriteParametersResult(ICollection<DrvWriteParameterRequest> valuesPerParameters, DriverError res) : base(res)
    {
      foreach (DrvWriteParameterRequest request in valuesPerParameters)
        WriteResults.Add(new DrvWriteParameterResult(request.Parameter, res));
    }

    /// <summary>Do not use the method name Configure - strong dependency in PI-LLD!.</summary>
    public void SetDrvRes(DriverResult res)
    {
      ErrorCode = res.ErrorCode;
      ErrorClass = res.ErrorClass;
      // Unlike the read variant, info codes are not turned into success here.
      SetSuccess( res.Success);
    }

    public void Add(DrvWriteParametersResult writeResults)
    {
      // Merging follows the read rule: the first sets the status, later successes raise it to
      // true.
      if (WriteResults.Count == 0)
      {   // first one
        SetSuccess(writeResults.Success);
      }
      else if (writeResults.Success)
      {   // make the global Success equal to true - if one write of concurrent operations was success
        SetSuccess(true);
      }

      if (writeResults.WriteResults != null)
        foreach (DrvWriteParameterResult res in writeResults.WriteResults)
        {
          WriteResults.Add(res);
        }
    }

    /// <summary>
    /// Adding a single result leaves Success and NoErrCnt unchanged.
    /// </summary>
    public void Add(DrvWriteParameterResult writeResult)
    {
      WriteResults.Add(writeResult);
    }
  }
}

/*
 * Records the outcome of writing a block of parameters, step by step. A caller feeds in the
 * preceding read block result, the start, break, end and download-store command results, and each
 * parameter write result. The bool-returning Save and Evaluate methods report whether to continue,
 * and on failure they set CondensedResult to the matching abort value. CondensedResult starts as
 * Success, the enum's first value, and each assignment overwrites the previous one, so the last
 * recorded outcome wins.
 */
using System.Collections.Generic;

namespace Lanrovel.Engineering.IoLink.Contracts.Model.ResultsAndErrors
{
  public class WriteBlockResult
  {
    public IList<ParameterWriteResult> WriteResultList { get; } = new List<ParameterWriteResult>();
    
    public enum CondensedResultValues
    {
      Success,
      FinishedWithWriteResultErrors,
      AbortedByUser,
      AbortedBecauseCreatingWriteBlockInputError,
      AbortedBecausePrecedingReadBlockFailed,
      AbortedBecauseStartCommandFailed,
      AbortedBecauseBreakCommandFailed,
      AbortedBecauseEndCommandFailed,
      AbortedBecauseOfUnacceptableWriteResult,
      AbortedBecauseOfInternalError
    }
    
    /// <summary>
    /// True only when the description and its Features exist, block parameters are supported and
    /// more than one parameter is written; with a count of 1 it is false even on a supporting
    /// device.
    /// </summary>
    public void DetermineBlockCommandUsage(Iodd.Abstractions.IoLinkDeviceDescription ioLinkDeviceDescription, int countOfParametersToWrite)
    {
      BlockCommandUsage = ioLinkDeviceDescription?.Features != null && 
        ioLinkDeviceDescription.Features.BlockParameter && 
        countOfParametersToWrite > 1;
    }

    /// <summary>
    /// Unlike DetermineBlockCommandUsage, this method expects a non-null description with non-null
    /// Features.
    /// </summary>
    public void DetermineDataStorageSupported(Iodd.Abstractions.IoLinkDeviceDescription ioLinkDeviceDescription)
    {
      DataStorageSupported = ioLinkDeviceDescription.Features.DataStorage;
    }

    public void SaveCreatingWriteBlockInputError()
    {
      CondensedResult = CondensedResultValues.AbortedBecauseCreatingWriteBlockInputError;
    }

    /// <summary>
    /// A user abort in the read block carries over as AbortedByUser. A missing read result, or any
    /// read outcome other than Success or FinishedWithReadResultErrors, aborts the write. A read
    /// that finished with errors still lets the write go ahead.
    /// </summary>
    public bool EvaluatePrecedingReadBlock()
    {
      if (PrecedingReadBlockResult != null &&
          PrecedingReadBlockResult.CondensedResult == PreReadBlockResult.CondensedResultValues.AbortedByUser)
      {
        CondensedResult = CondensedResultValues.AbortedByUser;

        return false;
      }
      else if (PrecedingReadBlockResult == null || (PrecedingReadBlockResult.CondensedResult != PreReadBlockResult.CondensedResultValues.Success &&
          PrecedingReadBlockResult.CondensedResult != PreReadBlockResult.CondensedResultValues.FinishedWithReadResultErrors))
      {
        CondensedResult = CondensedResultValues.AbortedBecausePrecedingReadBlockFailed;

        return false;
      }
      else
      {
        return true;
      }
    }

    public bool SaveStartCommandResult(WriteCommandResult writeCommandResult)
    {
      StartCommandResult = writeCommandResult;

      // A null result counts as a failure just like one carrying a WriteCommandError, and the
      // result is stored either way; the break and end commands follow the same rule.
      if (StartCommandResult == null || 
        StartCommandResult.WriteCommandError != null)
      {
        CondensedResult = CondensedResultValues.AbortedBecauseStartCommandFailed;

        return false;
      }
      else
      {
        return true;
      }
    }

    public bool SaveBreakCommandResult(WriteCommandResult writeCommandResult)
    {
      BreakCommandResult = writeCommandResult;

      if (BreakCommandResult == null || 
        BreakCommandResult.WriteCommandError != null)
      {
        CondensedResult = CondensedResultValues.AbortedBecauseBreakCommandFailed;

        return false;
      }
      else
      {
        return true;
      }
    }

    public void SaveAbortByUserInformation()
    {
      CondensedResult = CondensedResultValues.AbortedByUser;
    }

    public bool SaveEndCommandResult(WriteCommandResult writeCommandResult)
    {
      EndCommandResult = writeCommandResult;

      if (EndCommandResult == null || EndCommandResult.WriteCommandError != null)
      {
        CondensedResult = CondensedResultValues.AbortedBecauseEndCommandFailed;

        return false;
      }
      else
      {
        return true;
      }
    }

    /// <summary>
    /// Only stores the result; the download-store outcome never changes CondensedResult.
    /// </summary>
    public void SaveDownloadStoreCommandResult(WriteCommandResult writeCommandResult)
    {
      DownloadStoreCommandResult = writeCommandResult;
    }

    public bool SaveParameterWriteResult(ParameterWriteResult parameterWriteResult)
    {
      // A rejected result is kept in AbortRelevantWriteResult but not added to WriteResultList,
      // and returning false tells the caller to stop the block.
      if (parameterWriteResult == null || IsAbortRelevant(parameterWriteResult))
      {
        AbortRelevantWriteResult = parameterWriteResult;

        CondensedResult = CondensedResultValues.AbortedBecauseOfUnacceptableWriteResult;

        return false;
      }

      WriteResultList.Add(parameterWriteResult);

      // An accepted result with a ParameterWriteError marks the block
      // FinishedWithWriteResultErrors but still returns true, so writing continues; a later
      // error-free result does not reset the mark.
      if (parameterWriteResult.ParameterWriteError != null)
      {
        CondensedResult = CondensedResultValues.FinishedWithWriteResultErrors;
      }

      return true;
    }

    public void SaveInternalErrorInformation(InternalError internalError)
    {
      InternalError = internalError;

      CondensedResult = CondensedResultValues.AbortedBecauseOfInternalError;
    }

    /// <summary>
    /// A missing SmiAccessResult ends the block, and so do write, read and timeout SMI failures.
    /// Creating-frame, creating-value and negative-response errors return false here, so such a
    /// result is accepted and the block goes on.
    /// </summary>
    private static bool IsAbortRelevant(ParameterWriteResult parameterWriteResult)
    {
      if (parameterWriteResult?.SmiAccessResult == null)
      {
        return true;
      }

      var smiError = parameterWriteResult.SmiAccessResult.Error;

      if (smiError != null && (smiError.WritingRequestSmiAccessValueFailed || smiError.ReadingResponseSmiAccessValueFailed || smiError.TimeoutWhileWaitingForValidResponse))
      {
        return true;
      }

      return false;
    }

    public CondensedResultValues CondensedResult { get; private set; }

    public bool BlockCommandUsage { get; private set; }

    public bool DataStorageSupported { get; private set; }

    public PreReadBlockResult PrecedingReadBlockResult { get; set; }

    public WriteCommandResult StartCommandResult { get; private set; }

    public ParameterWriteResult AbortRelevantWriteResult { get; private set; }

    public WriteCommandResult BreakCommandResult { get; private set; }

    public WriteCommandResult EndCommandResult { get; private set; }

    public WriteCommandResult DownloadStoreCommandResult { get; private set; }

    public int WriteResultCount => WriteResultList.Count;

    public InternalError InternalError { get; private set; }
  }
}

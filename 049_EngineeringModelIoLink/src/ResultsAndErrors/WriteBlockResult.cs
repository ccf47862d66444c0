/*
 * Collects the outcome of writing a block of parameters. The caller records the preceding read,
 * the start command, each parameter write, and the break, end and download-store commands. When an
 * Evaluate or Save method returns false, it has set CondensedResult to the matching abort reason.
 * CondensedResult starts as Success, the enum's first value, and changes only when a step records
 * a problem.
 */
using Iodd.Abstractions;
using System.Collections.Generic;

namespace Engineering.Model.IoLink.ResultsAndErrors
{
    public class WriteBlockResult
    {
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
            AbortedBecauseOfInternalError,
        }

        public CondensedResultValues CondensedResult { get; private set; }

        public bool BlockCommandUsage { get; private set; }
        public bool DataStorageSupported { get; private set; }

        public PreReadBlockResult PrecedingReadBlockResult { get; set; }
        public WriteCommandResult StartCommandResult { get; private set; }
        public IList<ParameterWriteResult> WriteResultList { get; } = new List<ParameterWriteResult>();
        public ParameterWriteResult AbortRelevantWriteResult { get; private set; }
        public WriteCommandResult BreakCommandResult { get; private set; }
        public WriteCommandResult EndCommandResult { get; private set; }
        public WriteCommandResult DownloadStoreCommandResult { get; private set; }
        public int WriteResultCount => WriteResultList.Count;

        public InternalError InternalError { get; private set; }


        public void DetermineBlockCommandUsage(IoLinkDeviceDescription ioLinkDeviceDescription, int countOfParametersToWrite)
        {
            // True only when features are known, block parameters are supported and more than one
            // parameter is written. For example, a count of 1 gives false even with block support.
            BlockCommandUsage = !((ioLinkDeviceDescription?.Features == null) || !ioLinkDeviceDescription.Features.BlockParameter || 1 >= countOfParametersToWrite);
        }


        public void DetermineDataStorageSupported(IoLinkDeviceDescription ioLinkDeviceDescription)
        {
            // Needs a description with non-null Features; a null at either level throws
            // NullReferenceException.
            DataStorageSupported = ioLinkDeviceDescription.Features.DataStorage;
        }


        public void SaveCreatingWriteBlockInputError()
        {
            CondensedResult = CondensedResultValues.AbortedBecauseCreatingWriteBlockInputError;
        }


        /// <summary>
        /// A user abort during the read step is reported as AbortedByUser. A missing read result,
        /// or any outcome other than Success or FinishedWithReadResultErrors, gives
        /// AbortedBecausePrecedingReadBlockFailed. The user-abort check must come first, or a user
        /// abort would be reported as a read failure.
        /// </summary>
        public bool EvaluatePrecedingReadBlock()
        {
            if ((PrecedingReadBlockResult != null) && (PrecedingReadBlockResult.CondensedResult == PreReadBlockResult.CondensedResultValues.AbortedByUser))
            {
                CondensedResult = CondensedResultValues.AbortedByUser;
                return false;
            }

            if ((PrecedingReadBlockResult == null) || (
                (PrecedingReadBlockResult.CondensedResult != PreReadBlockResult.CondensedResultValues.Success) &&
                (PrecedingReadBlockResult.CondensedResult != PreReadBlockResult.CondensedResultValues.FinishedWithReadResultErrors)))
            {
                CondensedResult = CondensedResultValues.AbortedBecausePrecedingReadBlockFailed;
                return false;
            }

            return true;
        }


        /// <summary>
        /// The result is stored even when it is null or carries a WriteCommandError, so it stays
        /// available for reporting after the abort.
        /// </summary>
        public bool SaveStartCommandResult(WriteCommandResult writeCommandResult)
        {
            StartCommandResult = writeCommandResult;
            if ((StartCommandResult == null) || (StartCommandResult.WriteCommandError != null))
            {
                CondensedResult = CondensedResultValues.AbortedBecauseStartCommandFailed;
                return false;
            }

            return true;
        }


        /// <summary>
        /// Same rule as the start command: a null result or one with an error aborts the block.
        /// </summary>
        public bool SaveBreakCommandResult(WriteCommandResult writeCommandResult)
        {
            BreakCommandResult = writeCommandResult;
            if ((BreakCommandResult == null) || (BreakCommandResult.WriteCommandError != null))
            {
                CondensedResult = CondensedResultValues.AbortedBecauseBreakCommandFailed;
                return false;
            }

            return true;
        }


        public void SaveAbortByUserInformation()
        {
            CondensedResult = CondensedResultValues.AbortedByUser;
        }


        public bool SaveEndCommandResult(WriteCommandResult writeCommandResult)
        {
            EndCommandResult = writeCommandResult;
            if ((EndCommandResult == null) || (EndCommandResult.WriteCommandError != null))
            {
                CondensedResult = CondensedResultValues.AbortedBecauseEndCommandFailed;
                return false;
            }

            return true;
        }
        /// <summary>
        /// Stored without evaluation, so this command's outcome never changes CondensedResult.
        /// </summary>
        public void SaveDownloadStoreCommandResult(WriteCommandResult writeCommandResult)
        {
            DownloadStoreCommandResult = writeCommandResult;
        }

        /// <summary>
        /// A null or abort-relevant result is kept as AbortRelevantWriteResult, not added to the
        /// list, and returns false. Any other result is added to the list. If it has a
        /// ParameterWriteError, CondensedResult becomes FinishedWithWriteResultErrors but true is
        /// still returned. A later error-free result does not set CondensedResult back to Success.
        /// </summary>
        public bool SaveParameterWriteResult(ParameterWriteResult parameterWriteResult)
        {
            if (parameterWriteResult == null || IsAbortRelevant(parameterWriteResult))
            {
                AbortRelevantWriteResult = parameterWriteResult;

                CondensedResult = CondensedResultValues.AbortedBecauseOfUnacceptableWriteResult;
                return false;
            }
            
            WriteResultList.Add(parameterWriteResult);

            if (parameterWriteResult.ParameterWriteError != null)
            {
                CondensedResult = CondensedResultValues.FinishedWithWriteResultErrors;
            }

            return true;
        }


        /// <summary>
        /// Abort-relevant means a missing access result, or an SMI error from writing the request,
        /// reading the response or a timeout. Request-creation failures and negative responses are
        /// not abort-relevant, so those results are added to the list.
        /// </summary>
        private static bool IsAbortRelevant(ParameterWriteResult parameterWriteResult)
        {
            if(parameterWriteResult?.SmiAccessResult == null)
            {
                return true;
            }

            SmiAccessError error = parameterWriteResult.SmiAccessResult.Error;
            if(error != null)
            {
                if (error.WritingRequestSmiAccessValueFailed || error.ReadingResponseSmiAccessValueFailed || error.TimeoutWhileWaitingForValidResponse)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Overrides any CondensedResult set earlier.
        /// </summary>
        public void SaveInternalErrorInformation(InternalError internalError)
        {
            InternalError = internalError;
            CondensedResult = CondensedResultValues.AbortedBecauseOfInternalError;
        }
    }
}

/*
 * Accumulates the outcome of a block read at the raw SMI level. A caller records the start, break
 * and end command results and each SMI read result through the Save methods, which return false
 * when the sequence should stop. CondensedResult starts as Success, and each abort or error record
 * overwrites it, so the last recorded problem wins. Read results whose request writing or response
 * reading failed, or that timed out, are kept aside in AbortRelevantSmiAccessReadResult instead of
 * the list; results with other errors are listed and mark the block as finished with errors.
 */
using System.Collections.Generic;

// ReSharper disable RedundantTernaryExpression
namespace Lanrovel.Engineering.IoLink.Contracts.Model.ResultsAndErrors
{
    public class PreReadBlockResult
    {
        #region properties
        /// <summary>
        /// Linear search returning the first stored result with the given index, skipping null
        /// entries; returns null if none matches, for example for an index whose read was rejected
        /// as abort-relevant and never listed.
        /// </summary>
        public SmiAccessResult GetSmiAccessReadResult(ushort index)
        {
            foreach (var smiAccessResult in SmiAccessReadResultList)
                if (!(smiAccessResult is null) && smiAccessResult.Index == index)
                    return smiAccessResult;
            return null;
        }
        #endregion properties

        #region Methods
        /// <summary>
        /// Block commands are used only when the device description's features allow block
        /// parameters and at least two parameters are to be read; a missing description or
        /// features, or a count of 0 or 1, gives false.
        /// </summary>
        public void DetermineBlockCommandUsage(Iodd.Abstractions.IoLinkDeviceDescription ioLinkDeviceDescription, int countOfParametersToRead)
        {
            BlockCommandUsage = ioLinkDeviceDescription?.Features is null
                                || !ioLinkDeviceDescription.Features.BlockParameter || countOfParametersToRead <= 1 ? false : true;
        }

        public void SaveCreatingReadBlockInputError()
        {
            CondensedResult = CondensedResultValues.AbortedBecauseCreatingReadBlockInputError;
        }

        /// <summary>
        /// Stores the result even when it failed; a null result, or one that carries a
        /// WriteCommandError, sets the aborted state and returns false so the caller can stop.
        /// </summary>
        public bool SaveStartCommandResult(WriteCommandResult writeCommandResult)
        {
            StartCommandResult = writeCommandResult;
            if (StartCommandResult is null || !(StartCommandResult.WriteCommandError is null))
            {
                CondensedResult = CondensedResultValues.AbortedBecauseStartCommandFailed;
                return false;
            }
            return true;
        }

        public bool SaveBreakCommandResult(WriteCommandResult writeCommandResult)
        {
            BreakCommandResult = writeCommandResult;
            if (BreakCommandResult is null || !(BreakCommandResult.WriteCommandError is null))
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
            if (EndCommandResult is null || !(EndCommandResult.WriteCommandError is null))
            {
                CondensedResult = CondensedResultValues.AbortedBecauseEndCommandFailed;
                return false;
            }
            return true;
        }

        /// <summary>
        /// A null or abort-relevant result is recorded as the abort reason, is not listed, and
        /// returns false; any other result is listed and returns true even if it has an error.
        /// </summary>
        public bool SaveSmiAccessReadResult(SmiAccessResult smiAccessReadResult)
        {
            if (smiAccessReadResult is null || IsAbortRelevant(smiAccessReadResult))
            {
                AbortRelevantSmiAccessReadResult = smiAccessReadResult;
                CondensedResult = CondensedResultValues.AbortedBecauseOfUnacceptableReadResult;
                return false;
            }
            SmiAccessReadResultList.Add(smiAccessReadResult);
            // Later successful reads do not reset this, so one erroneous read leaves this state
            // unless a later abort overwrites it.
            if (!(smiAccessReadResult.Error is null))
                CondensedResult = CondensedResultValues.FinishedWithReadResultErrors;
            return true;
        }
        #endregion Methods

        #region private methods
        /// <summary>
        /// when a not capable case in STATIK or Control Tool is modeled in a generated MultipleReadRequest,
        /// the following errors can be actually relevant:
        ///  - Not implemented (not online accessible, e.g. due to the ReadRequestWriteAccess == A)
        ///  - Access denied (MT16 STD has its read access = W)
        /// if the result is of Not implemented, it is at first irrelevant
        /// to decide the reason of the Not implemented result, to decide according to the Not Implemented result is a capacity issue.
        /// </summary>
        /// <returns></returns>
        private static bool IsAbortRelevant(SmiAccessResult smiAccessResult)
        {
            if (smiAccessResult is null)
                return true;
            var smiAccessError = smiAccessResult.Error;
            // Only a failure writing the request, a failure reading the response, or a timeout
            // counts; any other SMI error, or no error, lets the block continue.
            return smiAccessError != null && (smiAccessError.WritingRequestSmiAccessValueFailed || smiAccessError.ReadingResponseSmiAccessValueFailed || smiAccessError.TimeoutWhileWaitingForValidResponse);
        }
        #endregion private methods

        #region nested types
        public enum CondensedResultValues
        {
            Success,
            FinishedWithReadResultErrors,
            AbortedByUser,
            AbortedBecauseCreatingReadBlockInputError,
            AbortedBecauseStartCommandFailed,
            AbortedBecauseBreakCommandFailed,
            AbortedBecauseEndCommandFailed,
            AbortedBecauseOfUnacceptableReadResult
        }
        #endregion nested types

        #region read-only properties
        /// <summary>
        /// Defaults to Success, the first enum member, and stays there if no Save call records a
        /// problem.
        /// </summary>
        public CondensedResultValues CondensedResult { get; private set; }
        public bool BlockCommandUsage { get; private set; }
        public WriteCommandResult StartCommandResult { get; private set; }
        /// <summary>
        /// Holds the last rejected read result, which is itself null when a null result was passed
        /// in.
        /// </summary>
        public SmiAccessResult AbortRelevantSmiAccessReadResult { get; private set; }
        public WriteCommandResult BreakCommandResult { get; private set; }
        public WriteCommandResult EndCommandResult { get; private set; }
        public int ReadResultCount => SmiAccessReadResultList.Count;
        public IList<SmiAccessResult> SmiAccessReadResultList { get; } = new List<SmiAccessResult>();
        #endregion read-only properties
    }
}

/*
 * Accumulates the outcome of reading a block of parameters, one ParameterReadResult each, using
 * the same protocol as PreReadBlockResult. The start, break and end command results and every read
 * are recorded through Save methods that return false when the sequence should stop.
 * CondensedResult keeps the most recently recorded problem, or stays Success if there is none. A
 * read is kept aside as abort-relevant when it has no SMI result, or when its SMI access failed
 * while writing the request, failed while reading the response, or timed out. Otherwise it is
 * listed and, if it carries a read error, marks the block as finished with errors.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.Engineering.IoLink.Contracts.Model.ResultsAndErrors
{
    public class ReadBlockResult
    {
        #region properties
        /// <summary>
        /// Finds the first listed result whose parameter address matches both index and subindex;
        /// entries without a parameter or address are skipped, and null is returned if nothing
        /// matches.
        /// </summary>
        public ParameterReadResult GetParameterReadResult(ushort index, byte subIndex)
        {
            foreach (var parameterReadResult in ReadResultList)
                if (!(parameterReadResult?.Parameter?.Address is null) &&
                    parameterReadResult.Parameter.Address.Index == index &&
                    parameterReadResult.Parameter.Address.SubIndex == subIndex)
                    return parameterReadResult;
            return null;
        }
        #endregion

        #region instance methods
        /// <summary>
        /// Stricter than the pre-read variant: parameter write access must also be known to be
        /// unlocked, so null or true for the lock gives false. For example, lock false, the block
        /// parameter feature present and 3 parameters give true; the same with 1 parameter gives
        /// false.
        /// </summary>
        public void DetermineBlockCommandUsage(bool? parameterWriteAccessIsLocked, Iodd.Abstractions.IoLinkDeviceDescription ioLinkDeviceDescription, int countOfParametersToRead)
        {
            BlockCommandUsage = parameterWriteAccessIsLocked.HasValue && !parameterWriteAccessIsLocked.Value
                             && !(ioLinkDeviceDescription?.Features is null)
                             && ioLinkDeviceDescription.Features.BlockParameter
                             && 1 < countOfParametersToRead;
        }

        public void SaveCreatingReadBlockInputError()
        {
            CondensedResult = CondensedResultValues.AbortedBecauseCreatingReadBlockInputError;
        }

        /// <summary>
        /// A null result counts as a failed start command, just like one that carries a
        /// WriteCommandError.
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

        /// <summary>
        /// Only records the state and returns nothing; whether to continue is left to the caller.
        /// </summary>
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
        /// Rejected results are not added, so ReadResultCount counts only accepted reads, with or
        /// without errors.
        /// </summary>
        public bool SaveParameterReadResult(ParameterReadResult parameterReadResult)
        {
            if (parameterReadResult is null || IsAbortRelevant(parameterReadResult))
            {
                AbortRelevantReadResult = parameterReadResult;
                CondensedResult = CondensedResultValues.AbortedBecauseOfUnacceptableReadResult;
                return false;
            }
            ReadResultList.Add(parameterReadResult);
            // Only the parameter-level error is checked here; an SMI error that is not
            // abort-relevant does not mark the block by itself.
            if (!(parameterReadResult.ParameterReadError is null))
                CondensedResult = CondensedResultValues.FinishedWithReadResultErrors;
            return true;
        }
        #endregion instance methods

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
        private static bool IsAbortRelevant(ParameterReadResult parameterReadResult)
        {
            // A result without an SMI access result is treated as abort-relevant, the same as a
            // null result.
            if (parameterReadResult?.SmiAccessResult is null)
                return true;
            var smiAccessError = parameterReadResult.SmiAccessResult.Error;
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
            AbortedBecauseOfUnacceptableReadResult,
            NoResult = 5800 // 307's i500 upload counts it as success
        }
        #endregion nested types

        #region read-only properties
        /// <summary>
        /// Starts as Success, the default enum value, and changes only through the Save methods.
        /// </summary>
        public CondensedResultValues CondensedResult { get; private set; }
        public bool BlockCommandUsage { get; private set; }
        public WriteCommandResult StartCommandResult { get; private set; }
        /// <summary>
        /// The last rejected read; null when the rejected argument was null or when nothing was
        /// rejected.
        /// </summary>
        public ParameterReadResult AbortRelevantReadResult { get; private set; }
        public WriteCommandResult BreakCommandResult { get; private set; }
        public WriteCommandResult EndCommandResult { get; private set; }
        public int ReadResultCount => ReadResultList.Count;
        public IList<ParameterReadResult> ReadResultList { get; } = new List<ParameterReadResult>();
        #endregion read-only properties
    }
}

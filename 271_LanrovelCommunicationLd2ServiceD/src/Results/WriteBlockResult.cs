/*
 * Per-parameter outcomes of a block write, or a single error result for the whole block.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results
{
    public class WriteBlockResult
    {
        public WriteBlockResult()
        {
            // Result stays default, so an empty block counts as a success.
            WriteResults = new WriteSingleResult[0];
        }

        public WriteBlockResult(IEnumerable<WriteSingleResult> writeResults)
        {
            WriteResults = writeResults.ToArray();
        }

        /// <summary>
        /// Passing None still yields a successful result, because DriverResult switches the
        /// category to Undefined.
        /// </summary>
        public WriteBlockResult(SoltanoError errCode)
        {
            WriteResults = new WriteSingleResult[0];
            // Uses the default Soltano category.
            Result = new DriverResult(errCode);
        }

        public DriverResult Result { get; }

        public WriteSingleResult[] WriteResults { get; }
    }
}

using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts
{
    /// <summary>
    /// Represents the result of a write parameters operation.
    /// </summary>
    [System.Serializable]
    [DataContract]
    public class WriteParametersResult : ServerResult
    {
        /// <summary>
        /// Gets the single write results.
        /// </summary>
        [DataMember]
        public IEnumerable<WriteParameterResult> WriteResults { get; }

        /// <inheritdoc />
        public WriteParametersResult(IEnumerable<WriteParameterResult> writeResults)
        {
            // The sequence is stored as given; a lazy enumerable is evaluated again each time it
            // is read.
            WriteResults = writeResults;
        }

        /// <inheritdoc />
        public WriteParametersResult(IEnumerable<WriteParameterResult> writeResults, Error error) : base(error)
        {
            WriteResults = writeResults;
        }

        /// <inheritdoc />
        public WriteParametersResult(Error err) : base(err)
        {
            // With a whole-call error no per-parameter results exist, so WriteResults is null.
            WriteResults = null;
        }

        /// <inheritdoc />
        public WriteParametersResult()
        {

        }
    }
}

using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts
{
    /// <summary>
    /// Represents the result of removing monitoring parameters.
    /// </summary>
    [System.Serializable]
    [DataContract]
    public class RemoveMonitoringParametersResult : ServerResult
    {
        /// <summary>
        /// Gets the collection of remove results.
        /// </summary>
        [DataMember]
        public IEnumerable<RemoveMonitoringParameterResult> RemoveResults { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveMonitoringParametersResult"/> class.
        /// </summary>
        /// <param name="removeResults">The collection of remove results.</param>
        public RemoveMonitoringParametersResult(IEnumerable<RemoveMonitoringParameterResult> removeResults)
        {
            // The sequence is stored as given, not copied; a lazy enumerable is enumerated again
            // on each read and during serialization.
            RemoveResults = removeResults;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveMonitoringParametersResult"/> class.
        /// </summary>
        /// <param name="removeResults">The collection of remove results.</param>
        /// <param name="error">The error</param>
        public RemoveMonitoringParametersResult(IEnumerable<RemoveMonitoringParameterResult> removeResults, Error error)
            : base(error)
        {
            // Per-parameter results and an overall error can both be present, as when some
            // removals succeed and others fail.
            RemoveResults = removeResults;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveMonitoringParametersResult"/> class.
        /// </summary>
        /// <param name="error">The error</param>
        public RemoveMonitoringParametersResult(Error error) : base(error)
        {
            // With a whole-call failure there are no per-parameter results, so clients must handle
            // a null RemoveResults.
            RemoveResults = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveMonitoringParametersResult"/> class.
        /// </summary>
        /// <param name="res">The server result.</param>
        public RemoveMonitoringParametersResult(ServerResult res) : base(res)
        {
            // Null as well; only the success flag and error are taken from the other result.
            RemoveResults = null;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts
{
    /// <inheritdoc />
    /// <summary>
    /// Represents a test result with single monitoring parameter results.
    /// </summary>
    [System.Serializable]
    [DataContract]
    public class TestResult : ServerResult
    {
        /// <summary>
        /// Gets the single results.
        /// </summary>
        /// <value>The single results.</value>
        [DataMember(IsRequired = false)]
        public IEnumerable<MonitoringParameterResult> SingleResults { get; }

        /// <inheritdoc />
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Soltano.Service.Contracts.TestResult" /> class.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="results">The single results.</param>
        public TestResult(ServerResult result, IEnumerable<MonitoringParameterResult> results) : base(result)
        {
            // Results are stored as given; a null sequence stays null because the member is not
            // required.
            SingleResults = results;
        }
        
        /// <inheritdoc />
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Soltano.Service.Contracts.TestResult" /> class.
        /// </summary>
        /// <param name="result">The result.</param>
        public TestResult(ServerResult result) : base(result)
        {
            // This overload always fills SingleResults with one zeroed entry stamped
            // DateTime.MinValue, so the list is never empty.
            var arr = new []
            {
                new MonitoringParameterResult(0, new ReadParameterResult(new Parameter(0, 0, 0, 0), 0),
                    DateTime.MinValue)
            };
            // The array is copied into a List, so the stored sequence is a separate collection.
            var pid = new List<MonitoringParameterResult>(arr);
            SingleResults = pid;
        }
    }
}

/*
 * Carries a batch of MonitoringParameterResult items for a monitoring group, together with one
 * overall error. MonitoringResultWithOverrun extends it with an overrun flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	[Serializable, DataContract]
	public class MonitoringResult : ServerResult {

		/// <summary>
		///   <para>Get or set MonitoringResults</para>
		/// </summary>
		[DataMember]
		public IEnumerable<MonitoringParameterResult> MonitoringResults { get; set; }

		public MonitoringResult(IEnumerable<MonitoringParameterResult> monitoringResults) {
			MonitoringResults = monitoringResults;
		}

		public MonitoringResult(IEnumerable<MonitoringParameterResult> monitoringResults, Error error) : base(error) {
			MonitoringResults = monitoringResults;
		}

		/// <summary>
		/// The error-only constructors set MonitoringResults to null, not to an empty list, so
		/// readers must handle null.
		/// </summary>
		public MonitoringResult(Error error) : base(error) {
			MonitoringResults = null;
		}

		public MonitoringResult(ServerResult res) : base(res) {
			MonitoringResults = null;
		}

		/// <summary>
		/// Leaves MonitoringResults null and passes no error to the base.
		/// </summary>
		public MonitoringResult() {
		}
	}
}

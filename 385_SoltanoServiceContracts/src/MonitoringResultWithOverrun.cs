/*
 * Adds a DataOverrun flag to a monitoring batch. Only the three-argument constructor sets it; the
 * other constructors leave it false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	[Serializable, DataContract]
	public class MonitoringResultWithOverrun : MonitoringResult {

		/// <summary>
		///   <para>Get or set DataOverrun</para>
		/// </summary>
		[DataMember]
		public bool DataOverrun { get; set; }

		/// <summary>
		/// The results and the error go to MonitoringResult, which stores the list as given.
		/// </summary>
		public MonitoringResultWithOverrun(IEnumerable<MonitoringParameterResult> monitoringResults, bool dataOverrun, Error error) : base(monitoringResults, error) {
			DataOverrun = dataOverrun;
		}

		public MonitoringResultWithOverrun(Error error) : base(error) {
		}

		public MonitoringResultWithOverrun(ServerResult res) : base(res) {
		}

		public MonitoringResultWithOverrun() {
		}
	}
}

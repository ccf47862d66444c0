using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// AddResults has a public getter only. It is set only inside the constructors and by the serializer.
	/// </summary>
	[Serializable, DataContract]
	public class AddMonitoringParametersResult : ServerResult {

		/// <summary>
		///   <para>Get AddResults</para>
		/// </summary>
		[DataMember]
		public IEnumerable<AddMonitoringParameterResult> AddResults { get; private set; }

		/// <summary>
		/// No error is passed to the base here, so the base default applies.
		/// </summary>
		public AddMonitoringParametersResult(IEnumerable<AddMonitoringParameterResult> addResults) {
			AddResults = addResults;
		}

		public AddMonitoringParametersResult(IEnumerable<AddMonitoringParameterResult> addResults, Error error) : base(error) {
			AddResults = addResults;
		}

		public AddMonitoringParametersResult(Error error) : base(error) {
			AddResults = null;
		}

		/// <summary>
		/// Copies only the outcome from res. AddResults stays null.
		/// </summary>
		public AddMonitoringParametersResult(ServerResult res) : base(res) {
			AddResults = null;
		}

	}
}

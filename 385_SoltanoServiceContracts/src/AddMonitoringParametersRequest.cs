using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// This is the bulk form. Each element is answered by its own AddMonitoringParameterResult.
	/// </summary>
	[Serializable, DataContract]
	public class AddMonitoringParametersRequest {

		/// <summary>
		///   <para>Get or set HandleClient</para>
		/// </summary>
		[DataMember]
		public uint HandleClient { get; set; }

		/// <summary>
		///   <para>Get or set HandleGroup</para>
		/// </summary>
		[DataMember]
		public uint HandleGroup { get; set; }

		/// <summary>
		///   <para>Get or set MonitoringParameters</para>
		/// </summary>
		[DataMember]
		public IEnumerable<Parameter> MonitoringParameters { get; set; }

	}
}

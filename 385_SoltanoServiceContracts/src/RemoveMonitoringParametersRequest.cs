using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// Each element is a per-group parameter handle of the kind returned by
	/// AddMonitoringParameterResult.
	/// </summary>
	[Serializable, DataContract]
	public class RemoveMonitoringParametersRequest {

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
		///   <para>Get or set HandleMonitoringParameters</para>
		/// </summary>
		[DataMember]
		public IEnumerable<uint> HandleMonitoringParameters { get; set; }

	}
}

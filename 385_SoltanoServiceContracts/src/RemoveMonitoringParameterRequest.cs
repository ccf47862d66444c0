using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// This takes the per-group parameter handle returned when the parameter was added, not the
	/// Parameter itself.
	/// </summary>
	[Serializable, DataContract]
	public class RemoveMonitoringParameterRequest {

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
		///   <para>Get or set HandleMonitoringParameter</para>
		/// </summary>
		[DataMember]
		public uint HandleMonitoringParameter { get; set; }

	}
}

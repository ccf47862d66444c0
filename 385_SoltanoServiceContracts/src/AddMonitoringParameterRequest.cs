using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// On success, the resulting handle identifies this parameter inside the group. It is the value
	/// that RemoveMonitoringParameterRequest later expects.
	/// </summary>
	[Serializable, DataContract]
	public class AddMonitoringParameterRequest {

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
		///   <para>Get or set MonitoringParameter</para>
		/// </summary>
		[DataMember]
		public Parameter MonitoringParameter { get; set; }

	}
}

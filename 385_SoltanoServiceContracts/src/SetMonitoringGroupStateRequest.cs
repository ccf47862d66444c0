using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// IsActive sets the group's state. It is reported back through MonitoringGroupStateResult.
	/// </summary>
	[Serializable, DataContract]
	public class SetMonitoringGroupStateRequest {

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
		///   <para>Get or set IsActive</para>
		/// </summary>
		[DataMember]
		public bool IsActive { get; set; }

	}
}

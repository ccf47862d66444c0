using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// HandleGroup is the handle that was returned when the group was created.
	/// </summary>
	[Serializable, DataContract]
	public class CloseMonitoringGroupRequest {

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

	}
}

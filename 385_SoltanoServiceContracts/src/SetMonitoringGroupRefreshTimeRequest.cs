using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// RefreshTime is unsigned, and this type does not state its unit.
	/// </summary>
	[Serializable, DataContract]
	public class SetMonitoringGroupRefreshTimeRequest {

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
		///   <para>Get or set RefreshTime</para>
		/// </summary>
		[DataMember]
		public uint RefreshTime { get; set; }

	}
}

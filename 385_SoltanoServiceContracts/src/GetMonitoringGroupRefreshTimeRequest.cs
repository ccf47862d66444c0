using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// The answer comes back as MonitoringGroupRefreshTimeResult.RefreshTime.
	/// </summary>
	[Serializable, DataContract]
	public class GetMonitoringGroupRefreshTimeRequest {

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

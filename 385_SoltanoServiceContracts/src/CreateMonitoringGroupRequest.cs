using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// RefreshTime is unsigned. This type does not state its unit or give any lower bound.
	/// </summary>
	[Serializable, DataContract]
	public class CreateMonitoringGroupRequest {

		/// <summary>
		///   <para>Get or set HandleClient</para>
		/// </summary>
		[DataMember]
		public uint HandleClient { get; set; }

		/// <summary>
		///   <para>Get or set RefreshTime</para>
		/// </summary>
		[DataMember]
		public uint RefreshTime { get; set; }

	}
}

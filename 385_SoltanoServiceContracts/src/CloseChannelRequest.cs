using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// The channel handle must come from an earlier open-channel call by the same client.
	/// </summary>
	[Serializable, DataContract]
	public class CloseChannelRequest {

		/// <summary>
		///   <para>Get or set HandleClient</para>
		/// </summary>
		[DataMember]
		public uint HandleClient { get; set; }

		/// <summary>
		///   <para>Get or set HandleChannel</para>
		/// </summary>
		[DataMember]
		public uint HandleChannel { get; set; }

	}
}

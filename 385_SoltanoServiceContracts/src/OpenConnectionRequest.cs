using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// IdConnection names the connection to open on the given channel. The same type is also used
	/// as the per-item entry inside OpenConnectionsRequest.
	/// </summary>
	[Serializable, DataContract]
	public class OpenConnectionRequest {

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

		/// <summary>
		///   <para>Get or set IdConnection</para>
		/// </summary>
		[DataMember]
		public string IdConnection { get; set; }

	}
}

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// Each entry carries its own HandleClient in addition to the outer one.
	/// </summary>
	[Serializable, DataContract]
	public class OpenConnectionsRequest {

		/// <summary>
		///   <para>Get or set HandleClient</para>
		/// </summary>
		[DataMember]
		public uint HandleClient { get; set; }

		/// <summary>
		///   <para>Get or set ConnRequests</para>
		/// </summary>
		[DataMember]
		public IEnumerable<OpenConnectionRequest> ConnRequests { get; set; }

	}
}

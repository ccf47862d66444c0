using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// Each connection handle in this batch is answered by its own CloseSingleConnectionResult.
	/// </summary>
	[Serializable, DataContract]
	public class CloseConnectionRequests {

		/// <summary>
		///   <para>Get or set HandleClient</para>
		/// </summary>
		[DataMember]
		public uint HandleClient { get; set; }

		/// <summary>
		///   <para>Get or set HandleConnections</para>
		/// </summary>
		[DataMember]
		public IEnumerable<uint> HandleConnections { get; set; }

	}
}

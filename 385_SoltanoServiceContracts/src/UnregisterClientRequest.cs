using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// Identifies the registered client to remove by the handle it was given at registration.
	/// </summary>
	[Serializable, DataContract]
	public class UnregisterClientRequest {

		/// <summary>
		///   <para>Get or set HandleClient</para>
		/// </summary>
		[DataMember]
		public uint HandleClient { get; set; }

	}
}

using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// This is sent to register a client. The returned handle is what the other requests pass as
	/// HandleClient.
	/// </summary>
	[Serializable, DataContract]
	public class RegisterClientRequest {

		/// <summary>
		///   <para>Get or set ClientId</para>
		/// </summary>
		[DataMember]
		public string ClientId { get; set; }

		/// <summary>
		///   <para>Get or set TimeoutLifetime</para>
		/// </summary>
		[DataMember]
		public uint TimeoutLifetime { get; set; }

	}
}

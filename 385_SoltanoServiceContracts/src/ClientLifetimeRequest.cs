using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// Carries only the client handle, and nothing else.
	/// </summary>
	[Serializable, DataContract]
	public class ClientLifetimeRequest {

		/// <summary>
		///   <para>Get or set HandleClient</para>
		/// </summary>
		[DataMember]
		public uint HandleClient { get; set; }

	}
}

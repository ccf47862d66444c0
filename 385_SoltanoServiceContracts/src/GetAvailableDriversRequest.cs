using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// Asks for the driver ids available to the given client.
	/// </summary>
	[Serializable, DataContract]
	public class GetAvailableDriversRequest {

		/// <summary>
		///   <para>Get or set HandleClient</para>
		/// </summary>
		[DataMember]
		public uint HandleClient { get; set; }

	}
}

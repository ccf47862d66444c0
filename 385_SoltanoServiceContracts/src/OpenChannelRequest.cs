using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// IdDriver is a driver id string of the kind returned in AvailableDriversResult.
	/// </summary>
	[Serializable, DataContract]
	public class OpenChannelRequest {

		/// <summary>
		///   <para>Get or set HandleClient</para>
		/// </summary>
		[DataMember]
		public uint HandleClient { get; set; }

		/// <summary>
		///   <para>Get or set IdDriver</para>
		/// </summary>
		[DataMember]
		public string IdDriver { get; set; }

	}
}

using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// Info is free-form text attached to the client.
	/// </summary>
	[Serializable, DataContract]
	public class SetClientInfoRequest {

		/// <summary>
		///   <para>Get or set HandleClient</para>
		/// </summary>
		[DataMember]
		public uint HandleClient { get; set; }

		/// <summary>
		///   <para>Get or set Info</para>
		/// </summary>
		[DataMember]
		public string Info { get; set; }

	}
}

using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// Also used as the per-item echo in CloseSingleConnectionResult.
	/// </summary>
	[Serializable, DataContract]
	public class CloseConnectionRequest {

		/// <summary>
		///   <para>Get or set HandleClient</para>
		/// </summary>
		[DataMember]
		public uint HandleClient { get; set; }

		/// <summary>
		///   <para>Get or set HandleConnection</para>
		/// </summary>
		[DataMember]
		public uint HandleConnection { get; set; }

	}
}

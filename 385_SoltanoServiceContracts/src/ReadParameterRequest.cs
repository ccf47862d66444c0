using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// Parameter carries its own HandleConnection, so the connection it refers to is taken from it.
	/// </summary>
	[Serializable, DataContract]
	public class ReadParameterRequest {

		/// <summary>
		///   <para>Get or set HandleClient</para>
		/// </summary>
		[DataMember]
		public uint HandleClient { get; set; }

		/// <summary>
		///   <para>Get or set Parameter</para>
		/// </summary>
		[DataMember]
		public Parameter Parameter { get; set; }

	}
}

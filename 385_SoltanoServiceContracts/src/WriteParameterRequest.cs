using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// Value is typed as object, so the serializer must know its runtime type for it to be sent.
	/// </summary>
	[Serializable, DataContract]
	public class WriteParameterRequest {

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

		/// <summary>
		///   <para>Get or set Value</para>
		/// </summary>
		[DataMember]
		public object Value { get; set; }

	}
}

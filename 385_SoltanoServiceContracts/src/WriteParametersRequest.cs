using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// The keys use Parameter equality, which includes HandleConnection. The same object on two
	/// connections therefore makes two separate entries.
	/// </summary>
	[Serializable, DataContract]
	public class WriteParametersRequest {

		/// <summary>
		///   <para>Get or set HandleClient</para>
		/// </summary>
		[DataMember]
		public uint HandleClient { get; set; }

		/// <summary>
		///   <para>Get or set ParameterValues</para>
		/// </summary>
		[DataMember]
		public IDictionary<Parameter, object> ParameterValues { get; set; }

	}
}

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// Each Parameter names its own connection, so one request may span several connections.
	/// </summary>
	[Serializable, DataContract]
	public class ReadParametersRequest {

		/// <summary>
		///   <para>Get or set HandleClient</para>
		/// </summary>
		[DataMember]
		public uint HandleClient { get; set; }

		/// <summary>
		///   <para>Get or set Parameters</para>
		/// </summary>
		[DataMember]
		public IEnumerable<Parameter> Parameters { get; set; }

	}
}

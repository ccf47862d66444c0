using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// ConfigData values are typed as object, so every runtime type used in them must be known to
	/// the serializer.
	/// </summary>
	[Serializable, DataContract]
	public class ConfigureDeviceRequest {

		/// <summary>
		///   <para>Get or set HandleClient</para>
		/// </summary>
		[DataMember]
		public uint HandleClient { get; set; }

		/// <summary>
		///   <para>Get or set HandleChannel</para>
		/// </summary>
		[DataMember]
		public uint HandleChannel { get; set; }

		/// <summary>
		///   <para>Get or set ConfigData</para>
		/// </summary>
		[DataMember]
		public IDictionary<string, object> ConfigData { get; set; }

	}
}

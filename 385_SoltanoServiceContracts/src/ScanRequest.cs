using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// ConfigData is passed as a free-form string. This type does not check it.
	/// </summary>
	[Serializable, DataContract]
	public class ScanRequest {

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
		public string ConfigData { get; set; }

	}
}

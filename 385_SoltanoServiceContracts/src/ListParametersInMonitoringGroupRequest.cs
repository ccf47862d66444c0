using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// Unlike the other group requests, this one carries no HandleClient.
	/// </summary>
	[Serializable, DataContract]
	public class ListParametersInMonitoringGroupRequest {

		/// <summary>
		///   <para>Get or set HandleGroup</para>
		/// </summary>
		[DataMember]
		public uint HandleGroup { get; set; }

	}
}

/*
 * Adds a signed PreRxItemsCnt to the overrun data request. The client and group handles come from
 * the base request.
 */
using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	[Serializable, DataContract]
	public class GetMonitoringUpdatesOverrunDataRequestWithPreRxItemsCnt : GetMonitoringUpdatesOverrunDataRequest {

		/// <summary>
		///   <para>Get or set PreRxItemsCnt</para>
		/// </summary>
		[DataMember]
		public int PreRxItemsCnt { get; set; }

	}
}

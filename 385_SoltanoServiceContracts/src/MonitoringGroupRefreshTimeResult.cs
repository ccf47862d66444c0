/*
 * Returns a monitoring group's refresh time. The error and ServerResult constructors leave
 * RefreshTime at 0.
 */
using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	[Serializable, DataContract]
	public class MonitoringGroupRefreshTimeResult : ServerResult {

		/// <summary>
		///   <para>Get or set RefreshTime</para>
		/// </summary>
		[DataMember]
		public uint RefreshTime { get; set; }

		/// <summary>
		/// This is the only constructor that sets RefreshTime. The base gets no error.
		/// </summary>
		public MonitoringGroupRefreshTimeResult(uint refreshTime) {
			RefreshTime = refreshTime;
		}

		public MonitoringGroupRefreshTimeResult(Error error) : base(error) { }

		public MonitoringGroupRefreshTimeResult(ServerResult res) : base(res) { }

	}
}

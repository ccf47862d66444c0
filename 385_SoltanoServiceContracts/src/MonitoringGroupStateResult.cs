/*
 * Reports whether a monitoring group is active. The error constructors leave IsActive false, so
 * false alone does not mean the group is inactive.
 */
using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	[Serializable, DataContract]
	public class MonitoringGroupStateResult : ServerResult {

		/// <summary>
		///   <para>Get or set IsActive</para>
		/// </summary>
		[DataMember]
		public bool IsActive { get; set; }

		public MonitoringGroupStateResult(bool isActive) {
			IsActive = isActive;
		}

		public MonitoringGroupStateResult(Error error) : base(error) { }

		public MonitoringGroupStateResult(ServerResult res) : base(res) { }

	}
}

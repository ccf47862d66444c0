/*
 * One monitoring update: a read result extended with the handle of the monitoring parameter and a
 * TimeStamp.
 */
using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	[Serializable, DataContract]
	public class MonitoringParameterResult : ReadParameterResult {

		/// <summary>
		///   <para>Get or set HandleMonitoringParameter</para>
		/// </summary>
		[DataMember]
		public uint HandleMonitoringParameter { get; set; }

		/// <summary>
		///   <para>Get or set TimeStamp</para>
		/// </summary>
		[DataMember]
		public DateTime TimeStamp { get; set; }

		/// <summary>
		/// Parameter, value and error come from the given ReadParameterResult through the base copy
		/// constructor. The handle and time stamp are added after that.
		/// </summary>
		public MonitoringParameterResult(uint handleMonitoringParameter, ReadParameterResult readParameterResult, DateTime timeStamp) : base(readParameterResult) {
			HandleMonitoringParameter = handleMonitoringParameter;
			TimeStamp = timeStamp;
		}

		public MonitoringParameterResult(Error errorResult) : base(errorResult) {
		}

		/// <summary>
		/// Leaves the handle at 0 and TimeStamp at DateTime's default value.
		/// </summary>
		public MonitoringParameterResult() : base() {
		}
	}
}

/*
 * Carries the outcome of adding one parameter to a monitoring group: the Parameter, plus the
 * handle and error that come from HandleResult.
 */
using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	[Serializable, DataContract]
	public class AddMonitoringParameterResult : HandleResult {

		/// <summary>
		///   <para>Get or set Parameter</para>
		/// </summary>
		[DataMember]
		public Parameter Parameter { get; set; }

		/// <summary>
		/// Starts with Error.Empty(), which has class 0 and code 0. IsEmpty treats that as no
		/// error.
		/// </summary>
		public AddMonitoringParameterResult(Parameter parameter) : base(Error.Empty()) {
			Parameter = parameter;
		}

		public AddMonitoringParameterResult(Parameter parameter, HandleResult handleResult) : base(handleResult) {
			Parameter = parameter;
		}

		public AddMonitoringParameterResult(Parameter parameter, Error error) : base(error) {
			Parameter = parameter;
		}

		public AddMonitoringParameterResult(Error error) : base(error) {
			Parameter = null;
		}

		/// <summary>
		/// Sets the handle, replaces Error with an empty one and marks success, so a result built
		/// with an error can later become a success.
		/// </summary>
		public void SetHandle(uint handle) {
			Handle = handle;
			Error = Error.Empty();
			SetSuccess(true);
		}

	}
}

/*
 * Holds the value read from one parameter. WriteParameterResult carries the parameter and the
 * error. The static method converts driver read results into service results.
 */
using System;
using System.Runtime.Serialization;
using Soltano.Driver.Contracts;

namespace Soltano.Service.Contracts {

	[Serializable, DataContract]
	public class ReadParameterResult : WriteParameterResult {

		/// <summary>
		///   <para>Get or set Value</para>
		/// </summary>
		[DataMember]
		public object Value { get; set; }

		public ReadParameterResult(Parameter parameter, object value, Error error) : base(parameter, error) {
			Value = value;
		}

		/// <summary>
		/// Passes no error, so the error state is whatever WriteParameterResult's one-argument
		/// constructor sets.
		/// </summary>
		public ReadParameterResult(Parameter parameter, object value) : base(parameter) {
			Value = value;
		}

		public ReadParameterResult(Parameter parameter, Error error) : base(parameter, error) {
			Value = null;
		}

		/// <summary>
		/// Value is assigned as the same object reference as in the source result.
		/// </summary>
		public ReadParameterResult(ReadParameterResult parameterResult) : base(parameterResult) {
			Value = parameterResult.Value;
		}

		public ReadParameterResult(Error err) : base(err) {
			Value = null;
		}

		public ReadParameterResult() : base() {
			Value = null;
		}

		/// <summary>
		/// Maps a driver read result. On Success the driver's Value is kept and no error is passed.
		/// Otherwise Value stays null, and Error(DriverError) carries over the driver's ErrorClass
		/// and ErrorCode.
		/// </summary>
		public static ReadParameterResult FromDriverResult(Parameter parameter, DrvReadParameterResult driverResult) {
			if (driverResult.Success) {
				return new ReadParameterResult(parameter, driverResult.Value);
			} else {
				return new ReadParameterResult(parameter, new Error(driverResult));
			}
		}
	}
}

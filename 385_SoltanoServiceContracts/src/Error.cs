using System;
using System.Runtime.Serialization;
using Soltano.Driver.Contracts;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// Error resulting from a function call.
	/// If the ErrorCode is zero no error occurred, i.e. IsEmpty() returns true
	/// Otherwise an error is flagged in ErrorCode.
	/// Errors are divided into error classes. The "driver classes" are
	/// indicated by the error class which then is the related devices driver handle.
	/// The different errors are defined as type of Errors.
	/// </summary>
	[Serializable, DataContract]
	public class Error {

		/// <summary>
		///   <para>Indicate to which layer this error belongs</para>
		/// </summary>
		[DataMember]
		public uint ErrorClass { get; private set; }

		/// <summary>
		///   <para>The specific error code</para>
		/// </summary>
		[DataMember]
		public uint ErrorCode { get; private set; }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="errorCode"></param>
		/// <param name="errorClass"></param>
		public Error(uint errorCode, uint errorClass = 0x1000u) {
			// When no class is given, the class defaults to 0x1000, which IsSoltano treats as the
			// service's own layer.
			ErrorClass = errorClass;
			ErrorCode = errorCode;
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="error"></param>
		public Error(Error error) {
			ErrorClass = error.ErrorClass;
			ErrorCode = error.ErrorCode;
		}

		/// <summary>
		/// Empty constructor, required for web service
		/// </summary>
		public Error() {
		}

		/// <summary>
		/// constructor
		/// to convert the driver errors into ServiceContract errors 
		/// </summary>
		/// <param name="error"></param>
		public Error(DriverError error) {
			// The cast to uint is needed because the driver's ErrorClass has a different type.
			ErrorClass = (uint)error.ErrorClass;
			ErrorCode = error.ErrorCode;
		}

		/// <summary>
		/// GetEmptyError
		/// </summary>
		/// <returns>Error</returns>
		public static Error Empty() {
			// Class and code are both zero. Only the code decides IsEmpty.
			return new Error(0u, 0u);
		}

		/// <summary>
		/// IsEmpty test if empty
		/// </summary>
		/// <returns>bool</returns>
		public bool IsEmpty() {
			return ErrorCode == 0u;
		}
		
		/// <summary>
		/// IsSoltanoError
		/// </summary>
		/// <param name="error"></param>
		/// <returns>bool</returns>
		public static bool IsSoltano(Error error) {
			// Only the class is checked. The code is not looked at.
			return error.ErrorClass == 0x1000u;
		}
		/// <summary>
		/// IsAnySoltanoError
		/// </summary>
		/// <param name="error"></param>
		/// <returns>bool</returns>
		public static bool IsAnySoltanoError(Error error) {			
			// A code counts as an error only if it has every bit of 0xDDE10000 set. For example,
			// 0xDDE10005 counts; 0xDDE0000B does not, because bit 16 is clear. Errors outside
			// class 0x1000 are always treated as errors.
			if (IsSoltano(error) && ((error.ErrorCode & 0xDDE10000u) != 0xDDE10000u)) {
				return false;
			}
			return true;			
		}
		/// <summary>
		/// test if it is an error
		/// </summary>
		/// <returns>bool</returns>
		public bool IsError() {
			if (IsEmpty()) {
				return false;
			}
			if (IsInfo()) {
				return false;
			}
			// At this point the code is known to be non-zero, so this always returns true.
			return ErrorCode != 0u;
		}

		/// <summary>
		/// test if it is an information
		/// </summary>
		/// <returns>bool</returns>
		public bool IsInfo() {
			if (IsEmpty()) {
				return false;
			}

			if (! IsSoltano(this)) {
				return false;
			}

			if (IsAnySoltanoError(this)) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// test if different
		/// </summary>
		/// <param name="error"></param>
		/// <returns>compare to DriverError</returns>
		public bool IsDifferent(Error error) {
			// Compares by value, unlike == on Error, which compares references.
			if (error == null) return true;
			if (ErrorClass != error.ErrorClass) return true;
			if (ErrorCode != error.ErrorCode) return true;
			return false;
		}

		/// <summary>
		/// to get error info as string
		/// </summary>
		/// <returns>error info as string</returns>
		public override string ToString() {
			// Both parts are printed in hex with no padding. Class 0x1000 and code 5 give "Error
			// 0x1000/0x5".
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "Error 0x{0:X}/0x{1:X}", this.ErrorClass, this.ErrorCode);
		}
	}

}

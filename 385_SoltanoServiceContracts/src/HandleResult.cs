/*
 * Adds a handle to ServerResult for calls that create an object. AddMonitoringParameterResult and
 * OpenSingleConnectionResult build on it.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	[Serializable, DataContract]
	public class HandleResult : ServerResult {

		/// <summary>
		///   <para>Get or set Handle</para>
		/// </summary>
		[DataMember]
		public uint Handle { get; protected set; }

		public HandleResult(uint handle) {
			Handle = handle;
		}

		/// <summary>
		/// The base copies the shared result state, then the handle is taken over.
		/// </summary>
		public HandleResult(HandleResult handleResult) : base(handleResult) {
			Handle = handleResult.Handle;
		}

		public HandleResult(Error error) : base(error) {
		}

		public HandleResult(ServerResult res) : base(res) { }

		/// <summary>
		/// Shows the handle only when Success is set, for example "Handle = 5". A failed result
		/// uses the base text and never shows its handle.
		/// </summary>
		public override string ToString() {


			if (Success) {
				return string.Format(CultureInfo.InvariantCulture, "Handle = {0}", Handle);
			} else {

				return base.ToString();
			}

		}


	}
}

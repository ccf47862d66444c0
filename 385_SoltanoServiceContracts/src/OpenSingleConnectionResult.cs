/*
 * Pairs the outcome of opening one connection, either a handle or an error, with the
 * OpenConnectionRequest that asked for it. OpenConnectionsResult folds a list of these into one
 * error.
 */
using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	[Serializable, DataContract]
	public class OpenSingleConnectionResult : HandleResult {

		/// <summary>
		///   <para>Get or set Request</para>
		/// </summary>
		[DataMember]
		public OpenConnectionRequest Request;

		/// <summary>
		/// Success path: stores the handle of the new connection.
		/// </summary>
		public OpenSingleConnectionResult(uint handle, OpenConnectionRequest request) : base(handle) {
			Request = request;
		}

		public OpenSingleConnectionResult(Error error, OpenConnectionRequest request) : base(error) {
			Request = request;
		}

		public OpenSingleConnectionResult(ServerResult res, OpenConnectionRequest request) : base(res) {
			Request = request;
		}
	}
}

/*
 * Pairs the outcome of closing one connection with the CloseConnectionRequest that asked for it.
 * CloseConnectionsResult folds a list of these into one error.
 */
using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	[Serializable, DataContract]
	public class CloseSingleConnectionResult : ServerResult {

		/// <summary>
		///   <para>Get or set Request</para>
		/// </summary>
		[DataMember]
		public CloseConnectionRequest Request;

		public CloseSingleConnectionResult(Error error, CloseConnectionRequest request) : base(error) {
			Request = request;
		}

		/// <summary>
		/// Takes the result state from another ServerResult instead of from a bare Error.
		/// </summary>
		public CloseSingleConnectionResult(ServerResult res, CloseConnectionRequest request) : base(res) {
			Request = request;
		}

	}
}

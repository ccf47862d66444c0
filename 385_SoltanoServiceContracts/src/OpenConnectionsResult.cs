using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	[Serializable, DataContract]
	public class OpenConnectionsResult : ServerResult {

		/// <summary>
		///   <para>Get or set SingleConnectionResults</para>
		/// </summary>
		[DataMember]
		public IEnumerable<OpenSingleConnectionResult> SingleConnectionResults;

		/// <summary>
		/// Summarises the batch. The last failure wins. A success that follows a failure sets the
		/// mixed code. A success after no failure leaves the success code. An empty list leaves
		/// a new Error().
		/// </summary>
		public OpenConnectionsResult(IEnumerable<OpenSingleConnectionResult> singleConnectionResults) {
			SingleConnectionResults = singleConnectionResults;
			Error = new Error();
			Error lastError = null;
			// A null list throws here.
			foreach (OpenSingleConnectionResult connResult in SingleConnectionResults) {
				if (connResult.Failed) {
					lastError = connResult.Error;
					Error = connResult.Error;
				} else if (lastError != null && lastError != connResult.Error) {
					Error = new Error(0xDDE0000Bu, 0x1000u);
				}
			}
		}

		/// <summary>
		/// Takes the outcome from res. It is used when the batch could not be processed as a whole.
		/// </summary>
		public OpenConnectionsResult(ServerResult res, IEnumerable<OpenSingleConnectionResult> singleConnectionResults = null) : base(res) {
			SingleConnectionResults = singleConnectionResults;
		}

		public OpenConnectionsResult(Error error, IEnumerable<OpenSingleConnectionResult> singleConnectionResults = null) : base(error) {
			SingleConnectionResults = singleConnectionResults;
		}
	}
}

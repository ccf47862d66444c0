/*
 * Returns the names of the drivers the service offers, or an Error when the lookup fails.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	[Serializable, DataContract]
	public class AvailableDriversResult : ServerResult {

		[DataMember]
		public IEnumerable<String> AvailableDrivers { get; private set; }

		public AvailableDriversResult(IEnumerable<string> availableDrivers) {
			AvailableDrivers = availableDrivers;
		}

		/// <summary>
		/// Leaves AvailableDrivers null, so readers must check the error before using the list.
		/// </summary>
		public AvailableDriversResult(Error error) : base(error) { }
	}
}

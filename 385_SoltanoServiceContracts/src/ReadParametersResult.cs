/*
 * Carries the values read for a batch of parameters, a DataOverrun flag and an overall error from
 * ServerResult.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	[Serializable, DataContract]
	public class ReadParametersResult : ServerResult {

		/// <summary>
		///   <para>Get or set ReadResults</para>
		/// </summary>
		[DataMember]
		public IEnumerable<ReadParameterResult> ReadResults { get; set; }

		/// <summary>
		///   <para>Get or set DataOverrun</para>
		/// </summary>
		[DataMember]
		public bool DataOverrun { get; set; }

		/// <summary>
		/// Constructors without a dataOverrun argument leave DataOverrun false.
		/// </summary>
		public ReadParametersResult(IEnumerable<ReadParameterResult> readResults) {
			ReadResults = readResults;
		}

		public ReadParametersResult(IEnumerable<ReadParameterResult> readResults, bool dataOverrun) {
			ReadResults = readResults;
			DataOverrun = dataOverrun;
		}

		public ReadParametersResult(IEnumerable<ReadParameterResult> readResults, Error error) : base(error) {
			ReadResults = readResults;
		}

		public ReadParametersResult(IEnumerable<ReadParameterResult> readResults, bool dataOverrun, Error error) : base(error) {
			ReadResults = readResults;
			DataOverrun = dataOverrun;
		}

		/// <summary>
		/// ReadResults is null here but an empty Collection in the parameterless constructor.
		/// Readers must therefore handle both null and empty.
		/// </summary>
		public ReadParametersResult(Error error) : base(error) {
			ReadResults = null;
		}

		public ReadParametersResult() {
			ReadResults = new Collection<ReadParameterResult>();
		}
	}
}

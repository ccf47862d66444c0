using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts {

	/// <summary>
	/// Carries only a text field, with no client handle.
	/// </summary>
	[Serializable, DataContract]
	public class ClientLogRequest {

		/// <summary>
		///   <para>Get or set Txt</para>
		/// </summary>
		[DataMember]
		public string Txt { get; set; }

	}
}

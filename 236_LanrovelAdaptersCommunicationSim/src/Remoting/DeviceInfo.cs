/*
 * Data-contract record of one simulated device's identity, filled by the server's device listing
 * and serialized to remote clients; all seven properties are strings.
 */
using System.Runtime.Serialization;

namespace Lanrovel.Adapters.Communication.Simulation.Remoting
{
	[DataContract]
	public class DeviceInfo
	{
		[DataMember]
		public string DeviceId { get; set; }
		[DataMember]
		public string LxdFileName { get; set; }
		[DataMember]
		public string PdbId { get; set; }
		[DataMember]
		public string ProductName { get; set; }
		[DataMember]
		public string ProductRevision { get; set; }
		[DataMember]
		public string EncodedType { get; set; }
		[DataMember]
		public string Version { get; set; }

		public DeviceInfo()
		{
		}
	}
}

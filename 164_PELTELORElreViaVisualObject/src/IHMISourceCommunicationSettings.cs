/*
 * Groups the communication type with the scan and login settings objects. Those objects are
 * get-only, so callers change their contents instead.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHMISourceCommunicationSettings
	{
		HMISourceCommunicationType CommunicationType { get; set; }
		IHMISourceCommunicationNetworkScanSettings ScanSettings { get; }
		IHMISourceCommunicationLoginSettings LoginSettings { get; }
	}
}

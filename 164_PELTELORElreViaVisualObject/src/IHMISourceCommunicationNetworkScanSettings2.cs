/*
 * Extends the scan settings with scan flags, which replace the obsolete uniqueness flag, and
 * string fields for the PLC target's type, id, version and child-of value.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHMISourceCommunicationNetworkScanSettings2: IHMISourceCommunicationNetworkScanSettings
	{
		HMISourceCommunicationNetworkScanFlags ScanFlags { get; set; }
		string PlcTargetType { get; set; }
		string PlcTargetId { get; set; }
		string PlcTargetVersion { get; set; }
		string PlcChildOf { get; set; }
	}
}

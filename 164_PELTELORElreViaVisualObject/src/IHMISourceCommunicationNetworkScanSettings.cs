/*
 * Settings for a network scan: a PLC name and a uniqueness flag. The flag is obsolete and
 * superseded by the scan flags of the derived interface.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHMISourceCommunicationNetworkScanSettings
	{
		string PlcName { get; set; }
        /// <summary>
        /// Deprecated since 'IHMISourceCommunicationNetworkScanSettings2.ScanFlags'!
        /// </summary>
		[Obsolete("This property was replaced by the flags of IHMISourceCommunicationNetworkScanSettings2.ScanFlags")]
        bool ConnectOnlyIfUnique { get; set; }
    }
}

/*
 * Declares an item that keeps a link to its monitoring text cell.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	internal interface IHasRelatedMonitoringCell {
		NWLMonitoringTextCell MonitoringCell { get; set; }
	}
}

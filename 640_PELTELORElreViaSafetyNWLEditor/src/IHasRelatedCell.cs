/*
 * Declares an item that points to the main cell it belongs with.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	internal interface IHasRelatedCell {
		AbstractNWLCell MainRelatedCell { get; set; }
	}
}

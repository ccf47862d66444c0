/*
 * Declares an item that carries one online value, which can be read and replaced.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	internal interface IHasOnlineValue {
		INWLOnlineValue Online { get; set; }
	}
}

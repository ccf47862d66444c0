/*
 * Lists the states of an ST snippet control: collapsed, expanded or none.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	public enum STSnippetControlState {
		Collapsed,
		Expanded,
		None
	}
}

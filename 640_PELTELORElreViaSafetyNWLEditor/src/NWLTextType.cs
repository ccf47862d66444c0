/*
 * Lists the kinds of text an editor cell can hold, from operands and comments to labels, titles,
 * box types and IL parts.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	internal enum NWLTextType {
		Operand,
		OperandComment,
		Label,
		Title,
		NetworkComment,
		BoxType,
		ILOperator,
		ILPreFix,
		ILPostFix
	}
}

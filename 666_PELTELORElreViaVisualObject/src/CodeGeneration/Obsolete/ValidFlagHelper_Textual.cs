// Written from its caller (VarAssignGeneratorVisitor_Textual): no part held it. The textual form of ValidFlagHelper:
// the flag bits are gathered by ValidFlagHelper itself, the assignment is given as ST text.
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	internal class ValidFlagHelper_Textual
	{
		private readonly ValidFlagHelper _flags = new ValidFlagHelper();

		public void OptionalCalculateFlagValue(IBasicTypeNode node, IComplexInput[] complexInputs)
		{
			_flags.OptionalCalculateFlagValue(node, complexInputs);
		}

		/// <summary>The assignment of the gathered flags to the flag variable node, or null where none is due.</summary>
		public string OptionalGenerateFlagAssignment(IBasicTypeNode node, string stCurAccess)
		{
			int iFlagValue = _flags.GetCurrentFlagValue(node);
			if (iFlagValue != 0)
				return string.Format("{0} := {1};", stCurAccess, iFlagValue);
			return null;
		}
	}
}

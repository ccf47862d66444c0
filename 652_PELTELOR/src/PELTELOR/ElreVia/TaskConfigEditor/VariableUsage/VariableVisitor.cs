/*
 * Collects the combined access flags of every variable the language model visits. Each variable is
 * keyed by one 64-bit value built from its signature id and its variable id.
 */
using Utilities = PELTELOR.ElreVia.Utilities;
using LMLanguageModel = PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TaskConfigEditor.VariableUsage
{
	#region Klasse Visitor (done)
	/// <summary>
	/// The variable visitor.
	/// </summary>
	public class VariableVisitor : PELTELOR.ElreVia.LanguageModelUtilities.IVariableVisitor
	{
		Utilities.LDictionary<ulong, LMLanguageModel.AccessFlag> _dictVars = new Utilities.LDictionary<ulong, LMLanguageModel.AccessFlag>();

		public VariableVisitor()
		{
		} // constructor

		public Utilities.LDictionary<ulong, LMLanguageModel.AccessFlag> Variables
		{
			get { return _dictVars; }
		}

		/// <summary>
		/// Shared by all instances and used as scratch space to pack the two ids into one key.
		/// </summary>
		static Utilities.Int64Union s_union = Utilities.Int64Union.Empty();

		#region IVariableVisitor Members

		public void visit(LMLanguageModel.IVariableExpression variable, LMLanguageModel.AccessFlag access, LMLanguageModel.IPrecompileScope5 scope)
		{
			// Variables with a negative signature id or variable id are skipped. When the same
			// variable is seen again, its flags are OR-ed into the stored value, so separate
			// accesses add up instead of replacing each other.
			if (variable.VariableId >= 0 && variable.SignatureId >= 0)
			{
				s_union.m_int0 = variable.SignatureId;
				s_union.m_int1 = variable.VariableId;
				if (_dictVars.ContainsKey(s_union.m_ulong))
					_dictVars[s_union.m_ulong] |= access;
				else
					_dictVars[s_union.m_ulong] = access;
			}
		} // visit

		#endregion IVariableVisitor Members
	} // VariableVisitor
	#endregion
}

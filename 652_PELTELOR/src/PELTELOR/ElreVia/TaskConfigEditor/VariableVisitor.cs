#region
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;

#endregion

namespace PELTELOR.ElreVia.TaskConfigEditor
{
    /// <summary>
    ///     Visitor for collecting all used variables.
    /// </summary>
    public class VariableVisitor : IVariableVisitor
    {
        /// <summary>
        /// A single shared union is reused to build each key, so concurrent visits on any instances
        /// would overwrite each other's halves.
        /// </summary>
        private static Int64Union s_union = Int64Union.Empty();
        private readonly LDictionary<ulong, AccessFlag> _dictVars = new LDictionary<ulong, AccessFlag>();

        public VariableVisitor()
        {
        }

        /// <summary>
        ///     Get all collected variables
        /// </summary>
        public LDictionary<ulong, AccessFlag> Variables { get { return _dictVars; } }

        /// <summary>
        ///     Just save all variables that are called with a access flag. Called for all variables in a code tree
        /// </summary>
        /// <param name="variable">variable specifier</param>
        /// <param name="access">access flag</param>
        /// <param name="scope">scope</param>
        public void visit(IVariableExpression variable, AccessFlag access, IPrecompileScope5 scope)
        {
            // Negative identifiers are skipped, so such variables never appear in Variables.
            if (variable.VariableId >= 0 && variable.SignatureId >= 0)
            {
                // The key packs SignatureId and VariableId into one ulong through the union's
                // overlapping fields.
                s_union.m_int0 = variable.SignatureId;
                s_union.m_int1 = variable.VariableId;
                // A repeated variable ORs its new access into the stored flags, so reads and
                // writes accumulate.
                if (_dictVars.ContainsKey(s_union.m_ulong))
                    _dictVars[s_union.m_ulong] |= access;
                else
                    _dictVars[s_union.m_ulong] = access;
            }
        }
    }
}

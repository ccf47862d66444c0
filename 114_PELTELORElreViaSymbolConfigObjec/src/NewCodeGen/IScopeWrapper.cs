using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    //a wrapper around our varied scope implementations
    internal interface IScopeWrapper
    {
        /// <summary>
        /// Outputs may be null when nothing is found, not empty arrays.
        /// </summary>
        void FindDeclaration(string identifier, out IVariable[] vars, out ISignature[] sigs, out IScopeWrapper scope);
        IScopeWrapper FindScope(string identifier);
    }
}

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    /// <summary>
    /// Decides which variables and structure types are left out of the generated code.
    /// </summary>
    [ReleasedInterface]
    public interface IVariableFilter
    {
        /// <summary>
        /// Variables that must be skipped may be filtered.
        /// </summary>
        bool Filter(IVariable variable);

        /// <summary>
        /// Alternative variable to be skipped.
        /// </summary>
        bool Filter(IVar variable);

        /// <summary>
        /// Variables that are in a skipped struct or overriden by the base type may be filtered.
        /// </summary>
        bool Filter(IType structureType, ISignature signature);
    }
}

/*
 * Describes reordering a signature's variables as two lists, the original order and the new one,
 * plus a scope hint. The second interface adds lookups that translate between positions in the two
 * orders.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Refactoring
{
    [ReleasedInterface]
    public interface IRefactoringReorderVariablesOperation : IRefactoringOperation
    {
        ISignature Signature { get; }
        IList<IVariable> OriginalOrder { get; }
        IList<IVariable> NewOrder { get; }
        VarFlag PreselectedScopeHint { get; }
    }

    [ReleasedInterface]
    public interface IRefactoringReorderVariablesOperation2 : IRefactoringReorderVariablesOperation
    {
        int OldIndexOf(IVariable variable);
        int NewIndexOf(IVariable variable);
        /// <summary>
        /// Overload keyed by the old position instead of by the variable.
        /// </summary>
        int NewIndexOf(int oldIndex);
    }
}

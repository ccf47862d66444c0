/*
 * Shared base of the rename operations: the affected signature plus the name before and after the
 * change.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Refactoring
{
    [ReleasedInterface]
    public interface IRefactoringRenameOperation : IRefactoringOperation
    {
        ISignature Signature { get; }
        string OldName { get; }
        string NewName { get; }
    }

}

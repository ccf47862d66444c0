/*
 * Rename of one variable, exposing it next to the inherited signature and old and new names.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Refactoring
{
    [ReleasedInterface]
    public interface IRefactoringRenameVariableOperation : IRefactoringRenameOperation
    {
        IVariable Variable { get; }
    }

}

/*
 * An editor that takes a pin update context in both PrepareOperation and Perform.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Refactoring
{
    [ReleasedInterface]
    public interface ISupportsUpdatePins : IEditor
    {
        void Perform(IRefactoringUpdatePinsContext context);
        void PrepareOperation(IRefactoringUpdatePinsContext context);
    }
}

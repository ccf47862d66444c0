/*
 * Callback that receives the refactoring event together with the stub of one meta object.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Refactoring
{
    [ReleasedDelegate]
    public delegate void StructuralRefactoringCallback(RefactoringExecutionEventArgs refactoringEvent, IMetaObjectStub mos);
}

/*
 * Extends the general rename with the project handle, object GUID and stub that identify the
 * renamed object.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Refactoring
{
    [ReleasedInterface]
    public interface IRefactoringRenameLanguageModelProvidingObjectOperation : IRefactoringRenameOperation
    {
        int ProjectHandle { get; }
        System.Guid ObjectGuid { get; }
        IMetaObjectStub MetaObjectStub { get; }
    }
}

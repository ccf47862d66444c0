/*
 * Property rename, adding the setter and getter signatures and the property's GUID to the
 * inherited rename data.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Refactoring
{
    [ReleasedInterface]
    public interface IRefactoringRenamePropertyOperation : IRefactoringRenameOperation
    {
        ISignature Setter { get; }
        ISignature Getter { get; }
        System.Guid PropertyGuid { get; }
    }
}

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// A plug-in that adds the refactorings that follow from others (e.g. renaming the accessors of a
    /// renamed property); the refactoring service asks each one while it collects the operations.
    /// </summary>
    [ReleasedInterface]
    public interface IProvideDependentRefactorings
    {
        void ProvideDependentRefactorings(RefactoringCollectDependingRefactoringsEventArgs args);
    }
}

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// Creates rename operations of property accessors that tell whether the rename was asked for
    /// directly or follows from an overridden one.
    /// </summary>
    [ReleasedInterface]
    public interface IRefactoringFactories7 : IRefactoringFactories, IRefactoringFactories5, IRefactoringFactories6
    {
        IRefactoringRenamePropertyOperation CreateRenamePropertyOperation(System.Guid pouSignatureGuid, string stProperty, string stReason, string newName, bool bIsDirectRefactoring);
    }
}

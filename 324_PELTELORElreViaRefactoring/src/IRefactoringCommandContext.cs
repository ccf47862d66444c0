using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// A control or object that tells the refactoring commands what is selected in it.
    /// </summary>
    [ReleasedInterface]
    public interface IRefactoringCommandContext
    {
        RefactoringContextType GetRefactoringContext(out Guid signatureGuid, out string stDescription);
    }
}

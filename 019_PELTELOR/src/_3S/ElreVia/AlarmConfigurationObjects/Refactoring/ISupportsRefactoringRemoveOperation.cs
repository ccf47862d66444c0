using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using System;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring
{
    /// <summary>
    /// interface to enable the refactoring remove ( for variables).
    /// </summary>
    internal interface ISupportsRefactoringRemoveOperation
    {
        /// <summary>
        /// Called it needed to refactor a remove operation
        /// </summary>
        /// <param name="refactoringHelper3">helper</param>
        /// <param name="refactoringEvent">event</param>
        /// <param name="crossReferences">cross</param>
        /// <param name="objectGuid">guid</param>
        /// <param name="node">to remove</param>
        /// <param name="bDeleteObject">to delete</param>
        /// <returns></returns>
        bool Remove(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node, out bool bDeleteObject);
    }
}

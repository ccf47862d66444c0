using System;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring
{
    /// <summary>
    /// interface to enable the refactoring (for POUs). (in this case all cross references are walked
    /// at least once).
    /// </summary>
    internal interface ISupportsGenericRefactoringOperation
    {
        /// <summary>
        /// Called if a refactoring Opertion occurs
        /// </summary>
        /// <param name="refactoringHelper3">helper</param>
        /// <param name="refactoringEvent">event</param>
        /// <param name="crossReferences">cross</param>
        /// <param name="objectGuid">guid</param>
        /// <param name="node">to remove</param>
        /// <returns></returns>
        bool Refactor(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node); 
    }

}

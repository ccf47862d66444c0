using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring
{
    /// <summary>
    /// interface to enable the refactoring rename ( for variables).
    /// </summary>
    internal interface ISupportsRefactoringRenameOperation
    {
        /// <summary>
        /// Called it needed to refactor a rename operation
        /// </summary>
        /// <param name="renameOperation">operation</param>
        /// <param name="node">to rename</param>
        /// <returns>Success</returns>
        bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node);

        /// <summary>
        /// Called it needed to refactor a rename operation
        /// </summary>
        /// <param name="renameOperation">operation</param>
        /// <param name="node">to rename</param>
        /// <param name="byCol">(?)</param>
        /// <returns>Success</returns>
        bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node, byte byCol);
    }

}

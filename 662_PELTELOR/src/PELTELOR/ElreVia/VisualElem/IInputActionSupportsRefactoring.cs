using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Enables an input action to participate in refactoring processes.
	/// </summary>
	[ReleasedInterface]
    public interface IInputActionSupportsRefactoring
    {
		/// <summary>
		/// Performs rename of input action.
		/// </summary>
		/// <param name="renameOperation">The rename operation to check.</param>
		/// <param name="node">Check only for matching members of the specified node or its child nodes. If node is <code>null</code> check all.</param>
		/// <returns><code>true</code> if check was successful, otherwise <code>false</code>.</returns>
		bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node);
    }
}

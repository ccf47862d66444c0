using System;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Enables an input action to participate in generic refactoring processes.
	/// </summary>
	[ReleasedInterface]
    public interface IInputActionSupportsGenericRefactoring
    {
		/// <summary>
		/// Performs the refactoring of the input action.
		/// </summary>
		/// <param name="refactoringHelper3">The refactoring helper.</param>
		/// <param name="refactoringEvent">The refactoring event arguments.</param>
		/// <param name="crossReferences">The cross references.</param>
		/// <param name="objectGuid">The guid of the object.</param>
		/// <param name="node">The cross reference node.</param>
		/// <returns><code>true</code> if refactoring was successful, otherwise <code>false</code>.</returns>
		bool Refactor(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node);
    }
}

using System.Linq;
using PELTELOR.ELREVIA.LadderObjectAP.Refactoring;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ELREVIA.LadderObjectAP
{
	// The members of the ladder implementation object that its other half calls or the host's contracts
	// name, and that no file of the part holds; written from their callers.
	public sealed partial class LadderImplementationObject
	{
		ISequenceStatement IStructuredLanguageModelSnippetProvider.GetStructuredDeclarationSnippet(ILanguageModelBuilder3 builder, out Operator kind, out string name)
		{
			return GetStructuredDeclarationSnippet((ILanguageModelBuilder)builder, out kind, out name);
		}

		ISequenceStatement IStructuredLanguageModelSnippetProvider.GetStructuredImplementationSnippet(ILanguageModelBuilder3 builder)
		{
			return GetStructuredImplementationSnippet((ILanguageModelBuilder)builder);
		}

		/// <summary>
		/// Runs the refactorer on the cross references (grouped by their positions in this body) where
		/// one of them asks for an operation of the kind T; where it changed the body, its models become
		/// this object's.
		/// </summary>
		private bool DoRefactor<T>(ICrossRefCollection crossReferences, AbstractLadderRefactorer refactorer) where T : IRefactoringOperation
		{
			if (!crossReferences.Any(node => crossReferences.GetOperationFor(node) is T))
			{
				return false;
			}
			refactorer.PerformOperation(crossReferences.SplitByPositionId());
			if (!refactorer.Modified)
			{
				return false;
			}
			SetModels(refactorer.DataModel, refactorer.IdentificationModel);
			return true;
		}
	}
}

using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Refactoring.Rename
{
    /// <summary>
    /// Base class for rename refactorings with Application.
    /// </summary>
    /// <remarks>
    /// This abstract class contains some functionality which was shared by both
    /// variable- and signature-renaming operations with Application.
    /// Deriving from this class and overriding the necessary methods of 
    /// <see cref="IRefactoringOperation"/>, <see cref="IRefactoringRenameOperation"/>
    /// and the NameChecker the real functionality is reached.
    /// </remarks>
    internal abstract class AbstractRenameOperationWithApplication :
        AbstractRenameOperation
    {
        /// <summary>
        /// The guid of the Application.
        /// </summary>
        protected readonly Guid GuidApplication;

        /// <summary>Constructor.</summary>
        /// <param name="signature">The ISignature afflicted.</param>
        /// <param name="stOldName">the old name.</param>
        /// <param name="stReason">the reason for a refactoring.</param>
        /// <param name="newName">the new name.</param>
        /// <param name="stQualifiedName">the qualified name.</param>
        protected AbstractRenameOperationWithApplication(ISignature signature,
            string stOldName, string stReason, string newName, string stQualifiedName) :
            base(signature, stOldName, stReason, newName, stQualifiedName)
        {
            // The application guid is resolved once at construction and limits every later
            // cross-reference search to that application.
            GuidApplication = Common.GetApplicationGuid(signature);
        }
    }
}

using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// The refactoring plug-in's settings (automatic refactorings per context).
    /// </summary>
    [ReleasedInterface]
    public interface IRefactoringConfiguration
    {
        IAutomaticRefactoringOperationContext ContextByGuid(Guid guid);
        IAutomaticRefactoringOperationInfo OperationByGuid(Guid guid);
        bool IsEnabled(IAutomaticRefactoringOperationContext context, IAutomaticRefactoringOperationInfo operation);

        /// <summary>Switches the operation on or off in the context (the auto-declare dialog's refactoring check box, 021).</summary>
        void SetEnabled(IAutomaticRefactoringOperationContext context, IAutomaticRefactoringOperationInfo operation, bool bEnabled);

        /// <summary>The language of the implementations a refactoring creates (254's add-variable operation).</summary>
        PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory LanguageForCreatedImplementations { get; set; }

        // Read by 254's configuration page and the automatic refactoring query.
        ICollection<PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory> AvailableImplementationFactories { get; }
        ICollection<IAutomaticRefactoringOperationContext> DefinedAutomaticRefactoringContexts { get; }
        void ShowConfigurationDialog();
    }

    /// <summary>
    /// Creates the refactoring operations that callers hand to PerformRefactoring.
    /// </summary>
    [ReleasedInterface]
    public interface IRefactoringFactories
    {
        IRefactoringRenameSignatureOperation CreateRenameSignatureOperation(ISignature signature, string stReason, string newName);
        IRefactoringRenameSignatureOperation CreateRenameSignatureOperation(Guid signatureObjectGuid, string stReason, string newName);
        IRefactoringRenameVariableOperation CreateRenameVariableOperation(ISignature signature, IVariable variable, string stReason, string newName);
        IRefactoringRenameVariableOperation CreateRenameVariableOperation(Guid signatureObjectGuid, string stVariable, string stReason, string newName);
        IRefactoringRenamePropertyOperation CreateRenamePropertyOperation(Guid pouSignatureGuid, string stProperty, string stReason, string newName);
        IMultiRefactoringOperation CreateMultiRefactoringOperation(IEnumerable<IRefactoringOperation> operations);
        IRefactoringRenameLanguageModelProvidingObjectOperation CreateRenameLanguageModelProvidingObjectOperation(int nProjectHandle, Guid objectGuid, string stReason, string newName);
    }

    /// <summary>
    /// Factories that rename a signature either virtually (with its overriding methods) or alone (584 calls it).
    /// </summary>
    [ReleasedInterface]
    public interface IRefactoringFactories6 : IRefactoringFactories
    {
        IRefactoringRenameSignatureOperation CreateRenameSignatureOperation(ISignature signature, string stReason, string newName, bool isVirtualRenaming);
    }

    /// <summary>
    /// Helpers for the objects that take part in a refactoring.
    /// </summary>
    [ReleasedInterface]
    public interface IRefactoringHelper
    {
        ICrossRefCollection CreateCrossRefCollection(IEnumerable<ICrossReferenceNode> nodes, IRefactoringOperation operation);
        bool FindExternalRefactoringSupporterFor(Type operation, Type objectType, Type[] embeddedTypes, out ISupportExternalRefactoring supporter);
        bool FindExternalRefactoringSupporterFor(Type operation, Type embeddedObjectType, out ISupportEmbeddedExternalRefactoring supporter);
        bool CheckRefactoringSupportForEmbeddedObjects(Type operation, params PELTELOR.ElreVia.Core.Objects.IEmbeddedObject[] embeddedObjects);
        bool PerformRefactoringForEmbeddedObjects(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, params PELTELOR.ElreVia.Core.Objects.IEmbeddedObject[] embeddedObjects);

        /// <summary>Renames in the text what the cross references into the searched text point at; whether the text changed.</summary>
        bool PerformRenameInText(ICrossRefCollection crossReferences, PELTELOR.ElreVia.TextDocument.ITextDocument searchedText, PELTELOR.ElreVia.TextDocument.ITextDocument textDocument);
    }

    /// <summary>
    /// Asks (per the configuration) and performs the refactorings that follow from an edit.
    /// </summary>
    [ReleasedInterface]
    public interface IAutomaticRefactoringHelper
    {
        AutomaticRefactoringQueryResult TryQueryAndPerformRenameOfObject(Guid contextGuid, int nProjectHandle, Guid objectGuid, string stNewName);
    }

    /// <summary>
    /// Also asks and performs the rename of a variable, for the operation kind of a context (the unit conversion
    /// editor, 658, renames a conversion through it).
    /// </summary>
    [ReleasedInterface]
    public interface IAutomaticRefactoringHelper2 : IAutomaticRefactoringHelper
    {
        AutomaticRefactoringQueryResult TryQueryAndPerformRenameOfVariable(Guid contextGuid, Guid operationGuid, int nProjectHandle, Guid objectGuid, Guid signatureGuid, string stVariable, string stNewName);
    }

    /// <summary>
    /// Also the addition and the move of a variable, as the auto-declare service (021) asks for them; bAlreadyAsked
    /// where the caller's dialog asked the user already.
    /// </summary>
    [ReleasedInterface]
    public interface IAutomaticRefactoringHelper3 : IAutomaticRefactoringHelper2
    {
        AutomaticRefactoringQueryResult TryQueryAndPerformRenameOfVariable(Guid contextGuid, Guid operationGuid, int nProjectHandle, Guid objectGuid, Guid signatureGuid, string stVariable, string stNewName, bool bAlreadyAsked);

        AutomaticRefactoringQueryResult TryQueryAndPerformAdditionOfVariable(Guid contextGuid, Guid operationGuid, int nProjectHandle, Guid objectGuid, Guid signatureGuid, VarDeclObject.IVarDeclaration declaration, bool bAlreadyAsked);

        AutomaticRefactoringQueryResult TryQueryAndPerformMoveOfVariable(Guid contextGuid, Guid operationGuid, int nProjectHandle, Guid oldObjectGuid, Guid oldSignatureGuid, string stVariable, Guid newObjectGuid, Guid newSignatureGuid, VarDeclObject.IVarDeclaration declaration, bool bAlreadyAsked);
    }
}

// Refactoring contracts declared by no part, written from their callers and implementers in 254 (the refactoring
// plug-in): its performer asks IRefactoringOperation2 which operations a further cross reference affects, its
// configuration reads SelectedByDefault, its rename command and factories create transition renames, and its object
// rename asks the name checkers that other plug-ins offer.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// An operation that tells whether a cross reference found beside one of its own (through a causing
    /// operation) is changed by it too.
    /// </summary>
    [ReleasedInterface]
    public interface IRefactoringOperation2 : IRefactoringOperation
    {
        bool IsAffectedBy(ICrossReferenceNode additionalNode, ICrossReferenceNode baseNode, IRefactoringOperation causativeOperation);
    }

    /// <summary>An operation that may start unselected in the refactoring dialog.</summary>
    [ReleasedInterface]
    public interface IRefactoringOperationSupportsSelectedByDefault : IRefactoringOperation
    {
        bool SelectedByDefault { get; }
    }

    /// <summary>Rename of a transition of a POU; Transition is the transition's signature.</summary>
    [ReleasedInterface]
    public interface IRefactoringRenameTransitionOperation : IRefactoringRenameOperation
    {
        ISignature Transition { get; }
    }

    /// <summary>
    /// A plug-in's check of a new name for the objects it supports: an error text, or null or empty for none.
    /// </summary>
    [ReleasedInterface]
    public interface IRefactoringLanguageModelProvidingObjectNameChecker
    {
        bool Supports(Type objectType, Type[] embeddedObjectTypes);
        string CheckNewName(IRefactoringRenameLanguageModelProvidingObjectOperation operation, string stNewName);
    }

    /// <summary>
    /// The factories of the refactoring plug-in's own use: property and transition renames by signature,
    /// operations by object guid, and the reorder of variables.
    /// </summary>
    [ReleasedInterface]
    public interface IRefactoringFactories5 : IRefactoringFactories3
    {
        IRefactoringRenamePropertyOperation CreateRenamePropertyOperation(ISignature pouSignature, string stProperty,
            Guid propertyGuid, ISignature getter, ISignature setter, string stReason, string newName);
        IRefactoringRenamePropertyOperation CreateRenamePropertyOperation(ISignature pouSignature, string stProperty,
            Guid propertyGuid, ISignature getter, ISignature setter, string stReason, string newName, bool bSelectedByDefault);
        IRefactoringRenameTransitionOperation CreateRenameTransitionOperation(ISignature pouSignature, string stTransition, ISignature transition, string stReason, string newName);
        IRefactoringRenameTransitionOperation CreateRenameTransitionOperation(Guid pouSignatureGuid, string stTransition, string stReason, string newName);
        IRefactoringRemoveVariableOperation CreateRemoveVariableOperation(Guid signatureObjectGuid, string stVariable, string stReason, bool bAcknowledged);
        IRefactoringAddVariableOperation CreateAddVariableOperation(Guid signatureObjectGuid, IVarDeclaration declaration = null, string stReason = null);
        IRefactoringReorderVariablesOperation CreateReorderVariablesOperation(ISignature signature, IList<IVariable> newOrder = null, string scopeHint = null, string stReason = null);
        bool ReorderVariablesIsPossible(ISignature signature, out string stReason);
        IRefactoringReorderVariablesOperation CreateReorderVariablesOperation(Guid signatureObjectGuid, IList<string> newOrder = null, string scopeHint = null, string stReason = null);
    }

    /// <summary>Marks an editor whose call pins the refactoring's update-pins command updates (254 looks for it
    /// among the embedded object types).</summary>
    public interface IEditorSupportsUpdatePins
    {
    }
}

/*
 * Shared base for renaming a variable or property inside one application. It refuses a null
 * signature, builds the pre-configuration dialog around a nested name checker, and gathers cross
 * references for the new name within the application identified by GuidApplication. The checker
 * takes the operation's signature once, when it is created. It then rejects invalid identifiers,
 * names already declared in that signature, and names already used by property objects beneath the
 * signature's object. FindCrossReferences picks a signature-based or a name-based lookup according
 * to the compiler version, and wraps the result with this operation as its owner.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.Refactoring.Properties;

namespace _3S.ElreVia.Refactoring.Rename
{
    /// <summary>
    /// a base class for refactorings renaming varibales and properties.
    /// </summary>
    internal abstract class AbstractRenameVariableOrPropertyOperation : AbstractRenameOperationWithApplication
    {
        #region // // // // // // // // // constructor & factory // // // // // // // // //

        protected AbstractRenameVariableOrPropertyOperation(ISignature signature, string stOldName, string stReason,
                                                            string newName, string stQualifiedName)
            : base(signature, stOldName, stReason, newName, stQualifiedName)
        {
            // A constructor initializer cannot be preceded by statements, so this check runs after
            // the base constructors. From here on, Signature is non-null for every derived
            // operation.
            if (signature is null)
                throw new ArgumentNullException(nameof(signature));
        }

        #endregion

        #region // // // // // // // // // overloaded methods // // // // // // // // //

        protected override PreConfigRenameDialog CreatePreConfigurationDialog()
        {
            var result = new PreConfigRenameDialog();
            NameChecker nc = new NameChecker(this);
            // CheckNewName returns an empty string when a name passes and a message otherwise. It
            // is handed to the dialog as its validator, together with the current old and new
            // names.
            result.Initialize(OldName, NewName, nc.CheckNewName);
            return result;
        }

        public override void FindCrossReferences(out ICrossRefCollection crossRefs)
        {
            IList<ICrossReferenceNode> xrefs = null;

            // Both branches search in both directions (AllSearch) within the same application. The
            // newer one identifies the target by signature with no variable; the older one uses
            // the old name plus the signature's object guid.
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0))
            {
                xrefs = APEnvironment.CrossReferenceService.GetCrossReferenceNodesWithinApplication(
                            Signature,
                            null,
                            NewName,
                            CrossRefSearchType.AllSearch,
                            XREF_OCCURENCE,
                            XREF_MATCH_TYPE,
                            GuidApplication);
            }
            else
            {
                xrefs = APEnvironment.CrossReferenceService.GetCrossReferenceNodesWithinApplication(
                            OldName,
                            NewName,
                            Signature.ObjectGuid,
                            CrossRefSearchType.AllSearch,
                            XREF_OCCURENCE,
                            XREF_MATCH_TYPE,
                            GuidApplication);
            }
            
            // xrefs is assigned on both branches, so its null initializer never reaches this call.
            crossRefs = Common.Helper.CreateCrossRefCollection(xrefs, this);
        }
        #endregion

        #region // // // // // // // // // NameChecker // // // // // // // // //

        class NameChecker
        {
            readonly ISignature _signature;

            internal NameChecker(IRefactoringRenameOperation operation)
            {
                _signature = operation.Signature;
            }

            public string CheckNewName(string stNewName)
            {
                try
                {
                    if (!Common.IsValidIecIdentifier(stNewName))
                        return string.Format(Resources.TheNameX0IsInvalid, stNewName);

                    // A non-null result from the signature's name indexer means a variable of that
                    // name is already declared there.
                    if (!(_signature[stNewName] is null))
                        return string.Format(Resources.VariableWithNameX0AlreadyExists, stNewName);

                    int handle = Common.Projects.PrimaryProject.Handle;
                    IMetaObjectStub signatureStub;

                    // When the signature's object is missing from the primary project, the
                    // property scan is skipped and the name passes this step.
                    if (APEnvironment.ObjectMgr.ExistsObject(handle, _signature.ObjectGuid))
                    {
                        signatureStub = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, 
                            _signature.ObjectGuid);
                        foreach (Guid subObjectGuid in signatureStub.SubObjectGuids)
                        {
                            IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, 
                                subObjectGuid);
                            if (typeof(IPropertyObject).IsAssignableFrom(metaObject.ObjectType) ||
                                typeof(IInterfacePropertyObject).IsAssignableFrom(
                                    metaObject.ObjectType))
                            {
                                // string.Equals here is ordinal and case-sensitive, so an existing
                                // property "Speed" does not block the new name "speed" at this
                                // step.
                                if (metaObject.Name.Equals(stNewName))
                                    return string.Format(Resources.PropertyWithNameX0AlreadyExists, stNewName);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception is turned into the returned message, so it appears as a
                    // validation error instead of escaping the callback.
                    return ex.Message;
                }

                return string.Empty;
            }
        }

        #endregion
    }
}

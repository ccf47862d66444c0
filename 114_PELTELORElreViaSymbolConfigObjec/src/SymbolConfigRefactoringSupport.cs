/*
 * Lets symbol configuration objects take part in refactoring and cross-reference search. Perform
 * applies each selected suboperation to both the selected signatures and the selected types of the
 * object. It renames or removes matched entries in place and reports whether anything changed. The
 * cross-reference part scans the primary project, or one application's direct children, for symbol
 * configuration objects. It resolves their entries through SignatureFinder and yields declaration
 * nodes for matching signature and variable names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    [TypeGuid("{EB132467-DE0F-4D8F-8F27-BFEF128004D7}")]
    public class SymbolConfigRefactoringSupport : ISupportExternalRefactoring, IAdditionalCrossReferenceProvider
    {
        #region ISupportExternalRefactoring Implementation

        /// <summary>
        ///  The SymbolConfigRefactoring supports Rename Variable,Rename Signature in Symbolconfiguration.
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="objectType"></param>
        /// <param name="embeddedObjectTypes"></param>
        /// <returns></returns>
        public bool Supports(Type operation, Type objectType, Type[] embeddedObjectTypes)
        {
            // Only the exact SymbolConfigObject type with no embedded object types qualifies; a
            // null embedded array counts as none, as does an empty one.
            if (typeof(SymbolConfigObject) != objectType || (embeddedObjectTypes != null && 0 != embeddedObjectTypes.Length))
                return false;
            // Operations are matched by assignability, so any type implementing one of these
            // interfaces is accepted.
            if (typeof(IRefactoringRenameSignatureOperation).IsAssignableFrom(operation) || typeof(IRefactoringRenameVariableOperation).IsAssignableFrom(operation)
                || typeof(IRefactoringRenamePropertyOperation).IsAssignableFrom(operation) || typeof(IMultiRefactoringOperation).IsAssignableFrom(operation)
                || typeof(IRefactoringRemoveVariableOperation).IsAssignableFrom(operation))
                return true;

            return false;
        }

        /// <summary>
        /// Renames or Removes  Library Signatures or it's Variables in Symbol Configuration.
        /// </summary>
        /// <param name="refactoringEvent"></param>
        /// <param name="mo"></param>
        /// <returns> True - if an object is modified otherwise false. </returns>
        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo, ICrossRefCollection crossReferences)
        {
            // The cast relies on the meta object holding a SymbolConfigObject, as Supports
            // requires; crossReferences is not used here.
            SymbolConfigObject obj = (SymbolConfigObject)mo.Object;
            bool bChanged = false;

            // bChanged is shared by reference through all suboperations, so it ends true if any
            // one of them modified the object and stays false for an empty selection.
            foreach (IRefactoringOperation operation in refactoringEvent.Operation.SelectedSubOperations)
                Perform(operation, obj, ref bChanged);

            return bChanged;
        }

        /// <summary>
        /// Each operation is tested against the handled interfaces in order and handled by the
        /// first match. Variable and property renames share PerformVariableRename because both are
        /// IRefactoringRenameOperation.
        /// </summary>
        private static void Perform(IRefactoringOperation operation, SymbolConfigObject obj, ref bool bChanged)
        {
            IRefactoringRenameVariableOperation refActVariable = operation as IRefactoringRenameVariableOperation;
            if (refActVariable != null)
            {
                PerformVariableRename(obj.SelectedSignatures, refActVariable, ref bChanged);
                PerformVariableRename(obj.SelectedTypes, refActVariable, ref bChanged);
                return;
            }

            IRefactoringRenamePropertyOperation refActProperty = operation as IRefactoringRenamePropertyOperation;
            if (refActProperty != null)
            {
                PerformVariableRename(obj.SelectedSignatures, refActProperty, ref bChanged);
                PerformVariableRename(obj.SelectedTypes, refActProperty, ref bChanged);
                return;
            }

            IRefactoringRenameSignatureOperation refActSignature = operation as IRefactoringRenameSignatureOperation;
            if (refActSignature != null)
            {
                PerformSignatureRename(obj.SelectedSignatures, refActSignature, ref bChanged);
                PerformSignatureRename(obj.SelectedTypes, refActSignature, ref bChanged);
                return;
            }

            IRefactoringRemoveVariableOperation refActRemoveVariable = operation as IRefactoringRemoveVariableOperation;
            if (refActRemoveVariable != null)
            {
                PerformVariableRemove(obj.SelectedSignatures, refActRemoveVariable, ref bChanged);
                PerformVariableRemove(obj.SelectedTypes, refActRemoveVariable, ref bChanged);
                return;
            }
            // Any other operation type ends here, with its description as the exception message.
            throw new InvalidOperationException(operation.Description);
        }

        /// <summary>
        /// Finds signatures whose guid equals the operation's signature guid and removes the first
        /// variable whose name equals the variable's OrgName, ignoring case. It returns right after
        /// that single removal, so each call removes at most one entry. Perform calls it once per
        /// list, so at most two entries are removed in all.
        /// </summary>
        private static void PerformVariableRemove(IEnumerable<ISymbolConfigSignature> signatures, IRefactoringRemoveVariableOperation operation, ref bool bChanged)
        {
            foreach (ISymbolConfigSignature sig in signatures)
                if (sig.SignatureGuid == operation.Signature.ObjectGuid)
                    for (int i = 0; i < sig.Variables.Count; i++)
                        if (sig.Variables[i].Name.Equals(operation.Variable.OrgName, StringComparison.OrdinalIgnoreCase))
                        {
                            sig.Variables.RemoveAt(i);
                            bChanged = true;
                            return;
                        }
        }

        /// <summary>
        /// Unlike removal, every matching variable in every signature with the operation's guid is
        /// replaced.
        /// </summary>
        private static void PerformVariableRename(IEnumerable<ISymbolConfigSignature> signatures, IRefactoringRenameOperation operation, ref bool bChanged)
        {
            foreach (ISymbolConfigSignature sig in signatures)
                if (sig.SignatureGuid == operation.Signature.ObjectGuid)
                    for (int i = 0; i < sig.Variables.Count; i++)
                    {
                        ISymbolConfigVariable sigVar = sig.Variables[i];
                        if (sigVar.Name.Equals(operation.OldName, StringComparison.OrdinalIgnoreCase))
                        {
                            // The variable is replaced by a new SymbolVariable with NewName and
                            // the old type, access, maximal access and variable type; writing into
                            // the same slot keeps its position.
                            SymbolVariable newVar = new SymbolVariable(operation.NewName, sigVar.Type, sigVar.Access, sigVar.MaximalAccess, sigVar.VariableType);
                            sig.Variables[i] = newVar;
                            bChanged = true;
                        }
                    }
        }

        /// <summary>
        /// Takes IList because entries are replaced by index. Each entry with the operation's guid
        /// becomes a new SymbolSignature with NewName and the old library id and guid, and receives
        /// the existing variable objects in their original order.
        /// </summary>
        private static void PerformSignatureRename(IList<ISymbolConfigSignature> signatures, IRefactoringRenameSignatureOperation operation, ref bool bChanged)
        {
            for (int i = 0; i < signatures.Count; i++)
            {
                ISymbolConfigSignature obj = signatures[i];
                if (obj.SignatureGuid == operation.Signature.ObjectGuid)
                {
                    SymbolSignature newObj = new SymbolSignature(operation.NewName, obj.LibraryId, obj.SignatureGuid);
                    foreach (ISymbolConfigVariable var in obj.Variables)
                        newObj.Variables.Add(var);
                    signatures[i] = newObj;
                    bChanged = true;
                }
            }
        }
        #endregion

        #region IAdditionalCrossReferenceProvider Implementation

        public IEnumerable<ICrossReferenceNode> GetAdditionalCrossReferences(string stName, Guid guidObject, CrossRefSearchType searchType,
                                                                CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidApplication)
        {
            return GetAdditionalCrossReferences(s => stName.Equals(s, StringComparison.OrdinalIgnoreCase), guidObject, searchType, occurence, matchType, guidApplication);
        }

        public IEnumerable<ICrossReferenceNode> GetAdditionalCrossReferences(Regex regex, Guid guidObject, CrossRefSearchType searchType,
                                                                CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidApplication)
        {
            // The regex's IsMatch is the predicate, so a match anywhere in the name counts unless
            // the pattern is anchored.
            return GetAdditionalCrossReferences(regex.IsMatch, guidObject, searchType, occurence, matchType, guidApplication);
        }

        /// <summary>
        /// Returns null rather than a list when no primary project is open; otherwise it returns a
        /// list, which may be empty.
        /// </summary>
        static IEnumerable<ICrossReferenceNode> GetAdditionalCrossReferences(Predicate<string> matcher, Guid guidObject, CrossRefSearchType searchType,
                                                                CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidApplication)
        {
            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (primaryProject == null)
                return null;

            LList<ICrossReferenceNode> nodes = new LList<ICrossReferenceNode>();

            Guid[] objSubNodes;
            // With an empty application guid every object of the primary project is scanned;
            // otherwise only the application's direct sub-objects are, so configurations nested
            // deeper are not reached.
            if (guidApplication == Guid.Empty)
                objSubNodes = APEnvironment.ObjectMgr.GetAllObjects(primaryProject.Handle);
            else
                objSubNodes = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, guidApplication).SubObjectGuids;

            foreach (Guid subGuid in objSubNodes)
            {
                IMetaObjectStub symbolconfigStub = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, subGuid);

                // The test is type equality, so only objects whose type is exactly
                // SymbolConfigObject are searched.
                if (typeof(SymbolConfigObject) != symbolconfigStub.ObjectType)
                    continue;

                GetAdditionalCrossReferences(nodes, symbolconfigStub, matcher, guidObject, searchType, occurence, matchType);
            }

            return nodes;
        }

        private static void GetAdditionalCrossReferences(LList<ICrossReferenceNode> nodes, IMetaObjectStub mos, Predicate<string> matcher, Guid guidObject,
            CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType)
        {
            // Entries are reported only as declarations found by name, so a request lacking either
            // flag yields nothing from this object.
            if (!occurence.HasFlag(CrossRefOccurence.Declaration))
                return;
            if (!matchType.HasFlag(CrossReferenceMatchType.Name))
                return;

            bool bSearchLibs = searchType.HasFlag(CrossRefSearchType.SearchLibs);
            bool bSearchVars = searchType.HasFlag(CrossRefSearchType.SearchVars);
            bool bSearchGuid = guidObject != Guid.Empty;

            // With neither libraries nor variables requested there is nothing to match, so the
            // object is not even loaded.
            if (!(bSearchLibs || bSearchVars))
                return;

            // One finder is made per configuration object, so its cached context lists are built
            // at most once for all of that object's entries.
            SignatureFinder finder = new SignatureFinder(mos);
            SymbolConfigObject obj = (SymbolConfigObject)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;

            foreach (ISymbolConfigSignature symsig in obj.SelectedTypes.Concat(obj.SelectedSignatures))
            {
                if (bSearchGuid && symsig.SignatureGuid != guidObject)
                    continue;

                // A successful lookup in the signature-name pass is reused by the variable pass
                // for the same entry.
                ISignature lmsig = null;

                // A signature node is added only when the entry's name matches and the entry
                // resolves; an unresolved entry produces no node.
                if (bSearchLibs && matcher(symsig.Name))
                {
                    lmsig = finder.FindSignatureFor(symsig);
                    if (lmsig != null)
                    {
                        ICrossReferenceNode node = CreateCrossRefNode(mos, symsig.Name, null, CrossRefSearchType.SearchLibs, 
                                                            CrossReferenceMatchType.Name, lmsig);
                        nodes.Add(node);
                    }
                }

                if (bSearchVars)
                {
                    foreach (ISymbolConfigVariable symvar in symsig.Variables)
                    {
                        if (!matcher(symvar.Name))
                            continue;

                        // The lookup waits until a variable actually matches, so entries with no
                        // matching variable cost no resolution. If the signature cannot be
                        // resolved, none of its variables produces a node.
                        if (lmsig == null)
                            lmsig = finder.FindSignatureFor(symsig);

                        if (lmsig == null)
                            continue;

                        // The node carries the language model variable found on the resolved
                        // signature under the configured name, plus the entry's access mode.
                        IVariable lmvar = lmsig[symvar.Name];
                        ICrossReferenceNode node = CreateCrossRefNode(mos, symvar.Name, symvar.Access, CrossRefSearchType.SearchVars, 
                                                            CrossReferenceMatchType.Name, lmsig, lmvar);
                        nodes.Add(node);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the symbol access to a cross-reference access flag. No access gives All, Read and
        /// ConstantRead give Read, Write and ReadWrite map to themselves, and any other value gives
        /// Invoke. For example, a variable configured as ConstantRead is reported as a read.
        /// </summary>
        private static ICrossReferenceNode CreateCrossRefNode(IMetaObjectStub mos, string stName, SymbolAccess? access, CrossRefSearchType searchType,
                                    CrossReferenceMatchType matchType, ISignature signature, IVariable variable = null)
        {
            AccessFlag accessType;
            if (access == null)
                accessType = AccessFlag.All;
            else if (access == SymbolAccess.Read || access == SymbolAccess.ConstantRead)
                accessType = AccessFlag.Read;
            else if (access == SymbolAccess.Write)
                accessType = AccessFlag.Write;
            else if (access == SymbolAccess.ReadWrite)
                accessType = AccessFlag.ReadWrite;
            else
                accessType = AccessFlag.Invoke;

            // Every node points at the configuration object itself with the same fixed position
            // arguments, not at the entry's place within it; the access info names both the parent
            // object and this object.
            ISourcePosition srcPos = APEnvironment.CrossReferenceService.CreateSourcePosition(mos.ProjectHandle, mos.ObjectGuid, 1, null, 0);
            IAccessInfo2 accInfo = APEnvironment.CrossReferenceService.CreateAccessInfo(srcPos, accessType, mos.ParentObjectGuid, mos.ObjectGuid);
            return APEnvironment.CrossReferenceService.CreateNode(stName, accInfo, variable, signature, searchType, CrossRefOccurence.Declaration, matchType);
        }

        #endregion
    }
}

/*
 * Finds uses of a named parameter on box calls inside network-language implementations across the
 * primary project and returns them as cross-reference nodes for refactoring. The two public
 * overloads turn a name or a regular expression into a predicate and hand it to the private core.
 * The core returns nothing unless a use search on whole identifiers over file or project scope is
 * requested. It then walks every object of the project and passes each one to CreateCrossRefNode,
 * which scans networks for box calls and recurses into the sub-objects of property objects.
 * Matching inputs become write accesses and matching outputs become read accesses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.PropertyObject;

namespace PELTELOR.ElreVia.NWLObject
{
    #region Refactoring
    [TypeGuid("{CE2B6CB2-0271-4982-A4E6-47A4DABF572B}")]
    internal class NWLRefactoringSupport : IAdditionalCrossReferenceProvider
    {
        /// <summary>
        /// Create a new instance of the <see cref="NWLRefactoringSupport"/> class
        /// </summary>
        public NWLRefactoringSupport() { }

        /// <summary>
        /// Gets the result by filtering on the request flags first and then feeding every project
        /// object through CreateCrossRefNode into one shared list. The list is empty when there is
        /// no primary project, when searchType has neither File nor Project, or when either of the
        /// two flag checks below fails.
        /// </summary>
        private IEnumerable<ICrossReferenceNode> GetAdditionalCrossReferences(Predicate<string> matcher, Guid guidObject,
            CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidApplication)
        {
            LList<ICrossReferenceNode> nodes = new LList<ICrossReferenceNode>();
            IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
            if (proj == null) return nodes;

            // Only uses are reported, and only for whole-identifier matching; definition-only or
            // partial-match requests get an empty result.
            if (!occurence.HasFlag(CrossRefOccurence.Use)) return nodes;
            if (!matchType.HasFlag(CrossReferenceMatchType.Whole)) return nodes;

            if (searchType.HasFlag(CrossRefSearchType.File) || searchType.HasFlag(CrossRefSearchType.Project))
            {
                Guid[] guidObjects = APEnvironment.ObjectMgr.GetAllObjects(proj.Handle);
                // Application guid handed to each object: it becomes an object's guid once that
                // object's type is an application object, and stays in force for the objects
                // enumerated after it until the next application object. Objects enumerated before
                // any application object get Guid.Empty, so the result depends on the order
                // GetAllObjects returns.
                Guid guidApp = Guid.Empty;
                foreach (Guid guid in guidObjects)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, guid);

                    if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                    {
                        guidApp = guid;
                    }
                    // Called for every object, including the application object itself, with the
                    // application guid current at that point in the enumeration.
                    CreateCrossRefNode(matcher, nodes, proj, guidApp, guid, guidObject, mos, searchType);
                }
            }
            return nodes;
        }

        /// <summary>
        /// Adds nodes for one object and recurses into sub-objects. The stub's declared type is
        /// checked for an Implementation property before the object is loaded for reading. The
        /// property is then looked up again on the loaded object's runtime type, and only a value
        /// that is an INWLImplementationObject is scanned. Property objects are handled
        /// independently of this, so an object can contribute both through its own networks and
        /// through its sub-objects.
        /// </summary>
        private static void CreateCrossRefNode(Predicate<string> matcher, LList<ICrossReferenceNode> nodes, IProject proj, Guid guidApp, Guid guid, Guid guidObject,
            IMetaObjectStub mos, CrossRefSearchType searchType)
        {
            if (mos.ObjectType.GetProperty("Implementation") != null)
            {
                IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(proj.Handle, guid);
                PropertyInfo pi = metaObj.Object.GetType().GetProperty("Implementation");
                INWLImplementationObject impl = null;

                if (pi != null)
                {
                    impl = pi.GetValue(metaObj.Object, null) as INWLImplementationObject;
                    if (impl != null)
                    {
                        // NWl-Baustein gefunden

                        CollectItemsVisitor CIV = new CollectItemsVisitor(delegate(INWLItem item)
                        {
                            // The visitor collects only boxes that are not operator-like calls;
                            // operands and all other items are rejected.
                            IBoxTreeBox ibtb = item as IBoxTreeBox;
                            if (ibtb != null)
                                if (!Common.OperatorLikeCall(ibtb))
                                    return true;

                            return false;
                        });

                        // Only networks that implement INetwork4 can accept the visitor; other
                        // networks contribute nothing.
                        foreach (INetwork network in impl.NetworkList)
                        {
                            if (network is INetwork4)
                            {
                                ((INetwork4)network).Accept(CIV);
                                foreach (INWLItem item in CIV.Result)
                                {
                                    if (item is IBoxTreeBox)
                                    {
                                        IBoxTreeBox ibtb = item as IBoxTreeBox;
                                        bool bIsRelevant = false;
                                        string tnText = string.Empty;
                                        // Inputs
                                        for (int i = 0; i < ibtb.InputParams.Names.Count(); i++)
                                        {
                                            tnText = ibtb.InputParams.Names[i];
                                            // An input counts only when its index exists in
                                            // InputItemList and the item wired there is an operand
                                            // with a null or empty expression. Example: for a box
                                            // with inputs IN and PT, where IN carries operand "x"
                                            // and PT's operand has an empty expression, only PT is
                                            // relevant.
                                            bIsRelevant = i < ibtb.InputItemList.Length && ibtb.InputItemList[i] != null
                                                && ibtb.InputItemList[i] is IBoxTreeOperand && string.IsNullOrEmpty((ibtb.InputItemList[i] as IBoxTreeOperand).Operand.OperandExpr);

                                            if (matcher(tnText) && bIsRelevant)
                                            {
                                                // The signature is looked up by the box type for
                                                // each matching name, and only the first signature
                                                // found is used.
                                                ISignature[] signatures = APEnvironment.LanguageModelMgr.FindSignaturesByName(proj.Handle, guid, ibtb.BoxType);

                                                if (signatures != null && signatures.Length > 0)
                                                {
                                                    ISignature signature = signatures.FirstOrDefault();
                                                    // Matches the signature parameter by its original
                                                    // name, ignoring case; if the box type's signature
                                                    // has no such input, no node is created.
                                                    IVariable v = signature.AllInputs.FirstOrDefault(delegate(IVariable p) { return p.OrgName.Equals(tnText, StringComparison.InvariantCultureIgnoreCase); });
                                                    if (v != null)
                                                    {
                                                        // The position points at the box by its id, with the
                                                        // parameter name's length as the span.
                                                        ISourcePosition sourcePos = APEnvironment.CrossReferenceService.CreateSourcePosition(proj.Handle, guid, ibtb.Id, null, (short)tnText.Length);
                                                        // An input parameter is recorded as written by the
                                                        // call.
                                                        IAccessInfo accInfo = APEnvironment.CrossReferenceService.CreateAccessInfo(sourcePos, AccessFlag.Write, guidApp, guid);
                                                        // Input nodes are added directly, without the
                                                        // Contains check that output nodes get below.
                                                        nodes.Add(APEnvironment.CrossReferenceService.CreateNode(tnText, accInfo, v, signature, CrossRefSearchType.File, CrossRefOccurence.Use, CrossReferenceMatchType.Whole));
                                                    }
                                                }
                                            }
                                        }
                                        // Outputs
                                        for (int i = 0; i < ibtb.OutputParams.Names.Count(); i++)
                                        {
                                            tnText = ibtb.OutputParams.Names[i];
                                            if (matcher(tnText))
                                            {
                                                ISignature[] signatures = APEnvironment.LanguageModelMgr.FindSignaturesByName(proj.Handle, guid, ibtb.BoxType);

                                                if (signatures != null && signatures.Length > 0)
                                                {
                                                    ISignature signature = signatures.FirstOrDefault();
                                                    IVariable v = signature.AllOutputs.FirstOrDefault(delegate(IVariable p) { return p.OrgName.Equals(tnText, StringComparison.InvariantCultureIgnoreCase); });
                                                    if (v != null)
                                                    {
                                                        ISourcePosition sourcePos = APEnvironment.CrossReferenceService.CreateSourcePosition(proj.Handle, guid, ibtb.Id, null, (short)tnText.Length);
                                                        // An output parameter is recorded as read from the
                                                        // call.
                                                        IAccessInfo accInfo = APEnvironment.CrossReferenceService.CreateAccessInfo(sourcePos, AccessFlag.Read, guidApp, guid);
                                                        ICrossReferenceNode node = APEnvironment.CrossReferenceService.CreateNode(tnText, accInfo, v, signature, CrossRefSearchType.File, CrossRefOccurence.Use, CrossReferenceMatchType.Whole);

                                                        // Skips an output node that the list already
                                                        // considers contained.
                                                        if (!nodes.Contains(node))
                                                        {
                                                            nodes.Add(node);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Properties
            if (typeof(IPropertyObject).IsAssignableFrom(mos.ObjectType))
            {
                // Each sub-object is passed back through CreateCrossRefNode with the same
                // application guid. Nested property objects therefore recurse further, and
                // sub-objects with an implementation are scanned like top-level objects.
                foreach (Guid g in mos.SubObjectGuids)
                {
                    IMetaObjectStub m2 = APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, g);
                    CreateCrossRefNode(matcher, nodes, proj, guidApp, g, guidObject, m2, searchType);
                }
            }
        }

        /// <summary>
        /// Return additional cross reference information.
        /// </summary>
        /// <param name="stName">Name of the element that should be searched</param>
        /// <param name="guidObject">Guid of the element that should be searched</param>
        /// <param name="searchType">Flags if File or whole project should be searched</param>
        /// <param name="occurence">Flags if definition, usage or both should be determined</param>
        /// <param name="matchType">Flags if the whole identifier or parts matches</param>
        /// <param name="guidApplication"></param>
        /// <returns>If both flags of occurence are set, only the nodes representing the usages are returned.</returns>
        public IEnumerable<ICrossReferenceNode> GetAdditionalCrossReferences(string stName, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidApplication = default(Guid))
        {
            // The predicate compares the whole name ordinally and ignoring case. stName is
            // captured, so it is dereferenced on every call of the predicate.
            Predicate<string> heuler = s => { return stName.Equals(s, StringComparison.OrdinalIgnoreCase); };
            return GetAdditionalCrossReferences(heuler, guidObject, searchType, occurence, matchType, guidApplication);
        }

        /// <summary>
        /// Return additional cross reference information.
        /// </summary>
        /// <param name="regex">Regular Expression on the elements that should be searched</param>
        /// <param name="guidObject">Guid of the element that should be searched</param>
        /// <param name="searchType">Flags if File or whole project should be searched</param>
        /// <param name="occurence">Flags if definition, usage or both should be determined</param>
        /// <param name="matchType">Flags if the whole identifier or parts matches</param>
        /// <param name="guidApplication"></param>
        /// <returns>If both flags of occurence are set, only the nodes representing the usages are returned.</returns>
        public IEnumerable<ICrossReferenceNode> GetAdditionalCrossReferences(Regex regex, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidApplication = default(Guid))
        {
            // Any regex match counts, even a partial one inside the name, although matchType must
            // still include Whole for the core to search at all.
            return GetAdditionalCrossReferences(regex.IsMatch, guidObject, searchType, occurence, matchType, guidApplication);
        }
    }
    #endregion
}

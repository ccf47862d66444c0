/*
 * Applies rename refactorings to the contents of a visualization object and adds the follow-up
 * renames that a visualization rename requires. Perform splits the cross references by position id
 * and decodes each node's position into a VisualSourcePosition. It then finds the addressed
 * element and passes the work to one Perform helper chosen by the kind of position. The helpers
 * write the renamed text back into element members, trace or XY chart packets, input actions,
 * client object settings, hotkeys or the interface text. ProvideDependentRefactorings works
 * separately and adds operations for the generated function block signature and for the inputs
 * function block. The only state shared between steps is the pair of dictionaries local to each
 * Perform call.
 */
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TextDocument;

using PELTELOR.ElreVia.VisualObject.CodeGenerationTableDefinition;
using PELTELOR.ElreVia.VisualObject.Refactoring;

namespace PELTELOR.ElreVia.VisualObject.Refactoring
{
    /// <summary>
    /// This class supports external refactoring of visu elements.
    /// See <see cref="ISupportExternalRefactoring"/> for further information.
    /// </summary>
    [TypeGuid("{1ABAB545-837C-45A6-8CEB-01A0B8BF08E1}")]
    public class VisualObjectRefactoringSupport : AbstractRefactoringSupport, ISupportExternalRefactoring, IProvideDependentRefactorings
    {
        #region ISupportExternalRefactoring members
        /// <summary>
        /// Returns true only for a VisualObject (or a subtype) that has no embedded object types,
        /// and only for rename operations on signatures, variables or language-model-providing
        /// objects. Because IsAssignableFrom is used, operation types that derive from these
        /// interfaces also match. Every other combination returns false, and a null or empty
        /// embeddedObjectTypes array counts as "no embedded types".
        /// </summary>
        public bool Supports(System.Type operation, System.Type objectType, System.Type[] embeddedObjectTypes)
        {
            bool bSupports = false;

            if (typeof (VisualObject).IsAssignableFrom(objectType) &&
                (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0))
            {
                if (typeof(IRefactoringRenameSignatureOperation).IsAssignableFrom(operation) ||
                    typeof(IRefactoringRenameVariableOperation).IsAssignableFrom(operation) ||
                    typeof(IRefactoringRenameLanguageModelProvidingObjectOperation).IsAssignableFrom(operation))
                {
                    bSupports = true;
                }
            }

            return bSupports;
        }

        /// <summary>
        /// Rewrites every place inside the visualization that a rename cross reference points to,
        /// and returns true if at least one place was changed. A combined position is recorded only
        /// after a successful rename. A later node with the same combined position is then skipped,
        /// while a node that changed nothing leaves its position open for another node.
        /// </summary>
        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo, ICrossRefCollection crossReferences)
        {
            bool bFoundRefactoring = false;
            // Prevent that multiple renames are made for one position(do for every refactoring instance)
            // e.g. when importing a project from ST as a global VAR_GLOBAL the iDist value stays the same, the other variables are also refactored once when visu variable gets renamed.
            // Because the iDist value is 0 the first position is chosen. So the same position is chosen for all renames. 
            var dictLastProcessedPosition = new Dictionary<long, object>();

            // Table elements whose column variables were already rewritten in this call.
            // PerformTableRefactoring walks all columns of an element at once, so a second
            // type-node reference into the same element must not run it again.
            var dictProcessedTableElements = new Dictionary<IVisualElem, object>();
            // Groups the references by position id; only the groups are iterated, and a null group
            // is skipped below.
            var dictCrossRefCollections = crossReferences.SplitByPositionId();

            // The cast throws if the meta object does not wrap a VisualObject.
            var visuObj = (VisualObject)mo.Object;
            foreach (ICrossRefCollection crossRef in dictCrossRefCollections.Values)
            {
                if (crossRef != null)
                {
                    foreach (ICrossReferenceNode currentNode in crossRef)
                    {
                        // Nodes whose operation is not a rename operation are ignored entirely.
                        IRefactoringRenameOperation renameOperation = crossRef[currentNode] as IRefactoringRenameOperation;
                        if (renameOperation != null)
                        {
                            // The position and its offset together form the de-duplication key, so
                            // references at the same position with different offsets are handled
                            // independently.
                            long lCombinedPosition = PositionHelper.CombinePosition(currentNode.Position, currentNode.PositionOffset);
                            if (!dictLastProcessedPosition.ContainsKey(lCombinedPosition))
                            {
                                bool bFoundRefactoringInCurrentReference = false;
                                // Decodes the raw node position into its element number, type node
                                // id and position kind flags, which select the branch below.
                                var pos = new VisualSourcePosition(currentNode.Position);

                                // search element to modify
                                IVisualElem elemToModify = null;
                                bool bElementIdOfSubElement = false;
                                
                                // A negative element number or an empty element list skips all
                                // element-based branches and sends the reference to the hotkey or
                                // interface-text branches instead.
                                short sElemId = pos.ElementNumber;
                                if (0 <= sElemId && 0 < visuObj.VisualElemList.Count)
                                {
                                    // Whether elements carry ids is decided from the first element
                                    // only. With ids, the number is searched as an id in the
                                    // flattened list and then among sub-elements. Without ids, it
                                    // is used as a list index, and an index at or beyond Count
                                    // leaves elemToModify null. Example: number 3 in a
                                    // five-element list without ids selects VisualElemList[3].
                                    if (visuObj.VisualElemList[0] is IVisualElem6)
                                    {
                                        elemToModify = FindElementById(visuObj.VisualElemList, sElemId, out bElementIdOfSubElement);
                                    }
                                    else if (sElemId < visuObj.VisualElemList.Count)
                                    {
                                        elemToModify = visuObj.VisualElemList[sElemId];
                                    }

                                    // Filled by IsElementSpecificPosition with the packed editor
                                    // position that the trace and XY chart helpers decode.
                                    ushort usPosition = 0;

                                    // An interface declaration used by an element. The element is
                                    // looked up by id again, independently of the index fallback
                                    // above, and the type node with TypeNodeId is searched in the
                                    // element's own description tree only.
                                    if (pos.VisuInputDeclaration)
                                    {
                                        short sTypeNodeId = pos.TypeNodeId;
                                        bool bIsInComplexInputs;
                                        IVisualElem elem = FindElementById(visuObj.VisualElemList, pos.ElementNumber, out bIsInComplexInputs);
                                        if (elem != null)
                                        {
                                            ITypeNode node = FindTypeNodeInDescriptionTree(elem.DescriptionTree, sTypeNodeId);
                                            if (node != null)
                                            {
                                                // The new name is computed from the type node's
                                                // current name, with the whole name as the match
                                                // target.
                                                string stNewName = Replace(node.Name, renameOperation, currentNode, CrossReferenceMatchType.Name);

                                                // Only a parent implementing IVisualizationNode5 can
                                                // update the referenced declaration, keyed by the
                                                // node's CRC id. Otherwise the reference does not
                                                // count as renamed, and its position stays
                                                // unrecorded.
                                                if (node.Parent is IVisualizationNode5 visuNode)
                                                {
                                                    visuNode.UpdateReferencedDeclaration(node.CRCIdNumber, stNewName, elem);
                                                    bFoundRefactoringInCurrentReference = true;
                                                }
                                            }
                                        }                                            
                                    }
                                    // check IsTypeNode first, then check element-related
                                    else if (pos.IsTypeNodePosition)
                                    {
                                        // The type node is resolved first. The table pass then
                                        // runs at most once per element in this call, guarded by
                                        // dictProcessedTableElements.
                                        bFoundRefactoringInCurrentReference |= PerformTypeNodeRefactoring(pos, elemToModify, renameOperation, currentNode);

                                        // Rename the variable in the table even if it has been processed before. The table variable and the signature variable can be different.
                                        if (!dictProcessedTableElements.ContainsKey(elemToModify))
                                        {
                                            bFoundRefactoringInCurrentReference |= PerformTableRefactoring(elemToModify, renameOperation, currentNode);
                                            dictProcessedTableElements.Add(elemToModify, null);
                                        }
                                    }
                                    else if (pos.IsElementSpecificPosition(out usPosition))
                                    {
                                        // Trace and XY chart settings are addressed through the
                                        // editor position packed into usPosition. Both
                                        // configurations of the element are checked.
                                        bFoundRefactoringInCurrentReference |= PerformElementSpecificRefactoring(usPosition, elemToModify, renameOperation, currentNode);
                                    }
                                    else if (pos.ConfiguredInput)
                                    {
                                        // bElementIdOfSubElement tells the helper that the id
                                        // matched a sub-element and that elemToModify is that
                                        // sub-element's parent.
                                        bFoundRefactoringInCurrentReference |= PerformInputRefactoring(pos, elemToModify, renameOperation, currentNode, bElementIdOfSubElement);
                                    }
                                    else if (pos.AdditionalElementPosition != 2)
                                    {
                                        // The helper handles AdditionalElementPosition 0 and 1.
                                        // The value 2 is excluded here, and any other value
                                        // matches nothing in the helper.
                                        bFoundRefactoringInCurrentReference |= PerformAdditionalElementRefactoring(pos, elemToModify, renameOperation, currentNode, bElementIdOfSubElement);
                                    }

                                }
                                else if (pos.HotkeyPosition && pos.IsHotkeyActionPosition)
                                {
                                    // Hotkey action references are resolved against the visual
                                    // object's hotkey list rather than an element, which is why
                                    // this branch is reached only without a usable element number.
                                    bFoundRefactoringInCurrentReference |= PerformHotkeyRefactoring(visuObj.Hotkeys, renameOperation, currentNode);
                                }
                                else if (pos.VisuInputdefinition)
                                {
                                    // The visualization's interface text document, where input
                                    // definitions are declared as text.
                                    ITextDocument iodoc = visuObj.Interface;
                                    long lMarkId;
                                    short sMarkDist;
                                    PositionHelper.SplitPosition(pos.Position, out lMarkId, out sMarkDist);
                                    // The line index is taken from 20 bits of the raw position,
                                    // starting at bit 16. Example: Position 0x70002 gives (0x70002
                                    // >> 16) & 0xFFFFF = 7. That index is turned into a line id
                                    // and mapped back through FindLineById to the line whose text
                                    // is read.
                                    long lLineId = iodoc.GetLineId((int)((pos.Position >> 16) & 0xFFFFF));
                                    int iLine = iodoc.FindLineById(lLineId);
                                    string stLineText = iodoc.GetLineText(iLine);
                                    // Only the first occurrence of the old name in that line is
                                    // replaced. If the line does not contain it, nothing is edited
                                    // and the reference does not count as renamed. IndexOf(string)
                                    // compares culture-sensitively.
                                    int iPosInLine = stLineText.IndexOf(renameOperation.OldName);

                                    if (0 <= iPosInLine)
                                    {
                                        int iLineStart = iodoc.GetLineStartOffset(iLine);
                                        string stText = iodoc.Text;
                                        
                                        // modify interface section of the visualization
                                        int iPos = iLineStart + iPosInLine;
                                        iodoc.Remove(iPos, renameOperation.OldName.Length);
                                        iodoc.Insert(iPos, renameOperation.NewName);
                                        
                                        bFoundRefactoringInCurrentReference = true;
                                    }
                                }
                                // The method result is true as soon as any single reference was
                                // renamed.
                                bFoundRefactoring |= bFoundRefactoringInCurrentReference;
                                if (bFoundRefactoringInCurrentReference)
                                {
                                    // Add cannot collide, because the key was checked absent above
                                    // and is added nowhere else in the loop.
                                    dictLastProcessedPosition.Add(lCombinedPosition, null);
                                }
                            }
                        }
                    }
                }
            }
            return bFoundRefactoring;
        }

        /// <summary>See <see cref="IProvideDependentRefactorings"/> for further information.</summary>
        public void ProvideDependentRefactorings(RefactoringCollectDependingRefactoringsEventArgs args)
        {
            // The refactoring service is used below to create the added operations.
            Debug.Assert(APEnvironment.RefactoringServiceOrNull != null);

            // First part: a rename of a visualization object implies a rename of the function
            // block generated for it. The generated names are derived from the object's current
            // and new names.
            var renameVisuOperations = args.Operation.OfType<IRefactoringRenameLanguageModelProvidingObjectOperation>().ToList();
            string generatedVisuOldName = null;
            string generatedVisuNewName = null;
            System.Guid visuGuid = System.Guid.Empty;
            // Only the first operation on a visual object is used, since both branches leave the
            // loop. Operations on other object types are passed over.
            foreach (var operation in renameVisuOperations)
            {
                if (typeof(IVisualObject).IsAssignableFrom(operation.MetaObjectStub.ObjectType))
                {
                    // The visualization's VisualProperty decides the suffix: login usage gets
                    // "__loginvis", everything else "__vis". Example: renaming "Main" to "Start"
                    // yields "Main__vis" to "Start__vis", or "Main__loginvis" to "Start__loginvis"
                    // for a login visualization.
                    if (APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, operation.ObjectGuid).GetProperty(VisualProperty.Guid) is VisualProperty visualObjPkg && visualObjPkg.UsageType == VisualUsageType.Login)
                    {
                        generatedVisuOldName = $"{operation.MetaObjectStub.Name}__loginvis";
                        visuGuid = operation.MetaObjectStub.ObjectGuid;
                        generatedVisuNewName = $"{operation.NewName}__loginvis";
                        break;
                    }
                    else
                    {
                        generatedVisuOldName = $"{operation.MetaObjectStub.Name}__vis";
                        visuGuid = operation.MetaObjectStub.ObjectGuid;
                        generatedVisuNewName = $"{operation.NewName}__vis";
                        break;
                    }
                }
            }
            // Stays null, so nothing is added, when no rename of a visual object was among the
            // operations.
            if (!string.IsNullOrEmpty(generatedVisuOldName))
            {
                var renameSignatureOperations = args.Operation.OfType<IRefactoringRenameSignatureOperation>().ToList();
                bool renameSignatureOperationAlreadyRegistered = false;
                // A signature rename with exactly the generated old and new names already in the
                // list suppresses the new one, so collecting twice does not register it twice.
                foreach (var renameSigOperation in renameSignatureOperations)
                {
                    renameSignatureOperationAlreadyRegistered = (renameSigOperation.OldName.Equals(generatedVisuOldName) && renameSigOperation.NewName.Equals(generatedVisuNewName));
                    if (renameSignatureOperationAlreadyRegistered)
                        break;
                }

                if (!renameSignatureOperationAlreadyRegistered)
                {
                    IPreCompileContext context = null;
                    // The signature is looked up by the visualization's object guid. If none is
                    // found, no signature rename is added.
                    ISignature signature = APEnvironment.LanguageModelMgr.FindSignature(visuGuid, out context);
                    if (signature != null)
                    {
                        // The new operation carries a fixed reason text from the string resources
                        // and the generated new name.
                        IRefactoringRenameSignatureOperation operation = APEnvironment.RefactoringServiceOrNull.Factories.CreateRenameSignatureOperation(signature, Strings.RenameGeneratedVisuFB_Text, generatedVisuNewName);
                        args.AddOperation(operation);
                    }
                }
            }

            // Second part: a variable rename in a visualization's signature is mirrored as a
            // rename in that visualization's inputs function block. The list is a snapshot taken
            // before any operation is added below.
            var renameVariableOperations = args.Operation.OfType<IRefactoringRenameVariableOperation>().ToList();
            foreach (var renameVarOperation in renameVariableOperations)
            {
                var objGuid = renameVarOperation.Signature.ObjectGuid;
                IMetaObjectStub visuStub;
                
                // The owning object is looked up first by the signature's MessageGuid and then by
                // its ObjectGuid in the primary project. If neither exists, the operation is
                // skipped.
                if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, renameVarOperation.Signature.MessageGuid))
                {
                    visuStub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, renameVarOperation.Signature.MessageGuid);
                }
                else if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, objGuid))
                {
                    visuStub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, objGuid);
                }
                else
                    continue;

                // Only objects of an IVisualObject5 type expose the language model guid info used
                // below.
                if (typeof(IVisualObject5).IsAssignableFrom(visuStub.ObjectType))
                {
                    // Looks for another variable rename with the same old and new names but a
                    // different signature. If one is present, nothing more is registered for this
                    // operation.
                    var renameVariableOperationsAll = args.Operation.OfType<IRefactoringRenameVariableOperation>().ToList();
                    bool renameVariableOperationAlreadyRegistered = false;
                    foreach (var renameVarOp in renameVariableOperationsAll)
                    {
                        renameVariableOperationAlreadyRegistered = renameVarOp.OldName.Equals(renameVarOperation.OldName) && 
                                                                   renameVarOp.NewName.Equals(renameVarOperation.NewName) && 
                                                                   !renameVarOp.Signature.Equals(renameVarOperation.Signature);

                        //dont register more than once per operation
                        if (renameVariableOperationAlreadyRegistered)
                            break;
                    }
                    if (!renameVariableOperationAlreadyRegistered)
                    {
                        // Reads the visualization itself to get the guid of its inputs function
                        // block.
                        var visu = APEnvironment.ObjectMgr.GetObjectToRead(visuStub.ProjectHandle, visuStub.ObjectGuid).Object as IVisualObject5;

                        IPreCompileContext fbContext = null;
                        System.Guid fbOldGuid = visu.LanguageModelGuidInfo.VisuInputsFBGuid;
                        // If the inputs function block has no signature in the language model, no
                        // operation is added.
                        ISignature fbSOld = APEnvironment.LanguageModelMgr.FindSignature(fbOldGuid, out fbContext);

                        if (fbSOld != null)
                        {
                            string reason = renameVarOperation.Reason;
                            // Every "__vis" in the reason text becomes "__inp_vis". Example:
                            // "Main__vis" becomes "Main__inp_vis".
                            reason = reason.Replace("__vis", "__inp_vis");
                            // The mirrored operation keeps the original old and new variable names
                            // and targets the inputs function block by its guid.
                            var operation = APEnvironment.RefactoringServiceOrNull.Factories.CreateRenameVariableOperation(fbOldGuid, renameVarOperation.OldName, reason, renameVarOperation.NewName);
                            args.AddOperation(operation);
                        }
                    }
                }
            }

        }

        #endregion

        #region Details
        /// <summary>
        /// Handles only the two table-like element types named below. For each column it finds the
        /// type node carrying the "ColumnVariable" attribute, reads the element member stored under
        /// that node's complete path and rewrites it when it holds a string. bFound is overwritten
        /// per column, so the result reflects the last column whose value was a string.
        /// </summary>
        private bool PerformTableRefactoring(IVisualElem elemToModify, IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            bool bFound = false;

            if ("VisuFbElemTable".Equals(elemToModify.TypeName) ||
                "VisuFbComboBoxArray".Equals(elemToModify.TypeName))
            {
                // The table delegate is shared, so Initialize must run first for GetColumnCount to
                // describe this element.
                APEnvironment.SharedTableComplexElementDelegate.Initialize(elemToModify);

                int columnCount = APEnvironment.SharedTableComplexElementDelegate.GetColumnCount();

                for (int col = 0; col < columnCount; col++)
                {
                    // A column without a column node, without a ColumnVariable node or without a
                    // member is skipped.
                    IStructuredTypeNode columnNode = TypeNodeTreeUtilities.GetColumnNode(col, elemToModify);

                    if (null != columnNode)
                    {
                        ITypeNode node2 = TypeNodeTreeUtilities.FindNodeByAttribute(columnNode, "ColumnVariable");
                        if (null != node2)
                        {
                            IVisualElemMember member = elemToModify.GetVisualElemMember(node2.CompletePath);
                            if (null != member)
                            {
                                if (member.Value is string Variable)
                                {
                                    // The whole stored text is matched as a name, and the result
                                    // is written back even when it is unchanged.
                                    string stVarNew = Replace(Variable, renameOperation, node, CrossReferenceMatchType.Name);
                                    member.Value = stVarNew;
                                    bFound = !Variable.Equals(stVarNew);
                                }
                            }
                        }
                    }
                }
            }
            return bFound;
        }

        /// <summary>
        /// Resolves the type node a position refers to, finds the element member holding its value
        /// and rewrites that value according to its runtime type. A TypeNodeId of -1 means no type
        /// node and returns false.
        /// </summary>
        private bool PerformTypeNodeRefactoring(VisualSourcePosition pos, IVisualElem elemToModify, IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            bool bFound = false;
            short sTypeNodeId = pos.TypeNodeId;
            if (-1 != sTypeNodeId)
            {
                // Type node ids are expected below 4096. This is checked only by the debug
                // assertion.
                Debug.Assert(sTypeNodeId < 4096);

                // The element's type must be installed in the element repository, and the element
                // must implement IVisualElem5. Otherwise nothing is changed.
                if (IsElementInstalled(elemToModify.TypeName) && elemToModify is IVisualElem5)
                {
                    var elem = (IVisualElem5)elemToModify;
                    var hasSubElements = elemToModify as IVisualElem8;
                    var visuElemMemberContainer = elemToModify as IVisualElem18;
                    var members = elem.MemberList;

                    IComplexInput complexInput;
                    // The old name acts as a filter only in complex inputs, where a node must hold
                    // a string value containing it. The description-tree search ignores the
                    // filter. complexInput stays null unless the node came from a complex input.
                    ITypeNode node2 = FindTypeNodeById(elemToModify, sTypeNodeId, renameOperation.OldName, out complexInput);

                    if (null != node2)
                    {
                        IVisualElemMember member = null;

                        CrossReferenceMatchType renameMatchType = CrossReferenceMatchType.Name; //entire name renamed
                        if (complexInput == null)
                        {
                            //reflective elements are standalone type nodes that can be used instead of
                            //regular VisualElemMember entries, but we also support hte latter
                            if (visuElemMemberContainer == null)
                            {
                                // Ordinary elements store members by the node's complete path.
                                member = elemToModify.GetVisualElemMember(node2.CompletePath);
                            }
                            else
                            {
                                // IVisualElem18 containers are searched by the node's CRC id
                                // instead of its path.
                                member = visuElemMemberContainer.GetVisualElemMember(node2.CRCIdNumber);
                            }

                            if (hasSubElements != null)
                            {
                                // When sub-elements exist, the first one whose instance name is a
                                // prefix of the node path supplies the member and replaces the one
                                // found above. If none matches, the earlier member is kept.
                                // Example: path "Cell2.Text" matches a sub-element named "Cell2".
                                var subElements = hasSubElements.GetSubElements();
                                if (subElements != null)
                                {
                                    IVisualElem subElem = null;
                                    foreach (IVisualElem item in subElements)
                                    {
                                        if (node2.CompletePath.StartsWith(item.InstanceName))
                                        {
                                            subElem = item;
                                            break;
                                        }
                                    }
                                    if (subElem != null)
                                    {
                                        member = subElem.GetVisualElemMember(node2.CompletePath);
                                    }
                                }
                            }
                        }
                        else // in ComplexInputs
                        {                           
                            // A complex input yields a member only if it implements
                            // IComplexInput3, which looks members up by CRC id. Otherwise member
                            // stays null and false is returned.
                            if (complexInput is IComplexInput3 complexInputWithMembers)
                            {
                                member = complexInputWithMembers.GetVisualElemMember(node2.CRCIdNumber);
                            }
                            renameMatchType = CrossReferenceMatchType.Name;
                        }

                        // No member found means nothing was renamed.
                        if (null != member)
                        {
                            string stNewName = null;
                            if (member.Value is string)
                            {
                                stNewName = Replace((string)member.Value, renameOperation, node, renameMatchType);
                                member.Value = stNewName;
                                // For two particular member ids the Replace result is overwritten
                                // by the new name wrapped in single quotes. Example: NewName
                                // "Start" stores 'Start'.
                                if (member.Id == 2114174855L || member.Id == 2300507335L)
                                {
                                    member.Value = '\'' + renameOperation.NewName + '\'';
                                }
                                bFound = true;
                            }
                            else if (member.Value is IVariableWithConversion)
                            {
                                var variableWithConversion = (IVariableWithConversion)member.Value;
                                // A sub-value conversion position renames inside the conversion
                                // expression and passes two extra flags to Replace. Any other
                                // position renames the variable part.
                                if (pos.IsSubValueConversion)
                                {
                                    stNewName = Replace(variableWithConversion.Conversion, renameOperation, node, renameMatchType, true, false);
                                    variableWithConversion.Conversion = stNewName;
                                }
                                else
                                {
                                    stNewName = Replace(variableWithConversion.Variable, renameOperation, node, renameMatchType);
                                    variableWithConversion.Variable = stNewName;
                                }
                                bFound = true;
                            }
                            else if (member.Value is IConstantWithOptionalExpression)
                            {
                                var constantWithOptionalExprssn = (IConstantWithOptionalExpression)member.Value;
                                // Only the optional expression is renamed; the constant part is
                                // left as it is.
                                stNewName = Replace(constantWithOptionalExprssn.Expression, renameOperation, node, renameMatchType);
                                constantWithOptionalExprssn.Expression = stNewName;
                                bFound = true;
                            }
                            else if (member.Value is IVisualizationNode visuNode)
                            {
                                // A frame reference stores visualization base names, so the
                                // generated function block names are stripped of "__vis" first. A
                                // name without that suffix yields string.Empty. The element must
                                // also have frame information whose referenced visualization
                                // equals the old base name.
                                string oldVisuBaseName = GetVisuName(renameOperation.OldName);
                                string newVisuBaseName = GetVisuName(renameOperation.NewName);
                                var frameInfo = elemToModify.FrameInformation;
                                if (oldVisuBaseName.Equals(visuNode.ReferencedVisualization) && (null != frameInfo))
                                {
                                    var visuNames = frameInfo.ContainedVisualizations;
                                    bool isOldVisuReferenced = false;
                                    if (visuNames != null)
                                    {
                                        int iIndex = 0;
                                        // A linear search that stops at the first equal name and
                                        // leaves iIndex on that entry. Example: renaming
                                        // "Panel__vis" to "Detail__vis" with
                                        // ContainedVisualizations ["Header","Panel"] stops at
                                        // index 1, and the array becomes ["Header","Detail"].
                                        while (!isOldVisuReferenced && iIndex < visuNames.Length)
                                        {
                                            isOldVisuReferenced = oldVisuBaseName.Equals(visuNames[iIndex]);
                                            if (!isOldVisuReferenced)
                                            {
                                                iIndex++;
                                            }
                                        }

                                        if (isOldVisuReferenced)
                                        {
                                            visuNames[iIndex] = newVisuBaseName;
                                        }
                                    }                                    

                                    if (isOldVisuReferenced)
                                    {
                                        // The change counts only when the frame information
                                        // implements IVisualFrameInfo5. The updated array is then
                                        // handed to the frame, and the node gets its new
                                        // referenced visualization.
                                        if (frameInfo is IVisualFrameInfo5 frameInfo5)
                                        {
                                            frameInfo5.OnlySetContainedVisualizations(visuNames);
                                            ((IVisualizationNode3)visuNode).UpdateReferencedVisualization(newVisuBaseName);
                                            bFound = true;
                                        }
                                    }
                                }
                            }
                            else if (member.Value is IFontSizeObject fontsizeobj)
                            {
                                if (fontsizeobj != null)
                                {
                                    // The font size is stored as an expression, so names inside it
                                    // are renamed like any other expression text.
                                    stNewName = Replace(fontsizeobj.Expression, renameOperation, node, renameMatchType);
                                    fontsizeobj.Expression = stNewName;
                                    bFound = true;
                                }
                            }
 
                        }
                    }                  
                }
            }
            return bFound;
        }

        /// <summary>
        /// True when the text parses as a parameter location. The trace helpers pass this as the
        /// last flag to Replace for trigger and recorded variables.
        /// </summary>
        private bool IsParameter(string stTraceableVariable)
        {
            return ParamLoc.Parse(stTraceableVariable) != null;
        }

        /// <summary>
        /// Runs two independent blocks, one for the "Trace" member and one for the "XYChart"
        /// member, so both may apply and either may set the result. Each block decodes usPosition
        /// with its own configurator into a setting kind and an index.
        /// </summary>
        private bool PerformElementSpecificRefactoring(ushort usPosition, IVisualElem elemToModify, IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            bool bFound = false;
            // trace config
            {
                IVisualElemMember member = elemToModify.GetVisualElemMember("Trace");
                if (null != member && member.Value is ITraceMgrPacketContainer)
                {
                    EEditorPosition fePosition = EEditorPosition.Undefined;
                    int iWhichOne = -1;
                    // The calculator maps the packed position to the setting kind and returns the
                    // index of the addressed trace entry or axis in iWhichOne.
                    fePosition = APEnvironment.EditorPositionCalculator.DetermineEditorPosition((EEditorPosition)usPosition, out iWhichOne);

                    ITraceMgrPacket packet = ((ITraceMgrPacketContainer)member.Value).Packet;
                    ITraceMgrVariable[] variables = null;
                    string stVar = null;
                    switch (fePosition)
                    {
                        case EEditorPosition.TriggerVariable:
                            stVar = packet.TriggerVariable;
                            // Trigger and recorded variables are matched as whole names. The other
                            // trace settings use the shorter Replace overload.
                            stVar = Replace(stVar, renameOperation, node, CrossReferenceMatchType.Name, false, IsParameter(stVar));
                            packet.TriggerVariable = stVar;
                            bFound = true;
                            break;
                        case EEditorPosition.RecordCondition:
                            string stExpr = packet.Condition;
                            stExpr = Replace(stExpr, renameOperation, node);
                            packet.Condition = stExpr;
                            bFound = true;
                            break;
                        case EEditorPosition.Variable:
                            variables = packet.Variables;
                            // The entry index is checked against the variable array. An index out
                            // of range leaves everything unchanged and returns false for this
                            // block.
                            if (0 <= iWhichOne && iWhichOne < variables.Length)
                            {
                                stVar = variables[iWhichOne].VariableName;
                                stVar = Replace(stVar, renameOperation, node, CrossReferenceMatchType.Name, false, IsParameter(stVar));
                                variables[iWhichOne].VariableName = stVar;
                                bFound = true;
                            }
                            break;
                        case EEditorPosition.VisibilityVariable:
                            variables = packet.Variables;
                            if (0 <= iWhichOne && iWhichOne < variables.Length)
                            {
                                // Visibility variables exist only on ITraceMgrVariable3 entries,
                                // and per-variable record conditions only on ITraceMgrVariable8.
                                // Other entries are left alone.
                                var variableEntry = variables[iWhichOne] as ITraceMgrVariable3;
                                if (variableEntry != null)
                                {
                                    stVar = variableEntry.VisibilityVariableName;
                                    stVar = Replace(stVar, renameOperation, node);
                                    variableEntry.VisibilityVariableName = stVar;
                                    bFound = true;
                                }
                            }
                            break;
                        case EEditorPosition.VariableRecordCondition:
                            variables = packet.Variables;
                            if (0 <= iWhichOne && iWhichOne < variables.Length)
                            {
                                var variableEntry = variables[iWhichOne] as ITraceMgrVariable8;
                                if (variableEntry != null)
                                {
                                    stVar = variableEntry.RecordCondition;
                                    stVar = Replace(stVar, renameOperation, node);
                                    variableEntry.RecordCondition = stVar;
                                    bFound = true;
                                }
                            }
                            break;
                        case EEditorPosition.TrendDisplaySettingVariableName:
                            // Every step of the chain may be null, and the diagram must be
                            // IDiagramSettings5. iWhichOne then selects the variable setting
                            // directly.
                            var editorAxis = packet?.Appearance?.Diagram as IDiagramSettings5;
                            var varConfig = editorAxis?.VariableSettings?[iWhichOne];
                            if (varConfig != null)
                            {
                                stVar = varConfig.VariableName;
                                stVar = Replace(stVar, renameOperation, node);
                                varConfig.VariableName = stVar;
                                bFound = true;
                            }
                            break;
                        case EEditorPosition.TrendDisplaySettingVariableVisibility:
                            var editorAxis2 = packet?.Appearance?.Diagram as IDiagramSettings5;
                            var varConfig2 = editorAxis2?.VariableSettings?[iWhichOne];
                            if (varConfig2 != null)
                            {
                                stVar = varConfig2.VisibilityValue;
                                stVar = Replace(stVar, renameOperation, node);
                                varConfig2.VisibilityValue = stVar;
                                bFound = true;
                            }
                            break;
                        case EEditorPosition.MinimumVariable:
                        case EEditorPosition.MaximumVariable:
                            var yAxisCommonConfig = packet?.Appearance?.YAxisCommon as IAxisSettings5;
                            // iWhichOne 0 addresses the common Y axis. Values from 1 address the
                            // additional Y axes in list order.
                            if (iWhichOne == 0)
                            {
                                if (fePosition == EEditorPosition.MinimumVariable && yAxisCommonConfig != null)
                                {
                                    stVar = yAxisCommonConfig.MinimumVariable;
                                    stVar = Replace(stVar, renameOperation, node);
                                    yAxisCommonConfig.MinimumVariable = stVar;
                                    bFound = true;
                                }
                                else if (fePosition == EEditorPosition.MaximumVariable && yAxisCommonConfig != null)
                                {
                                    stVar = yAxisCommonConfig.MaximumVariable;
                                    stVar = Replace(stVar, renameOperation, node);
                                    yAxisCommonConfig.MaximumVariable = stVar;
                                    bFound = true;
                                }
                            }
                            else
                            {
                                // The counter starts at 1 and grows for every list entry,
                                // including entries that are not IAxisSettings5. Example:
                                // iWhichOne 2 always means the second entry in AdditionalYAxes.
                                int index = 1;
                                var additionalDiagramSettings = packet?.Appearance?.Diagram as IDiagramSettings4;
                                if (additionalDiagramSettings != null)
                                {
                                     foreach (var yAxis in additionalDiagramSettings.AdditionalYAxes)
                                    {
                                        var additionalYAxis = yAxis as IAxisSettings5;
                                        if (additionalYAxis != null && iWhichOne == (index))
                                        {
                                            if (fePosition == EEditorPosition.MinimumVariable)
                                            {
                                                stVar = additionalYAxis.MinimumVariable;
                                                stVar = Replace(stVar, renameOperation, node);
                                                additionalYAxis.MinimumVariable = stVar;
                                                bFound = true;
                                            }
                                            else if (fePosition == EEditorPosition.MaximumVariable)
                                            {
                                                stVar = additionalYAxis.MaximumVariable;
                                                stVar = Replace(stVar, renameOperation, node);
                                                additionalYAxis.MaximumVariable = stVar;
                                                bFound = true;
                                            }
                                        }
                                        index++;
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }

            }

            // xy chart config
            {
                IVisualElemMember member = elemToModify.GetVisualElemMember("XYChart");
                if (null != member && member.Value != null && member.Value is IXYChartPropertiesPacketContainer)
                {
                    // A container without a packet contributes nothing.
                    IXYChartPropertiesPacket packet = ((IXYChartPropertiesPacketContainer)member.Value).Packet;
                    if (null != packet)
                    {
                        int iWhichOne = -1;
                        // The XY chart configurator maps the packed position to a setting kind and
                        // a 1-based axis or curve index.
                        EXYCodeGenPosition position = APEnvironment.XYChartConfigurator.DetermineEditorPosition(usPosition, out iWhichOne);
                        switch (position)
                        {
                            case EXYCodeGenPosition.UpdateVariable:
                                {
                                    string stVar = packet.VariableUpdate;
                                    stVar = Replace(stVar, renameOperation, node);
                                    packet.VariableUpdate = stVar;
                                    bFound = true;
                                    break;
                                }
                            case EXYCodeGenPosition.AutoUpdEnaVar:
                                {
                                    string stVar = packet.AutoUpdEnaVariable;
                                    stVar = Replace(stVar, renameOperation, node);
                                    packet.AutoUpdEnaVariable = stVar;
                                    bFound = true;
                                    break;
                                }
                            case EXYCodeGenPosition.ElementVariable:
                                {
                                    string stVar = packet.VariableElement;
                                    stVar = Replace(stVar, renameOperation, node);
                                    packet.VariableElement = stVar;
                                    bFound = true;
                                    break;
                                }
                            case EXYCodeGenPosition.CursorVariable:
                                {
                                    string stVar = packet.MainCursorPosVariable;
                                    stVar = Replace(stVar, renameOperation, node);
                                    packet.MainCursorPosVariable = stVar;
                                    bFound = true;
                                    break;
                                }
                            case EXYCodeGenPosition.AxisVariable:
                                {
                                    // Axes and curves are fetched by 1-based index. An index out
                                    // of range returns null and nothing changes.
                                    IXYChartPropertiesAxis packetAxPos = GetXYChartAxisPacket(packet, iWhichOne);
                                    if (null != packetAxPos)
                                    {
                                        string stVar = packetAxPos.VariableAxis;
                                        stVar = Replace(stVar, renameOperation, node);
                                        packetAxPos.VariableAxis = stVar;
                                        bFound = true;
                                    }
                                    break;
                                }
                            case EXYCodeGenPosition.AxisMinValueVar:
                                {
                                    var axis = GetXYChartAxisPacket(packet, iWhichOne) as IXYChartPropertiesAxis2;
                                    if (null != axis)
                                    {
                                        string stVar = axis.MinValueVar;
                                        stVar = Replace(stVar, renameOperation, node);
                                        axis.MinValueVar = stVar;
                                        bFound = true;
                                    }
                                    break;
                                }
                            case EXYCodeGenPosition.AxisMaxValueVar:
                                {
                                    var axis = GetXYChartAxisPacket(packet, iWhichOne) as IXYChartPropertiesAxis2;
                                    if (null != axis)
                                    {
                                        string stVar = axis.MaxValueVar;
                                        stVar = Replace(stVar, renameOperation, node);
                                        axis.MaxValueVar = stVar;
                                        bFound = true;
                                    }
                                    break;
                                }
                            case EXYCodeGenPosition.CurveVariable:
                                {
                                    IXYChartPropertiesCurve packetCvPos = GetXYChartCurvePacket(packet, iWhichOne);
                                    if (null != packetCvPos)
                                    {
                                        string stVar = packetCvPos.CurveVariable;
                                        stVar = Replace(stVar, renameOperation, node);
                                        packetCvPos.CurveVariable = stVar;
                                        bFound = true;
                                    }
                                    break;
                                }
                            case EXYCodeGenPosition.CurveCursorVariable:
                                {
                                    IXYChartPropertiesCurve packetCvPos = GetXYChartCurvePacket(packet, iWhichOne);
                                    if (null != packetCvPos)
                                    {
                                        string stVar = packetCvPos.ValueVariable;
                                        stVar = Replace(stVar, renameOperation, node);
                                        packetCvPos.ValueVariable = stVar;
                                        bFound = true;
                                    }
                                    break;
                                }
                            case EXYCodeGenPosition.CurveDataX:
                                {
                                    IXYChartPropertiesCurve packetCvPos = GetXYChartCurvePacket(packet, iWhichOne);
                                    if (null != packetCvPos)
                                    {
                                        string stVar = packetCvPos.DataXVariable;
                                        stVar = Replace(stVar, renameOperation, node);
                                        packetCvPos.DataXVariable = stVar;

                                        // Curve data is stored both as a variable and as a
                                        // variable path, and both are renamed so they stay
                                        // consistent. The Y data case below does the same.
                                        stVar = packetCvPos.DataXVariablePath;
                                        stVar = Replace(stVar, renameOperation, node);
                                        packetCvPos.DataXVariablePath = stVar;

                                        bFound = true;
                                    }
                                    break;
                                }
                            case EXYCodeGenPosition.CurveDataY:
                                {
                                    IXYChartPropertiesCurve packetCvPos = GetXYChartCurvePacket(packet, iWhichOne);
                                    if (null != packetCvPos)
                                    {
                                        string stVar = packetCvPos.DataYVariable;
                                        stVar = Replace(stVar, renameOperation, node);
                                        packetCvPos.DataYVariable = stVar;

                                        stVar = packetCvPos.DataYVariablePath;
                                        stVar = Replace(stVar, renameOperation, node);
                                        packetCvPos.DataYVariablePath = stVar;

                                        bFound = true;
                                    }
                                    break;
                                }
                            case EXYCodeGenPosition.CurveDataXStrElem:
                                {
                                    IXYChartPropertiesCurve packetCvPos = GetXYChartCurvePacket(packet, iWhichOne);
                                    if (null != packetCvPos)
                                    {
                                        string stVar = packetCvPos.DataXVariableElement;
                                        stVar = Replace(stVar, renameOperation, node);
                                        packetCvPos.DataXVariableElement = stVar;
                                        bFound = true;
                                    }
                                    break;
                                }
                            case EXYCodeGenPosition.CurveDataYStrElem:
                                {
                                    IXYChartPropertiesCurve packetCvPos = GetXYChartCurvePacket(packet, iWhichOne);
                                    if (null != packetCvPos)
                                    {
                                        string stVar = packetCvPos.DataYVariableElement;
                                        stVar = Replace(stVar, renameOperation, node);
                                        packetCvPos.DataYVariableElement = stVar;
                                        bFound = true;
                                    }
                                    break;
                                }
                            case EXYCodeGenPosition.CurveDataIxMin:
                                {
                                    // The minimum index is renamed only when the IMAGEINDEX_CONST
                                    // bit is clear in its attribute. The maximum index below
                                    // follows the same rule.
                                    if (GetXYChartCurvePacket(packet, iWhichOne) is IXYChartPropertiesCurve2 packetCvPos && (packetCvPos.DataIxMinValueAttrib & EXYVariableAttrib.IMAGEINDEX_CONST) == 0)
                                    {
                                        string stVar = packetCvPos.DataIxMinValue;
                                        stVar = Replace(stVar, renameOperation, node);
                                        packetCvPos.DataIxMinValue = stVar;
                                        bFound = true;
                                    }
                                    break;
                                }
                            case EXYCodeGenPosition.CurveDataIxMax:
                                {
                                    if (GetXYChartCurvePacket(packet, iWhichOne) is IXYChartPropertiesCurve2 packetCvPos && (packetCvPos.DataIxMaxValueAttrib & EXYVariableAttrib.IMAGEINDEX_CONST) == 0)
                                    {
                                        string stVar = packetCvPos.DataIxMaxValue;
                                        stVar = Replace(stVar, renameOperation, node);
                                        packetCvPos.DataIxMaxValue = stVar;
                                        bFound = true;
                                    }
                                    break;
                                }
                            case EXYCodeGenPosition.AxisTLNumberReplace:
                                {
                                    if (GetXYChartAxisPacket(packet, iWhichOne) is IXYChartPropertiesAxis2 axis && axis is IXYChartPropertiesAxis3 axis2)
                                    {
                                        // The number replacement is set to the new name outright,
                                        // without going through Replace.
                                        axis2.TLNumRep = renameOperation.NewName;
                                        bFound = true;
                                    }
                                }
                                break;
                            case EXYCodeGenPosition.AxisTLLabel:
                                {
                                    if (GetXYChartAxisPacket(packet, iWhichOne) is IXYChartPropertiesAxis2 axis && axis is IXYChartPropertiesAxis3 axis2)
                                    {
                                        // Label ids use plain text replacement of every
                                        // occurrence, which in .NET compares ordinally, and count
                                        // only when the text actually changed. Example:
                                        // "Main.Label" with Main renamed to Start becomes
                                        // "Start.Label".
                                        var sLabelId = axis2.LabelID.Replace(renameOperation.OldName, renameOperation.NewName);
                                        if (sLabelId != axis2.LabelID)
                                        {
                                            axis2.LabelID = sLabelId;
                                            bFound = true;
                                        }
                                    }
                                }
                                break;
                            case EXYCodeGenPosition.AxisTLLevelLineLabel:
                                {
                                    if (GetXYChartAxisPacket(packet, iWhichOne) is IXYChartPropertiesAxis2 axis && axis is IXYChartPropertiesAxis3 axis2)
                                    {
                                        // Each level line label is treated the same way. Any
                                        // changed label sets the result.
                                        foreach (var levelLine in axis2.LevelLines)
                                        {
                                            var sLabelId = levelLine.LabelID.Replace(renameOperation.OldName, renameOperation.NewName);
                                            if (sLabelId != levelLine.LabelID)
                                            {
                                                levelLine.LabelID = sLabelId;
                                                bFound = true;
                                            }
                                        }
                                    }
                                }
                                break;
                            case EXYCodeGenPosition.AxisFormatStrTL:
                                {
                                    if (GetXYChartAxisPacket(packet, iWhichOne) is IXYChartPropertiesAxis2 axis && axis is IXYChartPropertiesAxis4 axis3)
                                    {
                                        // The format string gets the same plain text replacement
                                        // and counts only when it changed.
                                        var sFormatStr = axis3.FormatStr.Replace(renameOperation.OldName, renameOperation.NewName);
                                        if (axis3.FormatStr != sFormatStr)
                                        {
                                            axis3.FormatStr = sFormatStr;
                                            bFound = true;
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            return bFound;
        }

        /// <summary>
        /// Converts the 1-based index to an array position. Example: index 2 returns Axes[1], while
        /// 0, negative values or an index past the end (3 with two axes) return null.
        /// </summary>
        IXYChartPropertiesAxis GetXYChartAxisPacket(IXYChartPropertiesPacket packet, int index)
        {
            IXYChartPropertiesAxis retVal = null;
            // index starts with 1
            if (0 < index)
            {
                IXYChartPropertiesAxis[] axes = packet.Axes;
                --index;
                if (index < axes.Length)
                {
                    retVal = axes[index];
                }
            }
            return retVal;
        }

        /// <summary>
        /// Same 1-based lookup as for axes, applied to the curve array.
        /// </summary>
        IXYChartPropertiesCurve GetXYChartCurvePacket(IXYChartPropertiesPacket packet, int index)
        {
            IXYChartPropertiesCurve retVal = null;
            // index starts with 1
            if (0 < index)
            {
                IXYChartPropertiesCurve[] axes = packet.Curves;
                --index;
                if (index < axes.Length)
                {
                    retVal = axes[index];
                }
            }
            return retVal;
        }

        /// <summary>
        /// Only client objects whose configuration implements IClientObjectConfiguration2 are
        /// handled. Position 0 renames the animation duration expression and position 1 the
        /// bring-to-foreground expression.
        /// </summary>
        private bool PerformAdditionalElementRefactoring(VisualSourcePosition pos, IVisualElem elemToModify, IRefactoringRenameOperation renameOperation, ICrossReferenceNode node, bool bElementIdOfSubElement)
        {
            bool bFound = false;

            if (elemToModify is IVisualClientObject visuClientObject 
                && visuClientObject.ClientObjectConfiguration is IClientObjectConfiguration2 clientObjectConfig2)
            {
                if (pos.AdditionalElementPosition == 0)
                {
                    var val = Replace(clientObjectConfig2.AnimationDuration, renameOperation, node);
                    clientObjectConfig2.AnimationDuration = val;
                    bFound = true;
                }
                else if (pos.AdditionalElementPosition == 1)
                {
                    var val = Replace(clientObjectConfig2.BringToForeground, renameOperation, node);
                    clientObjectConfig2.BringToForeground = val;
                    bFound = true;
                }

                // The configuration is assigned back through IVisualClientObject2 whenever that
                // interface is present, even if neither position matched.
                if (elemToModify is IVisualClientObject2)
                {
                    ((IVisualClientObject2)elemToModify).ClientObjectConfiguration = clientObjectConfig2;
                }
            }
            return bFound;
        }

        private bool PerformInputRefactoring(VisualSourcePosition pos, IVisualElem elemToModify, IRefactoringRenameOperation renameOperation, ICrossReferenceNode node, bool bElementIdOfSubElement)
        {
            bool bFound = false;

            // Event and action numbers come from the position and are used directly as array
            // indexes below.
            int iActionCount = pos.ConfiguredInputActionNr;
            int iInputEventNr = pos.ConfiguredInputEventNr;
            
            var binding = elemToModify;
            
            // When the id belonged to a sub-element, the parent's sub-elements are searched for
            // that id. If none matches, the parent's own input configuration is used.
            if (bElementIdOfSubElement)
            {
                var parent = elemToModify as IVisualElem8;
                if (parent != null)
                {
                    foreach (IVisualElem element in parent.GetSubElements())
                    {
                        var outerElementWithId = element as IVisualElem6;
                        if (outerElementWithId != null && element is IVisualElem6 elementWithId && elementWithId.Id == pos.ElementNumber)
                        {
                            binding = element;
                            break;
                        }
                    }
                }
            }
            
            var ic = binding.InputConfiguration;
            if (ic != null)
            {
                // Only actions implementing IInputActionSupportsRefactoring take part, and the
                // action performs the rename itself and reports whether it changed anything.
                var action = ic.InputEvents[iInputEventNr].Actions[iActionCount] as IInputActionSupportsRefactoring;
                if (null != action)
                {
                    bFound |= action.Rename(renameOperation, node);
                }
            }

            return bFound;
        }

        /// <summary>
        /// Searches in two passes. The first pass finds an element carrying the id directly in the
        /// flattened list. The second finds a sub-element carrying it and returns that
        /// sub-element's parent with the flag set. A direct match anywhere therefore wins over a
        /// sub-element match, and null is returned when neither pass finds the id.
        /// </summary>
        private IVisualElem FindElementById(IVisualElemList visualElemList, int iId, out bool bElementIdOfSubElement)
        {
            bElementIdOfSubElement = false;

            // The wrapper must be initialized with the element list before it is enumerated.
            IFlatVisualElementList list = new FlatVisualElementWrapper();
            list.Initialize(visualElemList);
            foreach (IVisualElem item in list)
            {
                var elemWithId = item as IVisualElem6;
                if (elemWithId != null && elemWithId.Id == iId)
                {
                    return elemWithId;
                }
            }

            foreach (IVisualElem item in list)
            {
                var hasSubElements = item as IVisualElem8;
                if (hasSubElements != null)
                {
                    // The first parent with a matching child is returned, not the child itself.
                    foreach (var child in hasSubElements.GetSubElements())
                    {
                        var subElemWithId = child as IVisualElem6;
                        if (subElemWithId != null && subElemWithId.Id == iId)
                        {
                            bElementIdOfSubElement = true;
                            return hasSubElements;
                        }
                    }
                }
            }

            return null;
        }

        private bool IsElementInstalled(string stTypeName)
        {
            // An element type is installed when the repository finds an installed element for its
            // type name.
            return null != APEnvironment.VisualElementRepository.FindInstalledElement(stTypeName);
        }

        /// <summary>
        /// Searches three places in fixed order: the element's description tree without the
        /// substring filter, then its complex inputs with the filter, then the complex inputs of
        /// its sub-elements with the filter. The first match wins, and complexInput is set only for
        /// matches in complex inputs.
        /// </summary>
        private ITypeNode FindTypeNodeById(IVisualElem elem, short sId, string stSubstringToCheck, out IComplexInput complexInput)
        {
            complexInput = null;
            foreach (ITypeNode subNode in elem.DescriptionTree.TypeNodes)
            {
                // A null substring disables the value check, so any node with the id matches here.
                ITypeNode foundNode = FindTypeNodeById(subNode, sId, null);
                if (null != foundNode) return foundNode;
            }

            foreach (IComplexInput compInput in elem.InputConfiguration.ComplexInputs)
            {
                foreach (ITypeNode subNode in compInput.DescriptionTree.TypeNodes)
                {
                    var foundNode = FindTypeNodeById(subNode, sId, stSubstringToCheck);
                    if (null != foundNode)
                    {
                        complexInput = compInput;
                        return foundNode;
                    }
                }
            }

            //it might be the case, that everything else failed, but we're dealing with
            //a table cell that has different subelements with different sub InputConfiguration-
            //> we can have multiple sub configurations, so inspect all possible sub configurations
            //in order to find the node
            var hasSubElements = elem as IVisualElem8;
            if (hasSubElements != null)
            {
                var subs = hasSubElements.GetSubElements();
                if(subs != null && subs.Count > 0)
                {
                    foreach (IVisualElem ss in subs)
                    {
                        foreach (IComplexInput compInput in ss.InputConfiguration.ComplexInputs)
                        {
                            foreach (ITypeNode subNode in compInput.DescriptionTree.TypeNodes)
                            {
                                var foundNode = FindTypeNodeById(subNode, sId, stSubstringToCheck);
                                if (null != foundNode)
                                {
                                    complexInput = compInput;
                                    return foundNode;
                                }
                            }
                        }
                    }
                }

            }
            return null;
        }

        /// <summary>
        /// Depth-first search that tests the parent before its children and returns the first node
        /// whose id matches and whose value passes the substring check.
        /// </summary>
        private ITypeNode FindTypeNodeById(ITypeNode tnParent, short sId, string stSubstringToCheck)
        {
            Debug.Assert(null != tnParent);

            if (tnParent.IdNumber == sId && HasSubstring(tnParent, stSubstringToCheck))
            {
                return tnParent;
            }

            foreach (ITypeNode tn in tnParent)
            {
                var tnResult = FindTypeNodeById(tn, sId, stSubstringToCheck);
                if (null != tnResult && HasSubstring(tnResult, stSubstringToCheck))
                {
                    return tnResult;
                }
            }

            return null;
        }

        /// <summary>
        /// A null substring accepts every node. Otherwise only basic type nodes whose value is a
        /// string containing the substring pass. Example: value "Main__vis.x" passes for "x", and
        /// any non-string value fails.
        /// </summary>
        private bool HasSubstring(ITypeNode typeNode, string stSubstringToCheck)
        {
            bool retVal = false;
            if (stSubstringToCheck == null)
            {
                retVal = true;
            }
            else
            {
                var basicTypeNode = typeNode as IBasicTypeNode;
                if (basicTypeNode != null)
                {
                    string stRawString = basicTypeNode.Value as string;
                    if (stRawString != null)
                    {
                        retVal = stRawString.Contains(stSubstringToCheck);
                    }
                }
            }
            return retVal;
        }

        private string GetVisuName(string stGeneratedVisuFbName)
        {
            string stVisuBaseName = string.Empty;
            // Example: "Main__vis" yields "Main". A name without the "__vis" suffix yields
            // string.Empty.
            if (stGeneratedVisuFbName.EndsWith("__vis"))
            {
                stVisuBaseName = stGeneratedVisuFbName.Substring(0, stGeneratedVisuFbName.Length - "__vis".Length);
            }
            return stVisuBaseName;
        }

        /// <summary>
        /// We cannot say exactly, in which of the TypeNodes our Parameters
        /// could reside, as they might be scattered around multiple complex
        /// input storages. So jsut give in the tree that we normally 
        /// deal with, it'll do all the scanning itself.
        /// </summary>
        private ITypeNode FindTypeNodeInDescriptionTree(ITypeNodeTree descriptionTree, short sId)
        {
            // Top-level nodes are searched in order without a substring filter, and the first
            // match is returned. If none matches, null is returned.
            ITypeNode retVal = null;
            foreach (ITypeNode tn in descriptionTree.TypeNodes)
            {
                ITypeNode foundNode = FindTypeNodeById(tn, sId, null);
                if (null != foundNode)
                {
                    retVal = foundNode;
                    break;
                }
            }
            return retVal;
        }
        #endregion
    }
}

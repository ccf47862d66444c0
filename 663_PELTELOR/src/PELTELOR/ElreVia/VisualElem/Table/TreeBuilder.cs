/*
 * Builds and maintains the column part of a table element's type node tree from the data array
 * variable the table displays. BuildTree evaluates the variable into a table model through
 * DataVariableEvaluator and empties the dynamic array node. It then adds one child per column and
 * writes titles, variables, widths, alignment, row count and array indices into both the type
 * nodes and the matching visual element members; where the new array has the same structure as the
 * old one, it merges the preserved column configuration back in. Replace only rewrites the
 * variable names in the existing nodes after a text substitution, while HideNodes,
 * InsertInputNodes and the template helpers manage visibility, per-column template subelements and
 * template values. Execute copies a selection color into every column template, and one lazily
 * created instance is shared through Instance.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem.Table.Merge;

using PELTELOR.ElreVia.VisualElem.Table.TableModel;
using PELTELOR.ElreVia.VisualElem.Table.VisualEditActions;

using PELTELOR.ElreVia.VisualElem.Table.ComplexPropertyChangeListener;

namespace PELTELOR.ElreVia.VisualElem.Table
{
    /// <summary>
    /// Implements IButtonActionExecuter through Execute; the private constructor together with
    /// Instance means callers reach all other members through the single shared object.
    /// </summary>
    sealed internal class TreeBuilder : IButtonActionExecuter
    {
        internal static TreeBuilder Instance
        {
            get
            {
                // The object is created on the first access; every later access returns that same
                // object.
                if(_instance == null)
                {
                    _instance = new TreeBuilder();
                }
                return _instance;
            }
        }//TreeBuilder Instance

        /// <summary>
        /// Walks the enumerable view of the passed node and returns the first node that implements
        /// IDynamicArrayNode, or null when there is none, so the enumeration order decides which
        /// one wins if several exist.
        /// </summary>
        internal IDynamicArrayNode FindDynamicArrayNode(ITypeNode typeNodeColumnRoot)
        {
            IDynamicArrayNode dynamicArrayNode = null;

            // The cast requires the passed node to be enumerable; any other node causes an
            // InvalidCastException here rather than a null result.
            foreach(ITypeNode currentNode in (IEnumerable) typeNodeColumnRoot)
            {
                if(currentNode is IDynamicArrayNode)
                {
                    dynamicArrayNode = (IDynamicArrayNode) currentNode;               
                    break;
                }
            }//foreach currentNode

            return dynamicArrayNode;
        }//FindDynamicArrayNode

        /// <summary>
        /// Removes all child nodes of the 
        /// DynamicArray structure node which is found in the 
        /// passed ITypeNode.
        /// </summary>
        internal IDynamicArrayNode RemoveTree(ITypeNode typeNodeColumnRoot)
        {
            // A null result is passed straight back to the caller, which lets BuildTree skip all
            // column work when the tree has no dynamic array node.
            IDynamicArrayNode dynamicArrayNode = FindDynamicArrayNode(typeNodeColumnRoot);
            if(dynamicArrayNode != null)
            {
                // The count is read again after every removal instead of being counted down, so
                // the loop stops only when the node is actually empty, even if a removal takes
                // away more or fewer entries than expected.
                int iChildCount = dynamicArrayNode.ChildCount; 
                while(iChildCount > 0)
                {
                    // This mechanism ensures, that the columns variable in 
                    // GenericVisualElem is updated.
                    if (dynamicArrayNode is DynamicArrayNode)
                    {
                        ((DynamicArrayNode) dynamicArrayNode).RemoveChildWithUpdateInfo(0, false);
                    }
                    else
                    {
                        // Other IDynamicArrayNode implementations are emptied through the plain
                        // interface call, always at index 0, so the remaining children shift
                        // forward each time.
                        dynamicArrayNode.RemoveChild(0);
                    }
                    iChildCount = dynamicArrayNode.ChildCount;
                }
            }
            return dynamicArrayNode;
        }//RemoveTree

        /// <summary>
        /// Substitutes part of the variable text and updates the column names without rebuilding
        /// the tree. For example, with "PLC_PRG.arr", offset 8, length 3 and replacement "data",
        /// Remove yields "PLC_PRG." and Insert yields "PLC_PRG.data". Offset plus length must lie
        /// within the current text, otherwise Remove throws ArgumentOutOfRangeException.
        /// </summary>
        internal void Replace(String stCurrVariable, int nPositionOffset, int nLength, String stReplacement, ITypeNode typeNodeColumnRoot, VisualizationContext context, IVisualElemMemberProvider visualElemMemberProvider)
        {
            String stRectifiedVariable = stCurrVariable;
            // Remove offset (preferred implementation since we don't have to handle
            // +2 issues with whitespaces and variable lengths).
            stRectifiedVariable = stRectifiedVariable.Remove(nPositionOffset, nLength);
            stRectifiedVariable = stRectifiedVariable.Insert(nPositionOffset, stReplacement);

            // The substituted name is evaluated first; a null model means this name does not
            // resolve in the given context.
            ITableModel tableModel = DataVariableEvaluator.Instance.Evaluate(stRectifiedVariable, context);

            // No table model with the rectified variable?
            // --> Do it with the non rectified one such that the error message gets shown.
            if(tableModel == null)
            {
                // The original name is evaluated as a fallback so the evaluator reports against
                // it. A resulting data provider is then renamed to the substituted variable, so
                // later column names use the new text.
                tableModel = DataVariableEvaluator.Instance.Evaluate(stCurrVariable, context);
                if(tableModel is ITableDataProvider)
                {
                    ((ITableDataProvider) tableModel).SetVariableName(stRectifiedVariable);
                }
            }

            // config nodes will be preserved (as far as possible), so we only have to update the variable names.
            IDynamicArrayNode dynamicArrayNode = FindDynamicArrayNode(typeNodeColumnRoot);
            // Titles and column variables are written in two separate passes with the same model.
            // No children are added or removed here, so the dynamic array node must already hold
            // at least as many attributed nodes as the model has columns.
            SetVariableNames(dynamicArrayNode, visualElemMemberProvider, ATTRIBUTE_COLUMN_TITLE, tableModel);
            SetVariableNames(dynamicArrayNode, visualElemMemberProvider, ATTRIBUTE_COLUMN_VARIABLE, tableModel);

            /* determine, which data variable type has been replaced, and inform the underlying generic visu element.
             * this will lead to an update of the property view table cells in input 
             * properties.  */
            DataVariableInformation dvi = new DataVariableInformation(tableModel);
            // The declaration info is taken from the substituted name, so the array type reflects
            // the new variable even when the model came from the fallback evaluation.
            dvi.DataArrayType = DataVariableEvaluator.Instance.GetVariableDeclarationInfo(stRectifiedVariable, context);

            // The information is passed as the value argument of GetVisualElemMember with the
            // create flag set; the member that is returned is not used afterwards.
            visualElemMemberProvider.GetVisualElemMember(DataArrayComplexPropertyChangeListener.ARRAY_TYPE_MEMBER, true, dvi);
        }//Replace

        /// <summary>
        /// Builds a subtree consisting of template nodes representing the various kinds of table data elements.
        /// </summary>
        /// <param name="sVariable">The name of the variable from which the table content will be displayed.</param>
        /// <param name="typeNodeColumnRoot">A type node from which the type node for the column root element can be derived.</param>
        /// <param name="context">Encapsulation of context settings.</param>
        /// <param name="visualElemMemberProvider">Access to visual element members.</param> 
        /// <returns>True, if no errors occured, else false.</returns>
        internal bool BuildTree(String sVariable, ITypeNode typeNodeColumnRoot, VisualizationContext context, 
            IVisualElemMemberProvider visualElemMemberProvider, ITypeNodeTree typeNodeTree, 
            bool bOmitColumnInitialisation,
            bool bSameArrayVariable)
        {
            // Stays true unless the variable cannot be evaluated; a missing dynamic array node
            // still counts as success.
            bool bRetVal = true;
            String stMessageTemplate = null;

            // On failure the evaluator returns null and supplies a message template, which is
            // later formatted with the variable name as its first argument.
            ITableModel tableModel = DataVariableEvaluator.Instance.Evaluate(sVariable, context, out stMessageTemplate);

            if(tableModel == null)
            {
                bRetVal = false;
                // For a template such as "Variable {0} is invalid" and variable "x", the shown
                // error reads "Variable x is invalid".
                String stMessage = String.Format(stMessageTemplate, sVariable);
                APEnvironment.MessageService.Error(stMessage, string.Empty);
            }
            else
            {
                // Both counts carry a numeric Value, used to size and fill the nodes, and an
                // Expression text, stored separately in the Expression members further down.
                IIntegerExpression iieColCount = tableModel.ColumnCount;
                IIntegerExpression iieRowCount = tableModel.RowCount;

                IColumnAction[] proposedColumns = null; 

                /* Reassign column configuration if new variable is array of same structure as old variable
                 * Check a fuzzy comparison for DataVariableInformation objects.*/
                GenericVisualElem owner = null; 
                // Configuration is preserved only when the caller marks the variable as the same
                // array and the provider is a GenericVisualElem; otherwise owner stays null and
                // both the merge and the template update at the end are skipped.
                if(bSameArrayVariable && visualElemMemberProvider is GenericVisualElem)
                {
                    owner = (GenericVisualElem) visualElemMemberProvider;                    
                    // This must run before the tree is emptied, because it reads the old array
                    // type member and clears the old column configuration when actions are found.
                    proposedColumns = DeterminePreservableColumnConfiguration(owner, sVariable, context, tableModel);
                }

                /* remove everything from the DynamicArray node first,
                 * additionally we have to get the node that represents DataArrayRoot on the property view.*/
                typeNodeColumnRoot = (ITypeNode) visualElemMemberProvider.GetVisualElemMember(typeNodeColumnRoot.CRCIdNumber, string.Empty, false, null).Value;
                Debug.Assert(typeNodeColumnRoot != null, "typeNodeColumnRoot != null");

                // All old column children are removed first, so the node ends up with exactly the
                // column count added below rather than a mix of old and new columns.
                IDynamicArrayNode dynamicArrayNode = RemoveTree(typeNodeColumnRoot);
                
                if(dynamicArrayNode != null)
                {
                    // With a column count of 5 this adds five children, columns 0 to 4, which
                    // every later index-based setter walks in the same order.
                    dynamicArrayNode.AddChildren(iieColCount.Value);

                    // The format strings and text variables are set before the titles, and
                    // existing non-empty values are left untouched.
                    SetDefaultTemplateFormatString(dynamicArrayNode, visualElemMemberProvider, tableModel, context);

                    // When column initialisation is omitted, titles, variables, widths and
                    // alignment keep whatever the newly added children hold; row count, array
                    // indices and the expressions below are still written.
                    if (!bOmitColumnInitialisation)
                    {
                        SetVariableNames(dynamicArrayNode, visualElemMemberProvider, ATTRIBUTE_COLUMN_TITLE, tableModel);
                        SetVariableNames(dynamicArrayNode, visualElemMemberProvider, ATTRIBUTE_COLUMN_VARIABLE, tableModel);
                        
                        // for each column:
                        SetBasicTypeNodeValue(dynamicArrayNode, visualElemMemberProvider, iieColCount.Value, ATTRIBUTE_COLUMN_WIDTH, DEFAULT_COLUMN_WIDTH);
                        // Every column gets DEFAULT_COLUMN_WIDTH (40) and horizontal centring, in
                        // both the node and its member.
                        SetBasicTypeNodeValue(dynamicArrayNode, visualElemMemberProvider, iieColCount.Value, "ColumnAlignment", "HCENTER");
                    }

                    // All columns receive the same row count value taken from the model.
                    SetBasicTypeNodeValue(dynamicArrayNode, visualElemMemberProvider, iieColCount.Value, "RowCount", iieRowCount.Value);

                    IIntegerExpression iieFirstColumnIndex = tableModel.FirstColumnIndex;
                    // Array indices count up from the model's first column index; for example, a
                    // first index of 1 with 3 columns gives 1, 2 and 3.
                    SetBasicTypeNodeValueIncrementing(dynamicArrayNode, visualElemMemberProvider, iieColCount.Value, "ArrayIndex", iieFirstColumnIndex.Value);

                    // The first row index is written both to members and to the matching node in
                    // the passed tree, while the three Expression members that follow store only
                    // the expression text.
                    SetFirstRowIndex(visualElemMemberProvider, typeNodeTree, tableModel);
                    SetRowCountExpression(visualElemMemberProvider, iieRowCount.Expression);
                    SetArrayIndexExpression(visualElemMemberProvider, iieFirstColumnIndex.Expression);
                    SetColumnCountExpression(visualElemMemberProvider, iieColCount.Expression);

                    // Runs after the array indices are set and covers exactly the first
                    // column-count ColumnConfiguration nodes.
                    DisableInvalidColumns(dynamicArrayNode, visualElemMemberProvider, iieColCount.Value, tableModel);

                    if(owner != null && proposedColumns != null)
                    {
                        // merge, and update of getvisuelems members
                        Hashtable htIve = new Hashtable();
                        // The subelement keys are changed before the merge so that the proposed
                        // column actions find the subelements under their new column keys.
                        ColumnConfigurationMerger.Instance.ChangeSubelementKeys(owner, proposedColumns);
                        ColumnConfigurationMerger.Instance.MergeColumnConfiguration(owner, proposedColumns, htIve);    
                    }

                    // The array type is stored after the merge, so the member reflects the newly
                    // evaluated variable.
                    DataVariableInformation dvi = new DataVariableInformation(tableModel);
                    dvi.DataArrayType = DataVariableEvaluator.Instance.GetVariableDeclarationInfo(sVariable, context);

                    // The information is passed as the default for a newly created member and then
                    // assigned explicitly below, so an already existing member also receives it.
                    IVisualElemMember ive = visualElemMemberProvider.GetVisualElemMember(DataArrayComplexPropertyChangeListener.ARRAY_TYPE_MEMBER, true, dvi);
                    if(ive != null)
                    {
                        ive.Value = dvi;
                    }

                    if(owner != null)
                    {
                        Hashtable htIve = new Hashtable();
                        // This merge runs whenever owner is set, including when no preservable
                        // configuration was found, and it runs after the array type member has
                        // been updated.
                        ColumnConfigurationMerger.Instance.MergeColumnConfiguration(owner, proposedColumns, htIve);                   
                        
                        // Copies the subelement values back into the freshly created template
                        // nodes; nodes without a subelement are reset to their defaults.
                        UpdateTemplateNodes(dynamicArrayNode, owner);
                    }
                }
            }
            
            return bRetVal;
        }//BuildTree

        /// <summary>
        /// Only type nodes carrying the "TableColumns" attribute are processed; all other nodes in
        /// the tree keep their visibility.
        /// </summary>
        public void HideNodes(ITypeNodeTree tnt, IVisualElemMemberProvider visualElemMemberProvider)
        {
            Debug.Assert(tnt != null, "tnt != null");
            Debug.Assert(visualElemMemberProvider != null, "visualElemMemberProvider != null");

            foreach(ITypeNode typeNode in tnt.TypeNodes)
            {
                if(typeNode.Attributes.HasAttribute("TableColumns"))
                {
                    // Shows or hides each column template according to its selection member and
                    // always hides the cell nodes.
                    HideTemplateNodes(typeNode, visualElemMemberProvider);

                    // BIS 35549; hide unused template nodes for the DynamicArrayNode
                    this.HideDynamicArrayNodes(typeNode);

                    // Position, center and animation members inside every column template are
                    // permanently hidden along with their subtrees.
                    ITypeNode[] columnTemplates = Utilities.FindTypeNodesByAttribute(typeNode, ATTRIBUTE_COLUMN_TEMPLATE);

                    for(int iColumnTemplateCount = 0; iColumnTemplateCount < columnTemplates.Length; iColumnTemplateCount++)
                    {
                        // BIS 16382; hide unused template nodes
                        HideUnusedTemplateMembers(columnTemplates[iColumnTemplateCount]);
                    }

                    // These interpretation elements are internal to the column structure and are
                    // always hidden in the property view.
                    string[] columnTemplateInterpretationElements = new string[]{"FirstCell", "SecondCell", "ColumnTextVar"};

                    for(int iArrayCount = 0; iArrayCount < columnTemplateInterpretationElements.Length; iArrayCount++)
                    {
                        columnTemplates = Utilities.FindTypeNodesByAttribute(typeNode, columnTemplateInterpretationElements[iArrayCount]);
                        if(columnTemplates != null)
                        {
                            for(int iColumnTemplateCount = 0; iColumnTemplateCount < columnTemplates.Length; iColumnTemplateCount++)
                            {
                                Utilities.SetNodeVisible(columnTemplates[iColumnTemplateCount], false);
                            }
                        }
                    }
                    // The comparison lowers the attribute value first, so "False" or "FALSE" also
                    // hide the whole columns node.
                    if(typeNode.Attributes.HasAttribute("Visible") &&
                        "false".Equals(typeNode.Attributes.GetAttributeValue("Visible").ToLowerInvariant()))
                    {
                        Utilities.SetNodeVisible(typeNode, false);	
                    }
                }
            }
        }//HideNodes

        /// <summary>
        /// Hides unused template members and the interpretation elements below the passed node.
        /// </summary>
        /// <param name="dynamicArrayNodeParent"></param>
        private void HideDynamicArrayNodes(ITypeNode dynamicArrayNodeParent)
        {
            // Repeats the permanent hiding of template members for the passed parent and then
            // hides the interpretation elements, including "ParentElement".
            ITypeNode[] columnTemplates = Utilities.FindTypeNodesByAttribute(dynamicArrayNodeParent, ATTRIBUTE_COLUMN_TEMPLATE);

            for(int iColumnTemplateCount = 0; iColumnTemplateCount < columnTemplates.Length; iColumnTemplateCount++)
            {
                // BIS 16382; hide unused template nodes
                HideUnusedTemplateMembers(columnTemplates[iColumnTemplateCount]);
            }

            // The extra "ParentElement" entry is what distinguishes this list from the one used in
            // HideNodes.
            string[] columnTemplateInterpretationElements = new string[]{"FirstCell", "SecondCell", "ColumnTextVar", "ParentElement"};

            for(int iArrayCount = 0; iArrayCount < columnTemplateInterpretationElements.Length; iArrayCount++)
            {
                columnTemplates = Utilities.FindTypeNodesByAttribute(dynamicArrayNodeParent, columnTemplateInterpretationElements[iArrayCount]);
                if(columnTemplates != null)
                {
                    for(int iColumnTemplateCount = 0; iColumnTemplateCount < columnTemplates.Length; iColumnTemplateCount++)
                    {
                        Utilities.SetNodeVisible(columnTemplates[iColumnTemplateCount], false);
                    }
                }
            }
        }//HideDynamicArrayNodes

        /// <summary>
        /// Maps a template selection node inside a column onto that column's Template node under
        /// rootNode. For "Columns.Column.[3].Show" the prefix length is 16, the closing bracket is
        /// at index 17, the column number is "3", and the target becomes
        /// "Columns.Column.[3].Template". Paths without the prefix are ignored.
        /// </summary>
        internal void SetTemplateVisible(ITypeNode templateSelectionNode, ITypeNode rootNode, bool bVisible)
        {   
            string sSelectionTypeNodePath = templateSelectionNode.CompletePath;

            // selection type node has template of column in root path
            if(sSelectionTypeNodePath != null &&
                sSelectionTypeNodePath.StartsWith(COLUMNS_PREFIX))
            {
                int iStartIndex = COLUMNS_PREFIX.Length;
                // The path must contain a closing bracket after the prefix, otherwise IndexOf
                // returns -1 and Substring throws.
                int iEndIndex = sSelectionTypeNodePath.IndexOf("]", iStartIndex);

                string sColumnNumber = sSelectionTypeNodePath.Substring(iStartIndex, iEndIndex - iStartIndex);

                StringBuilder sbTypeNodePath = new StringBuilder();
                sbTypeNodePath.Append(COLUMNS_PREFIX + sColumnNumber + "].Template");
                sSelectionTypeNodePath = sbTypeNodePath.ToString();

                ITypeNode[] associatedTypeNodes = Utilities.FindTypeNodesByPath(rootNode, sSelectionTypeNodePath);
                if(associatedTypeNodes != null && associatedTypeNodes.Length != 0)
                {
                    if(associatedTypeNodes[0] != null)
                    {
                        // Only the first node found is changed, and its children follow the same
                        // visibility.
                        Utilities.SetNodeAndChildrenVisible(associatedTypeNodes[0], bVisible);
                    }
                }
            }
        }//SetTemplateVisible

        /// <summary>
        /// Builds a new map from template keys to template subelements for every property view node
        /// whose type node carries the ColumnTemplate attribute. Subelements found in
        /// htPrevMappings are reused and missing ones are created. Each subelement then receives
        /// its node as an input property view node. The result holds only keys processed in this
        /// call.
        /// </summary>
        internal Hashtable InsertInputNodes(Hashtable htPropertyViewNodes, Guid visualizationObjectGuid, Hashtable htPrevMappings, GenericVisualElem caller)
        {
            Hashtable htNewMappings = new Hashtable();

            int currentVeCount = 0;

            ITypeNode vtn = null;
            IPropertyViewNode pvn = null;
            GenericVisualElem ve = null;
            string key = null;

            List<IPropertyViewNode> columnTemplateNodes = new List<IPropertyViewNode>();

            bool createComposite = false;

            // Hashtable enumeration order is not defined, so the column template nodes are
            // collected in no particular order.
            foreach(object o in htPropertyViewNodes.Keys)
            {
                if(o is ITypeNode)
                {
                    vtn = (ITypeNode) o;
                    if(vtn.Attributes.HasAttribute(ATTRIBUTE_COLUMN_TEMPLATE))
                    {
                        pvn = htPropertyViewNodes[vtn] as IPropertyViewNode;
                        if (pvn != null)
                        {
                            columnTemplateNodes.Add(pvn);
                        }
                    }
                }
            }

            currentVeCount = 0;
            foreach(IPropertyViewNode node in columnTemplateNodes)
            {
                // the key consists of the node's complete path and its root's complete path in the tree
                key = Utilities.GetKey(node);
                // Without a key no subelement can be matched or created, so the node is skipped
                // after a warning and gets no mapping.
                if(string.IsNullOrEmpty(key))
                {
                    APEnvironment.MessageStorage.AddMessage(
                        APEnvironment.VisualMessageCategory,
                        new VisualMessage(Severity.Warning, "Could not determine Identification for Property Nodes. Input configuration of table cells might cause problems afterwards!")
                    );
                    continue;
                }

                if(htPrevMappings == null)
                {
                    // Without previous mappings a new subelement is created for every key.
                    createComposite = true;
                }
                else
                {
                    // The Hashtable indexer returns null for an unknown key, which leads to
                    // creation; a stored value of another type throws InvalidCastException.
                    ve = (GenericVisualElem) htPrevMappings[key];
                    createComposite = (ve == null);
                }

                if(createComposite)
                {
                    ve = CreateTemplateSubelement(visualizationObjectGuid, key);
                }
                if(ve != null)
                {
                    // Add throws ArgumentException if two nodes yield the same key.
                    htNewMappings.Add(key, ve);
                    if(node != null)
                    {
                        ve.AddInputPropertyViewNodes(node, true, false);
                    }
                }
                currentVeCount ++;
            }
            return htNewMappings;
        }

        /// <summary>
        /// Creates and initialises a template subelement for the given key, returning null when the
        /// created object is not a GenericVisualElem.
        /// </summary>
        internal GenericVisualElem CreateTemplateSubelement(Guid visualizationObjectGuid, string stKey)
        {
            GenericVisualElem retVal = null;

            IVisualElemInitData2 ivied = TableColumnTemplateInitData.GetInstance(visualizationObjectGuid, stKey);

            IVisualElem ive = InputUtilities.GetObjectByType(ivied.TypeName, ivied.SubElementType.EnumValue, stKey, visualizationObjectGuid, true);
            
            if(ive != null && ive is GenericVisualElem)
            {
                retVal = (GenericVisualElem) ive;

                // Ensures the text variable member exists, with an empty string as its default,
                // before Init runs.
                retVal.GetVisualElemMember(TEXT_VARIABLE_PATTERN, true, string.Empty);

                // The parent path is set to the key plus "." only while Init runs and is reset to
                // empty immediately afterwards, so the prefix does not remain on the subelement.
                retVal.SetParentPath(stKey + ".");
                retVal.Init(ivied);
                retVal.SetParentPath(string.Empty);
            }
            return retVal;
        }

        /// <summary>
        /// The member is found by the node's CRC id and path and created with the value when
        /// missing; the value is assigned anyway, so an existing member is overwritten too.
        /// </summary>
        private void SetVisualElemMember(IVisualElemMemberProvider visualElemMemberProvider, ITypeNode typeNode, object value)
        {
            IVisualElemMember ive = visualElemMemberProvider.GetVisualElemMember(typeNode.CRCIdNumber, typeNode.CompletePath, true, value);
            if(ive != null)
            {
                ive.Value = value;
            }
        }

        /// <summary>
        /// The path is a format pattern filled with the column index; for example,
        /// "Columns.Column.[{0}].Title" with index 2 becomes "Columns.Column.[2].Title". Returns
        /// true when the path resolves, even if the first match is not a basic node and nothing is
        /// written.
        /// </summary>
        private bool SetColumnVariableValue(IDynamicArrayNode dynamicArrayNode, IVisualElemMemberProvider visualElemMemberProvider, string sVariable, int iColIndex, string sVariableValue, VisualizationContext context = null)
        {
            bool bRetVal = false;

            IBasicTypeNode btn = null;
            string stPath = string.Format(sVariable, iColIndex);

            ITypeNode[] foundNodes = Utilities.FindTypeNodesByPath(dynamicArrayNode, stPath);
            if(foundNodes != null && foundNodes.Length != 0)
            {
                if(foundNodes[0] is IBasicTypeNode)
                {
                    btn = (IBasicTypeNode) foundNodes[0];
                    SetColumnVariableValue(btn, visualElemMemberProvider, sVariableValue, context);
                }
                bRetVal = true;
            }
            return bRetVal;
        }

        /// <summary>
        /// Writes only into empty nodes, meaning a null value or an empty string, so values already
        /// configured are kept. The member is looked up by the node's complete path and created
        /// with the new value when missing.
        /// </summary>
        private void SetColumnVariableValue(IBasicTypeNode basicTypeNode, IVisualElemMemberProvider visualElemMemberProvider, string sVariableValue, VisualizationContext context = null)
        {
            if(basicTypeNode.Value == null || (basicTypeNode.Value is string  && ((string) basicTypeNode.Value).Length == 0))
            {
                basicTypeNode.Value = sVariableValue;
                string path = basicTypeNode.CompletePath;

                IVisualElemMember ive = visualElemMemberProvider.GetVisualElemMember(path, true, sVariableValue);
                if(ive != null)
                {
                    ive.Value = sVariableValue;

                    // Without a context no text list check happens, and the member keeps the plain
                    // string.
                    if(context != null)
                    {
                        ILanguageModelManager21 lmm = (ILanguageModelManager21) APEnvironment.LanguageModelMgr;
                        // The precompile context is taken for the application in the context; when
                        // none is available, the member keeps the string.
                        IPreCompileContext pcc = lmm.GetPrecompileContext(context.ApplicationGuid);

                        if(pcc != null)
                        {
                            IExpressionInfo eInfo = pcc.GetExpressionInfo(context.LanguageModelContextGuid, sVariableValue);

                            bool useItemIndex = false;
                            IType type;
                            // For a text list enumeration the member value becomes an enumeration
                            // info built from the expression, the resolved type and the item index
                            // flag, while the node itself keeps the expression string.
                            if(eInfo != null && IsTextListEnumeration(eInfo, pcc, context.VisualizationProjectHandle, context.LanguageModelContextGuid, out useItemIndex, out type))
                            {
                                ITextListEnumerationInfo2 tleInfo = APEnvironment.CreateTextListEnumerationInfo() as ITextListEnumerationInfo2;
                                tleInfo.Initialize(sVariableValue, type, useItemIndex);
                                ive.Value = tleInfo;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// WORKAROUND: GetTextListEnumTypeWithResult(..)
        /// Extracts the library path, if given in precompile context, and prefixes it to the user-defined type to solve an
        /// invalid member expression.
        /// </summary>
        /// <param name="type">Type of the user-defined type</param>
        /// <param name="pcc">Precompile context</param>
        /// <param name="nProjectHandle">Current project handle</param>
        /// <param name="languageModelContextGuid">Guid of the preComp </param>
        /// <param name="typeResult">Return type Typeresult to know to use in further process.</param>
        /// <returns>Return false, if the type is not text list enumeration and if some valid evaluation does not work.</returns>
        private static bool GetTextListEnumTypeWithResult(IType type, IPreCompileContext pcc, int nProjectHandle, Guid languageModelContextGuid, out IType typeResult)
        {
            // typeResult starts as the passed type and changes only when a library namespace
            // prefix is added. Only user-defined types are examined; everything else returns
            // false.
            bool result = false;
            typeResult = type;
            if(type.Class == TypeClass.UserDef)
            {
                IPrecompileScope5 scope = pcc.CreatePrecompileScope(languageModelContextGuid) as IPrecompileScope5;
                if(scope != null)
                {
                    // The first lookup goes through the scope's identifier information by type
                    // name and checks the "textlistenumeration" attribute on the first signature.
                    IIdentifierInfo[] infos = scope.GetIdentifierInfo(type.ToString());
                    if(infos.Length > 0 && infos[0].Signature != null)
                    {
                        result = infos.Length > 0 && infos[0].Signature != null && infos[0].Signature.HasAttribute("textlistenumeration");
                    }

                    // fallback solution for interface
                    if(!result)
                    {
                        // The fallback resolves the signature through the type's signature id and
                        // checks the same attribute.
                        IUserdefType udt = type as IUserdefType;
                        ISignature6 signature = APEnvironment.LanguageModelMgr.GetSignatureForPrecompileID(udt.SignatureId);
                        if(signature != null)
                        {
                            result = signature.HasAttribute("textlistenumeration");
                            // A prefix is considered only for text list enumerations that come
                            // from a library and whose type name has no dot yet.
                            if(result && !string.IsNullOrEmpty(signature.LibraryPath) && !udt.ToString().Contains("."))
                            {
                                IList<string> libPaths;
                                // The namespaces cache maps a library path to its namespace names
                                // for the application; only the first namespace is used.
                                if(NamespacesCache.GetNamespacesTable(Utilities.GetApplicationGuid(nProjectHandle, languageModelContextGuid)).TryGetValue(signature.LibraryPath, out libPaths))
                                {
                                    if(libPaths.Count > 0)
                                    {
                                        ILanguageModelBuilder mcBuilder = ((ILanguageModelManager21) APEnvironment.LanguageModelMgr).CreateLanguageModelBuilder();

                                        string libPath = libPaths[0];
                                        // BIS35239; compare case-insensitively whether the type is already qualified with the library path.
                                        if(!(udt.ToString().ToUpperInvariant().StartsWith(libPath.ToUpperInvariant() + ".")))
                                        {
                                            // For type "E_State" and namespace "Lib" the parsed
                                            // type becomes "Lib.E_State".
                                            typeResult = mcBuilder.ParseType(libPath + "." +  type.ToString());
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Checks if the given expression is a text list enumeration variable and extracts if it uses the item index.
        /// If the exp is no explicit variable access, typeResult will be set to expInfo.Type!!!
        /// </summary>
        /// <param name="expInfo">Expression to check.</param>
        /// <param name="pcc">Precompile context to access information like signature.</param>
        /// <param name="bForTable">Out parameter for using item index, false if normal tle, true if for table.</param>
        /// <param name="typeResult">Returning type result to know to use in further process.</param>
        /// <returns>True, if expression is text list enumeration.</returns>
        private static bool IsTextListEnumeration(IExpressionInfo expInfo, IPreCompileContext pcc, int nProjectHandle, Guid languageModelContextGuid, out bool bForTable, out IType typeResult)
        {
            // typeResult stays null unless a text list enumeration is found or an array type is
            // checked. bForTable is true only for arrays whose element type is a text list
            // enumeration.
            bool result = false;
            bForTable = false;
            typeResult = null;
            // identifier option is set?
            if(expInfo != null && expInfo.Type != null)
            {
                if(expInfo.Type.Class == TypeClass.UserDef || expInfo.Type.Class == TypeClass.Array)
                {
                    // For an array such as ARRAY[0..9] OF E_State, the element type is checked.
                    if(expInfo.Type.Class == TypeClass.Array)
                    {
                        IArrayType at = expInfo.Type as IArrayType;
                        if(at != null)
                        {
                            if(at.Base.Class == TypeClass.UserDef)
                            {
                                result = GetTextListEnumTypeWithResult(at.Base, pcc, nProjectHandle, languageModelContextGuid, out typeResult);
                                if(result)
                                {
                                    bForTable = true;
                                }
                            }
                        }
                        // For arrays the result type is always the array type itself, replacing
                        // any prefixed element type set by the check above.
                        typeResult = expInfo.Type;
                        return result;
                    }
                    else
                    {
                        // BIS35239; Patch! Use GetTextListEnumTypeWithResult(..) instead,
                        // since FindSignature(..) does not identify enumerations.
                        if(VisualizationProfileVersions.GE_V35_10)
                        {
                            result = GetTextListEnumTypeWithResult(expInfo.Type, pcc, nProjectHandle, languageModelContextGuid, out typeResult);
                            return result;
                        }
                        else
                        {
                            // Otherwise the signature is looked up by type name and only the first
                            // match is checked for the attribute.
                            ISignature[] sigs = pcc.FindSignature(expInfo.Type.ToString());
                            result = sigs.Length > 0 && sigs[0].HasAttribute("textlistenumeration");
                        }
                    }
                }
            }
            // Reached only by the name-based signature check or by types that are neither
            // user-defined nor arrays; a positive result reports the expression's own type.
            if(result && expInfo != null)
            {
                typeResult = expInfo.Type;
            }
            return result;
        }

        /// <summary>
        /// Sets (if not already done) the default format string (without percent at the end) for all Template basic content elements.
        /// </summary>
        private void SetDefaultTemplateFormatString(IDynamicArrayNode dynamicArrayNode, IVisualElemMemberProvider visualElemMemberProvider, ITableModel tableModel, VisualizationContext context)
        {
            // Fills every empty static text format node below the column templates with "%s".
            // Without a context, no text list check happens for these nodes.
            ITypeNode[] foundNodes = Utilities.FindTypeNodesByPathSuffix(dynamicArrayNode, "].Template.m_StaticTexts.pstText");

            if(foundNodes != null)
            {
                for(int iCounter = 0; iCounter < foundNodes.Length; iCounter++)
                {
                    if(foundNodes[iCounter] is IBasicTypeNode)
                    {
                        SetColumnVariableValue((IBasicTypeNode) foundNodes[iCounter], visualElemMemberProvider, DEFAULT_FORMAT_STRING);
                    }
                }
            }
            // The text variable nodes are assigned column names by their position in the result
            // array, so the search is assumed to return them in column order; for example, the
            // first node found gets GetColumnName(0, true).
            foundNodes = Utilities.FindTypeNodesByPathSuffix(dynamicArrayNode, "].Template.m_pTextChanges..pVarText");

            string stPath2 = null;
            if(foundNodes != null)
            {
                for(int iCounter = 0; iCounter < foundNodes.Length; iCounter++)
                {
                    if(foundNodes[iCounter] is IBasicTypeNode)
                    {
                        stPath2 = tableModel.GetColumnName(iCounter, true);

                        // Passing the context lets a column variable of a text list enumeration
                        // type turn its member into an enumeration info.
                        SetColumnVariableValue((IBasicTypeNode) foundNodes[iCounter], visualElemMemberProvider, stPath2, context);
                    }
                }
            }
        }

        /// <summary>
        /// Removes invisible elements from the column template.
        /// </summary>
        private void HideTemplateNodes(ITypeNode typeNodeColumnParent, IVisualElemMemberProvider visualElemMemberProvider)
        {
            // Selection nodes and templates are paired by position, and only when both searches
            // return the same number of nodes.
            ITypeNode[] templateSelectionNodes = Utilities.FindTypeNodesByAttribute(typeNodeColumnParent, ATTRIBUTE_COLUMN_TEMPLATE_SELECTION_NODE);

            ITypeNode[] templates = Utilities.FindTypeNodesByAttribute(typeNodeColumnParent, ATTRIBUTE_COLUMN_TEMPLATE);

            IVisualElemMember ive = null;
            bool bValue = false;

            if(templates != null && templateSelectionNodes != null && templateSelectionNodes.Length == templates.Length)
            {
                for(int iCount = 0; iCount < templates.Length; iCount++)
                {
                    ive = visualElemMemberProvider.GetVisualElemMember(templateSelectionNodes[iCount].CompletePath, true, false);

                    // A template becomes visible only when its selection member holds a boolean
                    // true; a missing member or any other value hides it.
                    bValue = false;
                    if(ive != null && ive.Value != null && ive.Value is bool)
                    {
                        bValue = (bool) ive.Value;
                    }
                    Utilities.SetNodeAndChildrenVisible(templates[iCount], bValue);
                }
            }

            ITypeNode[] cells = Utilities.FindTypeNodesByAttribute(typeNodeColumnParent, ATTRIBUTE_COLUMN_CELLS);

            if(cells != null)
            {
                for(int iCellCount = 0; iCellCount < cells.Length; iCellCount++)
                {
                    // Cell nodes are hidden unconditionally, whatever the template selection says.
                    Utilities.SetNodeVisible(cells[iCellCount], false);
                }
            }
        }

        /// <summary>
        /// Permanently hides a node.
        /// </summary>
        /// <param name="node"></param>
        private void PermanentlyHideNode(ITypeNode node)
        {
            // Only nodes whose attributes are a TypeNodeAttributes instance can be marked; for
            // other nodes neither the node nor its children are changed.
            if(node.Attributes is TypeNodeAttributes)
            {
                TypeNodeAttributes tna = node.Attributes as TypeNodeAttributes;

                // The permanently-invisible marker is set together with Visible "false", and the
                // same is done for all descendants.
                tna.AddAttribute(Utilities.ATTRIBUTE_PERMANENTLY_INVISIBLE, "true");
                tna.AddAttribute("Visible", "false");

                // The child count is read once before the loop starts.
                for(int iCounter = node.ChildCount, j = 0; j < iCounter; j++)
                {
                    PermanentlyHideNode(node.GetChild(j));
                }
            }
        }

        /// <summary>
        /// Recursive method that hides unused template members if they should not be displayed - due to disabling of too few column or row objects.
        /// </summary>
        /// <param name="node">Node base to determine canonical path and start recursion.</param>
        private void HideUnusedTemplateMembers(ITypeNode node)
        {
            // A node whose path ends with one of INVISIBLE_TEMPLATE_MEMBERS is hidden permanently
            // together with its subtree, and recursion stops there. For example,
            // "...Template.m_StaticPosition" is hidden, while all other nodes pass the check on to
            // their children.
            string path = node.CompletePath;
            bool found = false;
            int index = 0;

            while(!found && index < INVISIBLE_TEMPLATE_MEMBERS.Length)
            {
                if(path.EndsWith(INVISIBLE_TEMPLATE_MEMBERS[index]))
                {
                    found = true;
                }
                else
                {
                    index++;
                }
            }

            if(found)
            {
                PermanentlyHideNode(node);
                return;
            }

            int count = node.ChildCount;

            for(index = 0; index < count; index++)
            {
                HideUnusedTemplateMembers(node.GetChild(index));
            }
        }//HideUnusedTemplateMembers
        
        /// <summary>
        /// Sets the values for text display for columns and the column variable values.
        /// </summary>
        /// <param name="dynamicArrayNode">Base node for the column tree.</param>
        /// <param name="visualElemMemberProvider">Provides access to visual element members.</param>
        /// <param name="sAttributeName">specifies the column attribute to write</param>
        /// <param name="tableModel">The reference data basis with information on the column variable naming.</param>
        private void SetVariableNames(IDynamicArrayNode dynamicArrayNode, 
            IVisualElemMemberProvider visualElemMemberProvider, 
            string sAttributeName,
            ITableModel tableModel)
        {
            // The loop runs over the model's column count and indexes the attribute nodes by the
            // same number, so at least that many nodes must exist; fewer nodes cause an
            // IndexOutOfRangeException.
            int iColCount = tableModel.ColumnCount.Value;
            ITypeNode[] columnTitles = Utilities.FindTypeNodesByAttribute(dynamicArrayNode, sAttributeName);

            IStructuredTypeNode structuredTypeNode = null;
            ITypeNode firstChildTypeNode = null;
            IBasicTypeNode basicTypeNode = null;
            IVisualElemMember ive = null;
            string value = null;

            for(int iCounter = 0; iCounter < iColCount; iCounter++)
            {
                // A basic node directly receives the column name, both in the node and in its
                // member.
                if(columnTitles[iCounter] is IBasicTypeNode)
                {
                    value = tableModel.GetColumnName(iCounter, true);

                    ((IBasicTypeNode) columnTitles[iCounter]).Value = value;

                    SetVisualElemMember(visualElemMemberProvider, columnTitles[iCounter], value);
                }
                else if(columnTitles[iCounter] is IStructuredTypeNode && columnTitles[iCounter].Attributes.HasAttribute(ATTRIBUTE_I18N))
                {
                    // A structured title is written only when it carries the I18n attribute and
                    // its first child is a basic node whose path ends with "pstColumnTitle"; any
                    // other structure is left unchanged.
                    structuredTypeNode = (IStructuredTypeNode) columnTitles[iCounter];

                    if(structuredTypeNode.ChildCount > 0)
                    {
                        firstChildTypeNode = structuredTypeNode.GetChild(0);
                        if(firstChildTypeNode != null && firstChildTypeNode is IBasicTypeNode)
                        {
                            basicTypeNode = (IBasicTypeNode) firstChildTypeNode;
                            if(basicTypeNode.CompletePath.EndsWith("pstColumnTitle"))
                            {
                                value = tableModel.GetColumnName(iCounter, true);

                                basicTypeNode.Value = value;

                                ive = visualElemMemberProvider.GetVisualElemMember(basicTypeNode.CompletePath, true, value);
                                if(ive != null)
                                {
                                    ive.Value = value;
                                }
                            }
                        }
                    }
                }
            }
        }//SetVariableNames

        private void SetArrayIndexExpression(IVisualElemMemberProvider visualElemMemberProvider,
            string expression)
        {
            // The member is created when missing and receives the raw expression text, not its
            // evaluated value.
            IVisualElemMember ive = visualElemMemberProvider.GetVisualElemMember("ArrayIndexExpression", true, null);
            ive.Value = expression;
        }

        private void SetRowCountExpression(IVisualElemMemberProvider visualElemMemberProvider,
            string expression)
        {
            // Same pattern as the array index expression, for the row count expression.
            IVisualElemMember ive = visualElemMemberProvider.GetVisualElemMember("RowCountExpression", true, null);
            ive.Value = expression;
        }

        private void SetColumnCountExpression(IVisualElemMemberProvider visualElemMemberProvider,
            string expression)
        {
            // Same pattern again, for the column count expression.
            IVisualElemMember ive = visualElemMemberProvider.GetVisualElemMember("ColCountExpression", true, null);
            ive.Value = expression;
        }

        /// <summary>
        /// Sets the start row index for the tree optimized for displaying tables.
        /// </summary>
        /// <param name="visualElemMemberProvider">Provides access to visual element members.</param>
        /// <param name="optimizedDescriptionTree">Tree description, optimized for displaying tables, where visual elements still can be <code>changed afterwards</code>>.</param>
        /// <param name="myTableModel">The table model on which information this node will be inserted.</param>
        private void SetFirstRowIndex(IVisualElemMemberProvider visualElemMemberProvider,
            ITypeNodeTree optimizedDescriptionTree,
            ITableModel myTableModel)
        {
            // The value member receives the first row index number and the expression member
            // receives its text; both are written only when the value member is returned.
            IVisualElemMember ive = null;
            IVisualElemMember iveExp = null;

            // the complex property change listener for the table should also care for the expressions.
            ive = visualElemMemberProvider.GetVisualElemMember("FirstRowIndex", true, null);
            iveExp = visualElemMemberProvider.GetVisualElemMember("FirstRowIndexExpression", true, null);

            IIntegerExpression iie = myTableModel.FirstRowIndex;

            if(ive != null)
            {
                ive.Value = iie.Value;
                iveExp.Value = iie.Expression;
            }

            //
            // beside the visual elem member, we also have to ensure that the node representing
            // this does exist and that it's value is the right one.
            // 
            bool found = false;
            // Searches the tree's type nodes for the first basic node carrying the FirstRowIndex
            // attribute; only that node is updated, and the loop stops there.
            ITypeNode[] nodes = optimizedDescriptionTree.TypeNodes;
            if(nodes != null)
            {
                int i = 0;
                while(!found && i < nodes.Length)
                {
                    if(nodes[i].Attributes.HasAttribute("FirstRowIndex") && nodes[i] is IBasicTypeNode)
                    {
                        found = true;
                        ((IBasicTypeNode) nodes[i]).Value = iie.Value;

                        // The member is created with the expression as default but is then
                        // assigned the numeric value, so the node and its member agree.
                        ive = visualElemMemberProvider.GetVisualElemMember(nodes[i].CRCIdNumber, nodes[i].CompletePath, true, iie.Expression);
                        if(ive != null)
                        {
                            ive.Value = iie.Value;
                        }
                    }
                    else
                    {
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the same value into the first iColCount nodes with the given attribute, in both
        /// node and member; non-basic nodes are skipped without changing the value.
        /// </summary>
        private void SetBasicTypeNodeValue(IDynamicArrayNode dynamicArrayNode, 
            IVisualElemMemberProvider visualElemMemberProvider, 
            int iColCount, string stAttribute, object value)
        {
            ITypeNode[] columnTitles = Utilities.FindTypeNodesByAttribute(dynamicArrayNode, stAttribute);

            for(int iCounter = 0; iCounter < iColCount; iCounter++)
            {
                if(columnTitles[iCounter] is IBasicTypeNode)
                {
                    ((IBasicTypeNode) columnTitles[iCounter]).Value = value;
                    SetVisualElemMember(visualElemMemberProvider, columnTitles[iCounter], value);
                }
            }
        }

        /// <summary>
        /// The counter grows only for basic nodes, so a skipped node does not take up a number.
        /// With a start of 0 and nodes basic, structured, basic, the values written are 0 and 1.
        /// </summary>
        private void SetBasicTypeNodeValueIncrementing(IDynamicArrayNode dynamicArrayNode, 
            IVisualElemMemberProvider visualElemMemberProvider, 
            int iColCount, string stAttribute, int iValue)
        {
            int iCounter = iValue;
            ITypeNode[] columnTitles = Utilities.FindTypeNodesByAttribute(dynamicArrayNode, stAttribute);

            for(int iColumnCount = 0; iColumnCount < iColCount; iColumnCount++)
            {
                if(columnTitles[iColumnCount] is IBasicTypeNode)
                {
                    ((IBasicTypeNode) columnTitles[iColumnCount]).Value = iCounter;
                    SetVisualElemMember(visualElemMemberProvider, columnTitles[iColumnCount], iCounter);
                    iCounter++;
                }
            }
        }

        /// <summary>
        /// For each of the first iColCount ColumnConfiguration nodes, the member of its first
        /// AssignDest node is set to enable.
        /// </summary>
        private void DisableInvalidColumns(IDynamicArrayNode dynamicArrayNode, 
            IVisualElemMemberProvider visualElemMemberProvider, 
            int iColCount, ITableModel myTableModel)
        {
            ITypeNode[] columnTitles = Utilities.FindTypeNodesByAttribute(dynamicArrayNode, "ColumnConfiguration");
            bool enable = false;

            for(int iColumnCount = 0; iColumnCount < iColCount; iColumnCount++)
            {
                enable = true;

                /* Hier wird der Wert für die benutzerdefinierten Spalten gesetzt.
                 */
                ITypeNode[] customerColumns = Utilities.FindTypeNodesByAttribute(columnTitles[iColumnCount], "AssignDest");
                // Columns without an AssignDest node are left as they are.
                if(customerColumns != null && customerColumns.Length > 0)
                {
                    SetVisualElemMember(visualElemMemberProvider, customerColumns[0], enable);
                }
            }
        }

        /// <summary>
        /// Determines a possibly well-fitting column-configuration from old settings and new data variable.
        /// </summary>
        /// <returns>IColumnAction[] Array of column actions, that might be executed to update the column 
        /// configuration to the new data variable (on variable change).</returns>
        private IColumnAction[] DeterminePreservableColumnConfiguration(GenericVisualElem owner, 
            string sVariable, 
            VisualizationContext context,
            ITableModel tableModel)
        {
            // Compares the array information stored on the owner with information built from the
            // new model and lets the merger propose column actions. Returns null when the owner
            // has no stored information or the merger proposes none.
            IColumnAction[] cas = null;

            DataVariableInformation refDvi = new DataVariableInformation(tableModel);
            refDvi.DataArrayType = DataVariableEvaluator.Instance.GetVariableDeclarationInfo(sVariable, context);

            DataVariableInformation oldDvi = null;
            IVisualElemMember ive = owner.GetVisualElemMember(DataArrayComplexPropertyChangeListener.ARRAY_TYPE_MEMBER);
            if(ive != null && ive.Value != null && ive.Value is DataVariableInformation)
            {
                oldDvi = (DataVariableInformation) ive.Value;
                cas = ColumnConfigurationMerger.Instance.DeterminePreservableColumnConfiguration(
                    owner,
                    oldDvi,
                    refDvi);
            }

            // clear the column configuration from the previous model (necessary before the REAL changes)
            if(cas != null && oldDvi != null)
            {
                // The old configuration is cleared using the old column count, and only when there
                // are actions to apply afterwards.
                ColumnConfigurationMerger.Instance.ClearColumnConfiguration(owner, oldDvi.ColumnCount);
            }
            return cas;
        }


        /// <summary>
        /// For each ColumnTemplate node, the owner's subelement is looked up by the node's complete
        /// path. Templates with a subelement take its values, and templates without one are reset
        /// to defaults.
        /// </summary>
        internal void UpdateTemplateNodes(ITypeNode typeNodeColumnRoot, GenericVisualElem genericVisualElem)
        {
            ITypeNode[] columns = Utilities.FindTypeNodesByAttribute(typeNodeColumnRoot, ATTRIBUTE_COLUMN_TEMPLATE);

            string stTemplatePath = null;
            GenericVisualElem subElement = null;

            for(int i = 0; i < columns.Length; i++)
            {
                stTemplatePath = columns[i].CompletePath;
                subElement = genericVisualElem.GetSubelement(stTemplatePath);
                if(subElement == null)
                {
                    ClearTemplateNode(columns[i]);
                }
                else
                {
                    UpdateTemplateNode(columns[i], subElement);
                }
            }
        }

        /// <summary>
        /// A basic node takes the value of the subelement member with the same path; for an
        /// ArrayList only the first element is used, and an empty list or a null value leaves the
        /// node unchanged. Recursion covers every child, basic or not.
        /// </summary>
        private void UpdateTemplateNode(ITypeNode typeNode, GenericVisualElem subElement)
        {
            if(typeNode is IBasicTypeNode)
            {
                string stCanonicalPath = typeNode.CompletePath;
                IVisualElemMember member = subElement.GetVisualElemMember(stCanonicalPath);
                if(member != null && member.Value != null)
                {
                    IBasicTypeNode basicNode = (IBasicTypeNode) typeNode;

                    if(member.Value is ArrayList)
                    {
                        ArrayList values = (ArrayList) member.Value;
                        if(values.Count > 0)
                        {
                            basicNode.Value = values[0];
                        }
                    }
                    else
                    {
                        basicNode.Value = member.Value;
                    }
                }
            }

            int iChildCount = typeNode.ChildCount;

            for(int i = 0; i < iChildCount; i++)
            {
                UpdateTemplateNode(typeNode.GetChild(i), subElement);
            }
        }

        /// <summary>
        /// Resets basic node values below a template recursively; nodes whose value is null are
        /// left alone.
        /// </summary>
        private void ClearTemplateNode(ITypeNode typeNode)
        {
            if(typeNode is IBasicTypeNode)
            {
                IBasicTypeNode basicNode = (IBasicTypeNode) typeNode;

                if(basicNode.Value != null)
                {
                    // clear some values
                    bool clearStaticText = typeNode.CompletePath.StartsWith("Columns.Column.[") && typeNode.CompletePath.EndsWith("].Template.m_StaticTexts.pstText");
                    bool clearTextChanges = typeNode.CompletePath.StartsWith("Columns.Column.[") && typeNode.CompletePath.EndsWith("].Template.m_pTextChanges..pVarText");

                    if(!clearStaticText && !clearTextChanges)
                    {
                        // BIS35335; integer values are reset to zero, all others to their default value.
                        if(basicNode.Value is short || basicNode.Value is int)
                        {
                            basicNode.Value = 0;
                        }
                        else
                        {
                            object clearedValue = GetDefaultValue(basicNode);
                            if(clearedValue != null)
                            {
                                basicNode.Value = clearedValue;
                            }
                        }
                    }
                }
            }

            int iChildCount = typeNode.ChildCount;

            for(int i = 0; i < iChildCount; i++)
            {
                ClearTemplateNode(typeNode.GetChild(i));
            }
        }

        /// <summary>
        /// Returns a default for a few known member names, and for Name, Height, Flags, CharSet and
        /// Color only when the parent node is called "Font"; every other name yields null, which
        /// tells ClearTemplateNode to keep the value.
        /// </summary>
        private object GetDefaultValue(IBasicTypeNode typeNode)
        {
            object defaultValue = null;

            switch(typeNode.Name)
            {
                case "m_StaticType":
                    defaultValue = "VISU_ST_RECTANGLE";
                    break;
                case "dwFrameColor":
                    defaultValue = 4278190080u;
                    break;
                case "dwFillColor":
                    defaultValue = uint.MaxValue;
                    break;
                case "iLineWidth":
                    defaultValue = 1;
                    break;
                case "dwFillFlags":
                    defaultValue = "BS_SOLID";
                    break;
                case "dwFrameFlags":
                    defaultValue = "PS_SOLID";
                    break;
                case "HorizontalAlignment":
                    defaultValue = "HCENTER";
                    break;
                case "VerticalAlignment":
                    defaultValue = "VCENTER";
                    break;
                default:
                    ITypeNode parentNode = typeNode.Parent;
                    if(parentNode != null && "Font".Equals(parentNode.Name))
                    {
                        switch(typeNode.Name)
                        {
                            case "Name":
                                defaultValue = "Arial";
                                break;
                            case "Height":
                                defaultValue = 10;
                                break;
                            case "Flags":
                            case "CharSet":
                            case "Color":
                                defaultValue = 0;
                                break;
                            default:
                                break;
                        }
                    }
                    break;
            }
            return defaultValue;
        }

        /// <summary>
        /// Copies the owner's selection color into the alarm fill color of every column template,
        /// in both the template node and the matching subelement member. The owner's member value
        /// is first loaded into the source node, and an error message stops the action when there
        /// are no templates or no color.
        /// </summary>
        public void Execute(ITypeNode typeNodeSource, ITypeNode typeNodeTarget, GenericVisualElem owner)
        {
            bool bSuccess = true;

            ITypeNode[] templates = Utilities.FindTypeNodesByAttribute(typeNodeTarget, ATTRIBUTE_COLUMN_TEMPLATE);

            StringBuilder sb = null;

            IVisualElemMember ive = owner.GetVisualElemMember("m_SelectionConfiguration.dwSelectionColor");
            // When the owner's selection color member holds a non-empty ArrayList, its first entry
            // becomes the source node's value; otherwise the source keeps its current value.
            if(ive != null && typeNodeSource is IBasicTypeNode && ive.Value != null && ive.Value is ArrayList)
            {
                ArrayList al = (ArrayList) ive.Value;
                if(al.Count > 0)
                {
                    ((IBasicTypeNode) typeNodeSource).Value = al[0];
                }
            }


            if(bSuccess)
            {
                // Without any column template there is nothing to color, so an error is shown and
                // nothing is written.
                if(templates == null || templates.Length == 0)
                {
                    string stHeader = Strings.NoDataArray_Color_Error;

                    APEnvironment.MessageService.Error(stHeader, string.Empty);
                    bSuccess = false;
                }
            }
            // A source node without a value after the member copy is reported as a missing
            // selection color.
            if(bSuccess && typeNodeSource is IBasicTypeNode && ((IBasicTypeNode) typeNodeSource).Value == null)
            {
                string stHeader = Strings.NoSelectionColor_Color_Error;

                APEnvironment.MessageService.Error(stHeader, string.Empty);
                bSuccess = false;
            }
            if(bSuccess)
            {
                ITypeNode[] colorNodes = null;
                object oValue = null;
                
                GenericVisualElem tempItem = null;
                ArrayList colorValues = null;

                for(int i = 0; i < templates.Length; i++)
                {
                    sb = new StringBuilder();
                    // The index of the template in the search result becomes the column number in
                    // the path; for example, the second template gives
                    // "Columns.Column.[1].Template.m_StaticColors.AlarmColors.dwFillColor".
                    sb.Append("Columns.Column.[" + i + "].Template.m_StaticColors.AlarmColors.dwFillColor");
                    colorNodes = Utilities.FindTypeNodesByPath(templates[i], sb.ToString());
                    if(colorNodes != null && colorNodes.Length > 0 && colorNodes[0] is IBasicTypeNode)
                    {
                        oValue = ((IBasicTypeNode) typeNodeSource).Value;

                        if(owner != null)
                        {
                            sb = new StringBuilder();
                            sb.Append("Columns.Column.[" + i + "].Template");
                            tempItem = owner.GetSubelement(sb.ToString());

                            if(tempItem != null)
                            {
                                // The member is looked up by the color node's CRC id in that
                                // column's template subelement and created with the new color when
                                // missing.
                                ive = tempItem.GetVisualElemMember(colorNodes[0].CRCIdNumber, string.Empty, true, oValue);
                                if(ive != null && ive.Value != null)
                                {
                                    if(ive.Value is ArrayList)
                                    {
                                        colorValues = (ArrayList) ive.Value;

                                        // BIS 36134; fix for value loss after save/reopen.
                                        if(1 == colorValues.Count)
                                        {
                                            colorValues.Clear();
                                            colorValues.Add(oValue);
                                        }
                                    }
                                    else  /* set single value */
                                    {
                                        ive.Value = oValue;
                                    }
                                }
                            }
                        }

                        ((IBasicTypeNode) colorNodes[0]).Value = oValue;
                    }
                }
            }
        }

        /// <summary>
        /// Member name the template subelements are given before Init.
        /// </summary>
        internal static readonly string TEXT_VARIABLE_PATTERN = "m_pTextChanges..pVarText";
        
        /// <summary>
        /// Default width written to every column when column initialisation is not omitted.
        /// </summary>
        private static readonly int DEFAULT_COLUMN_WIDTH = 40;

        /// <summary>
        /// Format written into empty static text nodes of the column templates.
        /// </summary>
        private static readonly string DEFAULT_FORMAT_STRING = "%s";

        private static readonly string ATTRIBUTE_COLUMN_TEMPLATE = "ColumnTemplate";

        public static readonly string ATTRIBUTE_COLUMN_TEMPLATE_SELECTION_NODE = "TemplateSelectionNode";

        private static readonly string ATTRIBUTE_COLUMN_TITLE = "ColumnTitle";

        private static readonly string ATTRIBUTE_COLUMN_WIDTH = "ColumnWidth";

        private static readonly string ATTRIBUTE_COLUMN_CELLS = "ColumnCells";

        private static readonly string ATTRIBUTE_COLUMN_VARIABLE = "ColumnVariable";

        private static readonly string ATTRIBUTE_I18N = "I18n";

        /// <summary>
        /// Path suffixes of template members that are hidden permanently, together with their
        /// subtrees.
        /// </summary>
        private static readonly string[] INVISIBLE_TEMPLATE_MEMBERS = new string[] {
            "m_StaticPosition", 
            "m_StaticCenter", 
            "m_pAbsoluteAnimation", 
            "m_pRelativeAnimation"
       };

        /// <summary>
        /// Its length of 16 marks where the column number starts in a template path.
        /// </summary>
        private static readonly string COLUMNS_PREFIX = "Columns.Column.[";
        private static TreeBuilder _instance = null;
        private TreeBuilder()
        { }
    }//TreeBuilder
}//namespace PELTELOR.ElreVia.VisualElem.Table

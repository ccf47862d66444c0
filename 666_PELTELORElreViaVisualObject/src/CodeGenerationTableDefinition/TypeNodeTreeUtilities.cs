namespace PELTELOR.ElreVia.VisualObject.CodeGenerationTableDefinition
{
    using PELTELOR.ElreVia.VisualObject.CodeGeneration;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.TextList;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Text;
    using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;
    using ILibraryIdentifiers = PELTELOR.ElreVia.VisualObject.CodeGeneration.ILibraryIdentifiers;
    using LibraryIdentifiersFactory = PELTELOR.ElreVia.VisualObject.CodeGeneration.LibraryIdentifiersFactory;

    /// <summary>Utility class for analyzing a tree of type nodes</summary>
    [SuppressMessage("Major Bug", "S3453:Classes should not have only \"private\" constructors", Justification = "As designed, see comment at private constructor")]
    internal sealed class TypeNodeTreeUtilities
    {
        /// <summary>Default constructor overridden with access modifier private because of this instance has static methods only
        /// but the std. constructor needs to exist</summary>
        private TypeNodeTreeUtilities()
        {
        }
        #region node tree manipulation utilities

        /// <summary>Find a node in a node tree by path</summary>
        /// 
        /// <param name="sPathSuffix">Path of the node to find</param>
        /// <param name="node">The node tree's root node</param>
        /// <returns>The found node or null</returns>
        internal static ITypeNode FindNodeByPathSuffix(ITypeNode node, string sPathSuffix)
        {
            // Depth-first, pre-order search: a node matches before any of its children, and
            // children are tried in index order, so the first match in that order wins. Matching
            // is an ordinal suffix test on CompletePath, not a full path comparison.
            ITypeNode result = null;
            if (node != null)
            {
                if (node.CompletePath.EndsWith(sPathSuffix))
                {
                    result = node;
                }
                else
                {
                    int iChildCount = node.ChildCount;
                    int i = 0;
                    bool found = false;
                    ITypeNode childNode = null;
                    // The loop stops at the first child whose subtree yields a match; null
                    // children are skipped because result stays null for them.
                    while (!found && i < iChildCount)
                    {
                        childNode = node.GetChild(i);
                        if (childNode != null)
                        {
                            result = FindNodeByPathSuffix(childNode, sPathSuffix);
                        }
                        if (result == null)
                        {
                            i++;
                        }
                        else
                        {
                            found = true;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>Find a node in a node tree by attribute</summary>
        /// 
        /// <param name="sAttribute">Attribute of the node to find</param>
        /// <param name="node">The node tree's root node</param>
        /// <returns>The found node or null</returns>
        internal static ITypeNode FindNodeByAttribute(ITypeNode node, string sAttribute)
        {
            // Same depth-first, first-match search as FindNodeByPathSuffix, but the test is
            // whether the node carries the named attribute.
            ITypeNode result = null;
            if (node != null)
            {
                if (node.Attributes.HasAttribute(sAttribute))
                {
                    result = node;
                }
                else
                {
                    int iChildCount = node.ChildCount;
                    int i = 0;
                    bool found = false;
                    ITypeNode childNode = null;
                    while (!found && i < iChildCount)
                    {
                        childNode = node.GetChild(i);
                        if (childNode != null)
                        {
                            result = FindNodeByAttribute(childNode, sAttribute);
                        }
                        if (result == null)
                        {
                            i++;
                        }
                        else
                        {
                            found = true;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the column node of the specified dynamic table
        /// </summary>
        /// <remarks>
        /// The node structure of columns look like the following (example for dynamic table "TEST1"):
        /// +41_001...01 'Columns' : Column - 1 * I/O * 73794(+41_001...01)   Complex 16:2
        /// +41_001...01 ..Columns : Column - 2 * Visu * 74062(+41_001...01)   Complex 16:3
        /// +41_001...01 ....Columns : Column - 3 * Visu * 74330(+41_001...01)   Complex 16:4
        /// +41_001...01 ......Columns : TableCellsColumn - 1 * Visu * 74598(+41_001...01)   TableCellsArray 17:5
        /// +41_001...01 ........Column - 1 * Visu * 74932(+41_001...01)   Complex 17:6
        /// </remarks>
        /// <param name="iColumnIndex">Index of the column to retrieve the node for</param>
        /// <param name="visuElem">Used to retrieve the virtual root object of the visu element</param>
        /// <returns>The column node or null if no column node could be found</returns>
        internal static IStructuredTypeNode GetColumnNode(int iColumnIndex, IVisualElem visuElem)
        {
            // Each level below is optional; any missing or mistyped node leaves result null
            // instead of throwing. Only the visuElem argument itself must be non-null.
            IStructuredTypeNode result = null;
            IVisualElemMember columns = visuElem.GetVisualElemMember("Columns");
            IStructuredTypeNode nodeColumns = null;
            ITypeNode nodeColumnsChild = null;
            IDynamicArrayNode nodeColumnsChildDynAry = null;

            // 1st level: Retrieve node "Columns" for 1st virtual column - this child is a structured type node itself
            if (columns != null && columns.Value != null && columns.Value is IStructuredTypeNode)
            {
                nodeColumns = (IStructuredTypeNode)columns.Value;

                // 2nd level: Retrieve first child of last structured type node - its first child is a node for next virtual column
                if (nodeColumns.ChildCount > 0)
                {
                    nodeColumnsChild = nodeColumns.GetChild(0);
                }

                // 3rd level: Retrieve node of dynamic array of TableCellsColumn
                if (nodeColumnsChild != null && nodeColumnsChild is IDynamicArrayNode)
                {
                    nodeColumnsChildDynAry = (IDynamicArrayNode)nodeColumnsChild;
                }
            }

            // 4th level: Retrieve column structured type node
            if (nodeColumnsChildDynAry != null)
            {
                int iChildsCount = nodeColumnsChildDynAry.ChildCount;
                // A negative iColumnIndex passes this check and reaches GetChild, so callers must
                // pass an index of zero or more.
                if (iColumnIndex < iChildsCount)
                {
                    nodeColumnsChild = nodeColumnsChildDynAry.GetChild(iColumnIndex);
                    if (nodeColumnsChild != null && nodeColumnsChild is IStructuredTypeNode)
                    {
                        result = (IStructuredTypeNode)nodeColumnsChild;
                    }
                }
            }
            return result;
        }
        #endregion


        #region get columns data variable code

        /// <summary>Retrieve the column's data variable at the specified virtual column and real column number</summary>
        /// <param name="iColumn">The virtual column index. Used at <c>INDEX</c> case. Differs from <paramref name="i"/>  if there are hidden columns.</param>
        /// <param name="i">The code generation index of the real column</param>
        /// <param name="visuElem">The visu element on which the column instances exist</param>
        /// <returns>The variable name</returns>
        internal static string GetColumnDataVariable(
            int iColumn, 
            int i, 
            IVisualElem visuElem)
        {
            // Null is returned whenever the node chain Columns, first child, dynamic array, column
            // entry, and both data nodes is incomplete.
            string result = null;
            // 1st get column's 'Columns'
            ITypeNode nodeColumns = visuElem.GetVisualElemMember("Columns").Value as ITypeNode;
            ITypeNode nodeCells = null;
            ITypeNode nodeColumn = null;
            ITypeNode nodeColumnData = null;
            bool bTemplateSelected = false;

            if (nodeColumns == null || nodeColumns.ChildCount <= 0)
            {
                return result;
            }
            nodeColumns = nodeColumns.GetChild(0);
            if (!(nodeColumns is IDynamicArrayNode))
            {
                return result;
            }

            // test: nodeColumns is the sub-node array
            IDynamicArrayNode nodeSubcolumns = nodeColumns as IDynamicArrayNode;
            // An iColumn of ChildCount or more returns null. A negative iColumn is not caught
            // here.
            if (nodeSubcolumns == null || nodeSubcolumns.ChildCount <= iColumn)
            {
                return result;
            }
            nodeColumn = nodeSubcolumns.GetChild(iColumn);
            nodeCells = FindNodeByAttribute(nodeColumn, "TemplateSelectionNode");
            nodeColumnData = FindNodeByAttribute(nodeColumn, "ColumnVariable");
            ITypeNode nodeColumnDataOld = FindNodeByPathSuffix(nodeColumn, "m_pTextChanges..pVarText");
            // Both candidate data nodes must exist even though only one is used below. If either
            // is missing the column yields no variable.
            if (nodeColumnDataOld == null || nodeColumnData == null)
            {
                return result;
            }
            IBasicTypeNode nodeTemplateSelected = nodeCells as IBasicTypeNode;
            if (nodeTemplateSelected != null && nodeTemplateSelected.Value is bool)
            {
                bTemplateSelected = (bool)nodeTemplateSelected.Value;
            }

            // When the template flag is true the text-change path is used; otherwise the node
            // tagged "ColumnVariable" is used. A missing or non-bool flag counts as false.
            nodeColumns = bTemplateSelected ? nodeColumnDataOld : nodeColumnData;
            if (!(nodeColumns is IBasicTypeNode))
            {
                return result;
            }

            // final check on node
            result = GetColumnDataVariable_FinalCheckOfNode(nodeColumns, i);
            return result;
        }



        /// <summary>
        /// Retrieve the dynamic table column's data variable and add it as cell data update statement.
        /// </summary>
        /// <remarks>
        /// If the column data infos hold a source position, the statement is prefixed with it.
        /// </remarks>
        /// 
        /// <param name="tableComplexElementDelegate">A table delegate; method <c>ReplaceTokenInString</c> is used</param>
        /// <param name="columnDataInfos">Column data infos struct</param>
        /// <param name="cellDataUpdateStatements">List receiving the cell data update statement; may be null</param>
        /// <param name="tnComboboxDataArray">The combobox data array whose id is set at the source position; may be null</param>
        /// <returns>The variable name</returns>
        ///<remarks><seealso cref="ColumnDataInfos"/></remarks>
        internal static string GetColumnDataVariable(
            ColumnDataInfos columnDataInfos,
            ITableComplexElementDelegate tableComplexElementDelegate,  
            ITypeNode tnComboboxDataArray,  
            List<string> cellDataUpdateStatements)
        {
            // The result keeps its raw form in resultAsInitialised, so the INDEX check below still
            // sees the bare datasource after the position prefix is added.
            string result = GetColumnDataVariable(
                columnDataInfos.iColumn, 
                columnDataInfos.iRealColumn, 
                columnDataInfos.VisuElem);

            string resultAsInitialised = result;
            if (result != null)
            {
                if (columnDataInfos.SourcePosition != null)
                {
                    if (tnComboboxDataArray != null)
                    {
                        columnDataInfos.SourcePosition.SetTypeNodeId(tnComboboxDataArray.IdNumber);
                    }
                    // The "{p n}" prefix goes onto both the stored statement and the returned
                    // string. For position 42 and variable "x" the result becomes "{p 42}x".
                    result = string.Format("{{p {0}}}", columnDataInfos.SourcePosition.Position) + result;
                }

                // The statement list receives the value before the INDEX and ROWCONST tokens are
                // replaced, so the list keeps the placeholder form.
                if (cellDataUpdateStatements != null)
                {
                    cellDataUpdateStatements.Add(result);
                }

                if (CompilerVersions.GE_V33_1_10)
                {
                    /* v35-6: if the column datasource is 'INDEX' place row title here */
                    if (CompilerVersions.GE_V35_6 && "INDEX".Equals(resultAsInitialised))
                    {
                        // Under this branch an INDEX datasource returns the row-header text
                        // element, for example "mTempElemsTextRowHeaderText[3]". It skips the
                        // source-position prefix and the token replacement.
                        return string.Format(
                            "{0}[{1}]", 
                            nameof(VisuTable.mTempElemsTextRowHeaderText), 
                            columnDataInfos.iRowIndexForIndexPlaceholder);
                    }

                    result = tableComplexElementDelegate.ReplaceTokenInString(result, StatementQueue.INDEX_SUBSTRING, columnDataInfos.expRowIndex);
                    result = tableComplexElementDelegate.ReplaceTokenInString(result, StatementQueue.ROWCONST_SUBSTRING, columnDataInfos.expRowIndex);
                }
                else
                {
                    // v33: append expression bit after "[INDEX]"
                    StringBuilder replaceIndex = new StringBuilder();
                    replaceIndex.Append(columnDataInfos.expRowIndex).Append("]");
                    // Only "INDEX]" is replaced, keeping the opening bracket. With expRowIndex
                    // "i+1", "column_var_2[INDEX]" becomes "column_var_2[i+1]", while a bare INDEX
                    // without a bracket is left as is.
                    result = result.Replace(StatementQueue.INDEX_SUBSTRING + "]", replaceIndex.ToString());
                    result = result.Replace(StatementQueue.ROWCONST_SUBSTRING, columnDataInfos.expRowIndex);
                }
            }

            return result;
        }

        /// <summary>Retrieve the dynamic table column's data info regarding a visu element's column node by performing final checks</summary>
        /// 
        /// <param name="typeNode">The node to evaluate</param>
        /// <param name="i">index of real column e.g. mYTemp[<paramref name="i"/>] used for variable retrieval</param>
        /// <returns>The column node's data variable at the node and the specified column. Might be null if there's no data variable at all</returns>
        internal static string GetColumnDataVariable_FinalCheckOfNode(ITypeNode typeNode, int i)
        {
            string result = null;
            // typeNode must be an IBasicTypeNode; any other type makes nodeColumnData null, and
            // the next line throws.
            IBasicTypeNode nodeColumnData = typeNode as IBasicTypeNode;

            if (nodeColumnData.Value == null)
            {
                return result;
            }

            // A string value is returned as is, and may be the literal "INDEX" that the caller
            // checks for.
            if (nodeColumnData.Value is String)
            {
                result = (string)nodeColumnData.Value;
            }
            else
            {
                if (CompilerVersions.GE_V35_17 && nodeColumnData.Value is ITextListEnumerationInfo)
                {
                    // enumeration, variable has to be initialised everytime it's assigned by configuration
                    result = ((ITextListEnumerationInfo)nodeColumnData.Value).Name; // [6621]    
                }
                else if (nodeColumnData.Value is IVariableWithConversion)
                {
                    // A variable with conversion maps to a generated array per real column. For i
                    // = 2 this gives "column_var_2[INDEX]"; INDEX is replaced later by the row
                    // expression.
                    result = string.Format("column_var_{0}[INDEX]", i);
                }
            }

            // For these versions a null or empty result never reaches the caller; the empty-string
            // variable is used instead. For older versions null or empty passes through.
            if (CompilerVersions.GE_V35_7_20 && string.IsNullOrEmpty(result))
            {
                // [ID 3.6.187: VISU: Generated source code for dyn. tables and empty Table Cells column datasources]
                // prevent generation of empty var initialisation statements at table control using the column content as datasource:
                result = nameof(VisuTable.msEmptyStringVar);
            }

            return result;
        }
        #endregion



        #region determine certain node states

        /// <summary>Determine if a variable is used by a node</summary>
        /// 
        /// <param name="node">A node to analyze</param>
        /// <param name="sVariable">The variable to lookup within the node</param>
        /// <returns>True if the variable is used else false</returns>
        internal static bool IsVariableUsed(ITypeNode node, string sVariable)
        {
            bool bResult = false;
            
            // The match is a substring test on the full path, so a variable name that is part of a
            // longer name also counts. A matching node counts as used only when it holds a
            // non-null value.
            if (node.CompletePath.IndexOf(sVariable) >= 0 && node is IBasicTypeNode)
            {
                bResult = ((IBasicTypeNode)node).Value != null;
            }
            if (!bResult)
            {
                int iChildCount = node.ChildCount;
                int idx = 0;
                ITypeNode child = null;
                // Search continues into children even when this node matched the path but had a
                // null value.
                while (!bResult && idx < iChildCount)
                {
                    child = node.GetChild(idx);
                    if (child != null)
                    {
                        bResult = IsVariableUsed(child, sVariable);
                    }
                    if (!bResult)
                    {
                        idx++;
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// <para>v3.5.7.0: template *or* enumeration/textlist variable assignment selected; node attributes <c>TemplateSelectionNode</c>
        /// and <c>TextListEnumName</c> determine the situation</para>
        /// </summary>
        /// <param name="columnNode">The analysed column node</param>
        /// <returns>True if the template's basic node has the value true, else false</returns>
        internal static bool IsTemplateSelectedOrEnumTextlistVar(IStructuredTypeNode columnNode)
        {
            bool result = false;
            IBasicTypeNode nodeNeedsTemplateUsage = FindNodeByAttribute(columnNode, "TemplateSelectionNode") as IBasicTypeNode;

            if (nodeNeedsTemplateUsage != null && nodeNeedsTemplateUsage.Value is bool)
            {
                bool templateVarOrTextlistEnum = (bool)nodeNeedsTemplateUsage.Value;

                // A text-list enumeration name forces true, but only when a bool template flag
                // node exists. Without that node the result is false either way.
                if (IsTextListEnumerationVariable(columnNode))
                {
                    result = true;
                }
                else
                {
                    result = templateVarOrTextlistEnum;
                }
            }
            return result;
        }

        /// <summary>Determine if a column node's data variable is a text list enumeration variable</summary>
        /// 
        /// <param name="columnNode">The analysed column node</param>
        /// <returns>True if the column node's data variable is a textlist enumeration variable, else false</returns>
        internal static bool IsTextListEnumerationVariable(IStructuredTypeNode columnNode)
        {
            bool result = false;
            IBasicTypeNode nodeIsEnumeration = FindNodeByAttribute(columnNode, "TextListEnumName") as IBasicTypeNode;

            if (nodeIsEnumeration != null)
            {
                string textListEnumName = nodeIsEnumeration.Value as string;

                // An empty name does not count as an enumeration.
                if (textListEnumName != null && !string.IsNullOrEmpty(textListEnumName))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>Determine if a column node is selected or not</summary>
        /// 
        /// <param name="columnNode">The column node</param>
        /// <returns>True if the column node is selected, else false</returns>
        internal static bool IsColumnNodeSelected(IStructuredTypeNode columnNode)
        {
            ITypeNode nodeAssignDest = null;
            IBasicTypeNode bnColumnSelected = null;
            bool bSelected = false;
            bool bDefault = false;

            // ConfigurationDefault is compared as "true" case-insensitively. It only takes effect
            // when the AssignDest node exists but holds no value.
            if (((ITypeNode)columnNode).Attributes.HasAttribute("ConfigurationDefault"))
            {
                bDefault = "true".Equals(((ITypeNode)columnNode).Attributes.GetAttributeValue("ConfigurationDefault").ToLowerInvariant());
            }

            nodeAssignDest = FindNodeByAttribute(columnNode, "AssignDest");
            if (nodeAssignDest != null && nodeAssignDest is IBasicTypeNode)
            {
                bnColumnSelected = (IBasicTypeNode)nodeAssignDest;
                if (bnColumnSelected.Value == null)
                {
                    // A missing AssignDest node, or a value that is not a bool, gives false, not
                    // the default.
                    bSelected = bDefault;
                }
                else if (bnColumnSelected.Value is Boolean)
                {
                    bSelected = (Boolean)bnColumnSelected.Value;
                }
            }
            return bSelected;
        }
        #endregion

        /// <summary>Data describing a column cell for which the data variable is retrieved</summary>
        internal struct ColumnDataInfos
        {
            internal ColumnDataInfos(int iColumnInfo, int iRealColumInfo, string expRowIndexInfo, int iRowIndexForIndexPlaceholderInfo, IVisualElem visuElemInfo, VisualSourcePosition positionInfo)
            {
                iColumn = iColumnInfo;
                iRealColumn = iRealColumInfo;
                expRowIndex = expRowIndexInfo;
                iRowIndexForIndexPlaceholder = iRowIndexForIndexPlaceholderInfo;
                VisuElem = visuElemInfo;
                SourcePosition = positionInfo;
            }

            /// <summary>The virtual column index</summary>
            public int iColumn { get; }

            /// <summary>The code generation index of the real column</summary>
            public int iRealColumn { get; }

            /// <summary>The row index expression</summary>
            public string expRowIndex { get; }

            /// <summary>The row index used if the column datasource is <c>INDEX</c></summary>
            public int iRowIndexForIndexPlaceholder { get; }

            /// <summary>The visu element holding the columns</summary>
            public IVisualElem VisuElem { get; }

            /// <summary>The source position prefixed to the statement; may be null</summary>
            public VisualSourcePosition SourcePosition { get; }
        }
    }


    /// <summary>
    /// Mappings of the dynamic variable structures to their generated variables and data types (defined in MAPPINGS).
    /// Also builds the array of template variables that are omitted when scanning the generated st code.
    /// </summary>
    internal sealed class VariableInitializationMapping
    {
        /// <summary>Array of the known variable mappings</summary>
        internal static VariableInitializationMapping[] MAPPINGS;
        
        /// <summary>Own array of omittable variables used to prevent template variables being registered as usable too</summary>
        internal static string[] OMITTABLE_VARIABLES;

        /// <summary>The variable in the generated source code</summary>
        private string _variableST;

        /// <summary>The generated variable</summary>
        private string _variableGenerated;

        private string _dataType;

        /// <summary>
        /// The static constructor builds the tables once and subscribes for rebuilds. Both arrays
        /// are replaced whole on each library identifier change, not updated in place.
        /// </summary>
        static VariableInitializationMapping()
        {
            LibraryIdentifiersFactory.LibraryIdentifersChanged += OnLibraryIdentifiersChanged;
            FillMapping();
        }

        private static void OnLibraryIdentifiersChanged(object sender, EventArgs e)
        {
            FillMapping();
        }

        private static void FillMapping()
        {
            ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers(null);

            Debug.Assert(idents != null);

            AllVariableInitializationMappings allVariableInitializationMappings = new AllVariableInitializationMappings(idents);

            MAPPINGS = new VariableInitializationMapping[]
            {
                allVariableInitializationMappings.DynamicColors,
                allVariableInitializationMappings.DynamicFonts,
                allVariableInitializationMappings.DynamicLook,
                allVariableInitializationMappings.DynamicState,
                allVariableInitializationMappings.DynamicTextList,
                allVariableInitializationMappings.DynamicText,
                allVariableInitializationMappings.DynamicTooltip,
                allVariableInitializationMappings.DynamicDeactivateInput
            };

            // Layout: one "Template.<variable>" entry per mapping in MAPPINGS order, then two
            // tooltip cell entries. With 8 mappings the size is 10, and indexes 8 and 9 hold cells
            // 0 and 1.
            OMITTABLE_VARIABLES = new string[MAPPINGS.Length + 2];      // two additional entries for the tooltip cells

            StringBuilder sb = null;
            int x = 0;

            for (x = 0; x < MAPPINGS.Length; x++)
            {
                sb = new StringBuilder();
                sb.Append("Template.").Append(MAPPINGS[x]._variableST);
                OMITTABLE_VARIABLES[x] = sb.ToString();
            }

            // x equals MAPPINGS.Length after the first loop, so the tooltip entries land directly
            // after the template entries.
            for (int i = 0; i <= 1; i++)
            {
                sb = new StringBuilder();
                sb.Append($"{nameof(ToolTipDataCell.m_arrCells)}..[{i}].");
                sb.Append(allVariableInitializationMappings.DynamicTooltip._variableST);
                OMITTABLE_VARIABLES[x + i] = sb.ToString();
            }
        }

        private VariableInitializationMapping(string sVariableST, string sVariableGenerated, string sDataType)
        {
            this._variableST = sVariableST;
            this._variableGenerated = sVariableGenerated;
            this._dataType = sDataType;
        }

        internal string variableST
        {
            get
            {
                return this._variableST;
            }
        }

        internal string variableGenerated
        {
            get
            {
                return this._variableGenerated;
            }
        }

        internal string dataType
        {
            get
            {
                return this._dataType;
            }
        }

        /// <summary>
        /// Private helper class used to initialize the VariableInitializationMapping.MAPPINGS array
        /// </summary>
        private class AllVariableInitializationMappings
        {
            private VariableInitializationMapping _dynamicColors;
            private VariableInitializationMapping _dynamicFonts;
            private VariableInitializationMapping _dynamicLook;
            private VariableInitializationMapping _dynamicState;
            private VariableInitializationMapping _dynamicTextList;
            private VariableInitializationMapping _dynamicText;
            private VariableInitializationMapping _dynamicTooltip;
            private VariableInitializationMapping _dynamicDeactivateInput;

            public AllVariableInitializationMappings(ILibraryIdentifiers idents)
            {
                Debug.Assert(idents != null);

                this._dynamicColors = new VariableInitializationMapping(nameof(Visu_3.m_pColorVariables), "mTempAnalyzeColorVars",
                    idents.AnimationIdentifiers.VisuFbAnalyzeColorVars);
                this._dynamicFonts = new VariableInitializationMapping(nameof(Visu_3.m_pTextPropChanges), "mTempAnalyzeTextPropertyVars",
                    idents.AnimationIdentifiers.VisuFbAnalyzeTextPropertyVars);
                this._dynamicLook = new VariableInitializationMapping(nameof(Visu_3.m_pLookVariables), "mTempAnalyzeLookVars",
                    idents.AnimationIdentifiers.VisuFbAnalyzeLookVars);
                this._dynamicState = new VariableInitializationMapping(nameof(Visu_3.m_pStateVariables), "mTempAnalyzeStateVars",
                    idents.AnimationIdentifiers.VisuFbAnalyzeStateVars);
                this._dynamicTextList = new VariableInitializationMapping(nameof(Visu_3.m_pDynamicText), "mTempStructDynamicTexts",
                    idents.VisuStructDynamicTexts);
                this._dynamicText = new VariableInitializationMapping(nameof(Visu_3.m_pTextChanges), "mTempAnalyzeTextVar",
                    idents.AnimationIdentifiers.VisuFbAnalyzeTextVars);
                this._dynamicTooltip = new VariableInitializationMapping(nameof(Visu_3.m_pInputHandler), "mTempInputHandler",
                    "Visu TODO @@ OFFEN");
                // Shares its source variable with DynamicState but writes a separate generated
                // variable, so both map the same state structure.
                this._dynamicDeactivateInput = new VariableInitializationMapping(nameof(Visu_3.m_pStateVariables), "mTempAnalyzeStateVarsInp",
                    idents.AnimationIdentifiers.VisuFbAnalyzeStateVars);

            }
            public VariableInitializationMapping DynamicColors
            {
                get { return _dynamicColors; }
            }
            public VariableInitializationMapping DynamicFonts
            {
                get { return _dynamicFonts; }
            }
            public VariableInitializationMapping DynamicLook
            {
                get { return _dynamicLook; }
            }
            public VariableInitializationMapping DynamicState
            {
                get { return _dynamicState; }
            }
            public VariableInitializationMapping DynamicTextList
            {
                get { return _dynamicTextList; }
            }
            public VariableInitializationMapping DynamicText
            {
                get { return _dynamicText; }
            }
            public VariableInitializationMapping DynamicTooltip
            {
                get { return _dynamicTooltip; }
            }
            public VariableInitializationMapping DynamicDeactivateInput
            {
                get { return _dynamicDeactivateInput; }
            }
        }
    }
}

/*
 * Derives row counts, column counts and row-count expressions for a table visual element from the
 * members of the element passed to Initialize, which must be called before anything else. Column
 * data comes from the Columns member tree: its first child is an array of column structures. A
 * column's selection is read from its AssignDest node, and the static row count from a RowCount
 * child of the first column. The class also replaces INDEX tokens in online expressions for each
 * row, finds column template nodes, collects template assignments, and forwards variable type
 * lookups to DataVariableEvaluator.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem.Table.TableModel;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisuGenerated;
using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;

namespace PELTELOR.ElreVia.VisualElem.Table
{
    [TypeGuid("{7BCF1132-711F-4482-B2EE-8362AFE0CA49}")]
    public sealed class TableComplexElementDelegate : ITableComplexElementDelegate6
    {
        #region Member

        /// <summary>
        /// Selects which columns CalculateColumnCount counts; GetColumnCount passes SELECTED.
        /// </summary>
        private enum ColumnFilter
        {
            ALL,
            SELECTED,
            DESELECTED
        }

        #endregion

        #region Constants and Fields

        /// <summary>
        /// Every property and method reads from this element; it is null until Initialize runs, so
        /// any earlier call throws.
        /// </summary>
        private IVisualElem _visuElem;

        #endregion

        #region Properties
        /// <summary>
        /// Prefers the FirstRowIndexExpression member text; otherwise it formats the FirstRowIndex
        /// integer member (default 0), so the result is never empty.
        /// </summary>
        public string FirstRowIndexExpression
        {
            get
            {
                string stExpression = GetVisualElemMemberExpression("FirstRowIndexExpression");
                if (!string.IsNullOrEmpty(stExpression))
                {
                    return stExpression;
                }

                return GetVisualElemMemberIntValue("FirstRowIndex", 0).ToString();
            }
        }

        /// <summary>
        /// Without a RowCountExpression, returns GetVisibleRowCount as text. With one, a
        /// ComboBoxTable returns m_iVisibleRows + 1 (default 5 gives "6") and ignores the
        /// expression. Other tables return MIN(rowsThatFit,expression); for example, height 200,
        /// RowHeight 20 and a shown header give (180/20)+1 = 10, so the result is MIN(10,expr).
        /// </summary>
        public string VisibleRowCountExpression
        {
            get
            {
                string stRowCountExpression = GetVisualElemMemberExpression("RowCountExpression");
                if (string.IsNullOrEmpty(stRowCountExpression))
                {
                    return GetVisibleRowCount().ToString();
                }

                if (_visuElem.ElementName == "ComboBoxTable")
                {
                    string nRowCount =
                        (GetVisualElemMemberIntValue("m_iVisibleRows", 5) + 1).ToString();
                    return nRowCount;
                }

                int iRowHeight = GetVisualElemMemberIntValue("RowHeight", 20);
                int iTableHeight = GetVisualElemMemberIntValue("m_StaticPosition.iHeight", 1);
                // A shown header takes up one row height, so it is subtracted before counting the
                // rows that fit.
                if (IsShowColumnHeader())
                {
                    iTableHeight -= iRowHeight;
                }

                // Integer division truncates, and the +1 counts a partly visible row; height 190
                // with RowHeight 20 gives 9+1 = 10.
                string stVisibleRowsByElementProperty = ((iTableHeight / iRowHeight) + 1).ToString();
                string stExpression = string.Format("MIN({0},{1})", stVisibleRowsByElementProperty, stRowCountExpression);
                return stExpression;
            }
        }

        /// <summary>
        /// Uses the same height arithmetic as VisibleRowCountExpression, but returns a number and
        /// ignores any row-count expression; a ComboBoxTable uses m_iVisibleRows + 1 instead.
        /// </summary>
        public int MaxVisibleRowCount
        {
            get
            {
                 if (_visuElem.ElementName == "ComboBoxTable")
                {
                    return GetVisualElemMemberIntValue("m_iVisibleRows", 5) + 1;
                }

                int iRowHeight = GetVisualElemMemberIntValue("RowHeight", 20);
                int iTableHeight = GetVisualElemMemberIntValue("m_StaticPosition.iHeight", 1);

                if (IsShowColumnHeader())
                {
                    iTableHeight -= iRowHeight;
                }

                return (iTableHeight / iRowHeight) + 1;
            }
        }

        /// <summary>
        /// Returns the RowCountExpression text when it is set, otherwise the static row count from
        /// GetRowCount as a literal, which is "0" when none is found.
        /// </summary>
        public string TotalRowCountExpression
        {
            get
            {
                string stRowCountExpression = GetVisualElemMemberExpression("RowCountExpression");
                if (!string.IsNullOrEmpty(stRowCountExpression))
                {
                    return stRowCountExpression;
                }

                int iRowCount = GetRowCount();

                return iRowCount.ToString();
            }
        }
        /// <summary>
        /// Returns null when the member is missing or its value is not a string; callers treat this
        /// like an empty expression.
        /// </summary>
        private string GetVisualElemMemberExpression(string sMember)
        {
            return _visuElem.GetVisualElemMember(sMember)?.Value as string;
        }

        /// <summary>
        /// Returns -1 unless the element is a ComboBoxTable whose m_iVisibleRows value is present
        /// and is neither a short, an int nor integer text. In that case it returns the smaller of
        /// m_iMaxVisibleRows (default 5) and the static row count; for example, max 5 and row count
        /// 3 give 3.
        /// </summary>
        public int MaxVisibleRowsByElementProperty
        {
            get
            {
                if (_visuElem.ElementName != "ComboBoxTable")
                {
                    return -1;
                }

                IVisualElemMember maxVisibleRowStringValue = _visuElem.GetVisualElemMember("m_iVisibleRows");
                if (maxVisibleRowStringValue?.Value != null)
                {
                    switch (maxVisibleRowStringValue.Value)
                    {
                        case short _:
                        case int _:
                            return -1;

                        case string stString:

                            // Integer text counts as a plain number, so it is handled the same way
                            // as short and int.
                            if (int.TryParse(stString, out _))
                            {
                                return -1;
                            }

                            break;
                    }
                }
                else
                {
                    return -1;
                }

                int iComboVisibleRows = GetVisualElemMemberIntValue("m_iMaxVisibleRows", 5);
                int iRowCount = GetRowCount();
                return iRowCount >= iComboVisibleRows ? iComboVisibleRows : iRowCount;
            }
        }

        #endregion

        #region ITableComplexElementDelegate

        /// <summary>
        /// Only stores the element; every later read goes back to it, so changes made to the
        /// element afterwards are picked up.
        /// </summary>
        public void Initialize(IVisualElem visualElem)
        {
            _visuElem = visualElem;
        }

        public int GetColumnCount()
        {
            return CalculateColumnCount(ColumnFilter.SELECTED);
        }

        public int GetVisibleRowCount()
        {
            // The version check decides whether a ComboBoxTable's visible rows come from its own
            // property or from the data.
            Version nCurrentVisuVersionSupported = Utilities.GetCurrentVisuElemsVersion();

            if (nCurrentVisuVersionSupported >= new Version(3,5,5,0) && _visuElem.ElementName == "ComboBoxTable")
            {
                return GetVisualElemMemberIntValue("m_iVisibleRows", 5) + 1;
            }

            return Math.Min(MaxVisibleRowCount, GetRowCount());
        }

        /// <summary>
        /// Searches the column subtree, including the column node itself, for the first node with a
        /// ColumnTemplate attribute. Returns null when there is no such node or the node found is
        /// not structured.
        /// </summary>
        public IStructuredTypeNode GetTemplateNode(ITypeNode columnNode)
        {
            IStructuredTypeNode templateNode = null;
            ITypeNode foundColumnTemplateAttributeNode = FindNodeByAttribute(columnNode, "ColumnTemplate");
            if (foundColumnTemplateAttributeNode != null && foundColumnTemplateAttributeNode is IStructuredTypeNode)
            {
                templateNode = (IStructuredTypeNode)foundColumnTemplateAttributeNode;
            }

            return templateNode;
        }

        public long CalculateCRCId(string stPath)
        {
            return Utilities.CalculateCrc32(stPath);
        }

        /// <summary>
        /// Scans the column array from index 0 and returns the first index greater than
        /// iCurSelectedColumnIndex whose column is selected. With selected columns 0, 2 and 3,
        /// current 0 gives 2, while current 3 gives the column count. A missing array gives 0.
        /// </summary>
        public int GetNextSelectedColumnIndex(int iCurSelectedColumnIndex)
        {
            IVisualElemMember columnsMember = _visuElem.GetVisualElemMember("Columns");
            IStructuredTypeNode columnsNode = null;
            ITypeNode childNode = null;
            IDynamicArrayNode columnArrayNode = null;

            // look for the Column member array
            if (columnsMember != null && columnsMember.Value != null && columnsMember.Value is IStructuredTypeNode)
            {
                columnsNode = (IStructuredTypeNode)columnsMember.Value;
                if (columnsNode.ChildCount > 0)
                {
                    childNode = columnsNode.GetChild(0);        // the first child node
                }

                if (childNode != null && childNode is IDynamicArrayNode)
                {
                    columnArrayNode = (IDynamicArrayNode)childNode;
                }
            }

            int iColInd = 0;

            // detect next column that is assigned (visible)
            if (columnArrayNode != null)
            {
                int iColumnCount = columnArrayNode.ChildCount;
                bool bNext = false;

                while (!bNext && iColInd < iColumnCount)
                {
                    childNode = columnArrayNode.GetChild(iColInd);
                    if (childNode != null && childNode is IStructuredTypeNode)
                    {
                        columnsNode = (IStructuredTypeNode)childNode;
                        // Columns at or before the current index are skipped even when selected;
                        // only a later selected column stops the loop.
                        bNext = iColInd > iCurSelectedColumnIndex && IsColumnNodeSelected(columnsNode);
                    }

                    if (!bNext)
                    {
                        iColInd++;
                    }
                }
            }

            return iColInd;
        }

        /// <summary>
        /// Accepts short, int or integer text. A value of any other type keeps the default, because
        /// the as-cast yields null and no parse is attempted.
        /// </summary>
        public int GetVisualElemMemberIntValue(string sMember, int iDefaultValue)
        {
            int iRtnValue = iDefaultValue;
            IVisualElemMember visuElemMember = _visuElem.GetVisualElemMember(sMember);
            if (visuElemMember != null && visuElemMember.Value != null)
            {
                if (visuElemMember.Value is short)
                {
                    iRtnValue = (short)visuElemMember.Value;
                }
                else if (visuElemMember.Value is int)
                {
                    iRtnValue = (int)visuElemMember.Value;
                }
                else
                {
                    string stOrgValue = visuElemMember.Value as string;
                    if (stOrgValue != null && int.TryParse(stOrgValue, out iRtnValue) == false)
                    {
                        // TryParse sets the out value to 0 on failure, so the default has to be
                        // restored here.
                        iRtnValue = iDefaultValue;
                    }
                }
            }

            return iRtnValue;
        }

        public bool ContainsTokenInString(string stOrg, string stToken)
        {
            // Passes no visual object; the three-argument overload does not use it.
            return ContainsTokenInString(stOrg, stToken, null);
        }

        public string ReplaceTokenInString(string stOrg, string stToReplace, string stReplacement
        )
        {
            return APEnvironment.TokenBasedReplacer.ReplaceTokenInString(stOrg, stToReplace, stReplacement
                );
        }

        #endregion

        #region private

        /// <summary>
        /// Returns true only for a ShowColumnHeader member holding boolean true; a missing member
        /// or a value of another type counts as no header.
        /// </summary>
        private bool IsShowColumnHeader()
        {
            bool bShowColumnHeader = false;

            IVisualElemMember visuElemMember = _visuElem.GetVisualElemMember("ShowColumnHeader");
            if (visuElemMember != null && visuElemMember.Value is bool)
            {
                bShowColumnHeader = (bool)visuElemMember.Value;
            }

            return bShowColumnHeader;
        }

        /// <summary>
        /// Follows the path Columns, then its first child (the column array), then the first
        /// column, then that column's first child with a RowCount attribute. The value is used only
        /// when it is stored as a short; any other type or a broken path gives 0.
        /// </summary>
        private int GetRowCount()
        {
            int iRowCount = 0;

            ITypeNode typeNode = _visuElem.GetVisualElemMember("Columns").Value as ITypeNode;
            if (typeNode != null && typeNode.ChildCount > 0)
            {
                typeNode = typeNode.GetChild(0);
                if (typeNode != null && typeNode is IDynamicArrayNode)
                {
                    IDynamicArrayNode columnDynArryNode = typeNode as IDynamicArrayNode;
                    if (columnDynArryNode != null && columnDynArryNode.ChildCount > 0)
                    {
                        typeNode = columnDynArryNode.GetChild(0);
                        if (typeNode != null && typeNode is IStructuredTypeNode)
                        {
                            IStructuredTypeNode columnNode = typeNode as IStructuredTypeNode;
                            bool bFound = false;

                            int iChildIndex = 0;
                            int iNodeCount = columnNode.ChildCount;
                            while (!bFound && iChildIndex < iNodeCount)
                            {
                                typeNode = columnNode.GetChild(iChildIndex);
                                if (typeNode != null && typeNode.Attributes.HasAttribute("RowCount"))
                                {
                                    bFound = true;
                                }
                                else
                                {
                                    ++iChildIndex;
                                }
                            }

                            if (bFound && typeNode is IBasicTypeNode)
                            {
                                IBasicTypeNode rowCountNode = typeNode as IBasicTypeNode;
                                if (rowCountNode.Value != null)
                                {
                                    if (rowCountNode.Value is short)
                                    {
                                        iRowCount = (short)rowCountNode.Value;
                                    }
                                }
                            }
                        }
                    }
                }
            }


            return iRowCount;
        }

        /// <summary>
        /// Counts the structured children of the column array, which is the first child of Columns,
        /// and skips other child nodes. Returns 0 when Columns is missing or has no children.
        /// </summary>
        private int CalculateColumnCount(ColumnFilter filter)
        {
            ITypeNode typeNode = _visuElem.GetVisualElemMember("Columns")?.Value as ITypeNode;

            if (typeNode == null || typeNode.ChildCount <= 0)
            {
                return 0;
            }

            return typeNode.GetChild(0).OfType<IStructuredTypeNode>().Count(childNode =>
            {
                if (filter == ColumnFilter.ALL)
                {
                    return true;
                }

                if ((filter == ColumnFilter.SELECTED && IsColumnNodeSelected(childNode)) ||
                    (filter == ColumnFilter.DESELECTED && !IsColumnNodeSelected(childNode)))
                {
                    return true;
                }

                return false;
            });
        }

        /// <summary>
        /// Selection comes only from the column's AssignDest node: a boolean value is used as it
        /// is, and a null value falls back to the ConfigurationDefault attribute. A missing
        /// AssignDest basic node, or a non-boolean value, leaves the column unselected.
        /// </summary>
        private bool IsColumnNodeSelected(IStructuredTypeNode columnNode)
        {
            ITypeNode assignAttrNode = null;
            IBasicTypeNode assignDestNode = null;
            bool bVisibleValue = false, bConfigValue = false;

            // Ticket #46191: AssignDest: String to boolean conversion
            if (columnNode.Attributes.HasAttribute("ConfigurationDefault"))
            {
                // The attribute is text and is compared after lowercasing, so "True" and "TRUE"
                // both count as true.
                bConfigValue = "true".Equals(columnNode.Attributes.GetAttributeValue("ConfigurationDefault").ToLowerInvariant());
            }

            assignAttrNode = FindNodeByAttribute(columnNode, "AssignDest");

            if (assignAttrNode != null && assignAttrNode is IBasicTypeNode)
            {
                assignDestNode = (IBasicTypeNode)assignAttrNode;

                if (assignDestNode.Value == null)
                {
                    bVisibleValue = bConfigValue; // default value of visu: base it on configuration default attribute value
                }
                else if (assignDestNode.Value is bool)
                {
                    bVisibleValue = (bool)assignDestNode.Value;
                }
            }

            return bVisibleValue;
        }

        /// <summary>
        /// Searches depth-first in pre-order: the node itself is tested first, then each child's
        /// whole subtree in order, stopping at the first match. Null children are skipped.
        /// </summary>
        private ITypeNode FindNodeByAttribute(ITypeNode node, string sAttribute)
        {
            ITypeNode foundNode = null;

            if (node != null)
            {
                if (node.Attributes.HasAttribute(sAttribute))
                {
                    foundNode = node;
                }
                else
                {
                    int iChildCount = node.ChildCount;
                    int iChildIndex = 0;
                    bool bFound = false;

                    ITypeNode childNode = null;
                    while (!bFound && iChildIndex < iChildCount)
                    {
                        childNode = node.GetChild(iChildIndex);
                        if (childNode != null)
                        {
                            foundNode = FindNodeByAttribute(childNode, sAttribute);
                        }

                        if (foundNode == null)
                        {
                            ++iChildIndex;
                        }
                        else
                        {
                            bFound = true;
                        }
                    }
                }
            }

            return foundNode;
        }


        #region ITableComplexElementDelegate3 Members

        public bool IsTemplateSelected(int iColIndex)
        {
            // Builds a member path to the UseTemplate flag of column iColIndex; any value other
            // than boolean true counts as no template.
            IVisualElemMember visuElemMember = _visuElem.GetVisualElemMember("Columns.Column.[" + iColIndex + "].UseTemplate");
            return visuElemMember.Value is bool && (bool)visuElemMember.Value;
        }
        
        /// <summary>
        /// Takes the column at iColIndex from the given root and finds its template node through
        /// the passed delegate, not this instance. The collector from initParams then gathers the
        /// template's initialize and update assignments at the top-level position; initParams must
        /// be an IComplexElementCallInitializeParameters or the cast throws.
        /// </summary>
        public void CollectAssignments(ITypeNode columnRootNode, int iColIndex, out object initializeAssignments, out object updateAssignments, object initParams, ITableComplexElementDelegate tableComplexElementDelegate)
        {
            ITypeNode columnNode = columnRootNode.GetChild(iColIndex);

            //Get local template node
            ITypeNode templateNode = tableComplexElementDelegate.GetTemplateNode(columnNode);

            IComplexElementCallInitializeParameters initParameters = (IComplexElementCallInitializeParameters)initParams; 
            IAssignment[] initializeTemplateAssignments = null;
            IUpdateAssignment[] updateTemplateAssignments = null;
            initParameters.TypeNodeCollector.CollectAssignments(templateNode, initParameters.TopLevelPosition, out initializeTemplateAssignments, out updateTemplateAssignments);
            
            initializeAssignments = initializeTemplateAssignments;
            updateAssignments = updateTemplateAssignments;

        }
        #endregion

        #region ITableComplexElementDelegate2 Members

        public bool ContainsTokenInString(string stOrg, string stToken, object visualObject)
        {
            // visualObject is not used; token matching depends only on the two strings.
            return APEnvironment.TokenBasedReplacer.ContainsTokenInString(stOrg, stToken);
        }
        /// <summary>
        /// Replaces the INDEX token in the expression's variable name with the current row index;
        /// for example, a name arr[INDEX] with row "3" becomes arr[3]. Returns null when the
        /// expression is null or nothing was replaced, so a non-null result always means a change.
        /// </summary>
        public string GetResolvedIndexExpression(IOnlineVarRefCreateArguments expression, string stCurrRowIndex, object visualObject)
        {
            if (expression == null)
            {
                return null;
            }
            
            string stOrigExpression = expression.GetVariableName();

            string stNewExpressionString = ReplaceTokenInString(stOrigExpression, "INDEX", stCurrRowIndex);
            if (stOrigExpression.Equals(stNewExpressionString))
            {
                return null;
            }

            return stNewExpressionString;
        }

        /// <summary>
        /// When a replacement happened, creates a new argument object from the resolved name
        /// through the factory; otherwise it returns the original expression and sets the flag to
        /// false.
        /// </summary>
        public IOnlineVarRefCreateArguments GetResolvedIndexExpression(IOnlineVarRefCreateArguments expression, string stCurrRowIndex, IOnlineVarRefCreateArgumentsFactory onlineVarRefCreateArgumentsFactory, object visualObject, out bool bReplacementPerformed)
        { 
            var newExpression = GetResolvedIndexExpression(expression, stCurrRowIndex, visualObject);

            bReplacementPerformed = newExpression != null;

            if (bReplacementPerformed)
            {
                expression = onlineVarRefCreateArgumentsFactory.CreateInstance(newExpression);
            }

            return expression;
        }

        public bool IsGEV3_4_4_0()
        {

            // Requires the GE_V34_4 compiler flag and an active profile that implements
            // IVisualizationProfile3 with a language model version of at least 2.0; any other
            // profile gives false.
            return CompilerVersions.GE_V34_4
                   && APEnvironment.VisualProfileMgr.ActiveProfile is IVisualizationProfile3 &&
                   ((IVisualizationProfile3)APEnvironment.VisualProfileMgr.ActiveProfile).ProfileInfo2
                   .LanguageModelVersionInfo.GE(2, 0);

        }

        /// <summary>
        /// Bundles the project handle and GUIDs into a VisualizationContext and delegates to
        /// DataVariableEvaluator, which returns an empty string when no type can be determined.
        /// </summary>
        public string GetVariableDeclarationInfo(string sVariable,  int iProjectHandleVisualization,
            Guid gdVisualization, Guid gdApplication, Guid gdLanguageModelContext)
        {
            return DataVariableEvaluator.Instance.GetVariableDeclarationInfo(sVariable, new VisualizationContext(iProjectHandleVisualization, gdVisualization, gdApplication, gdLanguageModelContext));
        }

        #endregion

        #endregion
    }
}

using System;
using PELTELOR.ElreVia.Core.Compilation;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel; 

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions
{
    /// <summary>
    /// stores the infos of a cell (type node and row index)
    /// </summary>
    sealed internal class TableCellVisualElement:IVisualisationElement
    {
        private IVisualElementIEC _visualElementIEC;
        private IVisualElem _visualElem;
        private int _iRowIndex;
        private int _iTopLevelPosition;
        private IInputConfiguration _inputConfiguration;
        private ITypeNodeTree _descriptionTree;


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="visualElem">the visual element manager element</param>
        /// <param name="visualElementIEC">the visual element</param>
        /// <param name="iTopLevelPosition">the position, where the element was collected from the template</param>
        internal TableCellVisualElement(IVisualElem visualElem, IVisualElementIEC visualElementIEC, int iTopLevelPosition)
        {
            _visualElem = visualElem;
            _visualElementIEC = visualElementIEC;
            _iTopLevelPosition = iTopLevelPosition;
        }


        /// <summary>
        /// Gets/sets the cell's row index
        /// </summary>
        internal int RowIndex
        {
            get
            {
                return _iRowIndex;
            }
            set
            {
                _iRowIndex = value;
            }
        }


        #region IVisualisationElement Members


        /// <summary>
        /// Gets the visual element.
        /// </summary>
        public IVisualElementIEC VisualElementIEC
        {
            get
            {
                return _visualElementIEC;
            }
        }


        /// <summary>
        /// Gets the visual element manager element.
        /// </summary>
        public IVisualElem VisualElem
        {
            get
            {
                return _visualElem;
            }
        }
        /// <summary>
        /// Gets the position, where the element were collected from the template.
        /// </summary>
        public int TopLevelPosition
        {
            get
            {
                return _iTopLevelPosition;
            }
        }

        /// <summary>
        /// Gets the input configuration from the template node for this instance visu element.
        /// </summary>
        public IInputConfiguration InputConfiguration
        {
            get
            {
                // This is computed lazily and cached. A null result is recomputed on each access.
                if (_inputConfiguration == null)
                {
                    IVisualElem4 visualElem4 = _visualElem as IVisualElem4;
                    if (visualElem4 != null)
                    {
                        // Elements that support IVisualElem4 resolve their input configuration
                        // against this instance's description tree. Others use the element's own
                        // configuration.
                        _inputConfiguration = visualElem4.GetInputConfiguration(DescriptionTree);
                    }
                    else
                    {
                        _inputConfiguration = _visualElem.InputConfiguration;
                    }
                }
                return _inputConfiguration;
            }
        }


        /// <summary>
        /// Gets the type node tree for this instance visu element.
        /// </summary>
        internal ITypeNodeTree DescriptionTree
        {
            get
            {
                // Fetched once from the visual element. A null value is fetched again on the next
                // access.
                if (_descriptionTree == null)
                {
                    _descriptionTree = _visualElem.DescriptionTree;
                }
                return _descriptionTree;
            }
        }


        #endregion
    }


    /// <summary>
    /// TypeNode utilities.
    /// </summary>
    internal static class TypeNodeUtilities
    {
        /// <summary>
        /// Helper function for getting the columns node.
        /// </summary>
        /// <param name="visualElem">visual element</param>
        /// <param name="bSuccess">to indicate the outcome</param>
        /// <returns>the columns node</returns>
        internal static ITypeNode GetColumnsNode(IVisualElem visualElem, out bool bSuccess)
        {
            ITypeNode columnsNode = visualElem.GetVisualElemMember("Columns").Value as ITypeNode;
            // The node is only accepted when it has exactly two children: child 0 is the column
            // root and child 1 holds the column count. With any other shape, the result is null
            // and bSuccess is false.
            if(columnsNode != null && 2 != columnsNode.ChildCount)
            {
                // in case of the id. magic number should be more descriptive let the engineering display the correct id's
                columnsNode = null;
            }
            bSuccess = (columnsNode!=null);
            return columnsNode;
        }

        /// <summary>
        /// Helper function for getting the CRC id of the number column node
        /// </summary>
        /// <param name="columnsNode">columns node</param>
        /// <param name="visualElem">visual element</param>
        /// <returns>crc id number of the number column node</returns>
        internal static long  GetCountColumnsNodeCRCIdNumber (ITypeNode columnsNode, IVisualElem visualElem)
        {
            // This assumes the two-child layout checked in GetColumnsNode. Child 1 is the column
            // count node.
            return columnsNode.GetChild(1).CRCIdNumber;
        }


        /// <summary>
        /// Helper function for getting the root node of the column nodes.
        /// </summary>
        /// <param name="columnsNode">columns node</param>
        /// <returns>node of the columns</returns>
        internal static ITypeNode GetColumnRootNode (ITypeNode columnsNode)
        {
            // Child 0 holds one child per column, indexed by column index.
            return columnsNode.GetChild(0);
        }


        /// <summary>
        /// Helper function for getting the FirstRowIndex value.
        /// </summary>
        /// <param name="tableComplexElementDelegate">delegate to use</param>
        /// <param name="visualElem">the visual element to get the value from</param>
        /// <param name="scope">the current LanguageModelContext</param>
        /// <param name="iFirstRowIndex">the FirstRowIndex</param>
        /// <param name="lCrcID">CRC Id for the attribute</param>
        internal static void GetFirstRowIndex(ITableComplexElementDelegate5 tableComplexElementDelegate, IVisualElem visualElem, LanguageModelContext scope, out int iFirstRowIndex, out long lCrcID)
        {
            // Newer profiles evaluate FirstRowIndexExpression as a constant. Signed and unsigned
            // results are truncated to int. Any other literal kind falls back to the stored member
            // value, which defaults to 0.
            if (VisualizationProfileVersions.GE_V35_14)
            {
                ILiteralValue value = Common.EvaluateConstantExpression(tableComplexElementDelegate.FirstRowIndexExpression, scope);
                if (value.KindOf == KindOfLiteral.Signed)
                {
                    iFirstRowIndex = (int)value.SignedLong;
                }
                else if (value.KindOf == KindOfLiteral.Unsigned)
                {
                    iFirstRowIndex = (int)value.UnsignedLong;
                }
                else
                {
                    iFirstRowIndex = tableComplexElementDelegate.GetVisualElemMemberIntValue("FirstRowIndex", 0);
                }
            }
            else
            {
                iFirstRowIndex = tableComplexElementDelegate.GetVisualElemMemberIntValue("FirstRowIndex", 0);
            }
            // The CRC id always belongs to m_iFirstRowIndex, whichever way the value was obtained.
            lCrcID = tableComplexElementDelegate.CalculateCRCId("m_iFirstRowIndex");
        }

        /// <summary>
        /// To check whether column is set to use a template.
        /// </summary>
        /// <param name="visualElem">visual element</param>
        /// <param name="iColIndex">index of selected column</param>
        /// <returns>true if the selected column is a template</returns>
        internal static bool IsTemplateSelected(IVisualElem visualElem, int iColIndex)
        {
            IVisualElemMember useTemplateMember = visualElem.GetVisualElemMember($"Columns.Column.[{iColIndex}].UseTemplate");
            // A missing or non-bool value counts as not using a template.
            return (useTemplateMember.Value is bool) ? (bool)useTemplateMember.Value : false;
        }

        /// <summary>
        /// Collects initialize assignments and the update assignments.
        /// </summary>
        /// <param name="columnRootNode">root node of the columns to get the values from.</param>
        /// <param name="visualElem">visual element to get the values from.</param>
        /// <param name="iColIndex">index of the selected column to get the column's root typenode</param>
        /// <param name="initializeAssignments">out - collected initilaize initializeAssignments</param>
        /// <param name="updateAssignments">out - collected update assignments</param>
        /// <param name="initParams">initialization parameters of the visu element.</param>
        /// <param name="tableComplexElementDelegate">tableComplexElementDelegate to use</param>
        internal static void CollectAssignments(ITypeNode columnRootNode, IVisualElem visualElem, int iColIndex,  out IAssignment[] initializeAssignments, out IUpdateAssignment[] updateAssignments, IComplexElementCallInitializeParameters initParams, ITableComplexElementDelegate tableComplexElementDelegate)
        {
            ITypeNode columnNode = columnRootNode.GetChild(iColIndex);
            ITypeNode templateNode = tableComplexElementDelegate.GetTemplateNode(columnNode);  
            // Assignments are always collected from the column's template node, not from the
            // column node itself.
            initParams.TypeNodeCollector.CollectAssignments(templateNode, initParams.TopLevelPosition, out initializeAssignments, out updateAssignments);
        }

        /// <summary>
        /// Adjust calculation of crc IDs of attributes of assignments od the column nodes .
        /// </summary>
        /// <param name="assignments">assignments</param>
        /// <param name="iSelColIndex">index of selected column</param>
        /// <param name="tableComplexElementDelegate">tableComplexElementDelegate to use</param>
        internal static void AdjustCRCId(IAssignment[] assignments, int iSelColIndex, ITableComplexElementDelegate tableComplexElementDelegate)
        {
            // For column 2, the prefix is "Columns.Column.[2].Template." (28 characters).
            // "Columns.Column.[2].Template.Text" then becomes "Text" before its CRC id is
            // calculated.
            string strColNodePath = $"Columns.Column.[{iSelColIndex}].Template.";
            int iStartOffset = strColNodePath.Length;
            string strRelativeChildPath = null;
            // A null array is accepted and left unchanged. Assignments outside this column's
            // template keep their ids.
            if (assignments != null)
            {
                for (int i = 0; i < assignments.Length; i++)
                {
                    if (assignments[i].CompletePath.StartsWith(strColNodePath))
                    {
                        strRelativeChildPath = assignments[i].CompletePath.Substring(iStartOffset);
                        // Korrigiert bei der Ermittlung der CRCId, um das Fehlverhalten
                        // beim Fremdbezug auf Strukturen im DT von Tabellen/Kombis zu korrigieren.
                        assignments[i].Id = tableComplexElementDelegate.CalculateCRCId(strRelativeChildPath);
                    }
                }
            }
        }


        /// <summary>
        /// Check whether assignment is a text variable.
        /// </summary>
        /// <param name="assignment">assignment to check</param>
        /// <returns>true, in case of a text variable</returns>
        internal static bool IsTextVariable(IAssignment assignment)
        {
            // This matches any path that ends in "pVarText", including names that only end with
            // that text.
            return assignment.CompletePath.EndsWith("pVarText");
        }
    }
}

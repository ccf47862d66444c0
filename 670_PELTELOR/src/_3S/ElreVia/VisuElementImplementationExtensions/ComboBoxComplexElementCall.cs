/*
 * Drives a combo box built on the table element call. Initialize makes two passes over the
 * selected columns. The first pass registers a text-variable converter per column for the
 * selection text. The second pass builds per-row cell elements and their converter arrays, and
 * stores the initialize, update and text-variable assignments in the shared dictionaries.
 * ElementCall then branches on the call type read from callParams, and cases 1 and 6 read those
 * dictionaries. Case 0 reruns Initialize, so the maps only hold data after an initialize call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuInterfaceExtensions.ComboBoxArray;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions
{
    /// <summary>
    /// Implements an ComplexElementCall for TabelComplexElement
    /// </summary>
    [TypeGuid("{338AD3A1-4164-43D9-9895-E5A6F2172002}")]
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Class called by library / generated code. To much effort to change it.")]
    public class ComboBoxComplexElementCall : TableComplexElementCall
    {

        /// <summary>
        /// Printf-style, null-terminated format that serves as the default for every column's
        /// selection text and value format until a template supplies its own.
        /// </summary>
        private string Format = "%s\0";
        /// <summary>
        /// Stays true until the first call type 6, so that first call always runs
        /// SelectedRowChanged even when the row index did not change.
        /// </summary>
        private bool _initialUpdateSelectionCall = true;

        /// <summary>
        /// Pairs each column's converter block with the first text-variable assignment found in
        /// that column's template; SelectedRowChanged and UpdateSelectionText iterate these keys.
        /// </summary>
        private Dictionary<IGenericSetterProvider, IAssignment> _selectionTextAssignments;
        /// <summary>
        /// Keyed by the column loop position i (0 to _iCountColumns-1), not by the selected column
        /// index; UpdateSelectionText overwrites an entry with the converter's formatted output.
        /// </summary>
        private Dictionary<int, char[]> _selectionText;
        /// <summary>
        /// Keyed like _selectionText; starts with the default format and is replaced by the
        /// template's assigned format value for template columns.
        /// </summary>
        private Dictionary<int, char[]> _ValueFormats;

        #region Initialize

        /// <summary>
        /// Initialize all data needed for the element call.
        /// This method is derived from <see cref="VFElementCall"/>.
        /// </summary>
        /// <param name="visualElementIECGenericAccess">Identifies a visualization element.</param>
        /// <param name="dynamicArrayElementGetterProvider">Identifies the arrays element to read out the elements properties.</param>
        /// <param name="columnsNode">the node "Columns".</param>
        /// <param name="globalContext">global context for instantiating conv fbs</param>
        public override void Initialize(IVisualElementIECGenericAccess visualElementIECGenericAccess, IDynamicArrayElementGetterProvider dynamicArrayElementGetterProvider, ITypeNode columnsNode,IVisualElemList subelements, IGlobalContext globalContext)
        {
            // Starts at -1 so the first GetNextSelectedColumnIndex call yields the first selected
            // column.
            int iCurCol = -1;

            ITypeNode columnRootNode = TypeNodeUtilities.GetColumnRootNode(columnsNode);
            // The column count is written through the CRC id of the columns node's second child
            // rather than by name.
            long lColumnsCountCRCId = TypeNodeUtilities.GetCountColumnsNodeCRCIdNumber(columnsNode,_visualElem);

            Hashtable values = new Hashtable();
            // Both values are boxed as short and written in one SetValuesGeneric call, keyed by
            // their CRC ids.
            values.Add(lColumnsCountCRCId,(short) _iCountColumns);

            IMetaObjectStub botObj = APEnvironment.ObjectMgr.GetMetaObjectStub(_initParams.VisuContainingProjectHandle, _visualElem.OwningObjectGuid);
            LanguageModelContext scope = GetLanguageModelContext(_initParams.OnlineApplication, botObj);
            long lFirstRowIndexCRCId;
            // Resolves the first row index and the CRC id of m_iFirstRowIndex together.
            TypeNodeUtilities.GetFirstRowIndex(_tableComplexElementDelegate, _visualElem, scope, out _iFirstRowIndex, out lFirstRowIndexCRCId); // at least in the online world it is NOT allowed to assign constants to this attribute
            values.Add(lFirstRowIndexCRCId,(short) _iFirstRowIndex);

            ((IGenericAccess)visualElementIECGenericAccess).SetValuesGeneric(values);

            // All maps are recreated, so a repeated Initialize (call type 0) does not collide with
            // keys such as column positions added by an earlier run.
            _updateAssignments = new Dictionary<IVisualElementIECGenericAccess[], IUpdateAssignment[]>();
            _adjustedUpdateAssignments = new Dictionary<IVisualElementIECGenericAccess, IUpdateAssignment[]>();
            _textVarAssignments = new Dictionary<IGenericSetterProvider[], IAssignment>();
            _initializeAssignments = new Dictionary<IVisualElementIECGenericAccess[], IAssignment[]>();
            _inputDelegates = new Dictionary<IVisualElementIEC, IInputDelegate>();
            _inputDelegatesForElements = new Dictionary<IInputDelegate, IVisualisationElement[]>();
            _visualElems = new Dictionary<IVisualElementIEC, IVisualElem>();

            _selectionTextAssignments = new Dictionary<IGenericSetterProvider, IAssignment>();
            _selectionText = new Dictionary<int, char[]>();
            _ValueFormats = new Dictionary<int, char[]>();

            object[] convFbs = null;
            object[] convElements = null;
            IGenericSetterProvider elements = null;
            IAssignment[] intializeAssignments = null;
            IUpdateAssignment[] updateAssignments = null;
            ITypeNodeCollector typeCollector = _initParams.TypeNodeCollector;
            char[] charFormat;

            // The same array instance is stored under every column in both maps; later code
            // replaces entries rather than editing the array.
            charFormat = Format.ToCharArray();
            object textVarConvFBdummy = null;
            IAssignment[] initParams = null;

            // First pass: each selected column gets a fresh converter, kept only when the column's
            // initialize assignments contain a text variable.
            for (int i = 0; i < _iCountColumns; i++)
            {
                iCurCol = _tableComplexElementDelegate.GetNextSelectedColumnIndex(iCurCol);
                // Created for every column, but dropped when no text variable is found.
                textVarConvFBdummy = _initParams.AssemblyObjectFactory.CreateInstance("VisuFbAnalyzeTextVarsConverted", globalContext);
                
                object initializeAssignments0 = null;
                object updateAssignments0 = null;
                // Collected again in the second pass; here the CRC ids are left unadjusted,
                // because only the assignment itself is kept.
                _tableComplexElementDelegate.CollectAssignments(columnRootNode,iCurCol, out initializeAssignments0, out updateAssignments0,_initParams, _tableComplexElementDelegate);
                initParams = (IAssignment[])initializeAssignments0;
                if (textVarConvFBdummy != null && textVarConvFBdummy is IGenericSetterProvider)
                {
                    IAssignment textVar = null;
                    int count = 0;
                    bool textVarFound = false;
                    // Linear search for the first path ending in pVarText; for paths [x.Color,
                    // x.pVarText, y.pVarText] it keeps the second. count still increments after
                    // the match, but the flag ends the loop.
                    while (!textVarFound && count < initParams.Length)
                    {
                        if (TypeNodeUtilities.IsTextVariable(initParams[count]))
                        {
                            textVarFound = true;
                            textVar = initParams[count];
                        }
                        count++;
                    }
                    if (textVar != null)
                    {
                        IGenericSetterProvider cHelper = (IGenericSetterProvider)textVarConvFBdummy;
                        // Embedded elements are resolved to their owner before being handed to the
                        // converter.
                        cHelper.SetValueGeneric("_owningElement",GetRealOwningElement(visualElementIECGenericAccess,globalContext));
                        _selectionTextAssignments.Add(cHelper, textVar);
                        _selectionText.Add(i, charFormat);
                        _ValueFormats.Add(i, charFormat);
                    }
                }
            }
            // Positive values are written as m_iMaxVisibleRowsFinally; zero or negative values
            // leave that member untouched.
            int maxVisibleRows = 0;
            maxVisibleRows = _tableComplexElementDelegate.MaxVisibleRowsByElementProperty;
            // Reset so the second pass walks the same sequence of selected columns as the first.
            iCurCol = -1;
            for (int i = 0; i < _iCountColumns; i++)
            {
                iCurCol = _tableComplexElementDelegate.GetNextSelectedColumnIndex(iCurCol);

                // One simple cell element per visible row of this column.
                convElements = _initParams.AssemblyObjectFactory.CreateArray("VisuFbElemSimple", _iCountVisibleRows, globalContext);
                bool templateSelected = _tableComplexElementDelegate.IsTemplateSelected(iCurCol);
                // The i-th Columns.column entry receives the cell array, the row count, the
                // optional maximum and the converter array.
                elements = dynamicArrayElementGetterProvider.GetDynamicArrayElementGeneric("Columns.column", i);

                elements.SetValueGeneric("m_arrCells",convElements);
                elements.SetValueGeneric("m_icountcells",(short) _iCountVisibleRows);
                if (maxVisibleRows > 0)
                {
                    elements.SetValueGeneric("m_iMaxVisibleRowsFinally", (short)maxVisibleRows);
                }
                // One text-variable converter per visible row, parallel to the cell array.
                convFbs = _initParams.AssemblyObjectFactory.CreateArray("VisuFbAnalyzeTextVarsConverted", _iCountVisibleRows, globalContext);
                elements.SetValueGeneric("m_arrVisuFbAnalyzeTextVars", convFbs);

                object intializeAssignments1 = null;
                object updateAssignments1 = null;
                _tableComplexElementDelegate.CollectAssignments(columnRootNode,iCurCol, out intializeAssignments1, out updateAssignments1,_initParams, _tableComplexElementDelegate);

                intializeAssignments = (IAssignment[])intializeAssignments1;
                updateAssignments = (IUpdateAssignment[])updateAssignments1;
                // Rewrites the Id of every assignment under Columns.Column.[col].Template. to the
                // CRC of its path relative to the template. updateAssignments2 is the same array
                // seen as IAssignment[], so the update assignments are adjusted in place.
                TypeNodeUtilities.AdjustCRCId(intializeAssignments, iCurCol,_tableComplexElementDelegate);
                IAssignment[] updateAssignments2 = updateAssignments;
                TypeNodeUtilities.AdjustCRCId(updateAssignments2, iCurCol,_tableComplexElementDelegate);

                // Rows are only set up when the factory returned a non-empty array of
                // generic-access elements; otherwise this column registers no assignments.
                if (convElements != null && convElements.Length > 0 && convElements[0] is IVisualElementIECGenericAccess)
                {
                    IVisualElementIECGenericAccess[] updateArrIi = new IVisualElementIECGenericAccess[convElements.Length];
                    IAssignment[] addInitParams = null;
                    IAssignment[] addAssignments = null;
                    // The first set is applied directly to each row below; the second is kept in
                    // _initializeAssignments for the column's row array.
                    SplitInitializeAssignments(intializeAssignments, out addInitParams, out addAssignments);
                    IAssignmentTools assignmentTools = _initParams.VisualizationData.AssignmentTools;

                    IVisualElementIECGenericAccess row = null;
                    Hashtable assignments = null;
                    // Per row: animation and multiple-usage instances, direct values, the template
                    // format, then update animations and the mapping to the parent visualization.
                    for (int j = 0; j < convElements.Length; j++)
                    {
                        row = (IVisualElementIECGenericAccess)convElements[j];
                        updateArrIi[j] = row;

                        assignments = assignmentTools.GetAssignments(intializeAssignments);
                        row.CreateAnimationInstances(assignments, globalContext);
                        // CreateMultipleUsageInstances for intializeAssignments has to be done before cloning the instanceObj 
                        // otherwise the created IVisualisationElements won't be cloned in the instanceObj 
                        row.CreateMultipleUsageInstances(assignments, globalContext);
                        // Update assignments also need multiple-usage instances on each row, after
                        // those of the initialize assignments.
                        updateAssignments2 = updateAssignments;
                        assignments = assignmentTools.GetAssignments(updateAssignments2);
                        row.CreateMultipleUsageInstances(assignments, globalContext);

                        // if the element is a template than the element's values (parameters, colors, etc.)
                        // may no be set at time with assignments that are collected from the template.
                        // these values must be initialized by an deeply clone of the template instance 
                        assignments = assignmentTools.GetAssignments(addInitParams);
                        ((IGenericAccess)row).SetValuesGeneric(assignments);

                        // Boxed as long so Hashtable equality matches keys of type long; the same
                        // number boxed as int would not match.
                        object formatAssignment = 390574330L;
                        if (templateSelected && assignments.ContainsKey(formatAssignment))
                        {
                            object assignedValue = assignments[formatAssignment];
                            // Remove then Add replaces the entry, and also works when pass one
                            // added none for this column.
                            _ValueFormats.Remove(i);
                            _ValueFormats.Add(i, assignedValue.ToString().ToCharArray());
                        }

                        if (updateAssignments != null)
                        {
                            updateAssignments2 = updateAssignments;
                            assignments = assignmentTools.GetAssignments(updateAssignments2);
                            row.CreateAnimationInstances(assignments, globalContext);
                        }

                        // Uses _parentVisu, which ElementCall stores before running call type 0.
                        _initParams.VisualizationInstance.VisualizationData.AddMapping(
                            row, _parentVisu);
                    }

                    if (updateAssignments != null)
                    {
                        // Keyed by this column's row array, so every column keeps its own update
                        // set.
                        _updateAssignments.Add(updateArrIi, updateAssignments);
                    }
                    if (addAssignments != null)
                    {
                        _initializeAssignments.Add(updateArrIi, addAssignments);
                    }
                    // Template columns store a deep clone of the last row as Template; other
                    // columns bind the text-variable assignment to their converter array.
                    if (templateSelected)
                    {
                        // is template
                        IDeeplyCloneable cloneable = row as IDeeplyCloneable;
                        if (cloneable != null)
                        {

                            // The clone is taken after all row values and instances were set, so
                            // it carries that initialized state.
                            object templateInstance = cloneable.Clone(globalContext);
                            elements.SetValueGeneric("Template", templateInstance);

                        }
                        else
                        {
                            // Reported when the last row does not support deep cloning; the column
                            // then has no Template.
                            AddInterfaceError("visuFbElemSimple", "IDeeplyCloneable");
                        }

                    }
                    else if (convFbs != null && convFbs.Length > 0 && convFbs[0] is IGenericSetterProvider)
                    {
                        IGenericSetterProvider[] textVarConvFbs = new IGenericSetterProvider[convFbs.Length];
                        IAssignment textVar = null;
                        int count = 0;
                        bool textVarFound = false;
                        // Unlike the first pass, count advances only on a mismatch, so after the
                        // loop it points at the match.
                        while (!textVarFound && count < intializeAssignments.Length)
                        {
                            if (TypeNodeUtilities.IsTextVariable(intializeAssignments[count]))
                            {
                                textVarFound = true;
                                textVar = intializeAssignments[count];
                            }
                            else
                            {
                                count++;
                            }
                        }
                        for (count = 0; count < convFbs.Length; count++)
                        {
                            textVarConvFbs[count] = (IGenericSetterProvider)convFbs[count];
                        }
                        if (textVar != null)
                        {
                            // All converters of the column share one text-variable assignment;
                            // columns without a text variable are skipped.
                            _textVarAssignments.Add(textVarConvFbs, textVar);
                        }
                    }
                }
            }
        }

        #endregion

        #region Call

        /// <summary>
        /// Communication between the visualization manager and the visualization element.
        /// This method is derived from <see cref="VFElementCall"/>.
        /// </summary>
        /// <param name="pVisElement">Identifies a visualization element.</param>
        /// <param name="parentVis">Identifies the parent visualization of this element.</param>
        /// <param name="callParams">Parameter are defined in the description of the element's ENO for each call case.</param>
        /// <param name="globalContext">the global context of this ComplexElementCall</param>
        /// <returns>True if the element call was correct otherwise false.</returns>
        public override bool ElementCall(IVisualElementIEC pVisElement, IVisualisationIEC parentVis, object callParams, IGlobalContext globalContext)
        {
            // Stored before dispatch because call type 0 registers rows against it.
            _parentVisu = parentVis;
            bool result = true;

            IGenericGetterProvider generic;
            IVisuStructElementCallParam visuStructElementCallParam;
            string strWarning = null;
            Initialize(pVisElement);

            // Every call relies on the delegate being set by the Initialize overload called just
            // above.
            System.Diagnostics.Debug.Assert(_tableComplexElementDelegate != null);

            if (callParams is IGenericGetterProvider)
            {
                generic = (IGenericGetterProvider)callParams;
                // The call type is read as a short through the generic getter.
                _iCallType = GetShortValue(generic, ELEMENT_CALL_PARAM_CALLTYPE);

                switch (_iCallType)
                {
                    // Accepted without action; the result stays true.
                    case 3:
                        break;

                    case 0:
                        Initialize(pVisElement, globalContext);
                        break;

                    case 1:
                        // Without a prior initialize this call does nothing and still returns
                        // true.
                        if (_updateAssignments == null)
                        {
                            break;
                        }

                        IAssignmentTools assignmentTools = _initParams.VisualizationData.AssignmentTools;
                        IUpdateAssignment[] assignmentArray = null;
                        long errorResult;
                        Hashtable assignments;
                        foreach (IVisualElementIECGenericAccess visAccess in _adjustedUpdateAssignments.Keys)
                        {
                            assignmentArray = _adjustedUpdateAssignments[visAccess];
                            // Reset for each element so its error state reflects only its own
                            // assignments; it is passed by ref and then applied with
                            // SetErrorState.
                            errorResult = 0;
                            assignments = assignmentTools.GetAssignments(assignmentArray, globalContext,
                                                                         _initParams.VisualizationData.ErrorHandling,
                                                                         ref errorResult);
                            ((IGenericAccess)visAccess).SetValuesGeneric(assignments);
                            visAccess.SetErrorState(errorResult);
                        }
                        break;

                    case 2:
                        HandleInput(generic, globalContext);
                        break;

                    case 4:
                        // Stores the first visible row before variables are registered again.
                        _iFirstVisibleRow = GetShortValue(generic, ELEMENT_CALL_PARAM_STARTROW);
                        RegisterVariables(pVisElement, globalContext);
                        break;

                    case 5:
                        _iMaxArrayRowIndex = GetShortValue(generic, ELEMENT_CALL_PARAM_ROW);
                        break;

                    case 6:
                        int iSelectedRow = GetShortValue(generic, ELEMENT_CALL_PARAM_SELECTED_ROW);
                        // Example: stored row 2 and incoming row 2 after the first call gives
                        // false, so only the selection text is refreshed.
                        bool iSelectedRowChanged = (iSelectedRow != _iSelectedRow) || _initialUpdateSelectionCall;
                        _initialUpdateSelectionCall = false;
                        _iSelectedRow = iSelectedRow;
                        _iSelectedColumn = GetShortValue(generic, ELEMENT_CALL_PARAM_COLUMN);
                        visuStructElementCallParam = null;
                        // Only structured call params can receive the selection text; otherwise
                        // UpdateSelectionText returns at once.
                        if (callParams is IVisuStructElementCallParam)
                        {
                            visuStructElementCallParam = (IVisuStructElementCallParam)callParams;

                        }

                        if (iSelectedRowChanged)
                        {
                            SelectedRowChanged(pVisElement, globalContext, visuStructElementCallParam);
                        }
                        UpdateSelectionText(pVisElement, globalContext, visuStructElementCallParam);
                        break;

                    default:
                        // Unknown call types warn and return false; callParams without a generic
                        // getter only record an interface error and still return true.
                        strWarning = string.Format(StringsVisuElementImplementationExtensions.UnknownTableComplexElementCallType_Warning,
                                                       ELEMENT_CALL_PARAM_CALLTYPE,
                                                       _iCallType);
                        _initParams.VisuMessageManager.AddWarning(strWarning, _initParams.SourcePosition);
                        result = false;
                        break;
                }
            }
            else
            {
                AddInterfaceError(@"callParams", @"IGenericGetterProvider");
            }
            return result;
        }

        /// <summary>
        /// For each registered converter, the text-variable assignment is adjusted to the selected
        /// row, the converter is reset if it supports that, and then pVarText is set and marked
        /// valid with wTextVarValid = 1.
        /// </summary>
        private void SelectedRowChanged(IVisualElementIEC pVisElement, IGlobalContext globalContext, IVisuStructElementCallParam elemCallParams)
        {
            IAssignment[] initAssigns = null;
            IAssignment[] addInitAssigns = null;

            foreach (IGenericSetterProvider textVarConvFB in _selectionTextAssignments.Keys)
            {
                // A new single-entry array per converter, so the adjustment works on just that
                // column's text variable.
                initAssigns = new IAssignment[1];
                initAssigns[0] = _selectionTextAssignments[textVarConvFB];
                addInitAssigns = AdjustInitializeAssignments(initAssigns, 0, _iSelectedRow);
                IVariableResetter convVarResetter = textVarConvFB as IVariableResetter;
                // Reset runs before the new values are written, so it cannot clear them.
                if (convVarResetter != null)
                {
                    convVarResetter.ResetVariables(globalContext);
                }

                textVarConvFB.SetValueGeneric("pVarText", addInitAssigns[0].Value);
                textVarConvFB.SetValueGeneric("wTextVarValid", 1);

            }
        }

        /// <summary>
        /// Walks the converter keys with a counter and handles only the key whose position equals
        /// _iSelectedColumn. Example: selected column 1 picks the second key. That converter
        /// formats the stored value format, and its output becomes the selection text passed to
        /// Set_pstseltext.
        /// </summary>
        private void UpdateSelectionText(IVisualElementIEC pVisElement, IGlobalContext globalContext, IVisuStructElementCallParam elemCallParams)
        {
            if (elemCallParams == null)
            {
                return;
            }
            IVisuFbAnalyzeTextVarsConverted ConvTextVarFb;
            int i = 0;

            foreach (IGenericSetterProvider convFB in _selectionTextAssignments.Keys)
            {

                if (i == _iSelectedColumn && convFB is IVisuFbAnalyzeTextVarsConverted)
                {
                    ConvTextVarFb = (IVisuFbAnalyzeTextVarsConverted)convFB;
                    // Both maps must hold the position; otherwise nothing is written for that
                    // column.
                    if (_selectionText.ContainsKey(i) && _ValueFormats.ContainsKey(i))
                    {
                        ConvTextVarFb.Seteffectivetext(_ValueFormats[i],globalContext);
                        _selectionText[i] = ConvTextVarFb.Getpstformat(globalContext);
                        elemCallParams.Set_pstseltext(_selectionText[i]);
                    }

                }
                // Counts every key, whatever its type, so positions follow the enumeration order.
                i++;
            }
        }


        #endregion
        /// <summary>
        /// Reads the value of the <c>MaxVisibleRows</c> of the elements common properties.
        /// </summary>
        /// <returns>Value of the <c>MaxVisibleRows</c> of the elements common properties.</returns>
        protected override int GetVisibleRowCount()
        {
            // A negative property means "unset" and falls back to the base count; zero is returned
            // as is. Example: -1 gives the base value, 5 gives 5.
            int visibRows = _tableComplexElementDelegate.MaxVisibleRowsByElementProperty;
            if (visibRows < 0)
            {
                return base.GetVisibleRowCount();
            }
            return visibRows;
        }

        /// <summary>
        /// Handles element accesses from within embedded elements which can't call the VisuManager.
        /// </summary>
        /// <param name="elem">The calling visual (embedded) element.</param>
        /// <param name="globalContext">the global context</param>
        /// <returns>The repsective 'owner' element.</returns>
        protected override IVisualElementIEC GetRealOwningElement(IVisualElementIEC elem, IGlobalContext globalContext)
        {
            // Embedded elements cannot reach the manager themselves, so calls are redirected to
            // their owner; any other element is returned unchanged.
            IEmbeddedVisualElement embElem = elem as IEmbeddedVisualElement;
            if (embElem != null)
            {
                return embElem.GetOwner(globalContext);
            }
            return elem;
        }
    }
}

/*
 * Implements a table visualization element: it lays out a grid of cells (visible rows × columns),
 * builds one element instance per row from each column's template, and binds row-dependent
 * variable expressions by replacing an INDEX placeholder with the actual data-array row. The host
 * drives it through ElementCall with a call type read from the call parameters. Call type 0 builds
 * the cells and the assignment dictionaries, 4 scrolls to a start row and rebinds every
 * row-dependent assignment and input variable, 1 evaluates the bound update assignments, 2 routes
 * a mouse or dialog event to a cell's input delegate, and 5 caps the row index.
 * Initialize(IComplexElementCallInitializeParameters) has to run before any ElementCall, because
 * nearly every path reads _initParams and the variable-reference factory it obtains. The class
 * also serves as the variable preprocessor for the online layer, resolving INDEX from _iCallType
 * and the row fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions
{
  /// <summary>
  /// Implementation of Table element
  /// </summary>
  [TypeGuid("{5AD87B97-CED9-4624-B401-45034FFB7B86}")]
  public partial class TableComplexElementCall : IComplexElementCall,
                                         IComplexElementCallInitialized,
                                         IVariablePreprocessor2,
                                         IVariablePreprocessor,
                                         IVariablePreprocessorInputAction,
                                         IEmbeddedVisualElement
  {
    /// <summary>
    /// Keys read from the call parameter object through GetShortValue, which unboxes each value as
    /// a short, so the provider must deliver a boxed short under each of these names.
    /// </summary>
    protected const String ELEMENT_CALL_PARAM_CALLTYPE = "iCallType";
    private const String ELEMENT_CALL_PARAM_METHOD = "iMethod";
    protected const String ELEMENT_CALL_PARAM_COLUMN = "iColumn";
    protected const String ELEMENT_CALL_PARAM_ROW = "iRow";
    protected const String ELEMENT_CALL_PARAM_SELECTED_ROW = "iSelectedRow";

    /// <summary>
    /// Dotted paths into the mouse cursor point of the call parameters; HandleInput reads them and
    /// passes them on as the event point.
    /// </summary>
    private const String ELEMENT_CALL_PARAM_MOUSE_X = "ptMouseCursor.iX";
    private const String ELEMENT_CALL_PARAM_MOUSE_Y = "ptMouseCursor.iY";

    protected const String ELEMENT_CALL_PARAM_STARTROW = "iStartRow";

    /// <summary>
    /// Call type of the ElementCall in progress, -1 before the first call.
    /// PreprocessVariableExpression switches on it, so it is stored before the dispatch switch
    /// runs.
    /// </summary>
    protected short _iCallType = -1;

    protected IComplexElementCallInitializeParameters _initParams;
    /// <summary>
    /// Obtained in Initialize(initParams); it stays null when the visualization data does not
    /// implement IVisualizationData3.
    /// </summary>
    private IOnlineVarRefCreateArgumentsFactory _onlineVarRefCreateArgumentsFactory = null;
    /// <summary>
    /// Guards the one-time setup in Initialize(IVisualElementIEC); it is set even when
    /// VisualizationData is null, so that setup is not attempted again.
    /// </summary>
    private bool _bInitialized = false;
    
    protected IVisualElem _visualElem;
    /// <summary>
    /// Owner element recorded by SetOwner and returned unchanged by GetOwner.
    /// </summary>
    private IVisualElementIEC _visuElemOwner;
    private IGlobalContext _globalContext;

    protected ITableComplexElementDelegate6 _tableComplexElementDelegate;

    /// <summary>
    /// _iFirstRowIndex is the first index of the data array (0 without a DataArray) and
    /// _iFirstVisibleRow is the scroll offset set by call type 4. The array row for visible row i
    /// is their sum plus i; with a first index of 1, an offset of 10 and visible row 2, that is row
    /// 13.
    /// </summary>
    protected int _iCountColumns;
    protected int _iCountVisibleRows;
    protected int _iFirstRowIndex;
    protected int _iFirstVisibleRow;
    protected int _iSelectedRow;
    protected int _iSelectedColumn;
    /// <summary>
    /// Upper bound applied to computed row indices, set by call type 5; int.MaxValue means no cap
    /// until then. With a cap of 20, a computed row of 23 resolves to 20.
    /// </summary>
    protected int _iMaxArrayRowIndex = int.MaxValue;
    /// <summary>
    /// Row of the cell handling the current input event; PreprocessVariableExpression uses it while
    /// _iCallType is 2.
    /// </summary>
    private int _iEventHandlingRow;
    /// <summary>
    /// Row counter used while call type 0 creates instances; each INDEX expression resolved in that
    /// phase moves it on by one row.
    /// </summary>
    protected int _iCurrProcessedRow = 0;
    /// <summary>
    /// Keyed by a column's array of cell elements, with the unresolved update assignments shared by
    /// every cell of that column. Array keys compare by reference, so each column's array is a
    /// separate entry.
    /// </summary>
    protected Dictionary<IVisualElementIECGenericAccess[], IUpdateAssignment[]> _updateAssignments;
    /// <summary>
    /// One entry per cell with INDEX already resolved for the current scroll position;
    /// RegisterVariables rebuilds it and call type 1 evaluates it.
    /// </summary>
    protected Dictionary<IVisualElementIECGenericAccess, IUpdateAssignment[]> _adjustedUpdateAssignments;
    /// <summary>
    /// Maps a non-template column's text-analyzer array to the first text-variable assignment found
    /// for that column.
    /// </summary>
    protected Dictionary<IGenericSetterProvider[], IAssignment> _textVarAssignments;
    /// <summary>
    /// Maps a column's cell array to the initialize assignments that contain INDEX;
    /// RegisterVariables resolves them row by row.
    /// </summary>
    protected Dictionary<IVisualElementIECGenericAccess[], IAssignment[]> _initializeAssignments;

    /// <summary>
    /// Cell grid indexed [row, column]. Only template columns are filled in, and HandleInput looks
    /// up the target cell here.
    /// </summary>
    protected IVisualElementIEC[,] _cells;
    /// <summary>
    /// Cell element to the input delegate of its template column; one delegate serves every cell of
    /// a column.
    /// </summary>
    protected Dictionary<IVisualElementIEC, IInputDelegate> _inputDelegates;
    /// <summary>
    /// Input delegate to the template instances it was created for; RegisterVariables walks it to
    /// rebind input variables.
    /// </summary>
    protected Dictionary<IInputDelegate, IVisualisationElement[]> _inputDelegatesForElements;
    protected Dictionary<IVisualElementIEC, IVisualElem> _visualElems;
    /// <summary>
    /// Last element passed to PreprocessVariables; a change to a different element triggers a
    /// variable reset.
    /// </summary>
    private IVisualElementIEC _lastEventHandlingElement = null;
    /// <summary>
    /// Set through SetLastInputAction; while false, row resolution during call type 0 does not
    /// advance _iCurrProcessedRow.
    /// </summary>
    private bool _bLastInputAction = true;

    protected IVisualisationIEC _parentVisu;

    #region IComplexElementCall Members

    /// <summary>
    /// The overload taking flags does no work and reports success; the table is driven through the
    /// overload that takes a parameter object.
    /// </summary>
    public bool ElementCall(IVisualElementIEC pVisElement, IVisualisationIEC parentVis, long dwFlags, IGlobalContext globalContext)
    {
      return true;
    }

    /// <summary>
    /// ElementCall implementation
    /// </summary>
    /// <param name="pVisElement"></param>
    /// <param name="parentVis"></param>
    /// <param name="callParams"></param>
    /// <param name="globalContext"></param>
    public virtual bool ElementCall(IVisualElementIEC pVisElement, IVisualisationIEC parentVis, object callParams, IGlobalContext globalContext)
    {
      // Stored first because Initialize(visualElementIEC, globalContext) maps every cell to
      // _parentVisu.
      _parentVisu = parentVis;
      string stErrorMsg = null;
      // Lazy one-time setup; it relies on _initParams already set by Initialize(initParams).
      Initialize(pVisElement);
      Debug.Assert(_tableComplexElementDelegate != null);
      bool bOk = true;

      if (callParams is IGenericGetterProvider)
      {
        IGenericGetterProvider iggp = (IGenericGetterProvider)callParams;
        // Stored before the switch so that preprocessor callbacks raised inside the handlers know
        // which phase is running.
        _iCallType = GetShortValue(iggp, ELEMENT_CALL_PARAM_CALLTYPE);

        switch (_iCallType)
        {
          // Scroll: records the start row, then re-resolves all row-dependent assignments and
          // input variables for the new position.
          case 4:
            _iFirstVisibleRow = GetShortValue(iggp, ELEMENT_CALL_PARAM_STARTROW);
            RegisterVariables(pVisElement, globalContext);
            break;
          case 0:
            Initialize(pVisElement, globalContext);
            break;
          case 1:
            // A non-null _updateAssignments shows that call type 0 has run.
            // _adjustedUpdateAssignments is filled only by call type 4, so before the first scroll
            // this loop has nothing to evaluate. Each cell receives its evaluated values and the
            // error state collected for them.
            if (_updateAssignments != null)
            {
              IAssignmentTools assignTools = _initParams.VisualizationData.AssignmentTools;
              IUpdateAssignment[] updateAssignments = null;
              foreach (var visualElementIECGenericAccess in _adjustedUpdateAssignments.Keys)
              {
                updateAssignments = _adjustedUpdateAssignments[visualElementIECGenericAccess];
                long uiErrorState = 0;
                Hashtable assignments = assignTools.GetAssignments(updateAssignments, globalContext, _initParams.VisualizationData.ErrorHandling, ref uiErrorState);
                visualElementIECGenericAccess.SetValuesGeneric(assignments);
                visualElementIECGenericAccess.SetErrorState(uiErrorState);
              }
            }
            break;
          case 2:
            HandleInput(iggp, globalContext);
            break;
          case 5:
            // The iRow parameter is reused here as the maximum array row index.
            _iMaxArrayRowIndex = GetShortValue(iggp, ELEMENT_CALL_PARAM_ROW);
            break;
          case 3:
            // do nothing
            break;
          case 6:
            // Call type 6 is handled like an unknown type: a warning, and false is returned.
            stErrorMsg = String.Format(StringsVisuElementImplementationExtensions.UnknownTableComplexElementCallType_Warning, ELEMENT_CALL_PARAM_CALLTYPE, this._iCallType);
            _initParams.VisuMessageManager.AddWarning(stErrorMsg, _initParams.SourcePosition);
            bOk = false;
            break;
          default:
            stErrorMsg = String.Format(StringsVisuElementImplementationExtensions.UnknownTableComplexElementCallType_Warning, ELEMENT_CALL_PARAM_CALLTYPE, _iCallType);
            _initParams.VisuMessageManager.AddWarning(stErrorMsg, _initParams.SourcePosition);
            bOk = false;
            break;
        }
      }
      else
      {
        // Parameters of the wrong type are logged as an error, but bOk stays true.
        AddInterfaceError("callParams", "IGenericGetterProvider");
      }
      return bOk;
    }
    #endregion

    #region IComplexElementCallInitialized Members

    /// <summary>
    /// Initialize
    /// </summary>
    /// <param name="initParams"></param>
    public void Initialize(IComplexElementCallInitializeParameters initParams)
    {
      // Stored before the type check so that the error below can be reported through the message
      // manager.
      _initParams = initParams;
      IVisualizationData3 visuDatamanager3 = initParams.VisualizationData as IVisualizationData3;
      if (visuDatamanager3 == null)
      {
        // Reported with source position 0, and the factory field remains null.
        initParams.VisuMessageManager.AddError(StringsVisuElementImplementationExtensions.NoIVisualizationData3_Error, 0);
        return;
      }
      _onlineVarRefCreateArgumentsFactory = visuDatamanager3.GetOnlineVarRefCreateArgumentsFactory();
    }
    #endregion

    #region IVariablePreprocessorInputAction Members
    /// <summary>
    /// Moves entries whose "selected" value is true to the front, keeping the relative order inside
    /// each group; [A selected, B, C selected] becomes [A, C, B]. Only getter-provider entries are
    /// collected.
    /// </summary>
    public void PreprocessDynamicArray(ref object[] array)
    {
      if (array != null && array.Length > 0)
      {
        IGenericGetterProvider gg = null;
        Object oSelected = null;
        List<object> selected = new List<Object>();
        List<object> unselected = new List<object>();
        bool doRearrange = false;
        for (int i = 0; i < array.Length; i++)
        {
          if (array[i] is IGenericGetterProvider)
          {
            gg = (IGenericGetterProvider)array[i];
            oSelected = gg.GetValueGeneric("selected");
            // A missing or non-boolean "selected" value counts as unselected.
            if (oSelected != null && oSelected is bool && (bool)oSelected)
            {
              selected.Add(gg);
            }
            else
            {
              unselected.Add(gg);
              doRearrange = true;
            }
          }
        }
        // When every entry is selected the order already fits, so the array is left as it is.
        if (doRearrange)
        {
          int index = 0;
          foreach (Object o in selected)
          {
            array[index] = o;
            index++;
          }
          foreach (Object o in unselected)
          {
            array[index] = o;
            index++;
          }
        }
      }
    }
    #endregion

    #region helper methods

    protected void Initialize(IVisualElementIEC visualElementIEC)
    {
      if (!_bInitialized)
      {
        if (_initParams.VisualizationData != null)
        {
          IVisualizationData visuDatamanager = _initParams.VisualizationData;
          // An embedded element is first resolved to its owner, so the configuration lookup uses
          // the owning element.
          if (visualElementIEC is IEmbeddedVisualElement)
          {
            visualElementIEC = (visualElementIEC as IEmbeddedVisualElement).GetOwner(_globalContext);
          }
          _visualElem = visuDatamanager.GetVisualElem(visualElementIEC);
          // The delegate is created and initialized before the column and row counts are read. The
          // grid is then sized rows × columns, for example 10 visible rows and 3 columns give [10,
          // 3].
          _tableComplexElementDelegate = APEnvironment.CreateTableComplexElementDelegate();
          _tableComplexElementDelegate.Initialize(_visualElem);
          _iCountColumns = _tableComplexElementDelegate.GetColumnCount();
          // GetVisibleRowCount needs both _visualElem and the delegate, so it must come after
          // them.
          _iCountVisibleRows = GetVisibleRowCount();
          _cells = new IVisualElementIEC[_iCountVisibleRows, _iCountColumns];

          // Check data type of the optional DataArray parameter
          string stDataArray = null;
          // DataArray is optional and is checked only when its value is a string.
          IVisualElemMember ivemDataArray = _visualElem.GetVisualElemMember("DataArray");
          if (ivemDataArray != null && ivemDataArray.Value != null && (ivemDataArray.Value is string))
          {
            stDataArray = (string)ivemDataArray.Value;
          }
          if (_visualElem is IVisualElem5 && stDataArray != null)
          {
            IVisualElem5 visElem5 = ((IVisualElem5)_visualElem);

            IMetaObjectStub mosVisu = APEnvironment.ObjectMgr.GetMetaObjectStub(_initParams.VisuContainingProjectHandle, _visualElem.OwningObjectGuid);
            LanguageModelContext lmContext = GetLanguageModelContext(_initParams.OnlineApplication, mosVisu);

            // check bounds of StaticArrayVariables
            bool bDataTypeMatches = Common.CheckArrayBounds(visElem5.GetAdditionalData("OriginalArrayBounds") as IArrayBoundDescription[], lmContext);

            // The declared array type is compared only when the bounds already match.
            if (bDataTypeMatches)
            {
              // check array type
              String varDeclaration = _tableComplexElementDelegate.GetVariableDeclarationInfo(stDataArray, _initParams.VisuContainingProjectHandle, _visualElem.OwningObjectGuid,
                _initParams.OnlineApplication, lmContext.Scope);
              string st = visElem5.GetAdditionalData("ArrayVarType") as string;
              if (st != null)
              {
                bDataTypeMatches = Common.CheckArrayDeclaration(st, varDeclaration, lmContext);
              }
            }
            // A mismatch is reported as an error, but initialization still completes.
            if (!bDataTypeMatches)
            {
              string stError = string.Format(StringsVisuElementImplementationExtensions.TableArrayTypeMismatch_Error, stDataArray, _visualElem.InstanceName);
              _initParams.VisuMessageManager.AddError(stError, _initParams.SourcePosition);
            }
          }
        }
        // Set whether or not VisualizationData was present.
        _bInitialized = true;
      }
    }

    /// <summary>
    /// Returns the count of visible rows as read from the configuration.
    /// </summary>
    protected virtual int GetVisibleRowCount()
    {
      // Newer profiles evaluate the row-count expression as a constant; signed and unsigned
      // literals are cast to int, and any other literal kind falls through to the delegate's
      // value.
      if (VisualizationProfileVersions.GE_V35_14)
      {
        IMetaObjectStub mosVisu = APEnvironment.ObjectMgr.GetMetaObjectStub(_initParams.VisuContainingProjectHandle, _visualElem.OwningObjectGuid);
        LanguageModelContext lmContext = GetLanguageModelContext(_initParams.OnlineApplication, mosVisu);

        ILiteralValue literalValue = Common.EvaluateConstantExpression(_tableComplexElementDelegate.VisibleRowCountExpression, lmContext);

        switch (literalValue.KindOf)
        {
          case KindOfLiteral.kolSigned: return (int)literalValue.SignedLong;
          case KindOfLiteral.kolUnsigned: return (int)literalValue.UnsignedLong;
        }
      }
      return _tableComplexElementDelegate.GetVisibleRowCount(); // fallback to behavior before 3.5.14.0
    }

    #endregion

    #region IInitializeTableComplexElementCall Members

    /// <summary>
    /// Initialize Table complex element
    /// </summary>
    /// <param name="visualElementIECGenericAccess"></param>
    /// <param name="dynamicArrayElementGetterProvider"></param>
    /// <param name="columnsNode"></param>
    /// <param name="subelements"></param>
    /// <param name="globalContext"></param>
    public virtual void Initialize(IVisualElementIECGenericAccess visualElementIECGenericAccess, IDynamicArrayElementGetterProvider dynamicArrayElementGetterProvider,
      ITypeNode columnsNode, IVisualElemList subelements, IGlobalContext globalContext)
    {
      // iSelColIndex starts at -1 so that the first GetNextSelectedColumnIndex call yields the
      // first configured column. ht gathers the values written to the table element itself, keyed
      // by CRC ids, and is applied in a single call at the end.
      int iSelColIndex = -1;
      ITypeNode rootTypeNode = TypeNodeUtilities.GetColumnRootNode(columnsNode);
      // 3. CountColumns
      long lCRCId1 = TypeNodeUtilities.GetCountColumnsNodeCRCIdNumber(columnsNode, _visualElem);
      Hashtable ht = new Hashtable();
      ht.Add(lCRCId1, (short)_iCountColumns);

      // 4. FirstRowIndex (0 if no DataArray is present)
      IMetaObjectStub mosVisu = APEnvironment.ObjectMgr.GetMetaObjectStub(_initParams.VisuContainingProjectHandle, _visualElem.OwningObjectGuid);
      LanguageModelContext lmContext = GetLanguageModelContext(_initParams.OnlineApplication, mosVisu);
      long lCRCIdRowIndex = 0;
      // Fills _iFirstRowIndex and the key its value is stored under.
      TypeNodeUtilities.GetFirstRowIndex(_tableComplexElementDelegate, _visualElem, lmContext, out _iFirstRowIndex, out lCRCIdRowIndex);
      ht.Add(lCRCIdRowIndex, (short)_iFirstRowIndex);

      // All dictionaries are recreated, so a repeated call type 0 discards the previous cells,
      // delegates and assignments.
      _updateAssignments = new Dictionary<IVisualElementIECGenericAccess[], IUpdateAssignment[]>();
      _adjustedUpdateAssignments = new Dictionary<IVisualElementIECGenericAccess, IUpdateAssignment[]>();
      _textVarAssignments = new Dictionary<IGenericSetterProvider[], IAssignment>();
      _initializeAssignments = new Dictionary<IVisualElementIECGenericAccess[], IAssignment[]>();
      _inputDelegates = new Dictionary<IVisualElementIEC, IInputDelegate>();
      _inputDelegatesForElements = new Dictionary<IInputDelegate, IVisualisationElement[]>();
      _visualElems = new Dictionary<IVisualElementIEC, IVisualElem>();
      object[] visuFbElemsSimple = null;
      object[] visuFbAnalyzeTextVars = null;
      IGenericSetterProvider iggp = null;
      IAssignment[] assignments = null;
      IUpdateAssignment[] updateAssignments = null;
      ITypeNodeCollector typeNodeCollector = _initParams.TypeNodeCollector;
      // Row headers array: 5. Columns.column[n].Template.m_RowHeaderColumn.m_arrCells, 
      for (int j = 0; j < _iCountColumns; j++)
      {
        iSelColIndex = _tableComplexElementDelegate.GetNextSelectedColumnIndex(iSelColIndex);
        // Each column gets its own cell array with one entry per visible row, plus the cell count.
        visuFbElemsSimple = _initParams.AssemblyObjectFactory.CreateArray("VisuFbElemSimple", _iCountVisibleRows, globalContext);
        iggp = dynamicArrayElementGetterProvider.GetDynamicArrayElementGeneric("Columns.column", j);
        iggp.SetValueGeneric("m_arrCells", visuFbElemsSimple);
        iggp.SetValueGeneric("m_icountcells", (short)_iCountVisibleRows);
        // The total row count is cast to short; literal kinds other than signed or unsigned leave
        // it at 0.
        if (VisualizationProfileVersions.GE_V35_14)
        {
          short totalRowCount = 0;
          ILiteralValue literalValue = Common.EvaluateConstantExpression(_tableComplexElementDelegate.TotalRowCountExpression, lmContext);
          switch (literalValue.KindOf)
          {
            case KindOfLiteral.kolSigned: totalRowCount = (short)literalValue.SignedLong; break;
            case KindOfLiteral.kolUnsigned: totalRowCount = (short)literalValue.UnsignedLong; break;
          }
          iggp.SetValueGeneric("rowcount", totalRowCount);
        }

        // One text analyzer per visible row, attached to the same column.
        visuFbAnalyzeTextVars = _initParams.AssemblyObjectFactory.CreateArray("VisuFbAnalyzeTextVarsConverted", _iCountVisibleRows, globalContext);
        iggp.SetValueGeneric("m_arrVisuFbAnalyzeTextVars", visuFbAnalyzeTextVars);

        // if this column is selected as template column, 
        // create an instance each for all Template assignments which are provided for the table cells
        bool bIsTemplateColumn = false;
        bIsTemplateColumn = _tableComplexElementDelegate.IsTemplateSelected(iSelColIndex);
        object oAssignments = null, oUpdateAssignments = null;
        // Static and update assignments are collected for the configured column, not the display
        // column.
        _tableComplexElementDelegate.CollectAssignments(rootTypeNode, iSelColIndex, out oAssignments, out oUpdateAssignments, _initParams, _tableComplexElementDelegate);
        assignments = (IAssignment[])oAssignments;
        updateAssignments = (IUpdateAssignment[])oUpdateAssignments;
        TypeNodeUtilities.AdjustCRCId(assignments, iSelColIndex, _tableComplexElementDelegate);

        // The update assignments and the initialize assignments are the same array.
        IAssignment[] initializeAssignments = updateAssignments; // updateAssignments are also used as initializeAssignments
        TypeNodeUtilities.AdjustCRCId(initializeAssignments, iSelColIndex, _tableComplexElementDelegate);


        // Cells are set up only when the factory produced elements with generic access.
        if (visuFbElemsSimple != null && visuFbElemsSimple.Length > 0 && visuFbElemsSimple[0] is IVisualElementIECGenericAccess)
        {
          // one assignment set for n cells? --> set for all cells
          IVisualElementIECGenericAccess[] visuElemAccesses = new IVisualElementIECGenericAccess[visuFbElemsSimple.Length];

          IAssignment[] plainInitializeAssignments;
          IAssignment[] indexPlaceholderInitializeAssigments;
          // Static assignments split into plain ones, applied to every cell now, and INDEX ones,
          // which are applied per row in RegisterVariables once the scroll position is known.
          SplitInitializeAssignments(assignments, out plainInitializeAssignments, out indexPlaceholderInitializeAssigments);

          IAssignmentTools assignTools = _initParams.VisualizationData.AssignmentTools;
          IVisualElementIECGenericAccess visuElemAccess = null;
          Hashtable assignments2 = null;
          // Per cell, in order: animation and multiple-usage instances for the static assignments,
          // multiple-usage instances for the update assignments, the plain values, and finally
          // animation instances for the update assignments.
          for (int k = 0; k < visuFbElemsSimple.Length; k++)
          {
            visuElemAccess = (IVisualElementIECGenericAccess)visuFbElemsSimple[k];
            visuElemAccesses[k] = visuElemAccess;
            assignments2 = assignTools.GetAssignments(assignments);
            visuElemAccess.CreateAnimationInstances(assignments2, globalContext);
            visuElemAccess.CreateMultipleUsageInstances(assignments2, globalContext);

            initializeAssignments = updateAssignments;
            assignments2 = assignTools.GetAssignments(initializeAssignments);
            // If the row/column index is part of an update assignment, we cannot create all necessary instances here but have to do this later, when the indices are known:
            visuElemAccess.CreateMultipleUsageInstances(assignments2, globalContext); // order is important: multiple usage instances may be referenced by the animantion instances
            assignments2 = assignTools.GetAssignments(plainInitializeAssignments);
            visuElemAccess.SetValuesGeneric(assignments2);

            if (updateAssignments != null)
            {
              initializeAssignments = updateAssignments;
              assignments2 = assignTools.GetAssignments(initializeAssignments);
              visuElemAccess.CreateAnimationInstances(assignments2, globalContext);
            }
            // Each cell is mapped to the parent visualization.
            _initParams.VisualizationInstance.VisualizationData.AddMapping((IVisualElementIEC)visuElemAccess, _parentVisu);
          }

          if (updateAssignments != null)
          {
            // Stored per column under the cell array, which RegisterVariables later resolves cell
            // by cell.
            _updateAssignments.Add(visuElemAccesses, updateAssignments);
          }
          if (indexPlaceholderInitializeAssigments != null)
          {
            _initializeAssignments.Add(visuElemAccesses, indexPlaceholderInitializeAssigments);
          }
          // After the loop, visuElemAccess holds the last cell, and its clone becomes the column's
          // Template value.
          if (bIsTemplateColumn)
          {
            // set template pointer
            if (visuElemAccess is IDeeplyCloneable)
            {
              object objClone = ((IDeeplyCloneable)visuElemAccess).Clone(globalContext);
              iggp.SetValueGeneric("Template", objClone);
            }
            else
            {
              AddInterfaceError("visuFbElemSimple", "IDeeplyCloneable");
            }

            // Only template columns fill _cells, so HandleInput finds cells only in those columns.
            IVisualElementIEC[] visuFbElemsSimpleParamsTemp = new IVisualElementIEC[visuFbElemsSimple.Length];
            for (int k = 0; k < visuFbElemsSimple.Length; k++)
            {
              visuFbElemsSimpleParamsTemp[k] = (IVisualElementIEC)visuFbElemsSimple[k];
              // We still want to set the initialized assignments for all elements
              _cells[k, j] = visuFbElemsSimpleParamsTemp[k];
            }
            // One TableCellVisualElement per row, with its initial row index counted from
            // _iFirstRowIndex.
            IVisualisationElement[] visuElems = CreateTemplateInstances(subelements, visuFbElemsSimpleParamsTemp, iSelColIndex, _iFirstRowIndex);
            // This object is passed to CreateInstances, and while _iCallType is 0
            // PreprocessVariableExpression advances _iCurrProcessedRow per resolved expression, so
            // the counter starts again at row 0 for each column.
            _iCurrProcessedRow = 0;
            IVisualizationData dataManager = _initParams.VisualizationData;
            IInputDelegate inputDelegate =
              ((IVisualisationIECInstanceCreator)dataManager.GetVisualization(visualElementIECGenericAccess)).CreateInstances(visuElems, typeNodeCollector, dataManager.InputVariablesChecker, 
              this, globalContext);
            // Each template column registers its own delegate; Dictionary.Add throws on a
            // duplicate key.
            _inputDelegatesForElements.Add(inputDelegate, visuElems);
            // We need this one for the input delegates to get the cell
            for (int i = 0; i < visuElems.Length; i++)
            {
              _inputDelegates.Add(visuElems[i].VisualElementIEC, inputDelegate);
              _visualElems.Add(visuElems[i].VisualElementIEC, visuElems[i].VisualElem);
            }
          }
          else if (visuFbAnalyzeTextVars != null && visuFbAnalyzeTextVars.Length > 0 && visuFbAnalyzeTextVars[0] is IGenericSetterProvider)
          {
            IGenericSetterProvider[] visuFbAnalyzeTextVars2 = new IGenericSetterProvider[visuFbAnalyzeTextVars.Length];
            IAssignment assignment = null;
            int k = 0;
            bool bHasAssignment = false;
            // Linear search that stops at the first assignment recognised as a text variable.
            while (!bHasAssignment && k < assignments.Length)
            {
              if (TypeNodeUtilities.IsTextVariable(assignments[k]))
              {
                bHasAssignment = true;
                assignment = assignments[k];
              }
              else
              {
                k++;
              }
            }
            k = 0;            
            for (; k < visuFbAnalyzeTextVars.Length; k++)
            {
              visuFbAnalyzeTextVars2[k] = (IGenericSetterProvider)visuFbAnalyzeTextVars[k];
            }
            // Columns without a text-variable assignment get no entry, so RegisterVariables skips
            // them.
            if (assignment != null)
            {
              _textVarAssignments.Add(visuFbAnalyzeTextVars2, assignment);
            }
          }
        }
      }
      // Create row headers list: 
      long lCRCId = _tableComplexElementDelegate.CalculateCRCId("m_RowHeaderColumn.m_arrCells.");
      String stBaseElementType = "VisuFbElemTextField";
      // The element type for the row-header cells depends on the delegate's version check.
      if (_tableComplexElementDelegate != null && _tableComplexElementDelegate.IsGEV3_4_4_0())
      {
        stBaseElementType = "VisuFbElemButton";
      }
      visuFbAnalyzeTextVars = _initParams.AssemblyObjectFactory.CreateArray(stBaseElementType, _iCountVisibleRows, globalContext);
      ht.Add(lCRCId, visuFbAnalyzeTextVars);

      // 3. CountRows
      lCRCId = _tableComplexElementDelegate.CalculateCRCId("m_RowHeaderColumn.m_iCountCells");
      ht.Add(lCRCId, (short)_iCountVisibleRows);

      // 5. Set LabelContent for row header cells
      lCRCId = _tableComplexElementDelegate.CalculateCRCId("m_RowHeaderColumn.m_arrCellLabelsW.");
      // One string per visible row for the row-header labels.
      Object oInit = (Object[])_initParams.AssemblyObjectFactory.CreateArray("__IecString", _iCountVisibleRows, globalContext);
      ht.Add(lCRCId, oInit);

      // All table-level values gathered in ht are written in one call.
      visualElementIECGenericAccess.SetValuesGeneric(ht);
    }
    #endregion

    protected void Initialize(IVisualElementIEC visualElementIEC, IGlobalContext globalContext)
    {
      // Checks the interfaces the main initialization needs; each failure is logged as an error
      // and leaves the assignment dictionaries unset.
      if (visualElementIEC is IDynamicArrayElementGetterProvider && visualElementIEC is IVisualElementIECGenericAccess)
      {
        IDynamicArrayElementGetterProvider iGetterProvider = (IDynamicArrayElementGetterProvider)visualElementIEC;
        IVisualElementIECGenericAccess visuElemAccess = (IVisualElementIECGenericAccess)visualElementIEC;
        if (_visualElem is IVisualElem8)
        {
          IVisualElemList subelements = ((IVisualElem8)_visualElem).GetSubElements();
          bool bIsOk = false;
          // bIsOk is false when the Columns node is missing or has an unexpected shape, as the
          // error text below says.
          ITypeNode columnsNode = TypeNodeUtilities.GetColumnsNode(_visualElem, out bIsOk);

          if (bIsOk)
          {
            if (this._initParams.VisualizationData != null)
            {
              Initialize(visuElemAccess, iGetterProvider, columnsNode, subelements, globalContext);
            }
            else
            {
              AddInterfaceError("this._initParams.VisualizationData", "VisualizationData");
            }
          }
          else
          {
            _initParams.VisuMessageManager.AddError("Node <Columns> not found or does not have exactly 2 child nodes", _initParams.SourcePosition);
          }
        }
        else
        {
          AddInterfaceError("this._visualElem", "IVisualElem8");
        }
      }
      else
      {
        AddInterfaceError("visualElementIEC", "IDynamicArrayElementGetterProvider");
      }
    }

    /// <summary>
    /// called from all Table element implementation derivatives, i.e. from the TableComplexElementCall itself, and
    /// OnlineVarTableDelegate_RawContents
    /// </summary>
    protected IVisualisationElement[] CreateTemplateInstances(IVisualElemList subelements, IVisualElementIEC[] visuFbElemsSimple, int iSelColIndex, int iFirstRowIndex)
    {
      // Returns null when no cells are given or no template subelement matches. For configured
      // column 2 the search name is "Columns.Column.[2].Template". With a first row index of 1 and
      // four cells, the rows get the indices 1 to 4.
      IVisualisationElement[] visuElems = null;
      if (visuFbElemsSimple != null)
      {
        // 1.) find the column template element among the subelements
        string stSearchStringTemplate = String.Format("Columns.Column.[{0}].Template", iSelColIndex);

        bool bFound = false;
        int iSubelements = subelements.Count;
        int i = 0;
        IVisualElem visElem = null;
        while (!bFound && i < iSubelements)
        {
          visElem = subelements.GetVisualElem(i);
          if (visElem.InstanceName.Equals(stSearchStringTemplate))
          {
            bFound = true;
          }
          else
          {
            i++;
          }
        }
        if (bFound)
        {
          // 2.) create instances
          visuElems = new IVisualisationElement[visuFbElemsSimple.Length];
          TableCellVisualElement tcve = null;
          for (i = 0; i < visuFbElemsSimple.Length; i++)
          {
            tcve = new TableCellVisualElement(visElem, visuFbElemsSimple[i], _initParams.TopLevelPosition);
            // Set initial index value
            tcve.RowIndex = iFirstRowIndex + i;
            visuElems[i] = tcve;
          }
        }
      }
      return visuElems;
    }

    /// <summary>
    /// Resolves INDEX for one row: index = min(first + row, cap). With first 5, row 3 and cap 6,
    /// the string becomes "6". Resolved assignments are copied with the new expression and
    /// unresolved ones are reused as they are; a new array is returned, and a null input returns
    /// null.
    /// </summary>
    private IUpdateAssignment[] AdjustUpdateAssigments(IUpdateAssignment[] updateAssignments, int iFirstRowIndex, int iRowIndex)
    {
      IUpdateAssignment[] updateAssignments2 = updateAssignments;
      int iCurrRowIndex = System.Math.Min(iFirstRowIndex + iRowIndex, _iMaxArrayRowIndex);
      string stRowIndex = String.Format("{0}", iCurrRowIndex);
      if (updateAssignments != null)
      {
        updateAssignments2 = new IUpdateAssignment[updateAssignments.Length];
        string stResolvedIndexExpr = null;
        for (int i = 0; i < updateAssignments.Length; i++)
        {
          stResolvedIndexExpr = GetResolvedIndexExpression(updateAssignments[i], stRowIndex);
          if (stResolvedIndexExpr != null)
          {
            updateAssignments2[i] = (IUpdateAssignment)updateAssignments[i].CreateCopy(stResolvedIndexExpr);
          }
          else
          {
            updateAssignments2[i] = updateAssignments[i];
          }
        }
      }
      return updateAssignments2;
    }

    /// <summary>
    /// Same resolution as AdjustUpdateAssigments, applied to initialize assignments.
    /// </summary>
    protected IAssignment[] AdjustInitializeAssignments(IAssignment[] initializeAssignments, int iFirstRowIndex, int iRowIndex)
    {
      IAssignment[] initializeAssignments2 = initializeAssignments;
      int iCurrRowIndex = System.Math.Min(iFirstRowIndex + iRowIndex, _iMaxArrayRowIndex);
      string stRowIndex = String.Format("{0}", iCurrRowIndex);
      if (initializeAssignments != null)
      {
        initializeAssignments2 = new IAssignment[initializeAssignments.Length];
        string stResolvedIndexExpr = null;
        for (int i = 0; i < initializeAssignments.Length; i++)
        {
          stResolvedIndexExpr = GetResolvedIndexExpression(initializeAssignments[i], stRowIndex);
          if (stResolvedIndexExpr != null)
          {
            initializeAssignments2[i] = initializeAssignments[i].CreateCopy(stResolvedIndexExpr);
          }
          else
          {
            initializeAssignments2[i] = initializeAssignments[i];
          }
        }
      }
      return initializeAssignments2;
    }

    /// <summary>
    /// Assignments with a null value go into neither list, and values that are not strings count as
    /// plain. An empty list leaves its output null.
    /// </summary>
    protected void SplitInitializeAssignments(IAssignment[] initializeAssignments, out IAssignment[] plainInitializeAssignments, out IAssignment[] indexPlaceholderAssignments)
    {
      plainInitializeAssignments = null;
      indexPlaceholderAssignments = null;
      if (initializeAssignments != null)
      {
        List<IAssignment> plainInitializeAssignmentsList = new List<IAssignment>();
        List<IAssignment> indexPlaceholderInitializeAssigmentsList = new List<IAssignment>();
        string code = null;
        for (int i = 0; i < initializeAssignments.Length; i++)
        {
          if (initializeAssignments[i].Value != null)
          {
            if (initializeAssignments[i].Value is string)
            {
              code = (string)initializeAssignments[i].Value;
              if (UsesIndexPlaceholder(code))
              {
                indexPlaceholderInitializeAssigmentsList.Add(initializeAssignments[i]);
              }
              else
              {
                plainInitializeAssignmentsList.Add(initializeAssignments[i]);
              }
            }
            else
            {
              plainInitializeAssignmentsList.Add(initializeAssignments[i]);
            }
          }
        }
        if (plainInitializeAssignmentsList.Count > 0)
        {
          plainInitializeAssignments = plainInitializeAssignmentsList.ToArray();
        }
        if (indexPlaceholderInitializeAssigmentsList.Count > 0)
        {
          indexPlaceholderAssignments = indexPlaceholderInitializeAssigmentsList.ToArray();
        }
      }
    }

    /// <summary>
    /// Looks for the INDEX token, passing the visual object when the init parameters expose it.
    /// </summary>
    private bool UsesIndexPlaceholder(string stExpression)
    {
      if (stExpression == null) return false;
      if (_initParams is IComplexElementCallInitializeParameters3 && _tableComplexElementDelegate != null)
      {
        IComplexElementCallInitializeParameters3 initParams = (IComplexElementCallInitializeParameters3)_initParams;
        return _tableComplexElementDelegate.ContainsTokenInString(stExpression, "INDEX", initParams.GetVisualObject());
      }
      else
      {
        return _tableComplexElementDelegate.ContainsTokenInString(stExpression, "INDEX");
      }
    }

    /// <summary>
    /// A value that is not a string passes null arguments to the delegate; callers treat a null
    /// result as unresolved and keep the original assignment.
    /// </summary>
    private string GetResolvedIndexExpression(IAssignment assigment, string stCurrRowIndex)
    {
      IOnlineVarRefCreateArguments onlineVarRefCreateArguments = null;
      if (assigment.Value != null)
      {
        if (assigment.Value is string)
        {
          onlineVarRefCreateArguments = this._onlineVarRefCreateArgumentsFactory.CreateInstance((string)assigment.Value);
        }
      }
      return _tableComplexElementDelegate.GetResolvedIndexExpression(onlineVarRefCreateArguments, stCurrRowIndex, GetVisualObject());
    }

    /// <summary>
    /// Formats the missing-interface error and reports it at the element's source position.
    /// </summary>
    protected void AddInterfaceError(string stVariable, string stExpectedInterface)
    {
      string stError = string.Format(StringsVisuElementImplementationExtensions.NoExpectedInterface_Error, stVariable, stExpectedInterface);
      _initParams.VisuMessageManager.AddError(stError, _initParams.SourcePosition);
    }

    /// <summary>
    /// handle all input events of the table
    /// </summary>
    /// <param name="callParameters"></param>
    /// <param name="globalContext"></param>
    protected void HandleInput(IGenericGetterProvider callParameters, IGlobalContext globalContext)
    {
      // Row j and column i come from the call parameters and must lie within the _cells bounds
      // (visible rows × columns).
      int j = GetShortValue(callParameters, ELEMENT_CALL_PARAM_ROW);
      int i = GetShortValue(callParameters, ELEMENT_CALL_PARAM_COLUMN);
      int method = GetShortValue(callParameters, ELEMENT_CALL_PARAM_METHOD);

      short mouseX = GetShortValue(callParameters, ELEMENT_CALL_PARAM_MOUSE_X);
      short mouseY = GetShortValue(callParameters, ELEMENT_CALL_PARAM_MOUSE_Y);

      if (_cells[j, i] != null)
      {
        // Remembered so that expressions resolved during this event use the clicked row.
        _iEventHandlingRow = j;
        IVisuStructPoint eventPoint = ((IVisuGeneratedAssemblyObjectFactory)_initParams.AssemblyObjectFactory).CreateIVisuStructPoint(mouseX, mouseY, globalContext);
        // This object serves as the preprocessor only while the event runs and is cleared again at
        // the end of the method.
        _initParams.VisuOnlineManager.VariablePreprocessor = this;
        IInputDelegate inputDelegate = null;
        IInputDelegateInitialized inputDelegateInitialized = null;
        // Only cells of template columns have a delegate; for other cells no event is dispatched.
        if (_inputDelegates.ContainsKey(_cells[j, i]) && _visualElems.ContainsKey(_cells[j, i]))
        {
          IVisualElem visElem = _visualElems[_cells[j, i]];
          inputDelegate = _inputDelegates[_cells[j, i]];
          inputDelegateInitialized = inputDelegate as IInputDelegateInitialized;
          if (inputDelegateInitialized != null)
          {
            inputDelegateInitialized.EventHandlingElement = _cells[j, i];
            inputDelegateInitialized.ConfigurationContainingElement = visElem;
            inputDelegateInitialized.VariablePreprocessor = this;
          }
        }
        IVisuStructClientData clientData = null;
        if (_initParams.VisualizationData != null)
        {
          clientData = _initParams.VisualizationData.ClientData;
        }
        if (inputDelegate != null)
        {
          // Method codes not listed here are ignored.
          switch (method)
          {
            case 2: // mouse click
              inputDelegate.ExecuteMouseClick(clientData, eventPoint, -1);
              break;
            case 3: // mouse down
              inputDelegate.ExecuteMouseDown(clientData, eventPoint, -1);
              break;
            case 5: // mouse leave
              inputDelegate.ExecuteMouseLeave(clientData, -1);
              break;
            case 6: // mouse move
              inputDelegate.ExecuteMouseMove(clientData, eventPoint, -1);
              break;
            case 7: // mouse up
              inputDelegate.ExecuteMouseUp(clientData, eventPoint, -1);
              break;
            case 1: // dialog closed
              inputDelegate.ExecuteDialogClosed(-1);
              break;
          }
        }
        // The per-event element, configuration and preprocessor are cleared again so the delegate
        // holds them only during this event.
        if (inputDelegateInitialized != null)
        {
          inputDelegateInitialized.EventHandlingElement = null;
          inputDelegateInitialized.ConfigurationContainingElement = null;
          inputDelegateInitialized.VariablePreprocessor = null;
        }
        _initParams.VisuOnlineManager.VariablePreprocessor = null;
      }
    }

    /// <summary>
    /// Rebinds everything row-dependent for the current scroll position, with the base row
    /// _iFirstRowIndex + _iFirstVisibleRow: text variables, INDEX initialize assignments, the
    /// resolved update assignments, the input variables, and finally the owning element of each
    /// text analyzer.
    /// </summary>
    protected void RegisterVariables(IVisualElementIEC pVisElement, IGlobalContext globalContext)
    {
      IAssignment[] assignments = null;
      IAssignment[] initializeAssignments = null;
      IVariableResetter variableResetter = null;
      // Initialize text var assignments
      foreach (IGenericSetterProvider[] arrVisuFbAnalyzeTextVars in _textVarAssignments.Keys)
      {
        assignments = new IAssignment[1];
        assignments[0] = _textVarAssignments[arrVisuFbAnalyzeTextVars];

        for (int i = 0; i < arrVisuFbAnalyzeTextVars.Length; i++)
        {
          // The single-element array resolves the column's text assignment for row i; each
          // analyzer is reset before its new variable is written.
          initializeAssignments = AdjustInitializeAssignments(assignments, _iFirstRowIndex + _iFirstVisibleRow, i);
          variableResetter = arrVisuFbAnalyzeTextVars[i] as IVariableResetter;
          if (variableResetter != null)
          {
            variableResetter.ResetVariables(globalContext);
          }
          // variant 1:
          arrVisuFbAnalyzeTextVars[i].SetValueGeneric("pstTextVariable", initializeAssignments[0].Value);
          // variant 2:
          arrVisuFbAnalyzeTextVars[i].SetValueGeneric("pVarText", initializeAssignments[0].Value);
        }
      }

      IAssignment[] plainInitializeAssignments = null;
      IAssignment[] initializeAssignments2 = null;
      Hashtable assignments2 = null;
      IAssignmentTools assignTools = _initParams.VisualizationData.AssignmentTools;
      foreach (IVisualElementIECGenericAccess[] arrElems in _initializeAssignments.Keys)
      {
        plainInitializeAssignments = _initializeAssignments[arrElems];
        for (int i = 0; i < arrElems.Length; i++)
        {
          initializeAssignments2 = AdjustInitializeAssignments(plainInitializeAssignments, _iFirstRowIndex + _iFirstVisibleRow, i);
          assignments2 = assignTools.GetAssignments(initializeAssignments2);
          // Each cell receives its INDEX initialize assignments resolved for its own row.
          arrElems[i].SetValuesGeneric(assignments2);
        }
      }

      // Cleared before the rebuild, so only entries for the current scroll position remain.
      _adjustedUpdateAssignments.Clear();
      IUpdateAssignment[] updateAssignments = null;
      IUpdateAssignment[] updateAssignments2 = null;
      foreach (IVisualElementIECGenericAccess[] arrElems in _updateAssignments.Keys)
      {
        updateAssignments = _updateAssignments[arrElems];
        for (int i = 0; i < arrElems.Length; i++)
        {
          updateAssignments2 = AdjustUpdateAssigments(updateAssignments, _iFirstRowIndex + _iFirstVisibleRow, i);
          _adjustedUpdateAssignments.Add(arrElems[i], updateAssignments2);
        }
      }

      IVisualizationData dataManager = _initParams.VisualizationData;
      IVisualisationElement[] ves = null;
      IInputVariables inputVariables = null;
      foreach (IInputDelegate inputDelegate in _inputDelegatesForElements.Keys)
      {
        ves = _inputDelegatesForElements[inputDelegate];

        // The old input variables are released before the row indices change, then registered
        // again and reactivated.
        IInputDelegateInitialized inputDelegateInitialized = inputDelegate as IInputDelegateInitialized;

        if (inputDelegateInitialized != null)
        {
          ReleaseVariables(inputDelegateInitialized);
        }

        for (int i = 0; i < ves.Length; i++)
        {
          // With a first index of 1 and an offset of 10, instance 0 gets row index 11.
          if (ves[i] is TableCellVisualElement)
          {
            ((TableCellVisualElement)ves[i]).RowIndex = i + _iFirstRowIndex + _iFirstVisibleRow;
          }
        }
        // Registered with this object, whose preprocessor overload resolves INDEX from each cell's
        // updated RowIndex.
        inputVariables = dataManager.InputVariablesChecker.RegisterInputVariables(ves, this);

        if (inputDelegateInitialized != null)
        {
          inputDelegateInitialized.InputVariables = inputVariables;

          ActivateVariables(inputDelegateInitialized);
        }

      }


      // Pass the owning element to the text variable analyzers
      foreach (IGenericSetterProvider[] arrVisuFbAnalyzeTextVars in _textVarAssignments.Keys)
      {
        foreach (IGenericSetterProvider visuFbAnalyzeTextVar in arrVisuFbAnalyzeTextVars)
        {
          // GetRealOwningElement is called once per analyzer, so derived classes can supply a
          // modified owner.
          visuFbAnalyzeTextVar.SetValueGeneric("_owningElement", GetRealOwningElement(pVisElement, globalContext));
        }
      }
    }

    /// <summary>
    /// Hook for derived classes to modify the given element by some extra information
    /// </summary>
    /// <param name="elem"></param>
    /// <param name="globalContext"></param>
    /// <returns></returns>
    protected virtual IVisualElementIEC GetRealOwningElement(IVisualElementIEC elem, IGlobalContext globalContext)
    {
      // The base implementation returns the element unchanged.
      return elem;
    }

    /// <summary>
    /// Releases the delegate's variable references and expressions and suspends monitoring of every
    /// resolved update assignment in the whole table, not only those of this delegate.
    /// </summary>
    private void ReleaseVariables(PELTELOR.ElreVia.VisuGenerated.IInputDelegateInitialized inputDelegate)
    {
      Debug.Assert(inputDelegate != null);
      ICollection<IOnlineVarRef> onlineVarRefs = inputDelegate.InputVariables.OnlineVarRefs;
      foreach (IOnlineVarRef vr in onlineVarRefs)
      {
        vr.Release();
      }
      ICollection<IOnlineExpression> onlineExpressions = inputDelegate.InputVariables.OnlineExpressions;
      foreach (IOnlineExpression oe in onlineExpressions)
      {
        oe.Release();
      }
      foreach (IUpdateAssignment[] ivemsAnimations in _adjustedUpdateAssignments.Values)
      {
        if (ivemsAnimations != null)
        {
          foreach (IUpdateAssignment uass in ivemsAnimations)
          {
            uass.SuspendMonitoring();
          }
        }
      }
    }

    /// <summary>
    /// Mirrors ReleaseVariables: resumes monitoring of the delegate's references and expressions
    /// and of every resolved update assignment.
    /// </summary>
    private void ActivateVariables(PELTELOR.ElreVia.VisuGenerated.IInputDelegateInitialized inputDelegate)
    {
      Debug.Assert(inputDelegate != null);
      ICollection<IOnlineVarRef> onlineVarRefs = inputDelegate.InputVariables.OnlineVarRefs;
      foreach (IOnlineVarRef vr in onlineVarRefs)
      {
        vr.ResumeMonitoring();
      }
      ICollection<IOnlineExpression> onlineExpressions = inputDelegate.InputVariables.OnlineExpressions;
      foreach (IOnlineExpression oe in onlineExpressions)
      {
        oe.ResumeMonitoring();
      }
      foreach (IUpdateAssignment[] uassegAnimations in _adjustedUpdateAssignments.Values)
      {
        if (uassegAnimations != null)
        {
          foreach (IUpdateAssignment uass in uassegAnimations)
          {
            uass.ResumeMonitoring();
          }
        }
      }
    }

    #region IVariablePreprocessor Members

    /// <summary>
    /// Wraps the text in creation arguments, resolves INDEX for the given cell element and returns
    /// the resulting variable name.
    /// </summary>
    public String PreprocessVariableExpression(String stVariableExpression, IVisualisationElement visualisationElement)
    {
      IOnlineVarRefCreateArguments vrca = _onlineVarRefCreateArgumentsFactory.CreateInstance(stVariableExpression);

      vrca = PreprocessVariableExpression(vrca, visualisationElement);

      return vrca.GetVariableName();
    }

    /// <summary>
    /// Same as the overload above, but the row comes from the current call type instead of a cell
    /// element.
    /// </summary>
    public String PreprocessVariableExpression(String stVariableExpression)
    {
      IOnlineVarRefCreateArguments vrca = _onlineVarRefCreateArgumentsFactory.CreateInstance(stVariableExpression);

      vrca = PreprocessVariableExpression(vrca);

      return vrca.GetVariableName();
    }
    #endregion

    #region IVariablePreprocessor Members

    /// <summary>
    /// Resets variables only when a different element starts handling events; the first call just
    /// records the element.
    /// </summary>
    public void PreprocessVariables(IVisualElementIEC eventHandlingElement, IVariableResetter variableResetter)
    {
      if (eventHandlingElement != null && variableResetter != null)
      {
        if (_lastEventHandlingElement != null && !eventHandlingElement.Equals(_lastEventHandlingElement))
        {
          variableResetter.ResetVariables(_initParams.VisualizationInstance.GlobalContext);
        }

        _lastEventHandlingElement = eventHandlingElement;
      }
    }
    #endregion

    /// <summary>
    /// The unboxing cast requires a boxed short; a value of any other type throws
    /// InvalidCastException.
    /// </summary>
    protected short GetShortValue(IGenericGetterProvider genericGetterProvider, string stKey)
    {
      return (short)genericGetterProvider.GetValueGeneric(stKey);
    }

    #region implement VariablePreprocessor

    /// <summary>
    /// implement VariablePreprocessor. 
    /// Called by online container to replace the placeholder "INDEX" (path elements with this name) which is activated only in HandleInput
    /// </summary>
    /// <param name="variableExpression"></param>
    /// <returns></returns>
    public IOnlineVarRefCreateArguments PreprocessVariableExpression(IOnlineVarRefCreateArguments variableExpression)
    {
      // Only call types 0 and 2 resolve INDEX; any other type returns the expression unchanged.
      bool shallUseRowIndex = false;
      int rowIndex = 0;
      switch (_iCallType)
      {
        // During initialization each call takes the next row. If _bLastInputAction is false the
        // counter does not move, so successive expressions resolve to the same row.
        case 0: // Initialize
          rowIndex = _iCurrProcessedRow;
          if (_bLastInputAction)
          {
            _iCurrProcessedRow++;
          }
          shallUseRowIndex = true;
          break;
        case 2: // InputAction
          rowIndex = _iEventHandlingRow;
          shallUseRowIndex = true;
          break;
      }

      if (shallUseRowIndex)
      {
        bool bWasResolved = false;
        // No _iMaxArrayRowIndex cap is applied here; with first index 0, offset 0 and row 2 the
        // string is "2".
        String stRowIndex = String.Format("{0}", _iFirstRowIndex + _iFirstVisibleRow + rowIndex);
        variableExpression = _tableComplexElementDelegate.GetResolvedIndexExpression(
          variableExpression, stRowIndex, _onlineVarRefCreateArgumentsFactory, GetVisualObject(), out bWasResolved);
        // An expression without INDEX gives back the row it advanced past, so the next expression
        // uses that row.
        if (!bWasResolved && _iCallType == 0 && _bLastInputAction)
        {
          _iCurrProcessedRow--;
        }
      }
      return variableExpression;
    }

    public IOnlineVarRefCreateArguments PreprocessVariableExpression(IOnlineVarRefCreateArguments variableExpression, IVisualisationElement visualisationElement)
    {
      // The row comes from the cell's own RowIndex, capped at _iMaxArrayRowIndex.
      if (visualisationElement is TableCellVisualElement)
      {
        TableCellVisualElement tcve = (TableCellVisualElement)visualisationElement;
        String stRowIndex = String.Format("{0}", System.Math.Min(tcve.RowIndex, _iMaxArrayRowIndex));
        bool bIsResolvedIndexExpression = false;
        variableExpression = _tableComplexElementDelegate.GetResolvedIndexExpression(variableExpression, stRowIndex, _onlineVarRefCreateArgumentsFactory, GetVisualObject(), out bIsResolvedIndexExpression);
      }
      else
      {
        // For any other element an error is logged and the expression is returned unchanged.
        AddInterfaceError("visualisationElement", "TableCellVisualElement");
      }
      return variableExpression;
    }

    public void SetLastInputAction(bool bLastInputAction)
    {
      this._bLastInputAction = bLastInputAction;
    }

    /// <summary>
    /// Returns null when the init parameters do not implement
    /// IComplexElementCallInitializeParameters3.
    /// </summary>
    private IVisualObject GetVisualObject()
    {
      IVisualObject visualObject = null;
      if (_initParams is IComplexElementCallInitializeParameters3)
      {
        visualObject = ((IComplexElementCallInitializeParameters3)_initParams).GetVisualObject();
      }
      return visualObject;
    }
    #endregion


    #region IEmbeddedVisualElement Members

    public IVisualElementIEC GetOwner(IGlobalContext GlobalContext)
    {
      return _visuElemOwner;
    }

    /// <summary>
    /// Stores the owner and returns true.
    /// </summary>
    public bool SetOwner(IVisualElementIEC visuElem, IGlobalContext GlobalContext)
    {
      _visuElemOwner = visuElem;
      return true;
    }
    #endregion

  }

}

/*
 * Serves calls from the two-dimensional array analysis block to a monitored array variable. Setup
 * comes first: an Initialize overload supplies the parameters and the element path, then the first
 * ElementCall with parameters lazily resolves the variable name and array description, builds a
 * MonitoringTable and checks the declaration, reporting an error if it does not match. Each later
 * call reads a call type from the shared parameter struct and fills result fields in that same
 * struct, such as bounds, values, checksum, range and type-mismatch flags. Values are reached
 * through the monitoring table by row (Y) and column (X), and the column's type decides whether
 * numeric reads and writes are allowed.
 */
namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.VisuFbAnalyzeTwoDimensionalArray
{
	using System;

	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.ConvertedIECCode;
	using PELTELOR.ElreVia.VisuGenerated;
	using PELTELOR.ElreVia.VisualElem;
	using PELTELOR.ElreVia.VisuInterfaceExtensions;
	using Common = PELTELOR.ElreVia.VisuElementImplementationExtensions.Common;

	//------------------------------------------------------------------------------
	/// <summary>
	/// Die Complex-Element-Call-Klasse des ImplementationProviders für VisuFB_AnalyzeTwoDimensionalArray.
	/// </summary> 
	//------------------------------------------------------------------------------
	[TypeGuid("{90EF91D8-7289-49DC-9BB5-762BFDEE41CF}")]
	public sealed class TwoDimensionalArrayComplexElementCall : IComplexElementCall, IComplexElementCallInitialized2
	{
		#region Enums

		/// <summary>
		/// Values match the short in m_icalltype; UNDEFINED and any unknown value fall through the
		/// switch with no effect.
		/// </summary>
		private enum EArrayComplexElementCallType : short
		{
			UNDEFINED = 0,
			INITIALIZE = 1,
			ENABLE_MONITORING = 2,
			MONITOR_SUBRANGE = 3,
			GET_VALUE_AS_STRING = 4,
			GET_VALUE_AS_REAL = 5,
			GET_VALUE = 6,
			SET_VALUE_AS_REAL = 7,
			SET_VALUE = 8,
			CONVERT_TO_STRING = 9,
			GET_CHECKSUM = 10,
		};

        #endregion

        #region Members

        /// <summary>
        /// Set by either public Initialize overload and required before the first ElementCall with
        /// parameters, which reads from it.
        /// </summary>
        private IComplexElementCallInitializeParameters _initParams = null;
        /// <summary>
        /// Guards the lazy setup so it runs once, even when that setup fails to find an array
        /// description.
        /// </summary>
        private bool _bInitialized = false;
        /// <summary>
        /// Path of the element member holding the variable name; the array type member sits below
        /// it.
        /// </summary>
        private string _stCompletePath = null;
        /// <summary>
        /// Starts empty and may become null if the member value is not a string.
        /// </summary>
        private string _stVariableName = String.Empty;
        private IArrayVariableDescription _arrayVariableDescription = null;
        private IVisuFbAnalyzeTwoDimensionalArray _visuFbAnalyzeTwoDimensionalArray = null;
        private IVisuStructTwoDimensionalArrayElementCallParam _callParams = null;
        /// <summary>
        /// Created only when an array description was found; every case that reads or writes values
        /// checks it for null.
        /// </summary>
        private MonitoringTable _monitoringTable = null;
        private IVisualElem _visualElem = null;
        private ITableComplexElementDelegate4 _tableComplexElementDelegate = null;

        /// <summary>
        /// Member name appended to the element path to find the array type description.
        /// </summary>
        internal static readonly string ARRAY_TYPE_MEMBER = "m_DataArrayType";

        #endregion

        #region IComplexElementCall Members

        /// <summary>
        /// This overload does no work and reports success.
        /// </summary>
        public bool ElementCall(IVisualElementIEC pVisElement, IVisualisationIEC parentVis, long dwFlags, IGlobalContext globalContext)
        {
            return true;
        }

        public bool ElementCall(IVisualElementIEC pVisElement, IVisualisationIEC parentVis, object callParams, IGlobalContext globalContext)
        {
            // Lazy setup happens on every call but only does work the first time.
            Initialize(pVisElement);
            // Calls with other parameter types, or when no array description was found, do nothing
            // and still return true.
            if (callParams is IVisuStructTwoDimensionalArrayElementCallParam && _arrayVariableDescription != null)
            {
                _callParams = callParams as IVisuStructTwoDimensionalArrayElementCallParam;

                // The call parameters are kept in a field because the helper methods read indices
                // and types from them.
                switch (_callParams.Get_m_icalltype())
                {
                    case ((short)EArrayComplexElementCallType.INITIALIZE):
                        // The block instance is stored for later use; the bounds below are written
                        // straight into it.
                        _visuFbAnalyzeTwoDimensionalArray = _callParams.Get_m_pvisufbanalyzetwodimensionalarray();

                        _visuFbAnalyzeTwoDimensionalArray.SetLowerBoundX(_arrayVariableDescription.FirstColumnIndex, globalContext);
                        // Upper bound is first index plus count minus one, e.g. FirstColumnIndex 1
                        // and ColumnCount 5 give X bounds 1..5.
                        _visuFbAnalyzeTwoDimensionalArray.SetUpperBoundX(_arrayVariableDescription.FirstColumnIndex + _arrayVariableDescription.ColumnCount - 1, globalContext);
                        _visuFbAnalyzeTwoDimensionalArray.SetLowerBoundY(_arrayVariableDescription.FirstRowIndex, globalContext);
                        _visuFbAnalyzeTwoDimensionalArray.SetUpperBoundY(_arrayVariableDescription.FirstRowIndex + _arrayVariableDescription.RowCount - 1, globalContext);
                        break;
                    case ((short)EArrayComplexElementCallType.ENABLE_MONITORING):
                        // Resuming or suspending lets the caller stop value updates without
                        // discarding the table.
                        if (_monitoringTable != null)
                        {
                            if (_callParams.Get_m_xenablemonitoring() == true)
                            {
                                _monitoringTable.Resume(globalContext);
                            }
                            else
                            {
                                _monitoringTable.Suspend(globalContext);
                            }
                        }
                        break;
                    case ((short)EArrayComplexElementCallType.MONITOR_SUBRANGE):
                        if (_monitoringTable != null)
                        {
                            // Limits monitoring to rows from m_diyindexfrom to m_diyindexto.
                            _monitoringTable.SetCurrentRange(_callParams.Get_m_diyindexfrom(), _callParams.Get_m_diyindexto(), globalContext);
                        }
                        break;

                    case ((short)EArrayComplexElementCallType.GET_VALUE_AS_STRING):
                        // The result is cleared first, so an unreadable or out-of-range cell
                        // yields an empty string.
                        _callParams.Set_m_svalue(string.Empty);
                        if (_monitoringTable != null && !IsOutOfRange())
                        {
                            // IsOutOfRange also records its result in m_xindexoutofbounds, so the
                            // caller can tell a range error from a bad value.
                            IVisuOnlineVariable ttOnlineVariable = _monitoringTable.GetOnlineVariable(_callParams.Get_m_diindexy(), _callParams.Get_m_diindexx());
                            if (ttOnlineVariable != null && ttOnlineVariable.IsGood(globalContext))
                            {
                                _callParams.Set_m_svalue(ttOnlineVariable.GetValueAsString(globalContext));
                            }
                            // The column type is reported only for in-range cells here.
                            DetermineColumnType();
                        }
                        break;

                    case ((short)EArrayComplexElementCallType.GET_VALUE_AS_REAL):
                        _callParams.Set_m_svalue(string.Empty);
                        // The type is set before the range check because IsNumericType reads it
                        // from m_itype.
                        DetermineColumnType();

                        if (_monitoringTable != null && IsNumericType() && !IsOutOfRange())
                        {
                            IVisuOnlineVariable ttOnlineVariable = _monitoringTable.GetOnlineVariable(_callParams.Get_m_diindexy(), _callParams.Get_m_diindexx());
                            if (ttOnlineVariable != null && ttOnlineVariable.IsGood(globalContext))
                            {
                                _callParams.Set_m_rvalue((float)ttOnlineVariable.GetValueAsDouble(globalContext));
                            }
                            DetermineColumnType();
                        }
                        break;

                    case ((short)EArrayComplexElementCallType.SET_VALUE_AS_REAL):
                        DetermineColumnType();
                        // The mismatch flag is reported even when the cell is out of range or not
                        // readable.
                        bool xTypeMismatch = !IsNumericType();
                        _callParams.Set_m_xtypemismatch(xTypeMismatch);
                        if (!xTypeMismatch && _monitoringTable != null && !IsOutOfRange())
                        {
                            IVisuOnlineVariable ttOnlineVariable = _monitoringTable.GetOnlineVariable(_callParams.Get_m_diindexy(), _callParams.Get_m_diindexx());
                            if (ttOnlineVariable != null && ttOnlineVariable.IsGood(globalContext))
                            {
                                ttOnlineVariable.WriteValueAsDouble(_callParams.Get_m_rvalue(), globalContext);
                            }
                        }
                        break;

                    case ((short)EArrayComplexElementCallType.GET_VALUE):
                        // Cleared first so a failed read returns null rather than a stale value.
                        _callParams.Set_m_pbyvalue(null);
                        if (_monitoringTable != null && !IsOutOfRange())
                        {
                            IVisuOnlineVariable ttOnlineVariable = _monitoringTable.GetOnlineVariable(_callParams.Get_m_diindexy(), _callParams.Get_m_diindexx());
                            if (ttOnlineVariable != null && ttOnlineVariable.IsGood(globalContext))
                            {
                                _callParams.Set_m_pbyvalue(ttOnlineVariable.GetValue(globalContext));
                            }
                            DetermineColumnType();
                        }
                        break;

                    case ((short)EArrayComplexElementCallType.CONVERT_TO_STRING):
                        // Formats the value passed in m_pbyvalue; no online variable is read.
                        _callParams.Set_m_svalue(Convert.ToString(_callParams.Get_m_pbyvalue()));
                        break;

                    case ((short)EArrayComplexElementCallType.GET_CHECKSUM):
                        if (_monitoringTable != null && !IsOutOfRange())
                        {
                            IVisuOnlineVariable ttOnlineVariable = _monitoringTable.GetOnlineVariable(_callParams.Get_m_diindexy(), _callParams.Get_m_diindexx());
                            if (ttOnlineVariable != null && ttOnlineVariable.IsGood(globalContext))
                            {
                                // The checksum is narrowed to int; when the cell cannot be read,
                                // m_dichecksum keeps its previous value.
                                _callParams.Set_m_dichecksum((int)ttOnlineVariable.GetChecksum(globalContext));
                            }
                        }
                        break;

                    case ((short)EArrayComplexElementCallType.SET_VALUE):
                        // The column type set here decides between numeric and typed writes below.
                        DetermineColumnType();
                        bool xTypeMisMatchError = false;
                        object byValueToWrite = _callParams.Get_m_pbyvalue();
                        if (_monitoringTable != null && !IsOutOfRange())
                        {
                            IVisuOnlineVariable ttOnlineVariable = _monitoringTable.GetOnlineVariable(_callParams.Get_m_diindexy(), _callParams.Get_m_diindexx());
                            if (ttOnlineVariable != null && ttOnlineVariable.IsGood(globalContext))
                            {
                                try
                                {
                                    if (IsNumericType())
                                    {
                                        double value = Convert.ToDouble(byValueToWrite);
                                        ttOnlineVariable.WriteValueAsDouble(value, globalContext);
                                    }
                                    else
                                    {
                                        // Non-numeric columns are written by m_itype; only BOOL,
                                        // STRING and WSTRING are handled, so other types write
                                        // nothing and report no mismatch.
                                        switch ((TypeClass)_callParams.Get_m_itype())
                                        {
                                            case TypeClass.T_BOOL:
                                                // BOOL is written as 0.0 or 1.0; unboxing a value
                                                // that is not a bool throws InvalidCastException.
                                                if ((bool)byValueToWrite == false)
                                                    ttOnlineVariable.WriteValueAsDouble(0.0, globalContext);
                                                else
                                                    ttOnlineVariable.WriteValueAsDouble(1.0, globalContext);
                                                break;

                                            case TypeClass.T_STRING:
                                            case TypeClass.T_WSTRING:
                                                // The cast requires a string value, otherwise
                                                // InvalidCastException is raised.
                                                ttOnlineVariable.WriteValueAsString((string)byValueToWrite, globalContext);
                                                break;
                                        }
                                    }
                                }
                                catch (InvalidCastException)
                                {
                                    // A failed cast or conversion of the value is reported as a
                                    // type mismatch rather than thrown.
                                    xTypeMisMatchError = true;
                                }
                            }
                        }
                        // The flag is always written, so a successful or skipped write clears an
                        // earlier mismatch.
                        _callParams.Set_m_xtypemismatch(xTypeMisMatchError);
                        break;
                }
            }
            return true;
        }

        public void Initialize(IComplexElementCallInitializeParameters initParams)
        {
            _initParams = initParams;
        }

        /// <summary>
        /// The array is left as it is.
        /// </summary>
        public void PreprocessDynamicArray(ref object[] array)
        {
        }

        #endregion

        #region IComplexElementCallInitialized2 Members

        /// <summary>
        /// Supplies the element path before the first ElementCall; a value that is not a string
        /// leaves the path unset.
        /// </summary>
        public void Initialize(IComplexElementCallInitializeParameters initParams, object value)
        {
            _initParams = initParams;
            if (value != null && value is string)
            {
                _stCompletePath = (string)value;
            }
        }

        #endregion

        #region Private methods

        private void Initialize(IVisualElementIEC visualElementIEC)
        {
            // Runs once; later calls return immediately.
            if (_bInitialized == false)
            {
                // Without visualization data no element is found, so no description or table is
                // built and value calls do nothing.
                if (_initParams.VisualizationData != null)
                {
                    IVisualizationData ttVisualizationData = _initParams.VisualizationData;

                    _visualElem = ttVisualizationData.GetVisualElem(visualElementIEC);

                    // The delegate is used later to read the variable's declaration for the type
                    // check.
                    _tableComplexElementDelegate = APEnvironment.CreateTableComplexElementDelegate();
                    _tableComplexElementDelegate.Initialize(_visualElem);
                }

                // Als erstes holen wir uns den Namen der Variable und danach
                // die Array-Beschreibung.
                if (!string.IsNullOrEmpty(_stCompletePath) && _visualElem != null)
                {
                    IVisualElemMember ttVisualElemMemberVariable = _visualElem.GetVisualElemMember(_stCompletePath);
                    if (ttVisualElemMemberVariable != null && ttVisualElemMemberVariable.Value != null)
                    {
                        // The member value must be a string; otherwise the name becomes null and
                        // the declaration check is skipped.
                        _stVariableName = ttVisualElemMemberVariable.Value as string;
                    }

                    // E.g. path "Elem.Arr" gives "Elem.Arr.m_DataArrayType".
                    string stArrayType = string.Format("{0}.{1}", _stCompletePath, ARRAY_TYPE_MEMBER);
                    IVisualElemMember ttVisualElemMemberArrayType = _visualElem.GetVisualElemMember(stArrayType);
                    if (ttVisualElemMemberArrayType != null && ttVisualElemMemberArrayType.Value != null)
                    {
                        _arrayVariableDescription = ttVisualElemMemberArrayType.Value as IArrayVariableDescription;

                        // The table is built from the description alone, even before the
                        // declaration check below.
                        _monitoringTable = new MonitoringTable(_arrayVariableDescription, _initParams.VisuOnlineManager as IVisuOnlineManager, visualElementIEC);
                    }
                }
                
                // The check runs only when the description, a name and the element are all known.
                if (_arrayVariableDescription != null && _stVariableName != null && _visualElem != null)
                {
                    IMetaObjectStub ttMetaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_initParams.VisuContainingProjectHandle, _visualElem.OwningObjectGuid);
                    // The language context gives the scope in which bounds and declaration are
                    // resolved.
                    LanguageModelContext ttLanguageModelContext = TableComplexElementCall.GetLanguageModelContext(_initParams.OnlineApplication, ttMetaObjectStub);
                    //2D-Array Prüfung
                    bool xCheckOk = Common.CheckArrayBounds(_arrayVariableDescription.ArrayBounds, ttLanguageModelContext);
                    if (xCheckOk == true)
                    {
                        // The declaration is fetched only if the bounds passed, so a bounds
                        // failure skips this lookup.
                        string stVariableDeclaration = _tableComplexElementDelegate.GetVariableDeclarationInfo(_stVariableName, _initParams.VisuContainingProjectHandle,
                                _visualElem.OwningObjectGuid, _initParams.OnlineApplication, ttLanguageModelContext.Scope);
                        xCheckOk = Common.CheckArrayDeclaration(_arrayVariableDescription.DataArrayType, stVariableDeclaration, ttLanguageModelContext);
                    }
                    // A failed check adds an error message with the variable and instance names,
                    // but the table stays in use.
                    if (xCheckOk == false)
                    {
                        string error = string.Format(
                            StringsVisuElementImplementationExtensions.ArrayTypeMismatch_Error,
                            _stVariableName,
                            _visualElem.InstanceName);
                        _initParams.VisuMessageManager.AddError(error, _initParams.SourcePosition);
                    }
                }

                // Set even after an error, so the check and message are not repeated.
                _bInitialized = true;
            }
        }

        private void DetermineColumnType()
        {
            // Without column types, m_itype keeps whatever value the caller left in it.
            if (_arrayVariableDescription != null)
            {
                TypeClass[] columnTypes = _arrayVariableDescription.ColumnTypes;
                if (columnTypes != null)
                {
                    // The column index is made zero-based, e.g. m_diindexx 3 with FirstColumnIndex
                    // 1 reads columnTypes[2].
                    TypeClass ttTypeClass = columnTypes[_callParams.Get_m_diindexx() - _arrayVariableDescription.FirstColumnIndex];
                    _callParams.Set_m_itype((short)ttTypeClass);
                }
            }
        }

        /// <summary>
        /// Checks X against the column bounds and Y against the row bounds and writes the result
        /// into m_xindexoutofbounds.
        /// </summary>
        private bool IsOutOfRange()
        {
            bool ttOutOfRange = false;
            if (_arrayVariableDescription != null && _callParams != null)
            {
                int diIndexX = _callParams.Get_m_diindexx();
                int diIndexY = _callParams.Get_m_diindexy();
                int diLowerBoundX = _arrayVariableDescription.FirstColumnIndex;
                int diLowerBoundY = _arrayVariableDescription.FirstRowIndex;
                int diUpperBoundX = _arrayVariableDescription.FirstColumnIndex + _arrayVariableDescription.ColumnCount - 1;
                int diUpperBoundY = _arrayVariableDescription.FirstRowIndex + _arrayVariableDescription.RowCount - 1;
                // Bounds are inclusive, e.g. rows 0..9 for FirstRowIndex 0 and RowCount 10, so 10
                // is out of range.
                ttOutOfRange = (diLowerBoundX > diIndexX || diIndexX > diUpperBoundX || diLowerBoundY > diIndexY || diIndexY > diUpperBoundY);
            }

            if (_callParams != null)
            {
                // Written whenever parameters exist, so each check overwrites the flag from the
                // previous call.
                _callParams.Set_m_xindexoutofbounds(ttOutOfRange);
            }
            return ttOutOfRange;
        }

        /// <summary>
        /// Reads m_itype, so DetermineColumnType must run first to reflect the addressed column.
        /// </summary>
        private bool IsNumericType()
        {
            bool isNumeric = false;
            if (_callParams != null)
            {
                TypeClass columnType = (TypeClass)_callParams.Get_m_itype();
                // Integer, real, time and date classes count as numeric and are read and written
                // as double; BOOL and string classes do not.
                isNumeric = (TypeClass.T_SINT == columnType || TypeClass.T_BYTE == columnType ||
                    TypeClass.T_INT == columnType || TypeClass.T_WORD == columnType ||
                    TypeClass.T_DINT == columnType || TypeClass.T_DWORD == columnType ||
                    TypeClass.T_LINT == columnType || TypeClass.T_LWORD == columnType ||
                    TypeClass.T_UINT == columnType ||
                    TypeClass.T_UDINT == columnType || TypeClass.T_ULINT == columnType ||
                    TypeClass.T_REAL == columnType || TypeClass.T_LREAL == columnType ||
                    TypeClass.T_TIME == columnType || TypeClass.T_TIME_OF_DAY == columnType ||
                    TypeClass.T_DATE == columnType || TypeClass.T_DATE_AND_TIME == columnType ||
                    TypeClass.T_LDATE == columnType || TypeClass.T_LDATE_AND_TIME == columnType ||
                    TypeClass.T_LTIME_OF_DAY == columnType);
            }
            return isNumeric;
        }
        #endregion
    }
}

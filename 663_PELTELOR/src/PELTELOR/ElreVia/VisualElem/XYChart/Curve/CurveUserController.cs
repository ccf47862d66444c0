/*
 * Connects a curve settings page of an XY chart configuration dialog to the property packet of the
 * curve node selected in the tree: it pushes packet values to the page through the page listener
 * and writes user edits back into the packet. Setting TreeNode picks the packet, Initialize builds
 * the input assistant categories and then calls UpdateData, and afterwards the listener callbacks
 * modify single properties. Variable paths are resolved through the language model's precompile
 * context into array dimensions, borders, base type and selectable elements, which are stored in
 * the packet. Validation records error flags on the packet and, unless only validating, shows
 * messages on the page and tells the main page.
 */
using System;
using System.Drawing;
using System.Collections;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.XYChart.Packet;
using PELTELOR.ElreVia.VisualElem.XYChart.TreeView;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.IECTextEditor;



namespace PELTELOR.ElreVia.VisualElem.XYChart.Curve
{

	internal sealed class CurveUserController : AbstractXYController, ICurveControlViewListener
	{

		/// <summary>
		/// Properties of the selected curve; null until TreeNode is set to a node, and every
		/// callback does nothing while it is null.
		/// </summary>
		private PELTELOR.ElreVia.VisualElem.IXYChartPropertiesCurve _packet;
		/// <summary>
		/// The same object as _packet, cast to the second interface; null when the properties do
		/// not implement it, in which case area filling, index limits and array descriptors are
		/// skipped.
		/// </summary>
		private PELTELOR.ElreVia.VisualElem.IXYChartPropertiesCurve2 _packet2;
		private ICurveControlModelListener _modelListener;
		/// <summary>
		/// Main dialog page; supplies the axes and curves lists and the cursor state, and is told
		/// about curve color changes and shown errors. Every use checks it for null.
		/// </summary>
		private IXYChartConfigDialogModelListener _modelListenerMainPage;
		private PELTELOR.ElreVia.VisualElem.XYChart.TreeView.AbstractTreeTableNode _treeNode;
		/// <summary>
		/// Cached from the main page in UpdateData and ValidateData; ValidateAxisToUse and
		/// ValidateRefCurveToUse compare names against these lists.
		/// </summary>
		private ICollection<IAxisAvailable> _axesAvailable;
		private ICollection<ICurveAvailable> _curvesAvailable;

		/// <summary>
		/// Filled by Initialize. LauchInputAssistant picks one of these arrays per control, so
		/// before Initialize runs no assistant opens.
		/// </summary>
		private IInputAssistantCategory[] _inpAssCategoriesCurveData;
		private IInputAssistantCategory[] _inpAssCategoriesNumeric;
		private IInputAssistantCategory[] _inpAssCategoriesUserdef;

		/// <summary>
		/// Set through the out parameter of CreateVarInputCategory in Initialize and copied into
		/// AllowPointers right before the matching assistant is launched.
		/// </summary>
		private bool _allowPointerForCurveDataVariable;
		private bool _allowPointerForNumericVariable;
		private bool _allowPointerForUserdefVariable;

		/// <summary>
		/// Type filter for the curve data category: only arrays are offered for the X and Y data
		/// fields.
		/// </summary>
		private static readonly TypeClass[] s_CurveArrayDataType = { TypeClass.Array };

		/// <summary>
		/// Array base classes that make a data source elementary (values used directly), and the
		/// member classes that GetStructElements lists for struct arrays; GetVariableTypes also
		/// reports these for X and Y.
		/// </summary>
		private static readonly TypeClass[] s_CurveElementaryDataAllowed =
		{
			TypeClass.SInt,
			TypeClass.Int,
			TypeClass.DInt,
			TypeClass.LInt,
			TypeClass.USInt,
			TypeClass.UInt,
			TypeClass.UDInt,
			TypeClass.ULInt,
			TypeClass.Real,
			TypeClass.LReal,
			TypeClass.Byte,
			TypeClass.Word,
			TypeClass.DWord,
			TypeClass.LWord,

			TypeClass.Enum,
			TypeClass.Time,
			TypeClass.LTime,
			TypeClass.TimeOfDay,
			TypeClass.Date,
			TypeClass.DateAndTime,
			TypeClass.LDateAndTime,
			TypeClass.LDate,
			TypeClass.LTimeOfDay
		};

		/// <summary>
		/// An array whose base class is in this list is rejected by ScanCurveVariableType (type set
		/// to null). Userdef and Array are in neither list, so struct arrays pass as
		/// non-elementary.
		/// </summary>
		private static readonly TypeClass[] s_CurveElementaryDataNotAllowed =
		{
			TypeClass.String,
			TypeClass.WString,
			TypeClass.Reference,
			TypeClass.Pointer,
			TypeClass.Void,
			TypeClass.Subrange,
			TypeClass.ParamsList,
			TypeClass.Bool,
			TypeClass.Bit
		};


		#region Initialization

		/// <summary>
		/// Only stores the listeners; nothing is shown until TreeNode is set and Initialize or
		/// UpdateData runs.
		/// </summary>
		public CurveUserController(ICurveControlModelListener modelListener, IXYChartConfigDialogModelListener modelMainPage,
									int projectHandle, Guid gdApplication, Guid gdVisualization)
			: base(projectHandle, gdApplication, gdVisualization)
		{
			_modelListener = modelListener;
			_modelListenerMainPage = modelMainPage;
		}


		#endregion


		/// <summary>
		/// The input assistant categories of the curve page's variable fields (the curve data arrays, numeric index
		/// limits and cursor, the curve's own structure), each with its IntelliSense callback; then the packet's values
		/// are shown.
		/// </summary>
		public void Initialize()
		{
			_inpAssCategoriesCurveData = new IInputAssistantCategory[] { CreateVarInputCategory(Resources.CurveVars,
				s_CurveArrayDataType, new AcceptVariableEventHandler(OnInputAssistantVariable), out _allowPointerForCurveDataVariable) };
			_inpAssCategoriesNumeric = new IInputAssistantCategory[] { CreateVarInputCategory(Resources.NumericVars,
				s_NumericTypeClasses, new AcceptVariableEventHandler(OnInputAssistantVariable), out _allowPointerForNumericVariable) };
			_inpAssCategoriesUserdef = new IInputAssistantCategory[] { CreateVarInputCategory(Resources.UserdefVars,
				s_UserDefTypeClasses, new AcceptVariableEventHandler(OnInputAssistantVariable), out _allowPointerForUserdefVariable) };

			_modelListener.InitializeISVariableSelection(ECvControlPosition.DataXVariable, _inpAssCategoriesCurveData, new IntelliSenseItemsCallback(IntelliSenseCurveCallback));
			_modelListener.InitializeISVariableSelection(ECvControlPosition.DataYVariable, _inpAssCategoriesCurveData, new IntelliSenseItemsCallback(IntelliSenseCurveCallback));
			_modelListener.InitializeISVariableSelection(ECvControlPosition.DataIxMinValue, _inpAssCategoriesNumeric, new IntelliSenseItemsCallback(IntelliSenseNumVarCallback));
			_modelListener.InitializeISVariableSelection(ECvControlPosition.DataIxMaxValue, _inpAssCategoriesNumeric, new IntelliSenseItemsCallback(IntelliSenseNumVarCallback));

			// Needs the listeners and, to show anything, a packet; with no tree node set this call
			// returns without effect.
			UpdateData();
		}

		#region Controller

		/// <summary>
		/// Pushes every packet value to the page and validates with messages shown. Null colors and
		/// a null gradient are replaced by defaults and written back into the packet, so showing
		/// the page can change the packet. The axes and curves lists are refreshed first because
		/// the axis and reference curve checks read them.
		/// </summary>
		internal override void UpdateData()
		{
			string	strName = string.Empty;
			string	stBaseType = string.Empty;
			string	strElement = string.Empty;
			ArrayList	lstElements = new ArrayList();

			if (_modelListener != null)
			{
				if (_packet != null)
				{
					if (_modelListenerMainPage != null)
					{
						_axesAvailable	= _modelListenerMainPage.GetAxesAvailable();
						_curvesAvailable= _modelListenerMainPage.GetCurvesAvailable();
					}

					_modelListener.ShowAvailAxes(_axesAvailable);
					_modelListener.ShowAvailCurves(_curvesAvailable);
					_modelListener.ShowAxisToUse(_packet.AxisToUse);
					ValidateAxisToUse(_packet.AxisToUse);

					// DataX stuff
					strName		= string.Empty;
					stBaseType	= string.Empty;
					strElement	= string.Empty;
					lstElements	= new ArrayList();
					ValidateVariable(_packet.DataXVariablePath, ECvControlPosition.DataXVariable);

					// Fills lstElements with the selectable members or second-dimension indices
					// for the data variable, so the page can offer them next to the stored
					// element.
					GetCurveVariableInfo(_packet.DataXVariable, lstElements);
					_modelListener.ShowVariableName(_packet.DataXVariable, lstElements, _packet.DataXVariableElement,
																ECvControlPosition.DataXVariable);
					
					// DataY stuff
					strName		= string.Empty;
					stBaseType	= string.Empty;
					strElement	= string.Empty;
					lstElements	= new ArrayList();
					ValidateVariable(_packet.DataYVariablePath, ECvControlPosition.DataYVariable);
					GetCurveVariableInfo(_packet.DataYVariable, lstElements);
					_modelListener.ShowVariableName(_packet.DataYVariable, lstElements, _packet.DataYVariableElement,
																ECvControlPosition.DataYVariable);

					// Chart stuff
					_modelListener.ShowChartType(_packet.ChartType);

					// A missing line color becomes black; the color index from GetColorFromStyle
					// selects the entry shown on the page.
					if (_packet.ChartLineStyleColor == null) _packet.ChartLineStyleColor = new NamedStyleColor(Color.Black, Color.Black.Name);
					int i = GetColorFromStyle(_packet.ChartLineStyleColor);
					_modelListener.ShowSimpleColor(_packet.ChartLineStyleColor, i, ECvControlPosition.ChartLineColor);

					_modelListener.ShowUseColor(_packet.ChartUseLineColor, ECvControlPosition.ChartLineColor);
					_modelListener.ShowLineType(_packet.ChartLineLineType, ECvControlPosition.ChartLineType);
					_modelListener.ShowLineWidth(_packet.ChartLineLineWidth, ECvControlPosition.ChartLineWidth);
					_modelListener.ShowLineStyle(_packet.ChartLineLineStyle, ECvControlPosition.ChartLineStyle);
					_modelListener.ShowPointType(_packet.ChartLinePointType, ECvControlPosition.ChartPointType);

					// chart area filling
					if (_packet2 != null)
					{
						// The stored filling type is converted to its display form before showing;
						// FillingTypeChanged does the reverse conversion.
						_modelListener.ShowFillingType(Common.CvType_to_CvTypeDisplay(_packet2.ChartAreaFillingType));

						if (_packet2.ChartAreaFillStyleColor == null) _packet2.ChartAreaFillStyleColor = new NamedStyleColor(Color.Black, Color.Black.Name);
						i = GetColorFromStyle(_packet2.ChartAreaFillStyleColor);
						_modelListener.ShowSimpleColor(_packet2.ChartAreaFillStyleColor, i, ECvControlPosition.ChartAreaFillColor);

						_modelListener.ShowUseColor(_packet2.ChartAreaUseFillColor, ECvControlPosition.ChartAreaFillColor);
						_modelListener.ShowChartAreaFillAlphaColor(_packet2.ChartAreaFillAlphaColor);

						GradientView gradientView = null;
						if (_packet2.ChartAreaFillGradient == null)
							_packet2.ChartAreaFillGradient = new GradientViewEx();
						// The packet keeps the extended gradient form; the page gets a plain view
						// built from it with the style's named colors attached.
						gradientView = GradientHelper.CreateGradientView(_packet2.ChartAreaFillGradient as GradientViewEx);
						gradientView.NamedColors = GetNamedColors(_styleColors);
						_modelListener.ShowChartAreaFillGradient(gradientView);
					}

					// Defaults for the bar colors: gray for the alternate, light gray for the main
					// and white for the border color.
					if (_packet.ChartBarStyleColorAlt == null) _packet.ChartBarStyleColorAlt = new NamedStyleColor(Color.Gray, Color.Gray.Name);
					i = GetColorFromStyle(_packet.ChartBarStyleColorAlt);
					_modelListener.ShowSimpleColor(_packet.ChartBarStyleColorAlt, i, ECvControlPosition.ChartBarColorAlt);

					if (_packet.ChartBarStyleColorMain == null) _packet.ChartBarStyleColorMain = new NamedStyleColor(Color.LightGray, Color.LightGray.Name);
					i = GetColorFromStyle(_packet.ChartBarStyleColorMain);
					_modelListener.ShowSimpleColor(_packet.ChartBarStyleColorMain, i, ECvControlPosition.ChartBarColorMain);

					if (_packet.ChartBarStyleColorBorder == null) _packet.ChartBarStyleColorBorder = new NamedStyleColor(Color.White, Color.White.Name);
					i = GetColorFromStyle(_packet.ChartBarStyleColorBorder);
					_modelListener.ShowSimpleColor(_packet.ChartBarStyleColorBorder, i, ECvControlPosition.ChartBarColorBorder);
					_modelListener.ShowChartBarType(_packet.ChartBarType);

					// Curve including Cursor values
					ValidateVariable(_packet.ValueVariable, ECvControlPosition.CursorVariable);
					_modelListener.ShowVariableName(_packet.ValueVariable, null, null,
																ECvControlPosition.CursorVariable);
					ValidateVariable(_packet.CurveVariable, ECvControlPosition.CurveVariable);
					_modelListener.ShowVariableName(_packet.CurveVariable, null, null,
																ECvControlPosition.CurveVariable);

					// Refernce Curve
					if (_packet.ReferenceCurveColor == null) _packet.ReferenceCurveColor = new NamedStyleColor(Color.Black, Color.Black.Name);
					i = GetColorFromStyle(_packet.ReferenceCurveColor);
					_modelListener.ShowSimpleColor(_packet.ReferenceCurveColor, i, ECvControlPosition.RefCurveColor);
					_modelListener.ShowRefCurveToUse(_packet.ReferenceCurveToUse);
					ValidateRefCurveToUse(_packet.ReferenceCurveToUse);

					if (_packet2 != null)
					{
						// Index limits are validated after the data variables because their range
						// check reads the array borders stored in the packet.
						ValidateVariable(_packet2.DataIxMinValue, ECvControlPosition.DataIxMinValue);
						_modelListener.ShowVariableName(_packet2.DataIxMinValue, null, null,
																	ECvControlPosition.DataIxMinValue);
						ValidateVariable(_packet2.DataIxMaxValue, ECvControlPosition.DataIxMaxValue);
						_modelListener.ShowVariableName(_packet2.DataIxMaxValue, null, null,
																	ECvControlPosition.DataIxMaxValue);
					}
				}
			}
		}

		/// <summary>
		/// Same checks as UpdateData but with validationOnly set, so only error flags are recorded
		/// on the packet and no messages appear. For each valid data variable it re-reads the array
		/// shape and stores dimensions, base type, borders and array descriptors, and repairs the
		/// chosen element when the shape or base type has changed since it was stored.
		/// </summary>
		internal override void ValidateData()
		{
			string	strName = string.Empty;
			string	stBaseType = string.Empty;
			string	strElement = string.Empty;
			ArrayList	lstElements = new ArrayList();

			if (_packet != null)
			{
				if (_modelListenerMainPage != null)
				{
					_axesAvailable	= _modelListenerMainPage.GetAxesAvailable();
					_curvesAvailable= _modelListenerMainPage.GetCurvesAvailable();
				}

				ValidateAxisToUse(_packet.AxisToUse, true);
				ValidateRefCurveToUse(_packet.ReferenceCurveToUse, true);

				S_ARRAY_DIMENSION sDim;
				if (ValidateVariable(_packet.DataXVariablePath, ECvControlPosition.DataXVariable, true))
				{
					GetCurveVariableInfo(_packet.DataXVariablePath, out strName, out stBaseType,
											out strElement, lstElements, out sDim);
					// Shape changed: a one-dimensional array has no element, so it is cleared; for
					// two dimensions a stored element still in the new list is kept, otherwise the
					// first entry is taken. Example: elements "[1]","[2]","[3]" and stored "[5]"
					// gives "[1]".
					if (_packet.ArrayDimX != sDim.numDim)
					{
						if (sDim.numDim == 1)
							_packet.DataXVariableElement = string.Empty;
						else if (sDim.numDim == 2)
						{
							if (lstElements.Count == 0)
								_packet.DataXVariableElement = string.Empty;
							else
							{
								// MR #233343 - Der Mehrfachbezug in der Kurven-Map ist fehlerhaft
								// default element should not be an error
								if (!IsElementPresent(_packet.DataXVariableElement, lstElements))
                                    _packet.DataXVariableElement = lstElements[0].ToString();
							}
						}
					}
					_packet.ArrayDimX = sDim.numDim;
					// A new base type means the struct members may differ, so the element is
					// checked again against the fresh list; this runs after the dimension step and
					// can set an element that step just cleared.
					if (_packet.DataXVariableBaseType != stBaseType)
					{
						if(lstElements.Count == 0)
							_packet.DataXVariableElement = string.Empty;
						else
						{
							if (!IsElementPresent(_packet.DataXVariableElement, lstElements))
                                _packet.DataXVariableElement = lstElements[0].ToString();
						}
					}
					_packet.DataXVariableBaseType = stBaseType;
					// Borders are copied even when unchanged so the index limit check in
					// ValidateVariable sees current values.
					_packet.LowerBorderX1 = sDim.iLowerBorder1;
					_packet.UpperBorderX1 = sDim.iUpperBorder1;
					_packet.LowerBorderX2 = sDim.iLowerBorder2;
					_packet.UpperBorderX2 = sDim.iUpperBorder2;
					if (_packet2 != null)
					{
						SetArrayDescDataVariable(_packet2, sDim, false);
					}
				}

				if (ValidateVariable(_packet.DataYVariablePath, ECvControlPosition.DataYVariable, true))
				{
					GetCurveVariableInfo(_packet.DataYVariablePath, out strName, out stBaseType,
											out strElement, lstElements, out sDim);
					if (_packet.ArrayDimY != sDim.numDim)
					{
						if (sDim.numDim == 1)
							_packet.DataYVariableElement = string.Empty;
						else if (sDim.numDim ==2)
						{
							if (lstElements.Count == 0)
								_packet.DataYVariableElement = string.Empty;
							else
							{
								// MR #233343 - Der Mehrfachbezug in der Kurven-Map ist fehlerhaft
								// default element should not be an error
								if (!IsElementPresent(_packet.DataYVariableElement, lstElements))
                                    _packet.DataYVariableElement = lstElements[0].ToString();
							}
						}
					}
					_packet.ArrayDimY = sDim.numDim;
					if (_packet.DataYVariableBaseType != stBaseType)
					{
						if (lstElements.Count == 0)
							_packet.DataYVariableElement = string.Empty;
						else
						{
							if (!IsElementPresent(_packet.DataYVariableElement, lstElements))
                                _packet.DataYVariableElement = lstElements[0].ToString();
						}
					}
					_packet.DataYVariableBaseType = stBaseType;
					_packet.LowerBorderY1 = sDim.iLowerBorder1;
					_packet.UpperBorderY1 = sDim.iUpperBorder1;
					_packet.LowerBorderY2 = sDim.iLowerBorder2;
					_packet.UpperBorderY2 = sDim.iUpperBorder2;
					if (_packet2 != null)
					{
						SetArrayDescDataVariable(_packet2, sDim, true);
					}
				}

				ValidateVariable(_packet.ValueVariable, ECvControlPosition.CursorVariable, true);
				ValidateVariable(_packet.CurveVariable, ECvControlPosition.CurveVariable, true);

				if (_packet2 != null)
				{
					ValidateVariable(_packet2.DataIxMinValue, ECvControlPosition.DataIxMinValue, true);
					ValidateVariable(_packet2.DataIxMaxValue, ECvControlPosition.DataIxMaxValue, true);
				}
			}
		}

		/// <summary>
		/// Case-sensitive linear search; an empty list always gives false. Each entry is cast to
		/// string, which matches what GetStructElements adds.
		/// </summary>
		private bool IsElementPresent(string name, ArrayList elements)
		{
			foreach (string element in elements)
			{
				if (name == element)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Appends to the caller's list the type names accepted for a control and returns true; for
		/// any other position the list is left untouched and false is returned. The curve variable
		/// reports Userdef plus the curve struct name from the environment.
		/// </summary>
		internal bool GetVariableTypes(ECvControlPosition position, ArrayList types)
		{
			bool result = false;

			switch (position)
			{
				case ECvControlPosition.DataXVariable :
				case ECvControlPosition.DataYVariable :
					foreach (TypeClass tc in s_CurveElementaryDataAllowed)
						types.Add(tc.ToString());
					result = true;
					break;

				case ECvControlPosition.CurveVariable :
					IXYChartElementInitialization curveElemInit = APEnvironment.CreateXYChartElementInitialization();
					types.Add(TypeClass.Userdef.ToString());
					types.Add(curveElemInit.CurveStructName);
					result = true;
					break;

				case ECvControlPosition.DataIxMinValue :
				case ECvControlPosition.DataIxMaxValue :
				case ECvControlPosition.CursorVariable :
					foreach (TypeClass tc in s_AxisMinMaxDataAllowed)
						types.Add(tc.ToString());
					result = true;
					break;

				default :
					break;
			}

			return result;
		}

		/// <summary>
		/// Write-only. The node must be a CurveNode or the cast throws; assigning null clears both
		/// packet references so all callbacks become no-ops.
		/// </summary>
		public AbstractTreeTableNode TreeNode
		{
			set
			{
				_treeNode = value;
				if (_treeNode != null)
				{
					_packet = ((CurveNode)_treeNode).Properties;
					_packet2 = _packet as IXYChartPropertiesCurve2;
				}
				else
				{
					_packet = _packet2 = null;
				}
			}
		}

		#endregion


		#region Callbacks

		/// <summary>
		/// Chooses the category array and pointer setting for the control, opens the assistant and,
		/// if a non-empty path comes back, handles it exactly like a typed entry through
		/// VariableChanged. Controls without a category, such as the axis field, do nothing.
		/// </summary>
		public void LauchInputAssistant(IWin32Window owner, ECvControlPosition variable)
		{
			string result = null;

			IInputAssistantCategory[] categories = null;

			switch (variable)
			{
				case ECvControlPosition.DataXVariable :
				case ECvControlPosition.DataYVariable :
					AllowPointers = _allowPointerForCurveDataVariable;
					categories = _inpAssCategoriesCurveData;
					break;

				case ECvControlPosition.DataIxMinValue :
				case ECvControlPosition.DataIxMaxValue :
				case ECvControlPosition.CursorVariable :
					AllowPointers = _allowPointerForNumericVariable;
					categories = _inpAssCategoriesNumeric;
					break;

				case ECvControlPosition.CurveVariable :
					AllowPointers = _allowPointerForUserdefVariable;
					categories = _inpAssCategoriesUserdef;
					break;

				default :
					break;
			}

			if (categories != null)
			{
				result = LauchInputAssistant(owner, categories);
				if (!string.IsNullOrEmpty(result))
				{
					VariableChanged(result, variable);
				}
			}
		}

		/// <summary>
		/// Stores a newly entered variable path for the given control and refreshes the page. For
		/// the data variables the path is resolved; if that fails the raw text is kept as the name
		/// and the zeroed dimension record is stored, so borders and base type become 0 and empty.
		/// </summary>
		public void VariableChanged(string variableName, ECvControlPosition position)
		{
			if (_modelListener != null)
			{
				if (_packet != null)
				{
					string	strName = String.Empty;
					string	stBaseType = String.Empty;
					string	strElement = String.Empty;
					ArrayList	lstElements = new ArrayList();
					// Zeroed up front so an invalid data variable stores an empty shape instead of
					// stale values.
					S_ARRAY_DIMENSION sDim = new S_ARRAY_DIMENSION();
					sDim.numDim = 0;
					sDim.iLowerBorder1 = sDim.iUpperBorder1 = 0;
					sDim.iLowerBorder2 = sDim.iUpperBorder2 = 0;
					sDim.stLowerBorder1 = sDim.stUpperBorder1 = sDim.stLowerBorder2 = sDim.stUpperBorder2 = String.Empty;

					bool bCurve = false;

					switch(position)
					{
						case ECvControlPosition.DataXVariable :
							_packet.DataXVariablePath = variableName;
							if (ValidateVariable(_packet.DataXVariablePath, position))
							{
								GetCurveVariableInfo(_packet.DataXVariablePath, out strName, out stBaseType,
										out strElement, lstElements, out sDim);
								_packet.DataXVariable = strName;
							}
							else
							{
								_packet.DataXVariable = variableName;
							}
							_packet.DataXVariableBaseType = stBaseType;
							_packet.ArrayDimX = sDim.numDim;
							_packet.LowerBorderX1 = sDim.iLowerBorder1;
							_packet.UpperBorderX1 = sDim.iUpperBorder1;
							_packet.LowerBorderX2 = sDim.iLowerBorder2;
							_packet.UpperBorderX2 = sDim.iUpperBorder2;

							if (_packet2 != null)
							{
								SetArrayDescDataVariable(_packet2, sDim, false);
							}

							// With no element given in the path, the first selectable element is
							// preselected, e.g. the first curve member of a struct array or "[lo]"
							// of a two-dimensional array.
							if ((strElement == String.Empty)&& (lstElements.Count > 0))
							{
								strElement = lstElements[0].ToString();
							}
							_packet.DataXVariableElement = strElement;

							_modelListener.ShowVariableName(_packet.DataXVariable, lstElements,
														_packet.DataXVariableElement, position);
							// Marks that the array borders changed, which later triggers
							// revalidation of both index limits.
							bCurve = true;
							break;

						case ECvControlPosition.DataYVariable :
							_packet.DataYVariablePath = variableName;
							if (ValidateVariable(_packet.DataYVariablePath, position))
							{
								GetCurveVariableInfo(_packet.DataYVariablePath, out strName, out stBaseType,
										out strElement, lstElements, out sDim);
								_packet.DataYVariable = strName;
							}
							else
							{
								_packet.DataYVariable = variableName;
							}
							_packet.DataYVariableBaseType = stBaseType;
							_packet.ArrayDimY = sDim.numDim;
							_packet.LowerBorderY1 = sDim.iLowerBorder1;
							_packet.UpperBorderY1 = sDim.iUpperBorder1;
							_packet.LowerBorderY2 = sDim.iLowerBorder2;
							_packet.UpperBorderY2 = sDim.iUpperBorder2;

							if (_packet2 != null)
							{
								SetArrayDescDataVariable(_packet2, sDim, true);
							}

							if ((strElement == String.Empty)&& (lstElements.Count > 0))
							{
								strElement = lstElements[0].ToString();
							}
							_packet.DataYVariableElement = strElement;

							_modelListener.ShowVariableName(_packet.DataYVariable, lstElements,
														_packet.DataYVariableElement, position);
							bCurve = true;
							break;

						case ECvControlPosition.CursorVariable :
							// Cursor and curve variables are stored and shown before validation,
							// so the text appears even when it is marked as an error.
							_packet.ValueVariable = variableName;
							_modelListener.ShowVariableName(_packet.ValueVariable, null, null, position);
							ValidateVariable(_packet.ValueVariable, position);
							break;

						case ECvControlPosition.CurveVariable :
							_packet.CurveVariable = variableName;
							_modelListener.ShowVariableName(_packet.CurveVariable, null, null, position);
							ValidateVariable(_packet.CurveVariable, position);
							break;

						default :
							break;
					}

					// moved down in order to ensure ValidateVariable for the image index
					// being called after setting of array bounds for curve and data variables!
					// Otherwise the max value of the image index might be out of bounds even if the value is okay,
					// because the bound being checked against is not up-to-date (still old value)
					EXYVariableAttrib IndexType;
					if (_packet2 != null)
					{
						switch(position)
						{
							case ECvControlPosition.DataIxMinValue :
								_packet2.DataIxMinValue = variableName;
								_modelListener.ShowVariableName(_packet2.DataIxMinValue, null, null, position);
								// The attribute found during validation, such as the constant flag
								// for a literal index, is stored alongside the value.
								ValidateVariable(_packet2.DataIxMinValue, position, out IndexType);
								_packet2.DataIxMinValueAttrib = IndexType;
								break;

							case ECvControlPosition.DataIxMaxValue :
								_packet2.DataIxMaxValue = variableName;
								_modelListener.ShowVariableName(_packet2.DataIxMaxValue, null, null, position);
								ValidateVariable(_packet2.DataIxMaxValue, position, out IndexType);
								_packet2.DataIxMaxValueAttrib = IndexType;
								break;

							default :
								break;
						}

						if (bCurve)
						{
							// Re-checks existing index limits against the borders just stored,
							// without changing their values.
							ValidateVariable(_packet2.DataIxMinValue, ECvControlPosition.DataIxMinValue);
							ValidateVariable(_packet2.DataIxMaxValue, ECvControlPosition.DataIxMaxValue);
						}
					}
				}
			}
		}

		/// <summary>
		/// The axis name is trimmed before storing, so comparison with available axes ignores
		/// surrounding blanks.
		/// </summary>
		public void AxisToUseChanged(string axisToUse)
		{
			if (_modelListener != null)
			{
				if (_packet != null)
				{
					_packet.AxisToUse = axisToUse.Trim();
					_modelListener.ShowAxisToUse(_packet.AxisToUse);
					ValidateAxisToUse(_packet.AxisToUse);
				}
			}
		}

		/// <summary>
		/// Stores the element without validation or redisplay; the choice comes from the list the
		/// page was given.
		/// </summary>
		public void XElementChanged(string element)
		{
			if (_modelListener != null)
			{
				if (_packet != null)
					_packet.DataXVariableElement = element.Trim();
			}
		}

		public void YElementChanged(string element)
		{
			if (_modelListener != null)
			{
				if (_packet != null)
					_packet.DataYVariableElement = element.Trim();
			}
		}

		/// <summary>
		/// Chart type affects how the curve is colored, so the main page is told to update its
		/// curve color display.
		/// </summary>
		public void ChartChanged(EXYCurveChartType chartType)
		{
			if (_modelListener != null)
			{
				if (_packet != null)
				{
					_packet.ChartType = chartType;
					_modelListener.ShowChartType(_packet.ChartType);

					if (_modelListenerMainPage != null)
						_modelListenerMainPage.CurveColorChanged();
				}
			}
		}

		/// <summary>
		/// Stores the color for the given control and shows it back with its index. Only the line
		/// color and the main bar color count as curve color changes reported to the main page; the
		/// area fill color is handled apart because it lives in the second interface. The tree node
		/// is redrawn in every case.
		/// </summary>
		public void StyleColorChanged(INamedStyleColor colorStyle, ECvControlPosition control)
		{
			if (_modelListener != null)
			{
				if (_packet != null)
				{
					bool boCurveColorChanged = false;
					INamedStyleColor currColorStyle = null;

					switch (control)
					{
						case ECvControlPosition.ChartLineColor :
							_packet.ChartLineStyleColor = colorStyle;
							currColorStyle = _packet.ChartLineStyleColor; 
							boCurveColorChanged = true;
							break;

						case ECvControlPosition.ChartBarColorAlt :
							_packet.ChartBarStyleColorAlt = colorStyle;
							currColorStyle = _packet.ChartBarStyleColorAlt;
							break;

						case ECvControlPosition.ChartBarColorMain :
							_packet.ChartBarStyleColorMain = colorStyle;
							currColorStyle = _packet.ChartBarStyleColorMain;
							boCurveColorChanged = true;
							break;

						case ECvControlPosition.ChartBarColorBorder :
							_packet.ChartBarStyleColorBorder = colorStyle;
							currColorStyle = _packet.ChartBarStyleColorBorder;
							break;

						case ECvControlPosition.RefCurveColor :
							_packet.ReferenceCurveColor = colorStyle;
							currColorStyle = _packet.ReferenceCurveColor;
							break;

						default :
							break;
					}

					// chart aera filling
					if ((_packet2!= null)&&(control == ECvControlPosition.ChartAreaFillColor))
					{
						_packet2.ChartAreaFillStyleColor = colorStyle;
						currColorStyle = _packet2.ChartAreaFillStyleColor;
					}

					// Stays null for an unknown control, so nothing is shown back.
					if (currColorStyle != null)
					{
						_modelListener.ShowSimpleColor(currColorStyle, GetColorFromStyle(currColorStyle), control);
					}

					if ((_modelListenerMainPage != null)&(boCurveColorChanged))
						_modelListenerMainPage.CurveColorChanged();

					InvalidateNode();
				}
			}
		}

		/// <summary>
		/// The value shown back is the stored flag for the line or area fill control; for any other
		/// control false is shown. The main page is notified regardless of which control changed.
		/// </summary>
		public void UseColor(bool status, ECvControlPosition control)
		{
			if (_modelListener != null)
			{
				if (_packet != null)
				{
					bool boCurveColorChanged = false;

					if (control == ECvControlPosition.ChartLineColor)
					{
						_packet.ChartUseLineColor = status;
						boCurveColorChanged = _packet.ChartUseLineColor;
					}

					// chart aera filling
					if ((_packet2!= null)&&(control == ECvControlPosition.ChartAreaFillColor))
					{
                        _packet2.ChartAreaUseFillColor = status;
                        boCurveColorChanged = _packet2.ChartAreaUseFillColor;
					}

					_modelListener.ShowUseColor(boCurveColorChanged, control);

					if (_modelListenerMainPage != null)
						_modelListenerMainPage.CurveColorChanged();

					InvalidateNode();
				}
			}
		}

		public void LineTypeChanged(EXYCurveLineType lineType, ECvControlPosition control)
		{
			if (_modelListener != null)
			{
				if (_packet != null)
				{
					// The nullable local doubles as a marker that the control was handled; a
					// mismatched control leaves it null and nothing is shown. LineWidthChanged,
					// LineStyleChanged and PointTypeChanged follow the same pattern.
					EXYCurveLineType? currLineType = null;

					if (control == ECvControlPosition.ChartLineType)
					{
						_packet.ChartLineLineType = lineType;
						currLineType = _packet.ChartLineLineType;
					}

					if (currLineType != null)
					{
						_modelListener.ShowLineType((EXYCurveLineType)currLineType, control);
					}
				}
			}
		}

		public void LineWidthChanged(byte lineWidth, ECvControlPosition control)
		{
			if (_modelListener != null)
			{
				if (_packet != null)
				{
					byte? currLineWidth = null;

					if (control == ECvControlPosition.ChartLineWidth)
					{
						_packet.ChartLineLineWidth = lineWidth;
						currLineWidth = _packet.ChartLineLineWidth;
					}

					if (currLineWidth != null)
					{
						_modelListener.ShowLineWidth((byte)currLineWidth, control);
					}
				}
			}
		}

		public void LineStyleChanged(EPenStyle lineStyle, ECvControlPosition control)
		{
			EPenStyle? currLineStyle = null;

			if (_modelListener != null)
			{
				if (_packet != null)
				{
					if (control == ECvControlPosition.ChartLineStyle)
					{
						_packet.ChartLineLineStyle = lineStyle;
						currLineStyle = _packet.ChartLineLineStyle;
					}

					if (currLineStyle != null)
					{
						_modelListener.ShowLineStyle((EPenStyle)currLineStyle, control);
					}
				}
			}
		}

		public void PointTypeChanged(EXYPointType pointType, ECvControlPosition control)
		{
			EXYPointType? currPointType = null;

			if (_modelListener != null)
			{
				if (_packet != null)
				{
					if (control == ECvControlPosition.ChartPointType)
					{
						_packet.ChartLinePointType = pointType;
						currPointType = _packet.ChartLinePointType;
					}

					if (currPointType != null)
					{
						_modelListener.ShowPointType((EXYPointType)currPointType, control);
					}
				}
			}
		}

		public void ChartBarTypeChanged(EXYChartBarType barType)
		{
			if (_modelListener != null)
			{
				if (_packet != null)
				{
					_packet.ChartBarType = barType;
					_modelListener.ShowChartBarType(_packet.ChartBarType);
				}
			}
		}

		/// <summary>
		/// Converts the display value to the stored type, then shows the stored value converted
		/// back, so the page reflects what was kept.
		/// </summary>
		public void FillingTypeChanged(EXYCurveFillingTypeDisplay fillType)
		{
			if (_modelListener != null)
			{
				if (_packet2 != null)
				{
					_packet2.ChartAreaFillingType = Common.CvTypeDisplay_to_CvType(fillType);
					_modelListener.ShowFillingType(Common.CvType_to_CvTypeDisplay(_packet2.ChartAreaFillingType));
				}
			}
		}

		/// <summary>
		/// Stored without redisplay or notification.
		/// </summary>
		public void ChartAreaFillAlphaColorChanged(int value)
		{
			if (_packet2 != null)
			{
				_packet2.ChartAreaFillAlphaColor = value;
			}
		}

		public void ChartAreaFillGradientChanged(GradientView gradient)
		{
			if (_packet2 != null)
			{
				// The page works with a plain gradient view; the packet keeps the extended form
				// produced here.
				GradientViewEx gradientEx = GradientHelper.CreateGradientViewEx(gradient);
				_packet2.ChartAreaFillGradient = gradientEx;
			}
		}

		/// <summary>
		/// Without a main page a cursor is assumed present.
		/// </summary>
		public bool IsCursPresent()
		{
			return (_modelListenerMainPage == null) || _modelListenerMainPage.IsCursPresent();
		}

		/// <summary>
		/// An empty name is allowed and means no reference curve; see ValidateRefCurveToUse.
		/// </summary>
		public void RefCurveChanged(string curveToUse)
		{
			if (_modelListener != null)
			{
				if (_packet != null)
				{
					_packet.ReferenceCurveToUse = curveToUse.Trim();
					_modelListener.ShowRefCurveToUse(_packet.ReferenceCurveToUse);
					ValidateRefCurveToUse(_packet.ReferenceCurveToUse);
				}
			}
		}

		/// <summary>
		/// Bound to both data variable fields in Initialize; restricts suggestions to the curve
		/// data categories.
		/// </summary>
		public void IntelliSenseCurveCallback(string stAccessPath, out Icon[] icons, out string[] texts,
										out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
		{
			IntelliSenseItemsCallback(_inpAssCategoriesCurveData, stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate);
		}

		/// <summary>
		/// Bound to both index limit fields in Initialize; restricts suggestions to the numeric
		/// categories.
		/// </summary>
		public void IntelliSenseNumVarCallback(string stAccessPath, out Icon[] icons, out string[] texts,
										out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
		{
			IntelliSenseItemsCallback(_inpAssCategoriesNumeric, stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate);
		}

		#region Private functions

		/// <summary>
		/// Starts from the not-assigned error and clears it only when an available axis matches
		/// case-insensitively, so an empty name or a null list leaves the error. A matched name
		/// longer than 80 characters is rejected as too long. The flag is always recorded; the
		/// message only when validationOnly is false.
		/// </summary>
		private void ValidateAxisToUse(string axisToUse, bool validationOnly = false)
		{
			string result = Resources.ErrorAxisNotAssigned;
			if (_axesAvailable != null)
			{
				foreach(IAxisAvailable axis in _axesAvailable)
				{
					if (String.Compare(axisToUse, axis.AxisName, true) == 0)
					{
						result = string.Empty;
						break;
					}
				}
			}

			// MR 123456 : Crash by name assignment of axis name too long!
			if ((result == string.Empty) && (axisToUse.Length > 80))
			{
				result = Resources.StringTooLong;
			}

			SetErrorPosition(ECvControlPosition.AxisToUse, result.Length > 0);
			if (!validationOnly)
			{
				ShowError(ECvControlPosition.AxisToUse, result);
			}
		}

		/// <summary>
		/// An empty name passes the existence check. A non-empty name must match an available curve
		/// case-insensitively and must differ from this curve's own name, and the 80 character
		/// limit applies as for axes. Example: this curve named "Curve1", input "curve1" gives the
		/// not-itself error.
		/// </summary>
		private void ValidateRefCurveToUse(string curveToUse, bool validationOnly = false)
		{
			string result = string.Empty;

			if (curveToUse.Length > 0)
			{
				result = Resources.ErrorCurveNotPresent;
				if (_curvesAvailable != null)
				{
					foreach(ICurveAvailable curve in _curvesAvailable)
					{
						if (String.Compare(curveToUse, curve.CurveName, true) == 0)
						{
							result = string.Empty;
							break;
						}
					}
				}
			}

			if (result.Length == 0
			&& _packet != null &&
			    String.Compare(curveToUse, _packet.CurveName, true) == 0)
			{
				result = Resources.ErrorCurveNotItself;
			}

			// MR 123456 : Crash by name assignment of axis name too long!
			if ((result == string.Empty) && (curveToUse.Length > 80))
			{
				result = Resources.StringTooLong;
			}

			SetErrorPosition(ECvControlPosition.RefCurveToUse, result.Length > 0);
			if (!validationOnly)
			{
				ShowError(ECvControlPosition.RefCurveToUse, result);
			}
		}

		/// <summary>
		/// Convenience overload that discards the attribute.
		/// </summary>
		private bool ValidateVariable(string variableName, ECvControlPosition variable, bool validationOnly = false)
		{
			EXYVariableAttrib myType;
			return ValidateVariable(variableName, variable, out myType, validationOnly);
		}

		/// <summary>
		/// Validates one variable field and returns true when no error text results; the flag and
		/// the message go to the position of the checked control. Unknown controls use position
		/// None and pass. Data variables go through IsCurveVariableOk; cursor and curve variables
		/// must exist and have the right type, and an empty entry is accepted for them and for the
		/// index limits.
		/// </summary>
		private bool ValidateVariable(string variableName, ECvControlPosition variable, out EXYVariableAttrib myType, bool validationOnly = false)
		{
			string result = string.Empty;
			ECvControlPosition position = ECvControlPosition.None;
			IType varType = null;

			myType = 0;

			switch (variable)
			{
				case ECvControlPosition.DataXVariable :
				case ECvControlPosition.DataYVariable :
					IsCurveVariableOk(variableName, out result);
					position = variable;
					break;

				case ECvControlPosition.CursorVariable :
					if (variableName.Length > 0)
					{
						IsVariableOk(variableName, out varType, out result, out myType);

						if (result.Length == 0)
						{
							// The cursor must be numeric and writable; a constant is rejected.
							if (!IsTypeOk(varType, s_NumericTypeClasses))
							{
								result = Resources.VarTypeNotOk;
							}
							else if ((myType & EXYVariableAttrib.CONST) != 0)
							{
								result = Resources.VarKonstNotAllowed;
							}
						}
					}
					position = variable;
					break;

				case ECvControlPosition.CurveVariable :
					if (variableName.Length > 0)
					{
						IsVariableOk(variableName, out varType, out result, out myType);

						if (result.Length == 0)
						{
							if ((myType & (EXYVariableAttrib.CURVE)) == 0)
							{
								result = Resources.VarTypeNotOk;
							}
							else
							{
								// Only the last dotted segment of the type name is compared,
								// case-insensitively, so a qualified name such as
								// "Lib.CurveStruct" matches "CurveStruct". Split returns at least
								// one entry, so the index stays in range.
								string[] arrTypes = varType.ToString().Split(new Char[]{'.'});
                                var index = arrTypes.Length != 0 ? arrTypes.Length - 1 : 0;
								IXYChartElementInitialization curveElemInit = APEnvironment.CreateXYChartElementInitialization();
								if (string.Compare(arrTypes[index], curveElemInit.CurveStructName, true) != 0)
								{
									result = Resources.VarTypeNotOk;
								}
							}
						}
					}
					position = variable;
					break;

				case ECvControlPosition.DataIxMinValue :
				case ECvControlPosition.DataIxMaxValue :
					if (variableName.Length > 0)
					{
						bool bOk = false;
						int iValue = 0;
						// A plain integer is taken as a literal index and flagged constant;
						// anything else is treated as a variable name.
						if (!int.TryParse(variableName, out iValue))
						{
							IsVariableOk(variableName, out varType, out result, out myType);

							if (result.Length == 0)
							{
								if (!IsTypeOk(varType, s_NumericTypeClasses))
								{
									result = Resources.VarTypeNotOk;
								}
								// version safety for C3Plus
								else if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 13, 0))
								{
									if (GetConstValue(variableName, out iValue))
									{
										bOk = true;
									}
								}
								else
								{
									// image index of type variable not allowed in old versions
									result = Resources.VariableIndexNotAllowed;
								}
							}
						}
						else
						{
							bOk = true;
							myType = myType | EXYVariableAttrib.IMAGEINDEX_CONST;
						}

						if (bOk)
						{
							// Border defaults come from the packet fields and are replaced by the
							// first array descriptor when present. The index must lie inside both
							// X and Y first-dimension ranges. Example: X 0..9 and Y 1..10 accept 1
							// to 9; 0 fails on Y and 10 fails on X.
							int lowerX1 = _packet.LowerBorderX1;
							int upperX1 = _packet.UpperBorderX1;

							int lowerY1 = _packet.LowerBorderY1;
							int upperY1 = _packet.UpperBorderY1;

							if (_packet2 != null)
							{
                                if (_packet2.ArrayDescDataXVariable!=null&&_packet2.ArrayDescDataXVariable.Length != 0)
                                {
                                    lowerX1 = _packet2.ArrayDescDataXVariable[0].LowerBorder;
                                    upperX1 = _packet2.ArrayDescDataXVariable[0].UpperBorder;
                                }
                                if (_packet2.ArrayDescDataYVariable != null && _packet2.ArrayDescDataYVariable.Length != 0)
                                {
                                    lowerY1 = _packet2.ArrayDescDataYVariable[0].LowerBorder;
                                    upperY1 = _packet2.ArrayDescDataYVariable[0].UpperBorder;
                                }
							}

							if (iValue < lowerX1
							|| iValue > upperX1
							|| iValue < lowerY1
							|| iValue > upperY1)
							{
								result = Resources.IndexNotOk;
							}
						}
					}
					position = variable;
					break;

				default :
					break;
			}

			SetErrorPosition(position, result.Length > 0);
			if (!validationOnly)
			{
				ShowError(position, result);
			}

			return (result.Length == 0);
		}

		/// <summary>
		/// Only a packet of the concrete XYChartPropertiesCurve class can hold error flags; other
		/// implementations are skipped silently.
		/// </summary>
		private void SetErrorPosition(ECvControlPosition controlPosition, bool isPresent)
		{
			if (_packet != null)
			{
				XYChartPropertiesCurve cvPacket = _packet as XYChartPropertiesCurve;
				if (cvPacket != null)
				{
					cvPacket.SetErrorPosition(controlPosition, isPresent);
				}
			}
		}

		/// <summary>
		/// Also tells the main page, even when the message is empty, that an error state was shown.
		/// </summary>
		private void ShowError(ECvControlPosition controlPosition, string stErrorMsg)
		{
			if (_modelListener != null)
			{
				_modelListener.ShowError(controlPosition, stErrorMsg);
			}
			if (_modelListenerMainPage != null)
			{
				_modelListenerMainPage.ErrorHasBeenShown();
			}
		}

		private void InvalidateNode()
		{
			if (_treeNode != null)
			{
				_treeNode.Invalidate();
			}
		}

		/// <summary>
		/// Resolves the path and reports the first problem: empty path, no usable array type, or a
		/// two-dimensional array that is not elementary, since struct arrays may only have one
		/// dimension. A one-dimensional struct array passes and its element is chosen from the
		/// member list.
		/// </summary>
		private void IsCurveVariableOk(string variablePath, out string errorMsg)
		{
			string			stVarName = string.Empty;
			IArrayType		type = null;
			string			stElement = string.Empty;
			bool			elementOk = false;
			S_ARRAY_DIMENSION	sDim;

			errorMsg = string.Empty;

			if (variablePath.Length > 0)
			{
				// The precompile context of the application supplies type and expression
				// information for the path.
				IPreCompileContext pcc = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetPrecompileContext(_gdApplication);

				ScanCurveVariableType(pcc, variablePath, out stVarName, out type,
											out stElement, out elementOk, out sDim);

				if (type == null)
				{
					errorMsg = Resources.VarCurveNotOk;
				}

				// MR Bug 233343 - Der Mehrfachbezug in der Kurven-Map ist fehlerhaft
				// Strukturarrays sind nicht zulässige Kurvenquellen zulässig
				else if (!elementOk && sDim.numDim > 1)
				{
					errorMsg = Resources.VarCurveArrayNotOk;
				}
			}
			else
			{
				errorMsg = Resources.VarNotPresent;
			}
		}

		// Determine members subject to declaration depending on language model context
		private void GetCurveVariableInfo(string variablePath, out string variableName,
                                        out string typeBase, out string elementSelected,
                                        ArrayList elements,
								        out S_ARRAY_DIMENSION sDim)
		{
			variableName = string.Empty;
			typeBase = string.Empty;
			elementSelected = string.Empty;
			bool	elementary = false;

			IPreCompileContext pcc = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetPrecompileContext(_gdApplication);

			ScanCurveVariableType(pcc, variablePath, out variableName, out IArrayType type,
										out elementSelected, out elementary, out sDim);

			typeBase = type.ToString();
			GetStructElements(pcc, type, elementary, elements, sDim);
		}

		// Determine members subject to declaration depending on language model context
		private void GetCurveVariableInfo(string variablePath, ArrayList elements)
		{
			S_ARRAY_DIMENSION	sDim;
			string	unused1, unused2;
			bool elementary;

			IPreCompileContext pcc = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetPrecompileContext(_gdApplication);

			ScanCurveVariableType(pcc, variablePath, out unused1, out IArrayType type,
                                            out unused2, out elementary, out sDim);

			GetStructElements(pcc, type, elementary, elements, sDim);
		}

		/// <summary>
		/// Clears the list first, so on a failed scan it ends empty. For struct arrays it lists
		/// members that are not properties and are either curve structs or allowed elementary
		/// types. For elementary two-dimensional arrays it lists second-dimension indices: borders
		/// 1..3 give "[1]", "[2]", "[3]". Elementary one-dimensional arrays give an empty list.
		/// </summary>
		private void GetStructElements(IPreCompileContext pcc, IArrayType type,
											bool elementary, ArrayList elements, S_ARRAY_DIMENSION sDim)
		{
			elements.Clear();

			if (type != null)
			{
				type.Base.ToString();
				if (!elementary)
				{
					bool bAmbiguous = false;
					// Bugfix 121847: XY Chart cannot change data source structure associated with curve anymore
					var elemArray = pcc.FindSubelements(_gdVisualization, type.Base.ToString(),
										(FindSubelementsFlags)(FindSubelementsFlags.IncludeIecMethods
																| FindSubelementsFlags.IncludeIecActions
																| FindSubelementsFlags.IncludeLocalProperties),
										out bAmbiguous);

					if (elemArray != null)
					{
						foreach(IIdentifierInfo idInfo in elemArray)
						{
							if (!idInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
							{
								if (idInfo.Type.Class == TypeClass.Userdef)
								{
									IIdentifierInfo[] curveInfos = pcc.GetIdentifierInfo(_gdVisualization, idInfo.Type.ToString());
									// A struct member is offered only when its type's signature
									// carries the curve flag.
									if ((curveInfos.Length > 0) && (curveInfos[0].Signature != null)
										&& (curveInfos[0].Signature.GetFlag(SignatureFlag.Curve) == true))
									{
										elements.Add(idInfo.Name);
									}
								}
								else
								{
									foreach (TypeClass tc in s_CurveElementaryDataAllowed)
									{
										if (tc == idInfo.Type.Class)
										{
											elements.Add(idInfo.Name);
											break;
										}
									}
								}
							}
						}
						return;
					}
				}
				else
				{
					if (type.Dimensions.Length == 2)
					{
						for (int i = sDim.iLowerBorder2; i <= sDim.iUpperBorder2; i++)
						{
							string strEl = string.Format("[{0}]", i);
							elements.Add(strEl);
						}
					}
				}
			}
		}

		/// <summary>
		/// Walks an access path back to the array variable, recursing on the left part. Example:
		/// "arrCurve[1].rX" is numeric with member access, so stElement becomes "rX" and
		/// "arrCurve[1]" is scanned; that is Userdef with index access, so "arrCurve" is scanned
		/// and yields the array, its shape and stVarName "arrCurve". Elements found in inner calls
		/// are discarded, so the outermost member wins.
		/// </summary>
		private void ScanCurveVariableType(IPreCompileContext pcc, string variablePath,
										out string stVarName, out IArrayType type,
										out string stElement,
										out bool elementary, out S_ARRAY_DIMENSION sDim)
		{
			string stSubElement;

			type = null;
			stVarName = string.Empty;
			stElement = string.Empty;
			elementary = false;
			sDim.numDim = 0;
			sDim.stLowerBorder1 = sDim.stUpperBorder1 = string.Empty;
			sDim.stLowerBorder2 = sDim.stUpperBorder2 = string.Empty;
			sDim.iLowerBorder1 = sDim.iUpperBorder1 = sDim.iLowerBorder2 = sDim.iUpperBorder2 = 0;
			stVarName = variablePath;

			// Without a context, or when no type is found, type stays null and the shape stays
			// zeroed, which callers read as an invalid curve variable.
			if (pcc!= null)
			{
				// Bug-Fix: Wenn in dem Ausdruck der Fehler '!!!ERROR!!!' vorkommt, gibt es keine expression info.
				string variablePathWithoutError = variablePath.Replace("!!!'ERROR'!!!", "");

				IExpressionInfo info = pcc.GetExpressionInfo(_gdVisualization, variablePathWithoutError);
				if ( info != null && info.Type != null)
				{
					// check for elementary type
					foreach (TypeClass tc in s_NumericTypeClasses)
					{
						if (tc == info.Type.Class)
						{
							// check for subelement
							ICompoAccessExpression cae = info.Expression as ICompoAccessExpression;
							if (cae != null)
							{
								stElement = cae.Right.ToString();
								string stRest = cae.Left.ToString();
								ScanCurveVariableType(pcc, stRest, out stVarName, out type,
														out stSubElement,
														out elementary, out sDim);
								return;
							}
						}
					}

					// struct type?
					if (info.Type.Class == TypeClass.Userdef)
					{
						IIndexAccessExpression iae = info.Expression as IIndexAccessExpression;
						if (iae != null)
						{
							string stRest = iae.Var.ToString();
							ScanCurveVariableType(pcc, stRest, out stVarName, out type,
													out stSubElement,
													out elementary, out sDim);
							return;
						}
					}

					// array?
					if (info.Type.Class == TypeClass.Array)
					{
						IArrayType arrayType = info.Type as IArrayType;
						if (arrayType != null)
						{
							// Only one- or two-dimensional arrays with a base class outside the
							// disallowed list survive; otherwise type becomes null.
							type = arrayType;

							// at first on dimension max supported
							if ((type.Dimensions.Length != 1) && (type.Dimensions.Length != 2))
							{
								type = null;
							}
							else
							{
								foreach (TypeClass tc in s_CurveElementaryDataNotAllowed)
								{
									if (tc == arrayType.Base.Class)
									{
										type = null;
									}
								}
							}

							// Elementary means values are taken directly: an allowed base class or
							// a struct whose signature has the curve flag. Other structs stay
							// non-elementary and need a member chosen.
							elementary = false;
							if (type != null)
							{
								foreach (TypeClass tc in s_CurveElementaryDataAllowed)
								{
									if (tc == type.Base.Class)
									{
										elementary = true;
									}
								}

								if (type.Base.Class == TypeClass.Userdef)
								{
									bool bIsCurve = false;
									IIdentifierInfo[] curveInfos = pcc.GetIdentifierInfo(_gdVisualization, type.Base.ToString());
									if ((curveInfos.Length > 0) && (curveInfos[0].Signature != null))
									{
										bIsCurve = curveInfos[0].Signature.GetFlag(SignatureFlag.Curve);
									}
									if (bIsCurve == true)
									{
										elementary = true;
									}
								}

								// Borders are kept both as text and as evaluated integers; the
								// second dimension is filled only for two-dimensional arrays and
								// otherwise stays zeroed.
								sDim.numDim = 1;

								GetBorderValues(stVarName, pcc, type.Dimensions[0].UpperBorder,
											out sDim.stUpperBorder1, out sDim.iUpperBorder1);

								GetBorderValues(stVarName, pcc, type.Dimensions[0].LowerBorder,
											out sDim.stLowerBorder1, out sDim.iLowerBorder1);

								if (type.Dimensions.Length == 2)
								{
									sDim.numDim = 2;
									GetBorderValues(stVarName, pcc, type.Dimensions[1].UpperBorder,
												out sDim.stUpperBorder2, out sDim.iUpperBorder2);

									GetBorderValues(stVarName, pcc, type.Dimensions[1].LowerBorder,
												out sDim.stLowerBorder2, out sDim.iLowerBorder2);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the border expression as text plus its evaluated value, with 0 when evaluation
		/// fails. For a border defined in a function block the text is prefixed with the instance
		/// so it can be resolved from the visualization.
		/// </summary>
		private void GetBorderValues(
            string stVar,
            IPreCompileContext pcc,
            IExpression borderExpression,
			out string stBorder,
            out int iBorder)
		{
            iBorder = 0;
            stBorder = string.Empty;
            ISignature signature = null;

            if (borderExpression != null)
            {
                // MR-FB Array-Grenzen aus Bausteinen sind nicht verwendbar
                // für den untere und obere Grenze wird Praekom benutzt, das wohl bereits von c'mon aus früheren compilieren bestimmt wird
                // für die Bestimmung der Formatierung des Ausdrucks wird aber bei den Grenzen von Funktionsblöcken der Formatierungsausdruck
                // der FB-Instanz nicht dem Ausdruck des Funktionsblock voranggestellt. Dies verursacht das gemeldete Problem.
                // Fix: nach dem Format des Ausdrucks wird jetzt geprüft, ob es sich um einen FB mit Instanz handelt.
                // Wenn dem so ist wird der Instanzname generiert und dem Ausdruck der Grenze voran gestellt.
                // Die Aenderungen befinden sich am Anfang im XYCurveController und im AxisController.
                stBorder = string.Format("{0}", borderExpression);

                if (Common.EvaluateExpression(stVar, pcc, borderExpression, _gdApplication, out iBorder, out signature))
                {
                    // MR-FB Array-Grenzen aus Bausteinen sind nicht verwendbar
                    // für den untere und obere Grenze wird Praekom benutzt, das wohl bereits von c'mon aus früheren compilieren bestimmt wird
                    // für die Bestimmung der Formatierung des Ausdrucks wird aber bei den Grenzen von Funktionsblöcken der Formatierungsausdruck
                    // der FB-Instanz nicht dem Ausdruck des Funktionsblock voranggestellt. Dies verursacht das gemeldete Problem.
                    // Fix: nach dem Format des Ausdrucks wird jetzt geprüft, ob es sich um einen FB mit Instanz handelt.
                    // Wenn dem so ist wird der Instanzname generiert und dem Ausdruck der Grenze voran gestellt.
                    // Die Aenderungen befinden sich auch im XYCurveController und im AxisController.
                    if ((signature != null) && (Operator.FunctionBlock == signature.POUType))
                    {
                        string strFormat = stBorder;

                        // Text that already contains a dot is taken as qualified and left as is.
                        if (!strFormat.Contains("."))
                        {
                            IEvaluationContext evalContext = Common.DetermineLanguageModelContext(stVar, pcc, _gdApplication);
                            Guid guidDeclaring = APEnvironment.LanguageModelUtilities.PreCompileUtils.GetDeclaringSignature(evalContext, stVar);
                            string strInstanceName = null;
                            // When the declaring signature is the block itself, the instance is
                            // everything in stVar before the last dot, e.g. stVar "fbInst.arrData"
                            // and border "N_MAX" give "fbInst.N_MAX"; otherwise the signature's
                            // own name is used as the instance.
                            if (guidDeclaring.Equals(signature.ObjectGuid))
                            {
                                // the expression with the borders of the array was taken from the signature itself
                                // the instance name is not known. Fetch instance name from given variable name that lead to the signature.
                                int indexDot = stVar.LastIndexOf(".");
                                strInstanceName = stVar.Substring(0, indexDot);
                            }
                            else
                            {
                                // the expression with borders of the array was taken from the instance
                                // the instance name is known from the signature
                                strInstanceName = signature.OrgName;
                            }

                            if (!string.IsNullOrEmpty(strInstanceName))
                            {
                                strFormat = strInstanceName + "." + strFormat;
                            }
                        }
                        stBorder = strFormat;
                    }
                }
            }
		}

		/// <summary>
		/// Copies both dimensions of the shape into the first two array descriptors of the X or Y
		/// data variable. When no descriptors exist and the stored dimension count is positive, at
		/// least two are created first; the count comes from the packet, so callers set ArrayDimX
		/// or ArrayDimY before calling.
		/// </summary>
		private void SetArrayDescDataVariable(IXYChartPropertiesCurve2 packet2, S_ARRAY_DIMENSION sDim, bool isY = false)
		{
			IXYChartPropertiesArrayDesc[]	arrayDescs;

			if (!isY)
			{
				if ((packet2.ArrayDescDataXVariable.Length <= 0)&&(packet2.ArrayDimX > 0))
				{
					// at least size of two arrays descriptors to store dimensions of data source
					int		i, iDim = packet2.ArrayDimX > 2 ? packet2.ArrayDimX : 2;

					arrayDescs = new IXYChartPropertiesArrayDesc[iDim];
					for (i = 0; i < iDim; ++i)
					{
						arrayDescs[i] = new XYChartPropertiesArrayDesc();
					}
					packet2.ArrayDescDataXVariable = arrayDescs;
				}

				arrayDescs = packet2.ArrayDescDataXVariable;

				if ((arrayDescs != null)&&(arrayDescs.Length > 0))
				{
					arrayDescs[0].LowerBorder	= sDim.iLowerBorder1;
					arrayDescs[0].LowerBorderLit= sDim.stLowerBorder1;
					arrayDescs[0].UpperBorder	= sDim.iUpperBorder1;
					arrayDescs[0].UpperBorderLit= sDim.stUpperBorder1;

					arrayDescs[1].LowerBorder	= sDim.iLowerBorder2;
					arrayDescs[1].LowerBorderLit= sDim.stLowerBorder2;
					arrayDescs[1].UpperBorder	= sDim.iUpperBorder2;
					arrayDescs[1].UpperBorderLit= sDim.stUpperBorder2;

					// Assigned back so the packet receives the updated array through its setter.
					packet2.ArrayDescDataXVariable = arrayDescs;
				}
			}
			else
			{
				if ((packet2.ArrayDescDataYVariable.Length <= 0)&&(packet2.ArrayDimY > 0))
				{
					// at least size of two arrays descriptors to store dimensions of data source
					int		iDim = packet2.ArrayDimY > 2 ? packet2.ArrayDimY : 2;

					arrayDescs = new IXYChartPropertiesArrayDesc[iDim];
					for (int i = 0; i < iDim; ++i)
					{
						arrayDescs[i] = new XYChartPropertiesArrayDesc();
					}
					packet2.ArrayDescDataYVariable = arrayDescs;
				}

				arrayDescs = packet2.ArrayDescDataYVariable;

				if ((arrayDescs != null)&&(arrayDescs.Length > 0))
				{
					arrayDescs[0].LowerBorder	= sDim.iLowerBorder1;
					arrayDescs[0].LowerBorderLit= sDim.stLowerBorder1;
					arrayDescs[0].UpperBorder	= sDim.iUpperBorder1;
					arrayDescs[0].UpperBorderLit= sDim.stUpperBorder1;

					arrayDescs[1].LowerBorder	= sDim.iLowerBorder2;
					arrayDescs[1].LowerBorderLit= sDim.stLowerBorder2;
					arrayDescs[1].UpperBorder	= sDim.iUpperBorder2;
					arrayDescs[1].UpperBorderLit= sDim.stUpperBorder2;

					packet2.ArrayDescDataYVariable = arrayDescs;
				}
			}
		}

		#endregion

		#endregion

		/// <summary>
		/// Shape of a scanned data array: numDim is 0 when no usable array was found, otherwise 1
		/// or 2. Text fields hold the border expressions as written or qualified, integer fields
		/// their evaluated values; unused second-dimension fields stay empty and 0.
		/// </summary>
		private struct S_ARRAY_DIMENSION
		{
			public int numDim;
			public string stUpperBorder1;
			public string stLowerBorder1;
			public string stUpperBorder2;
			public string stLowerBorder2;

			public int iUpperBorder1;
			public int iLowerBorder1;
			public int iUpperBorder2;
			public int iLowerBorder2;
		}

	}
}

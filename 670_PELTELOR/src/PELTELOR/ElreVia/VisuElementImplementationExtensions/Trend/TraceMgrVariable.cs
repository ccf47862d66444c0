/*
 * Keeps an editable copy of one trace variable's display settings: graph colour and type, min/max
 * warning bands, name and description, line style and width, an optional extra y-axis, and curve
 * area filling. The constructor reads the base ITraceMgrVariable properties. It then fills in
 * newer settings only when the source also implements ITraceMgrVariable4, 5 or 7. For a source
 * without those interfaces, line width stays 1, visibility stays true and the other fields stay
 * zero or null. Getters return the stored fields, while Set methods and the write-only properties
 * overwrite them. The single gradient object is changed in place, so every caller holding it sees
 * later updates.
 */
using PELTELOR.ElreVia.VisualElem;
using VisuStructTraceGradientColor = PELTELOR.ElreVia.VisuElementImplementationExtensions.ComplexElementCall.Trace.VisuStructTraceGradientColor;
using IVisuStructTraceGradientColor = PELTELOR.ElreVia.VisuInterfaceExtensions.Trace.IVisuStructTraceGradientColor;
using PELTELOR.ElreVia.ConvertedIECCode;
using IAdditionalYAxis = PELTELOR.ElreVia.VisuInterfaceExtensions.Trace.IAdditionalYAxis;
using IGlobalContext = PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trend
{
	
	internal sealed class TraceMgrVariable : VisuInterfaceExtensions.Trace.ITraceMgrVariable8
	{
		/// <summary>
		/// Kept at 1 unless the source implements ITraceMgrVariable5 or SetLineWidth is called.
		/// </summary>
		short _sLineWidth = 1;
		/// <summary>
		/// Never read from the source; only SetVisibility changes it.
		/// </summary>
		bool _xVisible = true;
		private int _iGraphColor;
		private short _sGraphType;
		private float _fMinWarningArea;
		private int _iMinColor;
		private bool _bActivateMinWarning;
		private float _fMaxWarningArea;
		private int _iMaxColor;
		private bool _bActivateMaxWarning;
		private string _stVariableName;
		private bool _bDisplayVariableName;
		private string _stDescriptionTextID;
		/// <summary>
		/// Never set by the constructor, so it is null until SetYAxis is called.
		/// </summary>
		IAdditionalYAxis _additionalYAxis;
		short _sLineStyle;
		private INamedStyleColor _fillStyleColor;
		IXYGradientViewEx _gradientView;
		/// <summary>
		/// Created by this initializer before the constructor runs, so the constructor's null check
		/// on it always passes. Both gradient getters return this same instance.
		/// </summary>
		VisuStructTraceGradientColor structTraceGradientColor = new VisuStructTraceGradientColor();
		private short _curveType;
		private short _fllingType;
		private int _fillingColor;
		private short _fillingAlpha;



		internal TraceMgrVariable(VisualElem.ITraceMgrVariable traceMgrVariable)
		{
			_iGraphColor = traceMgrVariable.GraphColor;
			_sGraphType = (short)traceMgrVariable.GraphType;
			_fMinWarningArea = traceMgrVariable.MinWarningArea;
			_iMinColor = traceMgrVariable.MinColor;
			_bActivateMinWarning = traceMgrVariable.ActivateMinWarning;
			_fMaxWarningArea = traceMgrVariable.MaxWarningArea;
			_iMaxColor = traceMgrVariable.MaxColor;
			_bActivateMaxWarning = traceMgrVariable.ActivateMaxWarning;
			_stVariableName = traceMgrVariable.VariableName;
			// Each as-cast yields null when the source lacks that interface, and each block below
			// is guarded on its own. A source can implement 7 without 4, for example.
			var traceMgrVariable4 = traceMgrVariable as ITraceMgrVariable4;
			var traceMgrVariable5 = traceMgrVariable as ITraceMgrVariable5;
			var traceMgrVariable7 = traceMgrVariable as ITraceMgrVariable7;
			if (traceMgrVariable4 != null)
			{
				_bDisplayVariableName = traceMgrVariable4.DisplayVariableName;
				_stDescriptionTextID = traceMgrVariable4.DescriptionTextID;
			}
			if (traceMgrVariable5 != null)
			{
				_sLineStyle = (short)traceMgrVariable5.LineStyle;
				// Replaces the default width of 1 only for ITraceMgrVariable5 sources.
				_sLineWidth = traceMgrVariable5.LineWidth;
			}

			if (traceMgrVariable7 != null)
			{
				_curveType = (short)traceMgrVariable7.CurveType;
				_fllingType = (short)traceMgrVariable7.CurveAreaFillingType;
				_fillingAlpha = (short)traceMgrVariable7.CurveAreaFillAlphaColor;
				_fillStyleColor = traceMgrVariable7.CurveAreaFillStyleColor;
				// The fill colour is the ARGB of the style colour only when a style colour exists
				// and CurveAreaUseFillColor is true; otherwise it falls back to the graph colour.
				// For example, with GraphColor 0x00FF00 and CurveAreaUseFillColor false, the fill
				// colour becomes 0x00FF00 even though a style colour is present.
				if (_fillStyleColor != null)
				{
					_fillingColor = _fillStyleColor.OriginalColor.ToArgb();
					if (!traceMgrVariable7.CurveAreaUseFillColor)
					{
						_fillingColor = _iGraphColor;
					}
				}
				else
				{
					_fillingColor = _iGraphColor;
				}

				_gradientView = traceMgrVariable7.CurveAreaFillGradient;

				if (structTraceGradientColor != null && _gradientView != null)
				{
					// These gradient setters are called with a null context because none is
					// available during construction.
					structTraceGradientColor.SetColor1(_gradientView.Color1, null);
					// The transparency of each colour is the alpha taken from that colour by
					// LongColorHelper.GetAlpha, narrowed to short.
					structTraceGradientColor.SetTranspColor1((short)(LongColorHelper.GetAlpha(_gradientView.Color1)), null);
					structTraceGradientColor.SetColor2(_gradientView.Color2, null);
					structTraceGradientColor.SetTranspColor2((short)(LongColorHelper.GetAlpha(_gradientView.Color2)), null);
					structTraceGradientColor.SetAngle((short)_gradientView.Angle, null);
					structTraceGradientColor.SetCenterX((short)_gradientView.CenterX, null);
					structTraceGradientColor.SetCenterY((short)_gradientView.CenterY, null);
					structTraceGradientColor.SetGradientType((short)_gradientView.GradientType, null);
					// The flag is inverted here: a source UseTwoColors of 0 stores true, and any
					// non-zero value, such as 1, stores false.
					structTraceGradientColor.SetUseTwoColors(_gradientView.UseTwoColors != 0 ? false : true, null);
					structTraceGradientColor.SetBrightness((short)_gradientView.Brightness, null);
					structTraceGradientColor.SetColorBrightness(_gradientView.ColorBrightness, null);
                }
			}
		}

		public int GetGraphColor(IGlobalContext globalContext)
		{
			return _iGraphColor;
		}

		public short GetGraphType(IGlobalContext globalContext)
		{
			return _sGraphType;
		}

		public float GetMinWarningArea(IGlobalContext globalContext)
		{
			return _fMinWarningArea;
		}

		public int GetMinColor(IGlobalContext globalContext)
		{
			return _iMinColor;
		}

		public bool IsActivateMinWarning(IGlobalContext globalContext)
		{
			return _bActivateMinWarning;
		}

		public float GetMaxWarningArea(IGlobalContext globalContext)
		{
			return _fMaxWarningArea;
		}

		public int GetMaxColor(IGlobalContext globalContext)
		{
			return _iMaxColor;
		}

		public bool IsActivateMaxWarning(IGlobalContext globalContext)
		{
			return _bActivateMaxWarning;
		}

		public string GetVariableName(IGlobalContext globalContext)
		{
			return _stVariableName;
		}

		public bool IsVisible(IGlobalContext globalContext)
		{
			return _xVisible;
		}

		public bool IsDisplayVariableName(IGlobalContext globalContext)
		{
			return _bDisplayVariableName;
		}

		public string GetDescriptionTextID(IGlobalContext globalContext)
		{
			return _stDescriptionTextID;
		}

		/// <summary>
		/// Stores the reference as given; a null argument clears the axis.
		/// </summary>
		public void SetYAxis(IAdditionalYAxis itfAdditionalYAxis, IGlobalContext globalContext)
		{
			this._additionalYAxis = itfAdditionalYAxis;
		}

		public IAdditionalYAxis GetYAxis(IGlobalContext globalContext)
		{
			return this._additionalYAxis;
		}

		public short GetLineStyle(IGlobalContext globalContext)
		{
			return this._sLineStyle;
		}

		public short GetLineWidth(IGlobalContext globalContext)
		{
			return this._sLineWidth;
		}

		/// <summary>
		/// Unlike the other setters, this and SetLineWidth take no context argument.
		/// </summary>
		public void SetLineStyle(short sLineStyle)
		{
			this._sLineStyle = sLineStyle;
		}

		public void SetLineWidth(short sLineWidth)
		{
			this._sLineWidth = sLineWidth;
		}

		public void SetVisibility(bool xVisible, IGlobalContext globalContext)
		{
			this._xVisible = xVisible;
		}

		/// <summary>
		/// Only set from the source when it implements ITraceMgrVariable7; otherwise 0 until
		/// SetCurveFillingAlpha is called.
		/// </summary>
		public short GetCurveFillingAlpha(IGlobalContext globalContext)
		{
			return _fillingAlpha;
		}

		public int GetCurveFillingColor(IGlobalContext globalContext)
		{
			return _fillingColor;
		}

		public short GetCurveFillingType(IGlobalContext globalContext)
		{
			return _fllingType;
		}

		public short GetCurveType(IGlobalContext globalContext)
		{
			return _curveType;
		}

		/// <summary>
		/// Returns the shared gradient object, not a copy, so changes made through it change this
		/// variable's gradient.
		/// </summary>
		public IVisuStructTraceGradientColor GetCurveFillingGradient(IGlobalContext globalContext)
		{
			return structTraceGradientColor;
		}

		public void SetCurveFillingAlpha(short iValue, IGlobalContext globalContext)
		{
			_fillingAlpha = iValue;
		}

		public void SetCurveFillingColor(int diValue, IGlobalContext globalContext)
		{
			_fillingColor = diValue;
		}

		public void SetCurveFillingType(short eValue, IGlobalContext globalContext)
		{
			_fllingType = eValue;
		}

		public void SetCurveType(short eValue, IGlobalContext globalContext)
		{
			_curveType = eValue;
		}

		public IVisuStructTraceGradientColor GetCurveFillingGradient2(IGlobalContext globalContext)
		{
			return structTraceGradientColor;
		}

		/// <summary>
		/// Copies the values field by field into the existing gradient object instead of replacing
		/// it. When itfGrad is null or does not implement IVisuStructTraceGradientColor2, nothing
		/// changes and no error is raised.
		/// </summary>
		public void SetCurveFillingGradient2(IVisuStructTraceGradientColor itfGrad, IGlobalContext globalContext)
		{

			var traceMgrGradColor = itfGrad as VisuInterfaceExtensions.Trace.IVisuStructTraceGradientColor2;
			if (traceMgrGradColor != null)
			{
				structTraceGradientColor.SetColor1(traceMgrGradColor.GetColor1(globalContext), globalContext);
				structTraceGradientColor.SetTranspColor1(traceMgrGradColor.GetTranspColor1(globalContext), globalContext);
				structTraceGradientColor.SetColor2(traceMgrGradColor.GetColor2(globalContext), globalContext);
				structTraceGradientColor.SetTranspColor2(traceMgrGradColor.GetTranspColor2(globalContext), globalContext);
				// From here on the context is not passed to the setters, although the getters
				// still receive it.
				structTraceGradientColor.SetAngle(traceMgrGradColor.GetAngle(globalContext), null);
				structTraceGradientColor.SetCenterX(traceMgrGradColor.GetCenterX(globalContext), null);
				structTraceGradientColor.SetCenterY(traceMgrGradColor.GetCenterY(globalContext), null);
				structTraceGradientColor.SetGradientType(traceMgrGradColor.GetGradientType(globalContext), null);
				structTraceGradientColor.SetUseTwoColors(traceMgrGradColor.GetUseTwoColors(globalContext), null);
				structTraceGradientColor.SetBrightness(traceMgrGradColor.GetBrightness(globalContext), null);
				structTraceGradientColor.SetColorBrightness(traceMgrGradColor.GetColorBrightness(globalContext), null);
			}
		}

		#region ITraceMgrVariable3 + 4 Members

		/// <summary>
		/// Write-only properties; their values are read back through the matching Get and Is
		/// methods above.
		/// </summary>
		public string VariableName
		{
			set { _stVariableName = value; }
		}

		public int GraphColor
		{
			set { _iGraphColor = value; }
		}

		public EGraphType GraphType
		{
			// Narrowed to short the same way as in the constructor, so GetGraphType returns it in
			// that form.
			set { _sGraphType = (short)value; }
		}

		public bool ActivateMinWarning
		{
			set { _bActivateMinWarning = value; }
		}

		public bool ActivateMaxWarning
		{
			set { _bActivateMaxWarning = value; }
		}

		public float MinWarningArea
		{
			set { _fMinWarningArea = value; }
		}

		public float MaxWarningArea
		{
			set { _fMaxWarningArea = value; }
		}

		public int MinColor
		{
			set { _iMinColor = value; }
		}

		public int MaxColor
		{
			set { _iMaxColor = value; }
		}

		public bool DisplayVariableName
		{
			set { _bDisplayVariableName = value; }
		}

		public string DescriptionTextID
		{
			set { _stDescriptionTextID = value; }
		}

		#endregion
	}
}

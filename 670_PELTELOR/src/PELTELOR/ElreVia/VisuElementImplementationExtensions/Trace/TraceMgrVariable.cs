/*
 * Adapts a visual element's trace variable settings to the trace manager's variable interfaces,
 * covering colors, warning limits, line style, curve filling and gradient. The constructor probes
 * the wrapped object once for its newer interface versions. Members that need one of those
 * versions return a fixed default, or do nothing, when it is absent. Style colors are resolved
 * through the complex element call with the visualization's global context, falling back to the
 * plain stored color. The fill gradient lives in a local struct that is seeded from the wrapped
 * variable and later overwritten through SetCurveFillingGradient2; the time stamp and value
 * buffers start empty and are handed out as the same list instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;
using PELTELOR.ElreVia.VisuElementImplementationExtensions;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuGenerated;
namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trace
{
	internal sealed class TraceMgrVariable: PELTELOR.ElreVia.Core.Online.ITraceMgrVariable3, PELTELOR.ElreVia.VisuInterfaceExtensions.Trace.ITraceMgrVariable8
	{
		#region member
		private PELTELOR.ElreVia.VisualElem.ITraceMgrVariable	_traceMgrVariable = null;
		/// <summary>
		/// Each versioned field is null when the wrapped object does not implement that version,
		/// and the members using them check for null first.
		/// </summary>
		private PELTELOR.ElreVia.VisualElem.ITraceMgrVariable2	_traceMgrVariable2 = null;
		private PELTELOR.ElreVia.VisualElem.ITraceMgrVariable3	_traceMgrVariable3 = null;
		private PELTELOR.ElreVia.VisualElem.ITraceMgrVariable4	_traceMgrVariable4 = null;
		private PELTELOR.ElreVia.VisualElem.ITraceMgrVariable5	_traceMgrVariable5 = null;
		private PELTELOR.ElreVia.VisualElem.ITraceMgrVariable7	_traceMgrVariable7 = null;
		private IMetaObjectStub		_mosApplication = null;
		private IComplexElementCallInitializeParameters _initParams = null;
		private IVisualElem _visualElem = null;
		/// <summary>
		/// Created empty in the constructor and returned as the same instances, so callers fill and
		/// read them directly; this class never adds to them.
		/// </summary>
		private List<UInt64>	_lstTimeStamps = null;
		private List<object>	_lstValues = null;
		private int	_nHandle = 0;
		/// <summary>
		/// A plain stored number, separate from the additional Y axis set through SetYAxis.
		/// </summary>
		private int _nYAxis = 0;
		/// <summary>
		/// Written by SetYAxis and read by GetYAxis only; neither uses its global context argument.
		/// </summary>
		private IAdditionalYAxis _additionalYAxis = null;
		private TraceComplexElementCall2 _traceComplexElementCall2 = null;
		/// <summary>
		/// Allocated with every instance, so the gradient getters never return null, even without
		/// version 7.
		/// </summary>
		private ComplexElementCall.Trace.VisuStructTraceGradientColor structTraceGradientColor = new ComplexElementCall.Trace.VisuStructTraceGradientColor();
		#endregion

		#region constructor and destructor
		internal TraceMgrVariable(
			PELTELOR.ElreVia.VisualElem.ITraceMgrVariable traceMgrVariable, 
			IMetaObjectStub mosApplication,
			IComplexElementCallInitializeParameters initParams,
			IVisualElem visualElem,
			TraceComplexElementCall2 traceComplexElementCall2)
		{
			_traceMgrVariable = traceMgrVariable;
			_traceMgrVariable2 = traceMgrVariable as PELTELOR.ElreVia.VisualElem.ITraceMgrVariable2;
			_traceMgrVariable3 = traceMgrVariable as PELTELOR.ElreVia.VisualElem.ITraceMgrVariable3;
			_traceMgrVariable4 = traceMgrVariable as PELTELOR.ElreVia.VisualElem.ITraceMgrVariable4;
			_traceMgrVariable5 = traceMgrVariable as PELTELOR.ElreVia.VisualElem.ITraceMgrVariable5;
			_traceMgrVariable7 = traceMgrVariable as PELTELOR.ElreVia.VisualElem.ITraceMgrVariable7;
			_mosApplication = mosApplication;
			_initParams = initParams;
			_visualElem = visualElem;
			_traceComplexElementCall2 = traceComplexElementCall2;

			_lstTimeStamps = new List<UInt64>();
			_lstValues = new List<object>();
			
			// Without version 7, or with no gradient on it, the struct keeps its own initial
			// values.
			if (_traceMgrVariable7 != null)
			{
				// establish a default gradient (without animationof colors)
				IXYGradientViewEx gradient = _traceMgrVariable7.CurveAreaFillGradient;
				if (this.structTraceGradientColor != null && gradient != null)
				{
					// Every setter in this block receives a null global context.
					structTraceGradientColor.SetColor1(gradient.Color1, null);
					// The top byte of the packed color is taken as its transparency; for example
					// 0x80112233 gives 0x80, which is 128.
					UInt32 uiTransp1 = (((UInt32)gradient.Color1 & 0xFF000000) >> 24);
					structTraceGradientColor.SetTranspColor1((short)uiTransp1, null);
					structTraceGradientColor.SetColor2(gradient.Color2, null);
					UInt32 uiTransp2 = (((UInt32)gradient.Color2 & 0xFF000000) >> 24);
					structTraceGradientColor.SetTranspColor2((short)uiTransp2, null);
					structTraceGradientColor.SetAngle((short)gradient.Angle, null);
					structTraceGradientColor.SetCenterX((short)gradient.CenterX, null);
					structTraceGradientColor.SetCenterY((short)gradient.CenterY, null);
					structTraceGradientColor.SetGradientType((short)gradient.GradientType, null);
					structTraceGradientColor.SetUseTwoColors((gradient.UseTwoColors != 0) ? false : true, null);
					structTraceGradientColor.SetBrightness((short)gradient.Brightness, null);
					structTraceGradientColor.SetColorBrightness(gradient.ColorBrightness, null);
				}
			}
		}
		#endregion
		#region ITraceMgrVariable3 Members

		public string stVariableName
		{
			get
			{
				return _traceMgrVariable.VariableName;
			}
			set
			{
				_traceMgrVariable.VariableName = value;
			}
		}

		public ITraceMgrInfo tmiVariableInfo
		{
			get
			{
				// A new info is resolved from the current variable name on every read.
				return new TraceMgrInfo(_traceMgrVariable.VariableName, _mosApplication.ObjectGuid, _initParams, _visualElem);
			}
			set
			{
			}
		}

		public int nGraphColor
		{
			get
			{
				// A configured style color takes precedence over the plain GraphColor; if the
				// lookup returns no value, the plain color is used.
				if ((_traceMgrVariable2 != null) && (_traceMgrVariable2.GraphStyleColor != null))
				{
					int? iColor = _traceComplexElementCall2.RetrieveStyleColorValue(_traceMgrVariable2.GraphStyleColor, _initParams.VisualizationInstance.GlobalContext);
					if (iColor.HasValue)
						return iColor.Value;
				}
				return _traceMgrVariable.GraphColor;
			}
			// The setter writes only the plain color, so a configured style color still wins on
			// the next read.
			set { _traceMgrVariable.GraphColor = value; }
		}

		public int nGraphType
		{
			// plot an EGraphType
			get { return (int)_traceMgrVariable.GraphType; }
			// Numeric cast to EGraphType with no range check.
			set { _traceMgrVariable.GraphType = (EGraphType)value; }
		}

		public float fMaxWarningArea
		{
			get { return _traceMgrVariable.MaxWarningArea; }
			set { _traceMgrVariable.MaxWarningArea = value; }
		}

		public bool bActivateMaxWarning
		{
			get { return _traceMgrVariable.ActivateMaxWarning; }
			set { _traceMgrVariable.ActivateMaxWarning = value; }
		}

		public int nMaxColor
		{
			get
			{
				// Same style-color lookup as nGraphColor, applied to the max warning color.
				if ((_traceMgrVariable2 != null) && (_traceMgrVariable2.MaxStyleColor != null))
				{
					int? iColor = _traceComplexElementCall2.RetrieveStyleColorValue(_traceMgrVariable2.MaxStyleColor, _initParams.VisualizationInstance.GlobalContext);
					if (iColor.HasValue)
						return iColor.Value;
				}
				return _traceMgrVariable.MaxColor;
			}
			set { _traceMgrVariable.MaxColor = value; }
		}

		public float fMinWarningArea
		{
			get { return _traceMgrVariable.MinWarningArea; }
			set { _traceMgrVariable.MinWarningArea = value; }
		}

		public bool bActivateMinWarning
		{
			get { return _traceMgrVariable.ActivateMinWarning; }
			set { _traceMgrVariable.ActivateMinWarning = value; }
		}

		public int nMinColor
		{
			get
			{
				// Same style-color lookup as nGraphColor, applied to the min warning color.
				if ((_traceMgrVariable2 != null) && (_traceMgrVariable2.MinStyleColor != null))
				{
					int? iColor = _traceComplexElementCall2.RetrieveStyleColorValue(_traceMgrVariable2.MinStyleColor, _initParams.VisualizationInstance.GlobalContext);
					if (iColor.HasValue)
						return iColor.Value;
				}
				return _traceMgrVariable.MinColor;
			}
			set { _traceMgrVariable.MinColor = value; }
		}

		public int nYAxis
		{
			get { return _nYAxis; }
			set { _nYAxis = value; }
		}

		public int nHandle
		{
			get { return _nHandle; }
			set { _nHandle = value; }
		}

		public Object[] Times
		{
			get { throw new NotImplementedException("Times"); }
			set {}
		}

		public Object[] Values
		{
			get { throw new NotImplementedException("Values"); }
			set {}
		}

		public Hashtable htPlotLib
		{
			get { throw new NotImplementedException("Hashtable"); }
			set {}
		}

		public bool bVisible
		{
			get { throw new NotImplementedException("bVisible"); }
			set {}
		}

		public List<UInt64> TimeStampBuffer
		{
			get { return _lstTimeStamps; }
		}

		public List<object> ValueBuffer
		{
			get { return _lstValues; }
		}
		#endregion

		#region ITraceMgrVariable2 Members
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "argument not used in implementation")]
		public int GetGraphColor(IGlobalContext globalContext)
		{
			// Returns the stored color directly, without the style-color lookup that nGraphColor
			// performs.
			return _traceMgrVariable.GraphColor;
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "argument not used in implementation")]
		public short GetGraphType(IGlobalContext globalContext)
		{
			// The enum value is narrowed to short.
			return (short)_traceMgrVariable.GraphType;
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "argument not used in implementation")]
		public float GetMinWarningArea(IGlobalContext globalContext)
		{
			return _traceMgrVariable.MinWarningArea;
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "argument not used in implementation")]
		public int GetMinColor(IGlobalContext globalContext)
		{
			return _traceMgrVariable.MinColor;
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "argument not used in implementation")]
		public bool IsActivateMinWarning(IGlobalContext globalContext)
		{
			return _traceMgrVariable.ActivateMinWarning;
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "argument not used in implementation")]
		public float GetMaxWarningArea(IGlobalContext globalContext)
		{
			return _traceMgrVariable.MaxWarningArea;
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "argument not used in implementation")]
		public int GetMaxColor(IGlobalContext globalContext)
		{
			return _traceMgrVariable.MaxColor;
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "argument not used in implementation")]
		public bool IsActivateMaxWarning(IGlobalContext globalContext)
		{
			return _traceMgrVariable.ActivateMaxWarning;
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "argument not used in implementation")]
		public string GetVariableName(IGlobalContext globalContext)
		{
			return _traceMgrVariable.VariableName;
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "argument not used in implementation")]
		public bool IsVisible(IGlobalContext globalContext)
		{
			return true;
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "argument not used in implementation")]
		public bool IsDisplayVariableName(IGlobalContext globalContext)
		{
			return true;
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "argument not used in implementation")]
		public string GetDescriptionTextID(IGlobalContext globalContext)
		{
			return string.Empty;
		}
		#endregion

		#region ITraceMgrVariable4 Members
		public void SetYAxis(IAdditionalYAxis itfAdditionalYAxis, IGlobalContext globalContext)
		{
			// Stored as given, null included.
			_additionalYAxis = itfAdditionalYAxis;
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "argument not used in implementation")]
		public IAdditionalYAxis GetYAxis(IGlobalContext globalContext)
		{
			return _additionalYAxis;
		}
		#endregion

		#region ITraceMgrVariable5 Members
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "argument not used in implementation")]
		public short GetLineStyle(IGlobalContext globalContext)
		{
			// Without version 5, the style is 0 and the width is 1.
			if (_traceMgrVariable5 == null)
				return 0;
			else
				return (short)_traceMgrVariable5.LineStyle;
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "argument not used in implementation")]
		public short GetLineWidth(IGlobalContext globalContext)
		{
			if (_traceMgrVariable5 == null)
				return 1;
			else
				return _traceMgrVariable5.LineWidth;
		}

		/// <summary>
		/// The line setters do nothing when the wrapped variable lacks version 5.
		/// </summary>
		public void SetLineStyle(short sLineStyle)
		{
			if (_traceMgrVariable5 != null)
				_traceMgrVariable5.LineStyle = (EPenStyle)sLineStyle;
		}

		public void SetLineWidth(short sLineWidth)
		{
			if (_traceMgrVariable5 != null)
				_traceMgrVariable5.LineWidth = (byte)sLineWidth;
		}
		#endregion

		#region ITraceMgrVariable6 Members
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "argument not used in implementation")]
		public void SetVisibility(bool xVisible, IGlobalContext globalContext)
		{
		}
		#endregion

		#region ITraceMgrVariable7 Members
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "argument not used in implementation")]
		public short GetCurveFillingAlpha(IGlobalContext globalContext)
		{
			// Without version 7 the alpha is 0xff, which is 255.
			if (_traceMgrVariable7 == null)
				return 0xff;
			else
				return (short)_traceMgrVariable7.CurveAreaFillAlphaColor;
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "argument not used in implementation")]
		public int GetCurveFillingColor(IGlobalContext globalContext)
		{
			// Fallback order: black without version 7; the plain graph color when fill color is
			// off or no style color exists; otherwise the style color's original color as ARGB.
			if (_traceMgrVariable7 == null)
				return Color.Black.ToArgb();
			if (_traceMgrVariable7.CurveAreaUseFillColor == false || _traceMgrVariable7.CurveAreaFillStyleColor == null)
				return ((PELTELOR.ElreVia.VisualElem.ITraceMgrVariable)_traceMgrVariable7).GraphColor;
			// Uses the style color's OriginalColor, not a color resolved through the global
			// context.
			return _traceMgrVariable7.CurveAreaFillStyleColor.OriginalColor.ToArgb();
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "argument not used in implementation")]
		public short GetCurveFillingType(IGlobalContext globalContext)
		{
			if (_traceMgrVariable7 == null)
				return (short)EFillingType.eFtSolid;
			else
				return (short)_traceMgrVariable7.CurveAreaFillingType;
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "argument not used in implementation")]
		public short GetCurveType(IGlobalContext globalContext)
		{
			// Without version 7 the curve type is eCTypeOff.
			if (_traceMgrVariable7 == null)
				return (short)ECurveType.eCTypeOff;
			else
				return (short)_traceMgrVariable7.CurveType;
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "argument not used in implementation")]
		public IVisuStructTraceGradientColor GetCurveFillingGradient(IGlobalContext globalContext)
		{
			// Returns the live struct, so changes made through it show up in later reads.
			return structTraceGradientColor;
		}

		public void SetCurveFillingAlpha(short iValue, IGlobalContext globalContext)
		{
			// Widened to int and stored; without version 7 the call has no effect.
			if (_traceMgrVariable7 != null)
				_traceMgrVariable7.CurveAreaFillAlphaColor = (int)iValue;
		}

#pragma warning disable 1591
		[SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "_traceMgrVariable7.CurveAreaFillStyleColor", Justification = "property set")]
		[SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "_traceMgrVariable7.CurveAreaUseFillColor", Justification = "property set")]
#pragma warning restore 1591
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "argument not used in implementation")]
		public void SetCurveFillingColor(int diValue, IGlobalContext globalContext)
		{
			// Acts only when a style color exists and UseFillColor is on; the value then becomes
			// the named style color's fallback. In every other case the call has no effect.
			if (_traceMgrVariable7 != null && _traceMgrVariable7.CurveAreaFillStyleColor != null)
			{
#pragma warning disable 1591
				// diValue is read as a packed ARGB int.
				Color col = Color.FromArgb(diValue);
#pragma warning restore 1591
				if (_traceMgrVariable7.CurveAreaUseFillColor)
				{
					// A style color that is not an INamedStyleColor2 is left unchanged.
					INamedStyleColor2 namedColor = _traceMgrVariable7.CurveAreaFillStyleColor as INamedStyleColor2;
					if (namedColor != null)
						namedColor.SetFallbackColor(col);
				}
			}
		}

		public void SetCurveFillingType(short eValue, IGlobalContext globalContext)
		{
			if (_traceMgrVariable7 != null)
				_traceMgrVariable7.CurveAreaFillingType = (EFillingType)eValue;
		}

		public void SetCurveType(short eValue, IGlobalContext globalContext)
		{
			// Numeric cast to ECurveType with no range check.
			if (_traceMgrVariable7 != null)
				_traceMgrVariable7.CurveType = (ECurveType)eValue;
		}
		#endregion

		#region ITraceMgrVariable8 Members
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "argument not used in implementation")]
		public IVisuStructTraceGradientColor GetCurveFillingGradient2(IGlobalContext globalContext)
		{
			// Returns the same struct instance as GetCurveFillingGradient.
			return structTraceGradientColor;
		}

#pragma warning disable 1591
		public void SetCurveFillingGradient2(IVisuStructTraceGradientColor itfGrad, IGlobalContext globalContext)
#pragma warning restore 1591
		{
			// Only IVisuStructTraceGradientColor2 inputs are copied; any other implementation, or
			// null, leaves the current gradient unchanged.
			IVisuStructTraceGradientColor2 grad2 = itfGrad as IVisuStructTraceGradientColor2;
			if (grad2 != null)
			{
				// Values are copied into the existing struct instead of replacing it, so
				// references handed out earlier see them. Colors and transparencies pass the
				// context on, and the remaining setters get null.
				structTraceGradientColor.SetColor1(grad2.GetColor1(globalContext), globalContext);
				structTraceGradientColor.SetTranspColor1(grad2.GetTranspColor1(globalContext), globalContext);
				structTraceGradientColor.SetColor2(grad2.GetColor2(globalContext), globalContext);
				structTraceGradientColor.SetTranspColor2(grad2.GetTranspColor2(globalContext), globalContext);
				structTraceGradientColor.SetAngle(grad2.GetAngle(globalContext), null);
				structTraceGradientColor.SetCenterX(grad2.GetCenterX(globalContext), null);
				structTraceGradientColor.SetCenterY(grad2.GetCenterY(globalContext), null);
				structTraceGradientColor.SetGradientType(grad2.GetGradientType(globalContext), null);
				structTraceGradientColor.SetUseTwoColors(grad2.GetUseTwoColors(globalContext), null);
				structTraceGradientColor.SetBrightness(grad2.GetBrightness(globalContext), null);
				structTraceGradientColor.SetColorBrightness(grad2.GetColorBrightness(globalContext), null);
			}
		}
		#endregion
	}
}

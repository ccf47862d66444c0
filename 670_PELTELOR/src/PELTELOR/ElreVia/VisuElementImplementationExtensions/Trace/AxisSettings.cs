/*
 * Wraps a stored axis description and serves its values, such as colours, font, range, scale mode,
 * tick settings and limits, through getter and setter pairs that take a global context. Minimum
 * and maximum are cached as doubles and seeded in the constructor. Before returning, GetMinVal and
 * GetMaxVal ask the trace element's Y-axis limit manager for a value keyed by the axis description
 * string, and write any value found into both the cache and the wrapped settings. The integer
 * variants read and write the same cache without consulting the manager. Styled colour and font
 * take precedence when present, with the plain settings as fallback.
 */
using System;

using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;
using PELTELOR.ElreVia.VisualElem;

using IAxisSettings = PELTELOR.ElreVia.VisualElem.IAxisSettings;
using IAxisSettings2 = PELTELOR.ElreVia.VisualElem.IAxisSettings2;
using IAxisSettings3 = PELTELOR.ElreVia.VisualElem.IAxisSettings3;
using IAxisSettings4 = PELTELOR.ElreVia.VisuInterfaceExtensions.Trace.IAxisSettings4;
using IFontDesc = PELTELOR.ElreVia.VisuInterfaceExtensions.Trace.IFontDesc;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trace
{
	/// <summary>
	/// Describes a trace axis.
	/// </summary>
	internal sealed class AxisSettings: IAxisSettings4
	{
		#region Implementation of IAxisSettings3

		/// <summary>
		/// Reports false when the wrapped settings do not implement IAxisSettings2.
		/// </summary>
		public bool IsTickMarkFixedSpacing(
			IGlobalContext globalContext)
		{
			bool bTickMarkFixedSpacing = false;
			IAxisSettings2 axisSettings2 = _axisSettings as IAxisSettings2;
			if (null != axisSettings2)
				bTickMarkFixedSpacing = axisSettings2.TickMarkFixedSpacing;
			return bTickMarkFixedSpacing;
		}

		public float GetTickMarkFixedDistance(
			IGlobalContext globalContext)
		{
			// Defaults to a spacing of 1 when the wrapped settings lack IAxisSettings2.
			float rTickMarkFixedDistance = 1;
			IAxisSettings2 axisSettings2 = _axisSettings as IAxisSettings2;
			if (null != axisSettings2)
				rTickMarkFixedDistance = (float)axisSettings2.TickMarkFixedDistance;
			return rTickMarkFixedDistance;
		}

		#endregion // Implementation of IAxisSettings3

		#region Implementation of IAxisSettings2

		public char[] GetDescription(
			IGlobalContext globalContext)
		{
			return TraceComplexElementCall2.ToIecString(_axisSettings.Description).ToCharArray();
		}

		public long GetGridColor(
			IGlobalContext globalContext)
		{
			// A style colour is tried only when the settings implement IAxisSettings3 and name
			// one. An unresolved style yields a null value and drops to the plain grid colour.
			if (null != _axisSettings3 && null != _axisSettings3.GridStyleColor)
			{
				int? color = _traceComplexElementCall2.RetrieveStyleColorValue(_axisSettings3.GridStyleColor, globalContext);
				if (color.HasValue)
					return color.Value;
				// else fall through and take the default color.
			}
			return _axisSettings.GridColor.ToArgb();
		}

		/// <summary>
		/// The limit manager's value wins over the cached value and is persisted, so later
		/// GetMinVal2 calls see it too.
		/// </summary>
		public float GetMinVal(IGlobalContext globalContext)
		{
			float minimumVariableValue;
			if (_traceComplexElementCall2.MinimumMaximumYAxisLimitManager.GetMinimumVariableValue(_stAxisDescription, out minimumVariableValue))
			{
				_dMinVal = minimumVariableValue;
				_axisSettings.MinVal = minimumVariableValue;
			}

			return (float)_dMinVal;
		}

		/// <summary>
		/// Setters update both the wrapped settings and the cache, so the two stay in step until
		/// the limit manager overrides them.
		/// </summary>
		public void SetMinVal(float rVal, IGlobalContext globalContext)
		{
			_axisSettings.MinVal = rVal;
			_dMinVal = rVal;
		}

		public float GetMaxVal(IGlobalContext globalContext)
		{
			float maximumVariableValue;
			if (_traceComplexElementCall2.MinimumMaximumYAxisLimitManager.GetMaximumVariableValue(_stAxisDescription, out maximumVariableValue))
			{
				_dMaxVal = maximumVariableValue;
				_axisSettings.MaxVal = maximumVariableValue;
			}

			return (float)_dMaxVal;
		}

		public void SetMaxVal(float rVal, IGlobalContext globalContext)
		{
			_axisSettings.MaxVal = rVal;
			_dMaxVal = rVal;
		}

		public float GetRange(IGlobalContext globalContext)
		{
			return (float)_axisSettings.Range;
		}

		public void SetRange(float rRange, IGlobalContext globalContext)
		{
			_axisSettings.Range = rRange;
		}

		public short GetMode(IGlobalContext globalContext)
		{
			return (short)_axisSettings.Mode;
		}

		public IFontDesc GetFont(IGlobalContext globalContext)
		{
			// Same precedence as the grid colour: a resolved style font, else the settings' own
			// font adapted to IFontDesc.
			if (null != _axisSettings3 && null != _axisSettings3.StyleFont)
			{
				IFontDesc traceStyleFont = _traceComplexElementCall2.RetrieveStyleFont(_axisSettings3.StyleFont, globalContext);
				if (null != traceStyleFont)
					return traceStyleFont;
				// else fall through and take the font from the AxisSettings
			}
			return new FontDescBasedOnFontDesc2(_axisSettings.Font as IFontDesc2);
		}

		public long GetTickMarkFixedSubdivisions(
			IGlobalContext globalContext)
		{
			// Defaults to one subdivision when IAxisSettings2 is missing.
			long lTickMarkFixedSubdivisions = 1;
			IAxisSettings2 axisSettings2 = _axisSettings as IAxisSettings2;
			if (null != axisSettings2)
				lTickMarkFixedSubdivisions = axisSettings2.TickMarkFixedSubdivisions;
			return lTickMarkFixedSubdivisions;
		}

		#endregion

		#region Implementation of IAxisSettings

		public long GetColor(IGlobalContext globalContext)
		{
			return _axisSettings.Color.ToArgb();
		}

		public bool IsDrawGrid(IGlobalContext globalContext)
		{
			return _axisSettings.DrawGrid;
		}

		public bool IsDrawDescription(IGlobalContext globalContext)
		{
			return _axisSettings.DrawDescription;
		}

		#endregion

		#region Implementation of IAxisSettings3

		public char[] GetDescription2(IGlobalContext globalContext)
		{
			return GetDescription(globalContext);
		}

		public void SetRange2(long liRange, IGlobalContext globalContext)
		{
			// The long range is stored as is; GetRange later casts it to float.
			_axisSettings.Range = liRange;
		}

		public void SetMinVal2(
			long liVal,
			IGlobalContext globalContext)
		{
			_axisSettings.MinVal = liVal;
			_dMinVal = liVal;
		}

		public long GetMinVal2(
			IGlobalContext globalContext)
		{
			// The cast truncates toward zero, so a cached 2.7 returns 2 and -2.7 returns -2.
			return (long)_dMinVal;
		}

		public void SetMaxVal2(
			long liVal,
			IGlobalContext globalContext)
		{
			_axisSettings.MaxVal  = liVal;
			_dMaxVal = liVal;
		}

		public long GetMaxVal2(
			IGlobalContext globalContext)
		{
			return (long)_dMaxVal;
		}

		public long GetRange2(
			IGlobalContext globalContext)
		{
			return (long)_axisSettings.Range;
		}

		#endregion

		/// <summary>
		/// The description string is the key for the limit manager lookups in GetMinVal and
		/// GetMaxVal.
		/// </summary>
		internal AxisSettings(
			IAxisSettings axisSettings,
			TraceComplexElementCall2 traceComplexElementCall2, 
			string stAxisDescription)
		{
			_axisSettings = axisSettings;
			_stAxisDescription = stAxisDescription;
			_axisSettings3 = axisSettings as IAxisSettings3;

			_dMinVal = _axisSettings.MinVal;
			_dMaxVal = _axisSettings.MaxVal;
			_traceComplexElementCall2 = traceComplexElementCall2;
			// In Value scale mode the stored MinVal and MaxVal are ignored and the cache spans 0
			// to Range. A range of 100 gives limits 0 and 100, even if the settings hold other
			// values.
			if (EAxisScaleMode.Value == axisSettings.Mode)
			{
				_dMinVal = 0;
				_dMaxVal = _axisSettings.Range;
			}
		}

		private IAxisSettings _axisSettings;
		private IAxisSettings3 _axisSettings3;
		/// <summary>
		/// Cached limits returned by the getters, kept separately from the wrapped settings' MinVal
		/// and MaxVal.
		/// </summary>
		private double _dMinVal;
		private double _dMaxVal;
		private TraceComplexElementCall2 _traceComplexElementCall2;
		private string _stAxisDescription = string.Empty;
	}
}

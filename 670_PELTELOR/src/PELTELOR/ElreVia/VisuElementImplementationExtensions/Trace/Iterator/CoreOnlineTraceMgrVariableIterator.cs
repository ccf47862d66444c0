/*
 * Adapts an array of core online trace variables to the visualization trace interfaces. The
 * iterator wraps each array entry on request in a TraceMgrVariable. That wrapper answers graph
 * color, graph type and warning limits straight from the core variable. It asks the shared
 * visibility manager whether its entry is visible and keeps line, filling, curve and Y-axis
 * settings in its own fields.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trace.Iterator
{
	internal sealed class CoreOnlineTraceMgrVariableIterator : ITraceMgrVariableIterator
	{
		#region Private Members

		private PELTELOR.ElreVia.Core.Online.ITraceMgrVariable[] _tmvl;
		private VariableVisibilityManager _vvm;

		#endregion

		#region Internal Methods

		internal CoreOnlineTraceMgrVariableIterator(PELTELOR.ElreVia.Core.Online.ITraceMgrVariable[] tmvl, VariableVisibilityManager vvm)
		{
			this._tmvl = tmvl;
			this._vvm = vvm;
		}

		#endregion

		#region Implementation of ITraceMgrVariableIterator

		public bool HasVariables()
		{
			return null != this._tmvl;
		}

		/// <summary>
		/// Assumes HasVariables returned true; with a null array this and GetVariable throw a
		/// NullReferenceException.
		/// </summary>
		public int GetCount()
		{
			return this._tmvl.Length;
		}

		public VisuInterfaceExtensions.Trace.ITraceMgrVariable GetVariable(int iIndex)
		{
			// Each call builds a new wrapper, so settings stored through one wrapper's setters are
			// not seen by a wrapper fetched later for the same index.
			return new TraceMgrVariable(this._tmvl[iIndex], iIndex, this._vvm);
		}

		#endregion
	}

	/// <summary>
	/// Fixed attributes come from the core variable, while style settings live only in this
	/// instance and start at zero, except line width, which starts at 1.
	/// </summary>
	internal sealed class TraceMgrVariable: 
		VisuInterfaceExtensions.Trace.ITraceMgrVariable8
	{
		#region Private Members

		PELTELOR.ElreVia.Core.Online.ITraceMgrVariable _tmv;
		/// <summary>
		/// Position of the variable in the full array, used as the key when asking the visibility
		/// manager.
		/// </summary>
		int _iVarIndexWithinAllVariables;
		VariableVisibilityManager _vvm;
		short _sLineStyle;
		short _sLineWidth = 1;

		short _fillingAlpha;
		int _fillingColor;
		short _fillingType;
		short _curveType;
		/// <summary>
		/// Each instance starts with its own gradient object; both gradient getters return this
		/// field.
		/// </summary>
		VisuInterfaceExtensions.Trace.IVisuStructTraceGradientColor _structTraceGradientColor = new ComplexElementCall.Trace.VisuStructTraceGradientColor();

		VisuInterfaceExtensions.Trace.IAdditionalYAxis _additionalYAxis;

		#endregion

		#region Internal Method

		internal TraceMgrVariable(PELTELOR.ElreVia.Core.Online.ITraceMgrVariable tmv, int iVarIndexWithinAllVariables, VariableVisibilityManager vvm)
		{
			this._tmv = tmv;
			this._iVarIndexWithinAllVariables = iVarIndexWithinAllVariables;
			this._vvm = vvm;
		}

		#endregion

		#region [c#-rule]: CS0117-- "TraceMgrVariable does not contain a definition for..."

		/// <summary>
		/// These getters ignore the context and pass the core variable's values through unchanged,
		/// except that graph type is narrowed to short.
		/// </summary>
		public int GetGraphColor(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			return this._tmv.nGraphColor;
		}

		public short GetGraphType(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			return (short)this._tmv.nGraphType;
		}

		public float GetMinWarningArea(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			return this._tmv.fMinWarningArea;
		}

		public int GetMinColor(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			return this._tmv.nMinColor;
		}

		public bool IsActivateMinWarning(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			return this._tmv.bActivateMinWarning;
		}
		
		public float GetMaxWarningArea(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			return this._tmv.fMaxWarningArea;
		}

		public int GetMaxColor(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			return this._tmv.nMaxColor;
		}

		public bool IsActivateMaxWarning(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			return this._tmv.bActivateMaxWarning;
		}

		public string GetVariableName(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			return this._tmv.stVariableName;
		}

		#endregion

		public bool IsVisible(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			// Visibility is answered by the shared manager for the variable's overall index, not
			// by a value stored in this instance.
			return this._vvm.IsVisible(this._iVarIndexWithinAllVariables, globalContext);
		}
		/// <summary>
		/// The variable name is always displayed, and no description text ID is supplied.
		/// </summary>
		public bool IsDisplayVariableName(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			return true;
		}

		public string GetDescriptionTextID(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			return string.Empty;
		}

		/// <summary>
		/// The axis is only stored; GetYAxis hands it back and returns null until it is set.
		/// </summary>
		public void SetYAxis(VisuInterfaceExtensions.Trace.IAdditionalYAxis itfAdditionalYAxis, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			this._additionalYAxis = itfAdditionalYAxis;
		}
		public VisuInterfaceExtensions.Trace.IAdditionalYAxis GetYAxis(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			return this._additionalYAxis;
		}

		public short GetLineStyle(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			return this._sLineStyle;
		}
		public short GetLineWidth(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			return this._sLineWidth; 
		}
		/// <summary>
		/// Unlike the filling and curve setters, the line style and width setters take no context.
		/// </summary>
		public void SetLineStyle(short sLineStyle)
		{
			this._sLineStyle = sLineStyle;
		}
		public void SetLineWidth(short sLineWidth)
		{
			this._sLineWidth = sLineWidth;
		}

		public void SetVisibility(bool xVisible, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
		}

		public short GetCurveFillingAlpha(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			return this._fillingAlpha;
		}

		public int GetCurveFillingColor(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			return this._fillingColor;
		}

		public short GetCurveFillingType(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			return this._fillingType;
		}

		public short GetCurveType(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			return this._curveType;
		}

		public VisuInterfaceExtensions.Trace.IVisuStructTraceGradientColor GetCurveFillingGradient(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			return this._structTraceGradientColor;
		}

		public void SetCurveFillingAlpha(short iValue, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			this._fillingAlpha = iValue;
		}

		public void SetCurveFillingColor(int diValue, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			this._fillingColor = diValue;
		}

		public void SetCurveFillingType(short eValue, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			this._fillingType = eValue;
		}

		public void SetCurveType(short eValue, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			this._curveType = eValue;
		}


		public VisuInterfaceExtensions.Trace.IVisuStructTraceGradientColor GetCurveFillingGradient2(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			return this._structTraceGradientColor;
		}


		/// <summary>
		/// Replacing the gradient also changes what GetCurveFillingGradient returns, since both
		/// getters read the same field.
		/// </summary>
		public void SetCurveFillingGradient2(VisuInterfaceExtensions.Trace.IVisuStructTraceGradientColor itfGrad, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
		{
			this._structTraceGradientColor = itfGrad;
		}
	}
}

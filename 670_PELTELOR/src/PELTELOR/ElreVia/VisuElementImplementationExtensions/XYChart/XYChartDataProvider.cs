/*
 * Holds the parts of an XY chart so that drawing code can fetch them by index.
 * XYChartDataProviderCurve returns fixed zeros for data points and borders. It exposes two
 * XYChartGenericVariable objects created in its constructor. XYChartDataProvider is filled through
 * its Add methods; each list is indexed in the order items were added, and any index that is
 * negative or past the end yields null. The counts it reports come from NumAxes and NumCurves,
 * which are set separately from the lists, so callers must keep them in step.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.VisuInterfaceExtensions.XYChart;
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.XYChart
{

	public class XYChartDataProviderCurve : IXYChartDataProviderCurve
	{
		private XYChartGenericVariable _firstDataX;
		private XYChartGenericVariable _firstDataY;

		public XYChartDataProviderCurve()
		{
			_firstDataX = new XYChartGenericVariable ();
			_firstDataY = new XYChartGenericVariable ();

		}

		/// <summary>
		/// Returns 0 for any position; no data is stored here.
		/// </summary>
		public float GetDataXUnchecked(int diPos, IGlobalContext globalContext)
		{
			return 0.0f;
		}

		public float GetDataYUnchecked(int diPos, IGlobalContext globalContext)
		{
			return 0.0f;
		}

		/// <summary>
		/// Always the same instance made in the constructor, so callers share its state.
		/// </summary>
		public IXYChartGenericVariable GetFirstDataXItf(IGlobalContext globalContext)
		{
			return _firstDataX;
		}

		public IXYChartGenericVariable GetFirstDataYItf(IGlobalContext globalContext)
		{
			return _firstDataY;
		}

		/// <summary>
		/// Both borders are 0 for any axis argument.
		/// </summary>
		public int GetLowerBorder(short iDataForAx, IGlobalContext globalContext)
		{
			return 0;
		}

		public long GetRawDataXUnchecked(int diPos, IGlobalContext globalContext)
		{
			return 0;
		}

		public long GetRawDataYUnchecked(int diPos, IGlobalContext globalContext)
		{
			return 0;
		}

		public int GetUpperBorder(short iDataForAx, IGlobalContext globalContext)
		{
			return 0;
		}
		/// <summary>
		/// Returns null for every eWhich; only the first-data accessors hand out objects.
		/// </summary>
		public IXYChartGenericVariable GetVariableItf(short eWhich, IGlobalContext globalContext)
		{
			return null;
		}
	}

	
	


	public class XYChartDataProvider : IXYChartDataProvider2
	{
		/// <summary>
		/// The lists are untyped, but each Add method accepts only its own type, so the casts in
		/// the getters hold. _axes holds XYChartAxis wrappers rather than the axis structures
		/// themselves.
		/// </summary>
		private ArrayList _curves = new ArrayList();

		private ArrayList _axes = new ArrayList();

		private ArrayList _curvesWD = new ArrayList();

		private ArrayList _axesWD = new ArrayList();

		private ArrayList _dataProviderCurve = new ArrayList();

		private ArrayList _dataProviderAxes = new ArrayList();

		/// <summary>
		/// Not derived from _axes.Count; this is only what the NumAxes setter last stored.
		/// </summary>
		private int _numAxes;

		private int _numCurves;

		private IXYChartVisuStruct _visuStructXYChart;

		public XYChartDataProvider()
		{
		}

		public void AddCurve(IXYChartVisuStructCurve curve)
		{
			_curves.Add(curve);
		}

		public void AddAxis(XYChartAxis axis)
		{
			_axes.Add(axis);
		}

		public void AddCurveWD(IXYChartStructWorkingDataCurve curve)
		{
			_curvesWD.Add(curve);
		}

		public void AddAxisWD(IXYChartStructWorkingDataAxis axis)
		{
			_axesWD.Add(axis);
		}

		public void AddDataProviderCurve(IXYChartDataProviderCurve curve)
		{
			_dataProviderCurve.Add(curve);
		}

		public void AddDataProviderAxis(IXYChartDataProviderAxis axis)
		{
			_dataProviderAxes.Add(axis);
		}


		public int NumAxes
		{
			get
			{
				return _numAxes;
			}
			set
			{
				_numAxes = value;
			}
		}

		public int NumCurves
		{
			get
			{
				return _numCurves;
			}
			set
			{
				_numCurves = value;
			}
		}

		public IXYChartVisuStruct VisuStructXYChart
		{
			get
			{
				return _visuStructXYChart;
			}
			set
			{
				_visuStructXYChart = value;
			}
		}

		public IXYChartDataProviderCurve GetDataProviderCurve(short iWhich, IGlobalContext globalContext)
		{
			IXYChartDataProviderCurve providerCurve = null;
			// Bounds check: with two providers added, an iWhich of 2 or -1 returns null instead of
			// throwing.
			if (iWhich >= 0 && iWhich < _dataProviderCurve.Count)
				providerCurve = (IXYChartDataProviderCurve)_dataProviderCurve[iWhich];

			return providerCurve;
		}
		
		public short GetNumberOfAxes(IGlobalContext GlobalContext)
		{
			// The short cast wraps values above 32767; for example, 40000 becomes -25536.
			return (short)NumAxes;
		}

		public short GetNumberOfCurves(IGlobalContext globalContext)
		{
			return (short)NumCurves;
		}

		public IXYChartVisuStructAxis GetPntAxis(short iWhich, IGlobalContext globalContext)
		{
			IXYChartVisuStructAxis visuStructAxis = null;
			// Returns the StruAxis inside the wrapper, not the wrapper itself.
			if (iWhich >= 0 && iWhich < _axes.Count)
				visuStructAxis = ((XYChartAxis)_axes[iWhich]).StruAxis;

			return visuStructAxis;
		}

		public IXYChartVisuStructCurve GetPntCurve(short iWhich, IGlobalContext globalContext)
		{
			IXYChartVisuStructCurve visuStructCurve = null;
			if (iWhich >= 0 && iWhich < _curves.Count)
				visuStructCurve = (IXYChartVisuStructCurve)_curves[iWhich];

			return visuStructCurve;
		}

		/// <summary>
		/// Null until VisuStructXYChart is assigned.
		/// </summary>
		public IXYChartVisuStruct GetPntData(IGlobalContext GlobalContext)
		{
			return _visuStructXYChart;
		}

		public IXYChartStructWorkingDataAxis GetPntWorkingDataAxis(short iWhich, IGlobalContext globalContext)
		{
			IXYChartStructWorkingDataAxis structWorkingDataAxis = null;
			if (iWhich >= 0 && iWhich < _axesWD.Count)
				structWorkingDataAxis = (IXYChartStructWorkingDataAxis)_axesWD[iWhich];

			return structWorkingDataAxis;
		}

		public IXYChartStructWorkingDataCurve GetPntWorkingDataCurve(short iWhich, IGlobalContext globalContext)
		{

			IXYChartStructWorkingDataCurve structWorkingDataCurve = null;
			if (iWhich >= 0 && iWhich < _curvesWD.Count)
				structWorkingDataCurve = (IXYChartStructWorkingDataCurve)_curvesWD[iWhich];

			return structWorkingDataCurve;
		}

		public short GetUpdateType(IGlobalContext globalContext)
		{
			// Constant 1 for every call.
			return 1;
		}

		public IXYChartGenericVariable GetVariableItf(short eWhich, IGlobalContext globalContext)
		{
			return null;
		}

		/// <summary>
		/// Returns true for any index, including ones with no axis behind them.
		/// </summary>
		public bool IsAxisVarLocal(short iWhich, IGlobalContext globalContext)
		{
			return true;
		}

		public bool IsCurveVarLocal(short iWhich, IGlobalContext globalContext)
		{
			return true;
		}

		public bool IsElementVarLocal(IGlobalContext globalContext)
		{
			return true;
		}

		public IXYChartFont GetAxisFontLabel(short iWhich, IGlobalContext GlobalContext)
		{
			IXYChartFont font = null;
			if (iWhich >= 0 && iWhich < _axes.Count)
				font = ((XYChartAxis)_axes[iWhich]).Font;

			return font;
		}

		public IXYChartVisuStructLevelLine GetLineLevelStruct(short iWhichAx, short iWhichLv, IGlobalContext GlobalContext)
		{
			IXYChartVisuStructLevelLine lineLevelStruct = null;
			// Only the axis index is checked here; the level index goes unchecked to
			// XYChartAxis.GetLineLevelStruct.
			if (iWhichAx >= 0 && iWhichAx < _axes.Count)
				lineLevelStruct = ((XYChartAxis)_axes[iWhichAx]).GetLineLevelStruct(iWhichLv);

			return lineLevelStruct;
		}

		public IXYChartFont GetLineLevelFont(short iWhichAx, short iWhichLv, IGlobalContext GlobalContext)
		{
			IXYChartFont font = null;
			// Same pattern as above: the level font comes from the indexed axis wrapper.
			if (iWhichAx >= 0 && iWhichAx < _axes.Count)
				font = ((XYChartAxis)_axes[iWhichAx]).GetLineLevelFont(iWhichLv);

			return font;
		}

		public IXYChartDataProviderAxis GetDataProviderAxis(short iWhich, IGlobalContext globalContext)
		{
			IXYChartDataProviderAxis axisProvider = null;
			// An index past the number of added axis providers gives null, even when NumAxes
			// reports more axes.
			if (iWhich >= 0 && iWhich < _dataProviderAxes.Count)
				axisProvider = (IXYChartDataProviderAxis)_dataProviderAxes[iWhich];

			return axisProvider;
		}
	}
}

/*
 * Holds the editable settings of one XY chart curve: its name and axis, line, bar and area-fill
 * appearance, the X and Y data variables with their array dimensions and borders, reference-curve
 * options and index range values. Nearly every property is a plain read/write wrapper over a
 * private field with no validation, so callers read back exactly what they stored. Clone and
 * CloneInterface create a fresh instance and fill it through the static CopyTo. CopyTo copies the
 * base-interface settings and, when both sides implement IXYChartPropertiesCurve2, also the
 * extended settings, cloning the array descriptors and the fill gradient. A small per-instance
 * table records which editor controls currently show an error; SetErrorPosition writes it,
 * IsErrorPresent reads it, and CopyTo carries neither it nor NodeIndex over.
 */
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem.XYChart.Packet
{
	/// <summary>
	/// Every curve can be edited.
	/// </summary>
	[TypeGuidAttribute("{3781A81D-E140-48FA-B832-2227FEED0693}")]
	[StorageVersionAttribute("3.5.12.0")]
	public sealed class XYChartPropertiesCurve : GenericObject2, IXYChartPropertiesCurve2
	{


		#region Constructors
		/// <summary>
		/// Adds nothing beyond the base constructor; all defaults come from the field initializers
		/// below, such as empty strings, null style colors, a fill alpha of 128 and
		/// WithReference_FT as the area filling type. Fields without an initializer, such as the
		/// chart type or the upper borders, start at their type's zero value.
		/// </summary>
		public XYChartPropertiesCurve() : base()
		{
		}
		#endregion   // Constructors

		#region private members
		/// <summary>
		/// Across this class, reference-typed fields (strings, style colors, lists, the gradient)
		/// are marked DuplicationMethod.Reference and value-typed fields DuplicationMethod.Copy,
		/// and each serialization key repeats the public property name without the underscore.
		/// Clone in this class does not read these attributes; it copies through CopyTo, so a new
		/// field must be added there as well as here or a clone will keep only its default.
		/// </summary>
		[DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("CurveName")]
		[StorageVersionAttribute("3.5.12.0")]
		private string _curveName = string.Empty;
		
		[DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("AxisToUse")]
		[StorageVersionAttribute("3.5.12.0")]
		private string _axisToUse = string.Empty;

		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("ChartType")]
		[StorageVersionAttribute("3.5.12.0")]
		private EXYCurveChartType _chartType;

		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("ChartUseLineColor")]
		[StorageVersionAttribute("3.5.12.0")]
		private bool _chartUseLineColor = false;

		/// <summary>
		/// Style colors default to null and the setters accept null; CopyTo assigns them as
		/// references, so a curve and its copy end up sharing the same color object.
		/// </summary>
		[DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("ChartLineStyleColor")]
		[StorageVersionAttribute("3.5.12.0")]
		[StorageDefaultValue(null)]
		private INamedStyleColor _chartLineStyleColor = null;

		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("ChartLineLineType")]
		[StorageVersionAttribute("3.5.12.0")]
		private EXYCurveLineType _chartLineLineType;

		/// <summary>
		/// Stored as a byte, so the type alone limits the width to 0 to 255; the setter adds no
		/// further check.
		/// </summary>
		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("ChartLineLineWidth")]
		[StorageVersionAttribute("3.5.12.0")]
		private byte _chartLineLineWidth;
		
		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("ChartLineLineStyle")]
		[StorageVersionAttribute("3.5.12.0")]
		private EPenStyle _chartLineLineStyle;

		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("ChartLinePointType")]
		[StorageVersionAttribute("3.5.12.0")]
		private EXYPointType _chartLinePointType;

		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("ChartBarType")]
		[StorageVersionAttribute("3.5.12.0")]
		private EXYChartBarType _chartBarType;

		[DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("ChartBarStyleColorMain")]
		[StorageVersionAttribute("3.5.12.0")]
		[StorageDefaultValue(null)]
		private INamedStyleColor _chartBarStyleColorMain = null;

		[DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("ChartBarStyleColorAlt")]
		[StorageVersionAttribute("3.5.12.0")]
		[StorageDefaultValue(null)]
		private INamedStyleColor _chartBarStyleColorAlt = null;

		[DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("ChartBarStyleColorBorder")]
		[StorageVersionAttribute("3.5.12.0")]
		[StorageDefaultValue(null)]
		private INamedStyleColor _chartBarStyleColorBorder = null;

		/// <summary>
		/// Priority and the heap size below are plain integers; nothing in this class checks their
		/// sign or range.
		/// </summary>
		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("Priority")]
		[StorageVersionAttribute("3.5.12.0")]
		private int _priority = 0;
		
		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("HeapSize")]
		[StorageVersionAttribute("3.5.12.0")]
		private int _heapSize;
		
		/// <summary>
		/// The X data variable is described by four strings (path, name, base type, element), all
		/// starting empty, plus the array dimension and two lower/upper border pairs that follow;
		/// the Y data variable further down mirrors this layout field for field.
		/// </summary>
		[DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("DataXVariablePath")]
		[StorageVersionAttribute("3.5.12.0")]
		private string _dataXVariablePath = string.Empty;
		
		[DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("DataXVariable")]
		[StorageVersionAttribute("3.5.12.0")]
		private string _dataXVariable = string.Empty;

		[DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("DataXVariableBaseType")]
		[StorageVersionAttribute("3.5.12.0")]
		private string _dataXVariableBaseType = string.Empty;
		
		[DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("DataXVariableElement")]
		[StorageVersionAttribute("3.5.12.0")]
		private string _dataXVariableElement = string.Empty;

		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("ArrayDimX")]
		[StorageVersionAttribute("3.5.12.0")]
		private int _arrayDimX;

		/// <summary>
		/// Lower borders start at 0 and upper borders at their zero default, and no code here keeps
		/// a lower border at or below its matching upper border.
		/// </summary>
		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("LowerBorderX1")]
		[StorageVersionAttribute("3.5.12.0")]
		private int _lowerBorderX1 = 0;

		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("UpperBorderX1")]
		[StorageVersionAttribute("3.5.12.0")]
		private int _upperBorderX1;

		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("LowerBorderX2")]
		[StorageVersionAttribute("3.5.12.0")]
		private int _lowerBorderX2 = 0;

		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("UpperBorderX2")]
		[StorageVersionAttribute("3.5.12.0")]
		private int _upperBorderX2;

		[DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("DataYVariablePath")]
		[StorageVersionAttribute("3.5.12.0")]
		private string _dataYVariablePath = string.Empty;
		
		[DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("DataYVariable")]
		[StorageVersionAttribute("3.5.12.0")]
		private string _dataYVariable = string.Empty;

		[DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("DataYVariableBaseType")]
		[StorageVersionAttribute("3.5.12.0")]
		private string _dataYVariableBaseType = string.Empty;
		
		[DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("DataYVariableElement")]
		[StorageVersionAttribute("3.5.12.0")]
		private string _dataYVariableElement = string.Empty;
		
		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("ArrayDimY")]
		[StorageVersionAttribute("3.5.12.0")]
		private int _arrayDimY;

		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("LowerBorderY1")]
		[StorageVersionAttribute("3.5.12.0")]
		private int _lowerBorderY1 = 0;

		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("UpperBorderY1")]
		[StorageVersionAttribute("3.5.12.0")]
		private int _upperBorderY1;

		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("LowerBorderY2")]
		[StorageVersionAttribute("3.5.12.0")]
		private int _lowerBorderY2 = 0;

		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("UpperBorderY2")]
		[StorageVersionAttribute("3.5.12.0")]
		private int _upperBorderY2;
		
		[DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("ValueVariable")]
		[StorageVersionAttribute("3.5.12.0")]
		private string _valueVariable = string.Empty;
		
		[DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("CurveVariable")]
		[StorageVersionAttribute("3.5.12.0")]
		private string _curveVariable = string.Empty;

		[DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("ReferenceCurveColor")]
		[StorageVersionAttribute("3.5.12.0")]
		[StorageDefaultValue(null)]
		private INamedStyleColor _referenceCurveColor = null;

		[DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("ReferenceCurveToUse")]
		[StorageVersionAttribute("3.5.12.0")]
		private string _referenceCurveToUse = string.Empty;

		/// <summary>
		/// The descriptor lists are untyped ArrayLists that are non-null from construction on; the
		/// typed properties in the IXYChartPropertiesCurve2 region convert them to and from
		/// IXYChartPropertiesArrayDesc arrays. These fields and those after them carry the later
		/// storage version and are exactly the settings exposed through IXYChartPropertiesCurve2.
		/// </summary>
		[DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("ArrayDescDataXVariable")]
		[StorageVersionAttribute("3.5.13.0")]
		[StorageDefaultValueEmptyCollection]
		private ArrayList _arrayDescDataXVariable = new ArrayList();

		[DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("ArrayDescDataYVariable")]
		[StorageVersionAttribute("3.5.13.0")]
		[StorageDefaultValueEmptyCollection]
		private ArrayList _arrayDescDataYVariable = new ArrayList();

		/// <summary>
		/// Index minimum and maximum are kept as strings, each paired with an EXYVariableAttrib
		/// field; those attribute fields have no initializer and start at the enum's zero value.
		/// </summary>
		[DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("DataIxMinValue")]
		[StorageVersionAttribute("3.5.13.0")]
		[StorageDefaultValue("")]
		private string _dataIxMinValue = string.Empty;
		
		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("DataIxMinValueAttrib")]
		[StorageVersionAttribute("3.5.13.0")]
		[StorageDefaultValue(EXYVariableAttrib.NotReferenced_ATTR)]
		private EXYVariableAttrib _dataIxMinValueAttrib;

		[DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("DataIxMaxValue")]
		[StorageVersionAttribute("3.5.13.0")]
		[StorageDefaultValue("")]
		private string _dataIxMaxValue = string.Empty;

		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("DataIxMaxValueAttrib")]
		[StorageVersionAttribute("3.5.13.0")]
		[StorageDefaultValue(EXYVariableAttrib.NotReferenced_ATTR)]
		private EXYVariableAttrib _dataIxMaxValueAttrib;

		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("ChartAreaFillingType")]
		[StorageVersionAttribute("3.5.13.0")]
		[StorageDefaultValue(EXYCurveFillingType.WithReference_FT)]
		private EXYCurveFillingType _chartAreaFillingType = EXYCurveFillingType.WithReference_FT;

		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("ChartAreaUseFillColor")]
		[StorageVersionAttribute("3.5.13.0")]
		[StorageDefaultValue(false)]
		private bool _chartAreaUseFillColor = false;

		[DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("ChartAreaFillStyleColor")]
		[StorageVersionAttribute("3.5.13.0")]
		[StorageDefaultValue(null)]
		private INamedStyleColor _chartAreaFillStyleColor = null;

		/// <summary>
		/// Integer with default 128; the setter stores any value as given, so nothing clamps it
		/// here.
		/// </summary>
		[DefaultDuplicationAttribute(DuplicationMethod.Copy)]
		[DefaultSerializationAttribute("ChartAreaFillAlphaColor")]
		[StorageVersionAttribute("3.5.13.0")]
		[StorageDefaultValue(128)]
		private int _chartAreaFillAlphaColor = 128;

		/// <summary>
		/// Defaults to null, and CopyTo clones it through CloneInterface only when it is non-null.
		/// </summary>
		[DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("ChartAreaFillGradient")]
		[StorageVersionAttribute("3.5.13.0")]
		[StorageDefaultValue(null)]
		private IXYGradientViewEx _chartAreaFillGradient = null;

		/// <summary>Check the controls for error. If not all the settings are valid  the flag isPresent is set and the error symbol is shown.</summary>
		private struct S_ERROR
		{
			/// <summary>
			/// Identifies the editor control this entry tracks, and SetErrorPosition matches on it.
			/// The table holding these entries is created per instance with eight entries, all
			/// clear; its order and positions never change, only the flags are written.
			/// </summary>
			public ECvControlPosition ctrlPosition;
			/// <summary>
			/// True while that control's setting is invalid; IsErrorPresent reports true as soon as
			/// one entry has it set.
			/// </summary>
			public bool isPresent;
		}

		/// <summary>Check the controls for error. If not all the settings are valid  the flag isPresent is set and the error symbol is shown.</summary>
		private S_ERROR[] s_error = 
		{
			new S_ERROR() {ctrlPosition = ECvControlPosition.AxisToUse, isPresent = false},
			new S_ERROR() {ctrlPosition = ECvControlPosition.DataXVariable, isPresent = false},
			new S_ERROR() {ctrlPosition = ECvControlPosition.DataYVariable, isPresent = false},
			new S_ERROR() {ctrlPosition = ECvControlPosition.CursorVariable, isPresent = false},
			new S_ERROR() {ctrlPosition = ECvControlPosition.CurveVariable, isPresent = false},
			new S_ERROR() {ctrlPosition = ECvControlPosition.RefCurveToUse, isPresent = false},
			new S_ERROR() {ctrlPosition = ECvControlPosition.DataIxMinValue, isPresent = false},
			new S_ERROR() {ctrlPosition = ECvControlPosition.DataIxMaxValue, isPresent = false}
		};
		/// <summary>
		/// Plain index with default 0, read and written only through NodeIndex.
		/// </summary>
		private int _nodeIndex = 0;
		#endregion   // private members

		#region interface IXYChartPropertiesCurve
		/// <summary>
		/// The properties in this region are plain field accessors with no validation or change
		/// notification; a null is stored as given, even for the strings that default to empty.
		/// </summary>
		public string CurveName
		{
			get
			{
				return _curveName;
			}
			set
			{
				_curveName = value;
			}
		}

		public string AxisToUse
		{
			get
			{
				return _axisToUse;
			}
			set
			{
				_axisToUse = value;
			}
		}

		public EXYCurveChartType ChartType
		{
			get
			{
				return _chartType;
			}
			set
			{
				_chartType = value;
			}
		}

		public bool ChartUseLineColor
		{
			get
			{
				return _chartUseLineColor;
			}
			set
			{
				_chartUseLineColor = value;
			}
		}

		public INamedStyleColor ChartLineStyleColor
		{
			get
			{
				return _chartLineStyleColor;
			}
			set
			{
				_chartLineStyleColor = value;
			}
		}

		public EXYCurveLineType ChartLineLineType
		{
			get
			{
				return _chartLineLineType;
			}
			set
			{
				_chartLineLineType = value;
			}
		}

		public byte ChartLineLineWidth
		{
			get
			{
				return _chartLineLineWidth;
			}
			set
			{
				_chartLineLineWidth = value;
			}
		}

		public EPenStyle ChartLineLineStyle
		{
			get
			{
				return _chartLineLineStyle;
			}
			set
			{
				_chartLineLineStyle = value;
			}
		}

		public EXYPointType ChartLinePointType
		{
			get
			{
				return _chartLinePointType;
			}
			set
			{
				_chartLinePointType = value;
			}
		}

		public EXYChartBarType ChartBarType
		{
			get
			{
				return _chartBarType;
			}
			set
			{
				_chartBarType = value;
			}
		}

		public INamedStyleColor ChartBarStyleColorMain
		{
			get
			{
				return _chartBarStyleColorMain;
			}
			set
			{
				_chartBarStyleColorMain = value;
			}
		}

		public INamedStyleColor ChartBarStyleColorAlt
		{
			get
			{
				return _chartBarStyleColorAlt;
			}
			set
			{
				_chartBarStyleColorAlt = value;
			}
		}

		public INamedStyleColor ChartBarStyleColorBorder
		{
			get
			{
				return _chartBarStyleColorBorder;
			}
			set
			{
				_chartBarStyleColorBorder = value;
			}
		}

		public int Priority
		{
			get
			{
				return _priority;
			}
			set
			{
				_priority = value;
			}
		}

		public int HeapSize
		{
			get
			{
				return _heapSize;
			}
			set
			{
				_heapSize = value;
			}
		}

		public string DataXVariablePath
		{
			get
			{
				return _dataXVariablePath;
			}
			set
			{
				_dataXVariablePath = value;
			}
		}

		public string DataXVariable
		{
			get
			{
				return _dataXVariable;
			}
			set
			{
				_dataXVariable = value;
			}
		}

		public string DataXVariableBaseType
		{
			get
			{
				return _dataXVariableBaseType;
			}
			set
			{
				_dataXVariableBaseType = value;
			}
		}

		public string DataXVariableElement
		{
			get
			{
				return _dataXVariableElement;
			}
			set
			{
				_dataXVariableElement = value;
			}
		}

		public int ArrayDimX
		{
			get
			{
				return _arrayDimX;
			}
			set
			{
				_arrayDimX = value;
			}
		}

		public int LowerBorderX1
		{
			get
			{
				return _lowerBorderX1;
			}
			set
			{
				_lowerBorderX1 = value;
			}
		}

		public int UpperBorderX1
		{
			get
			{
				return _upperBorderX1;
			}
			set
			{
				_upperBorderX1 = value;
			}
		}

		public int LowerBorderX2
		{
			get
			{
				return _lowerBorderX2;
			}
			set
			{
				_lowerBorderX2 = value;
			}
		}

		public int UpperBorderX2
		{
			get
			{
				return _upperBorderX2;
			}
			set
			{
				_upperBorderX2 = value;
			}
		}

		public string DataYVariablePath
		{
			get
			{
				return _dataYVariablePath;
			}
			set
			{
				_dataYVariablePath = value;
			}
		}

		public string DataYVariable
		{
			get
			{
				return _dataYVariable;
			}
			set
			{
				_dataYVariable = value;
			}
		}

		public string DataYVariableBaseType
		{
			get
			{
				return _dataYVariableBaseType;
			}
			set
			{
				_dataYVariableBaseType = value;
			}
		}

		public string DataYVariableElement
		{
			get
			{
				return _dataYVariableElement;
			}
			set
			{
				_dataYVariableElement = value;
			}
		}

		public int ArrayDimY
		{
			get
			{
				return _arrayDimY;
			}
			set
			{
				_arrayDimY = value;
			}
		}

		public int LowerBorderY1
		{
			get
			{
				return _lowerBorderY1;
			}
			set
			{
				_lowerBorderY1 = value;
			}
		}

		public int UpperBorderY1
		{
			get
			{
				return _upperBorderY1;
			}
			set
			{
				_upperBorderY1 = value;
			}
		}

		public int LowerBorderY2
		{
			get
			{
				return _lowerBorderY2;
			}
			set
			{
				_lowerBorderY2 = value;
			}
		}

		public int UpperBorderY2
		{
			get
			{
				return _upperBorderY2;
			}
			set
			{
				_upperBorderY2 = value;
			}
		}

		public string ValueVariable
		{
			get
			{
				return _valueVariable;
			}
			set
			{
				_valueVariable = value;
			}
		}

		public string CurveVariable
		{
			get
			{
				return _curveVariable;
			}
			set
			{
				_curveVariable = value;
			}
		}

		public INamedStyleColor ReferenceCurveColor
		{
			get
			{
				return _referenceCurveColor;
			}
			set
			{
				_referenceCurveColor = value;
			}
		}

		public string ReferenceCurveToUse
		{
			get
			{
				return _referenceCurveToUse;
			}
			set
			{
				_referenceCurveToUse = value;
			}
		}

		/// <summary>Test whether a curve setting has an error. This function is used by the XYChartEditor.</summary>
		/// <returns>true, if at least one setting is wrong.</returns>
		public bool IsErrorPresent()
		{
			// Linear scan over the table that stops at the first flag found set. The result is
			// therefore true when one or more controls are in error, and false when all are clear,
			// as on a new or cloned curve.
			for (int ix = 0; ix < s_error.Length; ix++)
			{
				if (s_error[ix].isPresent)
				{
					return true;
				}
			}
			return false;
		}
		#endregion   // interface IXYChartPropertiesCurve

		#region interface IXYChartPropertiesCurve2
		public IXYChartPropertiesCurve CloneInterface()
		{
			// Clone here always builds an XYChartPropertiesCurve, which implements
			// IXYChartPropertiesCurve, so this as-cast does not yield null.
			return Clone() as IXYChartPropertiesCurve;
		}

		public IXYChartPropertiesArrayDesc[] ArrayDescDataXVariable
		{
			get
			{
				// Builds a fresh array on every read, so changing the returned array does not
				// alter the stored list, though its elements are the same objects the list holds.
				IXYChartPropertiesArrayDesc[] arrayDesc = new IXYChartPropertiesArrayDesc[_arrayDescDataXVariable.Count];
				for (int ix = 0; ix < _arrayDescDataXVariable.Count; ix++)
				{
					// The cast throws InvalidCastException if the list holds an element of another
					// type; the setter below only adds elements typed as
					// IXYChartPropertiesArrayDesc.
					arrayDesc[ix] = (IXYChartPropertiesArrayDesc)(_arrayDescDataXVariable[ix]);
				}
				return arrayDesc;
			}
			set
			{
				// Clearing first means an assigned array replaces the whole list instead of
				// appending to it; a null value leaves the list empty.
				_arrayDescDataXVariable.Clear();
				if (value != null)
				{
					// AddRange copies the element references into the list, so the caller's array
					// itself is not kept, but the descriptor objects are shared, not cloned;
					// CopyTo clones them before it assigns.
					_arrayDescDataXVariable.AddRange(value);
				}
			}
		}

		public IXYChartPropertiesArrayDesc[] ArrayDescDataYVariable
		{
			get
			{
				// Same conversion as the X variant: a new array on each read, each element cast
				// from the untyped list.
				IXYChartPropertiesArrayDesc[] arrayDesc = new IXYChartPropertiesArrayDesc[_arrayDescDataYVariable.Count];
				for (int ix = 0; ix < _arrayDescDataYVariable.Count; ix++)
				{
					arrayDesc[ix] = (IXYChartPropertiesArrayDesc)(_arrayDescDataYVariable[ix]);
				}
				return arrayDesc;
			}
			set
			{
				// Same replace-or-empty behavior as the X setter.
				_arrayDescDataYVariable.Clear();
				if (value != null)
				{
					_arrayDescDataYVariable.AddRange(value);
				}
			}
		}

		public string DataIxMinValue
		{
			get
			{
				return _dataIxMinValue;
			}
			set
			{
				_dataIxMinValue = value;
			}
		}

		public EXYVariableAttrib DataIxMinValueAttrib
		{
			get
			{
				return _dataIxMinValueAttrib;
			}
			set
			{
				_dataIxMinValueAttrib = value;
			}
		}

		public string DataIxMaxValue
		{
			get
			{
				return _dataIxMaxValue;
			}
			set
			{
				_dataIxMaxValue = value;
			}
		}

		public EXYVariableAttrib DataIxMaxValueAttrib
		{
			get
			{
				return _dataIxMaxValueAttrib;
			}
			set
			{
				_dataIxMaxValueAttrib = value;
			}
		}

		public EXYCurveFillingType ChartAreaFillingType
		{
			get
			{
				return _chartAreaFillingType;
			}
			set
			{
				_chartAreaFillingType = value;
			}
		}
		
		public bool ChartAreaUseFillColor
		{
			get
			{
				return _chartAreaUseFillColor;
			}
			set
			{
				_chartAreaUseFillColor = value;
			}
		}
		
		public INamedStyleColor ChartAreaFillStyleColor
		{
			get
			{
				return _chartAreaFillStyleColor;
			}
			set
			{
				_chartAreaFillStyleColor = value;
			}
		}
		
		public int ChartAreaFillAlphaColor
		{
			get
			{
				return _chartAreaFillAlphaColor;
			}
			set
			{
				_chartAreaFillAlphaColor = value;
			}
		}

		public IXYGradientViewEx ChartAreaFillGradient
		{
			get
			{
				return _chartAreaFillGradient;
			}
			set
			{
				_chartAreaFillGradient = value;
			}
		}
		#endregion   // interface IXYChartPropertiesCurve2

		#region XYChartPropertiesCurve specific functions
		/// <summary>Set the error status for editor used controls</summary>
		/// <param name="controlPosition">Identification of an control</param>
		/// <param name="isPresent">Status if this control has a error in the settings</param>
		internal void SetErrorPosition(ECvControlPosition controlPosition, bool isPresent)
		{
			// Finds the first entry whose control position matches and overwrites its flag. A
			// position not present in the table is ignored without error, so such a control can
			// never make IsErrorPresent true.
			for (int ix = 0; ix < s_error.Length; ix++)
			{
				if (s_error[ix].ctrlPosition == controlPosition)
				{ // control found; set the status of error
					s_error[ix].isPresent = isPresent;
					return;
				} // end if
			} // end for
		}

		/// <summary>
		/// Return a new object of the curve with all settings (deep copy)
		/// </summary>
		public override object Clone()
		{
			// Starts from a default instance, so the error flags and NodeIndex keep their fresh
			// values instead of the source's.
			XYChartPropertiesCurve xyPropertiesCurve = new XYChartPropertiesCurve();

			// Both arguments are this class, so CopyTo also takes its extended branch, and the
			// array descriptors and gradient are cloned.
			CopyTo(this, xyPropertiesCurve);

			return xyPropertiesCurve;
		}

		/// <summary>
		/// copy all settings of one curve instance to an other (deep copy of reference values/ copy value types) 
		/// </summary>
		/// <param name="source">curve settings to copy</param>
		/// <param name="dest">curve settings to use</param>
		internal static void CopyTo(IXYChartPropertiesCurve source, IXYChartPropertiesCurve dest)
		{
			// If either argument is null the call does nothing and dest stays unchanged.
			if (source != null && dest != null)
			{
				// Obtained up front so that the extended settings can be copied after the base
				// ones without a second lookup.
				IXYChartPropertiesCurve2 curveSource = source as IXYChartPropertiesCurve2;
				IXYChartPropertiesCurve2 curveDest = dest as IXYChartPropertiesCurve2;

				// Base-interface settings are assigned property by property; strings and style
				// colors are assigned as references, so the style color objects end up shared
				// between source and dest.
				dest.CurveName = source.CurveName;
				dest.AxisToUse = source.AxisToUse;
				dest.ChartType = source.ChartType;
				dest.ChartLineStyleColor = source.ChartLineStyleColor;
				dest.ChartUseLineColor = source.ChartUseLineColor;
				dest.ChartLineLineType = source.ChartLineLineType;
				dest.ChartLineLineWidth = source.ChartLineLineWidth;
				dest.ChartLineLineStyle = source.ChartLineLineStyle;
				dest.ChartLinePointType = source.ChartLinePointType;
				dest.ChartBarType = source.ChartBarType;
				dest.ChartBarStyleColorMain = source.ChartBarStyleColorMain;
				dest.ChartBarStyleColorAlt = source.ChartBarStyleColorAlt;
				dest.ChartBarStyleColorBorder = source.ChartBarStyleColorBorder;
				dest.Priority = source.Priority;
				dest.HeapSize = source.HeapSize;
				dest.DataXVariablePath = source.DataXVariablePath;
				dest.DataXVariable = source.DataXVariable;
				dest.DataXVariableBaseType = source.DataXVariableBaseType;
				dest.DataXVariableElement = source.DataXVariableElement;
				dest.ArrayDimX = source.ArrayDimX;
				dest.LowerBorderX1 = source.LowerBorderX1;
				dest.UpperBorderX1 = source.UpperBorderX1;
				dest.LowerBorderX2 = source.LowerBorderX2;
				dest.UpperBorderX2 = source.UpperBorderX2;
				dest.DataYVariablePath = source.DataYVariablePath;
				dest.DataYVariable = source.DataYVariable;
				dest.DataYVariableBaseType = source.DataYVariableBaseType;
				dest.DataYVariableElement = source.DataYVariableElement;
				dest.ArrayDimY = source.ArrayDimY;
				dest.LowerBorderY1 = source.LowerBorderY1;
				dest.UpperBorderY1 = source.UpperBorderY1;
				dest.LowerBorderY2 = source.LowerBorderY2;
				dest.UpperBorderY2 = source.UpperBorderY2;
				dest.ValueVariable = source.ValueVariable;
				dest.CurveVariable = source.CurveVariable;
				dest.ReferenceCurveColor = source.ReferenceCurveColor;
				dest.ReferenceCurveToUse = source.ReferenceCurveToUse;

				// The as-casts above give null for an object that implements only the base
				// interface; then this branch is skipped and dest keeps its own values for all
				// extended settings.
				if (curveSource != null && curveDest != null)
				{
					// For this class every read of ArrayDescDataXVariable builds a new array, so
					// the count is taken once here. Each element is cloned, which needs every
					// source descriptor to be non-null; for example, a source with two X
					// descriptors gives dest two new descriptor objects, and editing them leaves
					// the source unchanged.
					int ixMax = curveSource.ArrayDescDataXVariable.Length;
					IXYChartPropertiesArrayDesc[] arrayDesc = new IXYChartPropertiesArrayDesc[ixMax];

					for (int ix = 0; ix < ixMax; ix++)
					{
						arrayDesc[ix] = curveSource.ArrayDescDataXVariable[ix].CloneInterface();
					}
					// Assigning through the setter replaces dest's whole X list with the clones.
					curveDest.ArrayDescDataXVariable = arrayDesc;

					// Same clone-then-replace sequence for the Y descriptors.
					ixMax = curveSource.ArrayDescDataYVariable.Length;
					arrayDesc = new IXYChartPropertiesArrayDesc[ixMax];

					for (int ix = 0; ix < ixMax; ix++)
					{
						arrayDesc[ix] = curveSource.ArrayDescDataYVariable[ix].CloneInterface();
					}
					curveDest.ArrayDescDataYVariable = arrayDesc;

					curveDest.DataIxMinValue = curveSource.DataIxMinValue;
					curveDest.DataIxMinValueAttrib = curveSource.DataIxMinValueAttrib;
					curveDest.DataIxMaxValue = curveSource.DataIxMaxValue;
					curveDest.DataIxMaxValueAttrib = curveSource.DataIxMaxValueAttrib;
					curveDest.ChartAreaFillingType = curveSource.ChartAreaFillingType;
					// The fill style color is shared by reference like the other style colors,
					// while the gradient two lines below is cloned.
					curveDest.ChartAreaFillStyleColor = curveSource.ChartAreaFillStyleColor;
					curveDest.ChartAreaFillAlphaColor = curveSource.ChartAreaFillAlphaColor;
					// A null gradient stays null in dest; otherwise dest gets its own copy from
					// CloneInterface.
					curveDest.ChartAreaFillGradient = curveSource.ChartAreaFillGradient != null ? curveSource.ChartAreaFillGradient.CloneInterface() : null;
					curveDest.ChartAreaUseFillColor = curveSource.ChartAreaUseFillColor;
				}
			}
		}

		/// <summary>
		/// Create a new object with all default settings.
		/// </summary>
		/// <returns>an object with default settings (for example for editor changes)</returns>
		internal static XYChartPropertiesCurve CreateInstance()
		{
			// Equivalent to the parameterless constructor: the result carries only the
			// field-initializer defaults.
			XYChartPropertiesCurve instance = new XYChartPropertiesCurve();
			return instance;
		}

		/// <summary>
		/// Not used anywhere else in this class and not part of CopyTo, so Clone leaves it at 0 and
		/// CopyTo leaves the destination's value in place.
		/// </summary>
		public int NodeIndex
		{
			get
			{
				return _nodeIndex;
			}
			set
			{
				_nodeIndex = value;
			}
		}		
		#endregion   // XYChartPropertiesCurve specific functions
	}
}

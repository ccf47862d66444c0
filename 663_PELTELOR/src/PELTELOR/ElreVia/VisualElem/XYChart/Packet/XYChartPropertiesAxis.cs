/*
 * Holds the settings of one XY chart axis as property-backed fields, each persisted field tagged
 * with duplication, serialization and storage-version attributes. The constructor seeds ten
 * level-line objects. GetLevelLineProperties reads them by index, and IsErrorPresent checks them
 * after the axis's own eight error flags. Those flags are written by SetErrorPosition and read per
 * position or as a whole. Clone builds a fresh instance and passes it to CopyTo, which copies the
 * base settings and duplicates level lines, gradient and font, then calls CopyToIfaceHelper for
 * the fields of each newer interface that both objects implement.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem.XYChart.Packet
{
    [TypeGuid("{96E9C8B2-7481-40A8-9F27-69BA6BD7FDE5}")]
	[StorageVersion("3.5.12.0")]
	public sealed class XYChartPropertiesAxis : GenericObject2, IXYChartPropertiesAxis4
	{	
		#region private data

		/// <summary>
		/// Value-type fields without an initializer start at their type's default, so MinValue
		/// starts at 0.0, Autoscale at false and Options at 0.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.CopyReference)]
		[DefaultSerialization("MinValue")]
		[StorageVersion("3.5.12.0")]
		private double _minValue;

		[DefaultDuplication(DuplicationMethod.CopyReference)]
		[DefaultSerialization("Autoscale")]
		[StorageVersion("3.5.12.0")]
		private bool _autoscale;

		[DefaultDuplication(DuplicationMethod.CopyContent)]
		[DefaultSerialization("AxisColor")]
		[StorageVersion("3.5.12.0")]
		[StorageDefaultValue(null)]
		private INamedStyleColor _axisColor;

		[DefaultDuplication(DuplicationMethod.CopyContent)]
		[DefaultSerialization("BackgroundStyleColor")]
		[StorageVersion("3.5.12.0")]
		[StorageDefaultValue(null)]
		private INamedStyleColor _backgroundStyleColor;

		[DefaultDuplication(DuplicationMethod.CopyContent)]
		[DefaultSerialization("BackgroundGradient")]
		[StorageVersion("3.5.12.0")]
		[StorageDefaultValue(null)]
		private IXYGradientViewEx _gradientView;

		[DefaultDuplication(DuplicationMethod.CopyReference)]
		[DefaultSerialization("Options")]
		[StorageVersion("3.5.12.0")]
		private int _options;

		[DefaultDuplication(DuplicationMethod.CopyReference)]
		[DefaultSerialization("BackgroundUseImageTranspColor")]
		[StorageVersion("3.5.12.0")]
		private bool _backgroundUseImageTranspColor;

		[DefaultDuplication(DuplicationMethod.CopyContent)]
		[DefaultSerialization("BackgroundImageTranspColor")]
		[StorageVersion("3.5.12.0")]
		[StorageDefaultValue(null)]
		private INamedStyleColor _backgroundImageTranspColor;

		[DefaultDuplication(DuplicationMethod.CopyReference)]
		[DefaultSerialization("BackgroundImageStyle")]
		[StorageVersion("3.5.12.0")]
		private EXYBackgroundImageStyle _backgroundImageStyle;

		[DefaultDuplication(DuplicationMethod.CopyReference)]
		[DefaultSerialization("LabelUseColor")]
		[StorageVersion("3.5.12.0")]
		private bool _labelUseColor;

		[DefaultDuplication(DuplicationMethod.CopyContent)]
		[DefaultSerialization("LabelColor")]
		[StorageVersion("3.5.12.0")]
		[StorageDefaultValue(null)]
		private INamedStyleColor _labelColor;
		
		[DefaultDuplication(DuplicationMethod.CopyReference)]
		[DefaultSerialization("LabelRotation")]
		[StorageVersion("3.5.12.0")]
		private int _labelRotation;

		[DefaultDuplication(DuplicationMethod.CopyContent)]
		[DefaultSerialization("LabelFont")]
		[StorageVersion("3.5.12.0")]
		[StorageDefaultValue(null)]
		private IXYNamedFontDescription _labelFont;

		/// <summary>
		/// The variable attributes for the min and max values start at the enum's zero value,
		/// unless deserialization applies the declared EXYVariableAttrib.Default.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.CopyReference)]
		[DefaultSerialization("MinValueVarAttrib")]
		[StorageVersion("3.5.13.0")]
		[StorageDefaultValue(EXYVariableAttrib.Default)]
		private EXYVariableAttrib _minValueVarAttrib;

		[DefaultDuplication(DuplicationMethod.CopyReference)]
		[DefaultSerialization("MaxValueVarAttrib")]
		[StorageVersion("3.5.13.0")]
		[StorageDefaultValue(EXYVariableAttrib.Default)]
		private EXYVariableAttrib _maxValueVarAttrib;

		/// <summary>
		/// Fields tagged with later storage versions all declare a StorageDefaultValue, and each
		/// one matches the value the field gets on construction (0.0 here, false for TwoLineLabels,
		/// true for RotAligned, empty for TLNumRep and FormatStr, DINT for AxisDataType).
		/// </summary>
		[DefaultDuplication(DuplicationMethod.CopyReference)]
		[DefaultSerialization("RotAngle")]
		[StorageVersion("4.1.0.0")]
		[StorageDefaultValue(0.0)]
		private double _rotAngle;

		[DefaultDuplication(DuplicationMethod.CopyReference)]
		[DefaultSerialization("TwoLineLabels")]
		[StorageVersion("4.7.0.0")]
		[StorageDefaultValue(false)]
		private bool _twoLineLabels;

		/// <summary>
		/// Carries no serialization or duplication attributes, and CopyTo never reads NodeIndex, so
		/// a clone's node index stays 0 until the caller sets it.
		/// </summary>
		private int _nodeIndex;

		[DefaultDuplication(DuplicationMethod.CopyContent)]
		[DefaultSerialization("AxisName")]
		[StorageVersion("3.5.12.0")]
		private string _axisName = String.Empty;

		[DefaultDuplication(DuplicationMethod.CopyReference)]
		[DefaultSerialization("AxisPosition")]
		[StorageVersion("3.5.12.0")]
		private EXYAxisPosition _axisPosition = EXYAxisPosition.Axis_Left;

		/// <summary>
		/// Together with _minValue at 0.0, a new axis spans 0 to 100.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.CopyReference)]
		[DefaultSerialization("MaxValue")]
		[StorageVersion("3.5.12.0")]
		private double _maxValue = 100;

		[DefaultDuplication(DuplicationMethod.CopyReference)]
		[DefaultSerialization("BackgroundType")]
		[StorageVersion("3.5.12.0")]
		private EXYAxisBackgroundType _backgroundType = EXYAxisBackgroundType.DrawBackground;

		/// <summary>
		/// Starts at 255, the top of the usual 0 to 255 alpha range, but the setter accepts any int
		/// without clamping.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.CopyReference)]
		[DefaultSerialization("BackgroundAlphaColor")]
		[StorageVersion("3.5.12.0")]
		private int _backgroundAlphaColor = 255;

		[DefaultDuplication(DuplicationMethod.CopyContent)]
		[DefaultSerialization("VariableAxis")]
		[StorageVersion("3.5.12.0")]
		private string _variableAxis = String.Empty;

		[DefaultDuplication(DuplicationMethod.CopyContent)]
		[DefaultSerialization("BackgroundImageID")]
		[StorageVersion("3.5.12.0")]
		private string _backgroundImageID = String.Empty;

		[DefaultDuplication(DuplicationMethod.CopyContent)]
		[DefaultSerialization("LabelID")]
		[StorageVersion("3.5.12.0")]
		private string _labelID = String.Empty;
		
		/// <summary>
		/// Holds level-line objects in an untyped ArrayList, and every reader casts entries to
		/// IXYChartPropertiesLevelLine, so adding anything else would make those casts throw.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.CopyContent)]
		[DefaultSerialization("LevelLines")]
		[StorageVersion("3.5.12.0")]
		private ArrayList _levelLines = new ArrayList();

		[DefaultDuplication(DuplicationMethod.CopyContent)]
		[DefaultSerialization("MinValueVar")]
		[StorageVersion("3.5.13.0")]
		[StorageDefaultValue("")]
		private string _minValueVar = String.Empty;

		[DefaultDuplication(DuplicationMethod.CopyContent)]
		[DefaultSerialization("MaxValueVar")]
		[StorageVersion("3.5.13.0")]
		[StorageDefaultValue("")]
		private string _maxValueVar = String.Empty;

		[DefaultDuplication(DuplicationMethod.CopyReference)]
		[DefaultSerialization("RotAligned")]
		[StorageVersion("4.1.0.0")]
		[StorageDefaultValue(true)]
		private bool _rotAligned = true;

		[DefaultDuplication(DuplicationMethod.CopyContent)]
		[DefaultSerialization("TLNumRep")]
		[StorageVersion("4.1.0.0")]
		[StorageDefaultValue("")]
		private string _tlNumRep = String.Empty;

		[DefaultDuplication(DuplicationMethod.CopyReference)]
		[DefaultSerialization("FormatStr")]
		[StorageVersion("4.7.0.0")]
		[StorageDefaultValue("")]
		private string _formatStr = "";

		[DefaultDuplication(DuplicationMethod.CopyReference)]
		[DefaultSerialization("AxisDataType")]
		[StorageVersion("4.7.0.0")]
		[StorageDefaultValue(TypeClass.DINT)]
		private TypeClass _axisDataType = TypeClass.DINT;

		#endregion

		#region Internal Error structure

		/// <summary>
		/// Pairs a control position with a flag saying whether that position currently has an
		/// error.
		/// </summary>
		private struct S_ERROR
		{
			public EAxControlPosition	ctrlPosition;
			public bool				isPresent;
		}
		/// <summary>
		/// One entry per checked position, all clear at construction; this array has no
		/// serialization attributes and CopyTo does not copy it, so a clone starts with no errors
		/// set.
		/// </summary>
		private S_ERROR[]	s_error = new S_ERROR[] {
				new S_ERROR() { ctrlPosition = EAxControlPosition.Position,		isPresent = false },
				new S_ERROR() { ctrlPosition = EAxControlPosition.Min,			isPresent = false },
				new S_ERROR() { ctrlPosition = EAxControlPosition.Max,			isPresent = false },
				new S_ERROR() { ctrlPosition = EAxControlPosition.AxisVariable,	isPresent = false },
				new S_ERROR() { ctrlPosition = EAxControlPosition.ImageID,		isPresent = false },
				new S_ERROR() { ctrlPosition = EAxControlPosition.LabelID,		isPresent = false },
				new S_ERROR() { ctrlPosition = EAxControlPosition.RotAngle,		isPresent = false },
				new S_ERROR() { ctrlPosition = EAxControlPosition.TLNumRep,		isPresent = false }
			};

		#endregion

		#region constructor
		public XYChartPropertiesAxis()
		{
			// Always creates exactly ten level lines, which is the range GetLevelLineProperties
			// accepts.
			for (int i = 0; i < 10; i++)
			{
				_levelLines.Add(new XYChartPropertiesLevelLine());
			}
		}
		#endregion

		#region ChartAxisproperties (all variables are created with propertyeditor)

		// Interface IXYChartPropertiesAxis
		public int NodeIndex
		{
			get { return _nodeIndex; }
			set { _nodeIndex = value; }
		}

		public String AxisName
		{
			get	{ return _axisName; }
			set { _axisName = value;}
		}

		public EXYAxisPosition AxisPosition
		{
			get { return _axisPosition; }
			set { _axisPosition = value; }
		}

		public double MinValue
		{
			get	{ return _minValue; }
			set { _minValue = value; }
		}

		public double MaxValue
		{
			get { return _maxValue; }
			set { _maxValue = value; }
		}
		
		public bool Autoscale
		{
			get	{ return _autoscale; }
			set { _autoscale = value; }
		}
	
		public INamedStyleColor AxisColor
		{
			get	{ return _axisColor; }
			set { _axisColor = value; }
		}

		public EXYAxisBackgroundType BackgroundType
		{
			get { return _backgroundType; }
			set { _backgroundType = value; }
		}

		public INamedStyleColor BackgroundStyleColor
		{
			get { return _backgroundStyleColor; }
			set { _backgroundStyleColor = value; }
		}

		public int BackgroundAlphaColor
		{
			get { return _backgroundAlphaColor; }
			set { _backgroundAlphaColor = value; }
		}

		public IXYGradientViewEx BackgroundGradient
		{
			get { return _gradientView; }
			set { _gradientView = value; }
		}

		public String VariableAxis
		{
			get { return _variableAxis; }
			set { _variableAxis = value; }
		}

		public int Options
		{
			get { return _options; }
			set { _options = value; }
		}

		public String BackgroundImageID
		{
			get	{ return _backgroundImageID; }
			set	{ _backgroundImageID = value; }
		}
		
		public bool BackgroundUseImageTranspColor
		{
			get	{ return _backgroundUseImageTranspColor; }
			set { _backgroundUseImageTranspColor = value; }
		}

		public INamedStyleColor BackgroundImageTranspColor
		{
			get	{ return _backgroundImageTranspColor; }
			set	{ _backgroundImageTranspColor = value; }
		}

		public EXYBackgroundImageStyle BackgroundImageStyle
		{
			get	{ return _backgroundImageStyle; }
			set	{ _backgroundImageStyle = value; }
		}

		public String LabelID
		{
			get	{ return _labelID; }
			set	{ _labelID = value; }
		}
		
		public bool LabelUseColor
		{
			get	{ return _labelUseColor; }
			set	{ _labelUseColor = value; }
		}

		public INamedStyleColor LabelColor
		{
			get	{ return _labelColor; }
			set	{ _labelColor = value; }
		}

		public int LabelRotation
		{
			get	{ return _labelRotation; }
			set	{ _labelRotation = value; }
		}

		public IXYNamedFontDescription LabelFont
		{
			get	{ return _labelFont; }
			set	{ _labelFont = value; }
		}
		
		public IXYChartPropertiesLevelLine[] LevelLines
		{
			get 
			{
				// Builds a new array on every read, so changing the returned array does not change
				// the list, although the level-line objects inside are the same ones the axis
				// holds.
				IXYChartPropertiesLevelLine[] ret = new IXYChartPropertiesLevelLine[_levelLines.Count];
				for (int i = 0; i < _levelLines.Count; i++)
				{
					ret[i] = (IXYChartPropertiesLevelLine)_levelLines[i];
				}
				return ret;
			}
			// Replaces the whole list; passing null leaves the axis with no level lines, after
			// which IsErrorPresent skips the level-line check.
			set { _levelLines.Clear(); if (value != null) _levelLines.AddRange(value); }
		}
		
		public IXYChartPropertiesLevelLine GetLevelLineProperties(int num)
		{
			IXYChartPropertiesLevelLine ret = null;
			// Indexes outside 0 to 9 return null; inside that range the list must still hold at
			// least num plus one entries, since the index is checked against ten and not against
			// the list's count.
			if (num >= 0 && num < 10) 
			{
				ret = (IXYChartPropertiesLevelLine)_levelLines[num];
			}
			return ret;
		}

		/// <summary>
		/// Returns true as soon as any axis flag is set, and otherwise asks each level line in
		/// turn, so one faulty level line is enough to report an error.
		/// </summary>
		public bool IsErrorPresent()
		{
			int i = 0;
			for (; i < s_error.Length; i++)
			{
				if (s_error[i].isPresent)
					return true;
			}
			for (i = 0; i < _levelLines.Count; i++)
			{
				if (((IXYChartPropertiesLevelLine)_levelLines[i]).IsErrorPresent())
					return true;
			}
			return false;
		}

		/// <summary>
		/// Clone returns an XYChartPropertiesAxis, which implements IXYChartPropertiesAxis4, so the
		/// as-cast yields a usable copy here.
		/// </summary>
		public IXYChartPropertiesAxis CloneInterface()
		{
			return this.Clone() as IXYChartPropertiesAxis;
		}

		public String MinValueVar
		{
			get	{ return _minValueVar; }
			set	{ _minValueVar = value; }
		}

		public EXYVariableAttrib MinValueVarAttrib
		{
			get	{ return _minValueVarAttrib; }
			set	{ _minValueVarAttrib = value; }
		}

		public String MaxValueVar
		{
			get	{ return _maxValueVar; }
			set	{ _maxValueVar = value; }
		}

		public EXYVariableAttrib MaxValueVarAttrib
		{
			get	{ return _maxValueVarAttrib; }
			set	{ _maxValueVarAttrib = value; }
		}

		public double RotAngle
		{
			get	{ return _rotAngle; }
			set	{ _rotAngle = value; }
		}

		public bool RotAligned
		{
			get	{ return _rotAligned; }
			set	{ _rotAligned = value; }
		}

		public String TLNumRep
		{
			get	{ return _tlNumRep; }
			set	{ _tlNumRep = value; }
		}

		public String FormatStr
        {
			get	{ return _formatStr; }
			set	{ _formatStr = value; }
        }

		public bool TwoLineLabels
        {
			get	{ return _twoLineLabels; }
			set	{ _twoLineLabels = value; }
        }

		public TypeClass AxisDataType
		{
			get	{ return _axisDataType; }
			set	{ _axisDataType = value; }
		}

		/// <summary>
		/// Updates only the first entry whose position matches; a position missing from s_error is
		/// ignored silently and sets nothing.
		/// </summary>
		internal void SetErrorPosition(EAxControlPosition controlPosition, bool isPresent)
		{
			for (int i = 0; i < s_error.Length; i++)
			{
				if (s_error[i].ctrlPosition == controlPosition)
				{
					s_error[i].isPresent = isPresent;
					return;
				}
			}
		}

		/// <summary>
		/// A position not listed in s_error reports false, the same answer as a listed position
		/// without an error.
		/// </summary>
		public bool IsSpecificErrorPresent(EAxControlPosition edPosition)
		{
			for (int i = 0; i < s_error.Length; i++)
			{
				if (s_error[i].ctrlPosition == edPosition)
				{
					return s_error[i].isPresent;
				}
			}
			return false;
		}

		#endregion

		/// <summary>
		/// The constructor first creates ten fresh level lines, which CopyTo then replaces with
		/// clones of the source's level lines, so the copy ends up with as many as the source has.
		/// </summary>
		public override object Clone()
		{
			IXYChartPropertiesAxis instance = new XYChartPropertiesAxis() as IXYChartPropertiesAxis;
			// Error flags and NodeIndex are not copied, so the clone keeps the constructor's
			// values for them.
			XYChartPropertiesAxis.CopyTo(this, instance);
			return instance;
		}

		internal static void CopyTo(IXYChartPropertiesAxis source, IXYChartPropertiesAxis dest)
		{
			// If either argument is null, nothing is copied and no exception is raised.
			if (source != null && dest != null)
			{
				// Every access to source.LevelLines builds a new array, but the elements come from
				// the same list, so the indexes stay consistent across the loop.
				int leveLineCount = source.LevelLines.Length;
				IXYChartPropertiesLevelLine[] clonedArray = new IXYChartPropertiesLevelLine[leveLineCount];

				for (int i = 0; i < leveLineCount; i ++)
				{
					// Each level line is duplicated through its own CloneInterface, so source and
					// destination do not share level-line objects.
					clonedArray[i] = source.LevelLines[i].CloneInterface();
				}

				dest.LevelLines = clonedArray;
				dest.AxisName = source.AxisName;
				dest.AxisPosition = source.AxisPosition;
				// Color objects are assigned as the same references rather than cloned, so source
				// and destination share AxisColor, BackgroundStyleColor,
				// BackgroundImageTranspColor and LabelColor.
				dest.AxisColor = source.AxisColor; 
				dest.MinValue = source.MinValue;
				dest.MaxValue = source.MaxValue;
				dest.Autoscale = source.Autoscale;
				dest.AxisColor = source.AxisColor;
				dest.BackgroundType = source.BackgroundType;
				dest.BackgroundStyleColor = source.BackgroundStyleColor;
				dest.BackgroundAlphaColor = source.BackgroundAlphaColor;
				// The gradient, unlike the colors, is duplicated when present, and a null gradient
				// stays null on the destination.
				dest.BackgroundGradient = source.BackgroundGradient != null ? source.BackgroundGradient.CloneInterface() : null;
				dest.VariableAxis = source.VariableAxis;
				dest.Options = source.Options;
				dest.BackgroundImageID = source.BackgroundImageID;
				dest.BackgroundImageTranspColor = source.BackgroundImageTranspColor;
				dest.BackgroundImageStyle = source.BackgroundImageStyle;
				dest.BackgroundUseImageTranspColor = source.BackgroundUseImageTranspColor;
				dest.LabelID = source.LabelID;
				dest.LabelUseColor = source.LabelUseColor;
				dest.LabelColor = source.LabelColor;
				dest.LabelRotation = source.LabelRotation;
				// The font is duplicated the same way, so changing the copy's font does not affect
				// the source.
				dest.LabelFont = source.LabelFont != null ? source.LabelFont.CloneInterface() : null;
				// Copies the fields of the later interfaces after the base set, so an object
				// implementing only IXYChartPropertiesAxis still gets every base field.
				XYChartPropertiesAxis.CopyToIfaceHelper(source, dest);
			}
		}

		/// <summary>
		/// Each interface group is copied only when both source and destination implement it. If
		/// either side lacks it, the destination keeps its current values for those fields. For
		/// example, a source with only IXYChartPropertiesAxis2 copies the min and max variable
		/// fields but leaves RotAngle, FormatStr and the others unchanged.
		/// </summary>
		internal static void CopyToIfaceHelper(IXYChartPropertiesAxis source, IXYChartPropertiesAxis dest)
		{
			IXYChartPropertiesAxis2 srcIface2 = source as IXYChartPropertiesAxis2;
			IXYChartPropertiesAxis2 dstIface2;
			if (srcIface2 != null)
			{
				dstIface2 = dest as IXYChartPropertiesAxis2;
				if (dstIface2 != null)
				{
					dstIface2.MinValueVar = srcIface2.MinValueVar;
					dstIface2.MinValueVarAttrib = srcIface2.MinValueVarAttrib;
					dstIface2.MaxValueVar = srcIface2.MaxValueVar;
					dstIface2.MaxValueVarAttrib = srcIface2.MaxValueVarAttrib;
				}
			}

			// The rotation fields and TLNumRep belong to this interface and are copied only when
			// both objects implement it.
			IXYChartPropertiesAxis3 srcIface3 = source as IXYChartPropertiesAxis3;
			IXYChartPropertiesAxis3 dstIface3;
			if (srcIface3 != null) 
			{
				dstIface3 = dest as IXYChartPropertiesAxis3;
				if (dstIface3 != null)
				{
					dstIface3.RotAngle = srcIface3.RotAngle;
					dstIface3.RotAligned = srcIface3.RotAligned;
					dstIface3.TLNumRep = srcIface3.TLNumRep;
				}
			}

			// FormatStr, TwoLineLabels and AxisDataType come from this interface, which this class
			// implements, so copies between two instances of this class always carry them.
			IXYChartPropertiesAxis4 srcIface4 = source as IXYChartPropertiesAxis4;
			if (srcIface4 != null) 
			{
				IXYChartPropertiesAxis4 dstIface4 = dest as IXYChartPropertiesAxis4;
				if (dstIface4 != null)
				{
					dstIface4.FormatStr = srcIface4.FormatStr;
					dstIface4.TwoLineLabels = srcIface4.TwoLineLabels;
					dstIface4.AxisDataType = srcIface4.AxisDataType;
				}
			}

		}

		// Static factory function
		internal static XYChartPropertiesAxis CreateInstance()
		{
			// Returns a new axis with the same ten default level lines and default settings as the
			// public constructor.
			return new XYChartPropertiesAxis();
		}

	}
}

/*
 * Turns enumerated or small numeric chart settings into diff nodes whose text is a localized name.
 * GenericEnum calls GetEnumText from GetString only when a value is present. Each subclass unboxes
 * the stored value to one specific type and passes it to a Common or Utils helper, sometimes
 * through a display-type mapping first. Some subclasses also compute their icon from the value
 * instead of using a stored one. The constructors each subclass exposes decide which kind of
 * assignment delegate, and so which chart part, it can write to.
 */
using System.Drawing;

using PELTELOR.ElreVia.Command;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.Trace.Common;



namespace PELTELOR.ElreVia.VisualElem.XYChart.Compare.Nodes
{
    using Utils = PELTELOR.ElreVia.VisualElem.Trace.Common.Utils;
	/// <summary>
	/// Generic enum node. On its own it always displays an empty string, because the base
	/// GetEnumText returns empty.
	/// </summary>
	internal class GenericEnum : AbstractDiffGenericNodeWithSimpleValue
	{
		public GenericEnum(IDiffGenericContentProviderBase provider, object value, AssignBGDelegate assignDelegate) : base(provider, value, assignDelegate)
		{}
		public GenericEnum(IDiffGenericContentProviderBase provider, object value, int index, int context, AssignGDDelegate assignDelegate) : base(provider, value, index, context, assignDelegate)
		{}
		public GenericEnum(IDiffGenericContentProviderBase provider, object value, int index, AssignCVDelegate assignDelegate) : base(provider, value, index, assignDelegate)
		{}
		
		public GenericEnum(IDiffGenericContentProviderBase provider, object value, int index, AssignAXDelegate assignDelegate) : base(provider, value, index, assignDelegate)
		{}

		public GenericEnum(IDiffGenericContentProviderBase provider, object value, int index, int indexLvLn, AssignLLDelegate assignDelegate) : base(provider, value, index, indexLvLn, assignDelegate)
		{}


		#region IDiffGenericNodeWithSimpleValue Members

		/// <summary>
		/// A null value or an empty enum text both give an empty string, so subclass GetEnumText
		/// overrides are reached through here only with a non-null value.
		/// </summary>
		public override string GetString()
		{
			string sRet = string.Empty;
			if (_value != null)
			{
				string sEnum = GetEnumText();
				if (!string.IsNullOrEmpty(sEnum))
					sRet = sEnum;
			}
			return sRet;
		}

		/// <summary>
		/// Subclasses override this to unbox _value. The boxed value must match the type they cast
		/// to, or the unbox throws.
		/// </summary>
		public virtual string GetEnumText()
		{
			return string.Empty;
		}

		#endregion
	}

	/// <summary>
	/// The localized name is shown, while the raw value is kept for EqualsFlat and for writing
	/// back.
	/// </summary>
	internal class EnumEXYUpdateType : GenericEnum
	{
		public EnumEXYUpdateType(IDiffGenericContentProviderBase provider, object value, AssignBGDelegate assignDelegate): base(provider, value, assignDelegate)
		{}

		public override string GetEnumText()
		{
			return Common.GetLocalizedName((EXYUpdateType)_value);
		}
	}

	internal class EnumEXYBackgroundType : GenericEnum
	{
		public EnumEXYBackgroundType(IDiffGenericContentProviderBase provider, object value, AssignBGDelegate assignDelegate): base(provider, value, assignDelegate)
		{}

		/// <summary>
		/// The value is first mapped by BgType_to_BgTypeDisplay, and only that mapped value is
		/// localized.
		/// </summary>
		public override string GetEnumText()
		{
			return Common.GetLocalizedName(Common.BgType_to_BgTypeDisplay((EXYBackgroundType)_value));
		}
	}

	internal class EnumEXYAxisBackgroundType : GenericEnum
	{
		public EnumEXYAxisBackgroundType(IDiffGenericContentProviderBase provider, object value, int index, AssignAXDelegate assignDelegate): base(provider, value, index, assignDelegate)
		{}

		public override string GetEnumText()
		{
			// Same two-step mapping as the packet background type, but the value is unboxed as
			// EXYAxisBackgroundType.
			return Common.GetLocalizedName(Common.BgType_to_BgTypeDisplay((EXYAxisBackgroundType)_value));
		}
	}

	internal class EnumEXYBackgroundImageStyle : GenericEnum
	{
		public EnumEXYBackgroundImageStyle(IDiffGenericContentProviderBase provider, object value, AssignBGDelegate assignDelegate): base(provider, value, assignDelegate)
		{}
		public EnumEXYBackgroundImageStyle(IDiffGenericContentProviderBase provider, object value, int index, AssignAXDelegate assignDelegate) : base(provider, value, index, assignDelegate)
		{}

		public override string GetEnumText()
		{
			return Common.GetLocalizedName((EXYBackgroundImageStyle)_value);
		}
	}

	internal class EnumECursorTypes : GenericEnum
	{
		public EnumECursorTypes(IDiffGenericContentProviderBase provider, object value, AssignBGDelegate assignDelegate): base(provider, value, assignDelegate)
		{}

		public override string GetEnumText()
		{
			return Common.GetLocalizedName((ECursorTypes)_value);
		}

		/// <summary>
		/// Overrides the stored icon so that each value shows its own icon. This getter unboxes
		/// _value without a null check.
		/// </summary>
		public override Icon Icon
		{
			get
			{
				return Common.GetIcon((ECursorTypes)_value);
			}
		}
	}
	internal class EnumEGridTypes : GenericEnum
	{
		public EnumEGridTypes(IDiffGenericContentProviderBase provider, object value, AssignBGDelegate assignDelegate): base(provider, value, assignDelegate)
		{}

		public override string GetEnumText()
		{
			return Common.GetLocalizedName((EGridTypes)_value);
		}

		/// <summary>
		/// As with cursor types, the icon comes from the value rather than from the base _icon
		/// field.
		/// </summary>
		public override Icon Icon
		{
			get
			{
				return Common.GetIcon((EGridTypes)_value);
			}
		}
	}

	internal class EnumEZeroLineTypes : GenericEnum
	{
		public EnumEZeroLineTypes(IDiffGenericContentProviderBase provider, object value, AssignBGDelegate assignDelegate) : base(provider, value, assignDelegate)
		{}

		public override string GetEnumText()
		{
			return Common.GetLocalizedName((EZeroLineTypes)_value);
		}
	}

	internal class EnumEPenStyle : GenericEnum
	{
		public EnumEPenStyle(IDiffGenericContentProviderBase provider, object value, AssignBGDelegate assignDelegate) : base(provider, value, assignDelegate)
		{}
		public EnumEPenStyle(IDiffGenericContentProviderBase provider, object value, int index, AssignCVDelegate assignDelegate) : base(provider, value, index, assignDelegate)
		{}
		public EnumEPenStyle(IDiffGenericContentProviderBase provider, object value, int index, int indexLvLn, AssignLLDelegate assignDelegate) : base(provider, value, index, indexLvLn, assignDelegate)
		{}

		/// <summary>
		/// Uses the Trace.Common Utils helpers through the alias rather than Common. The three
		/// constructors let the same node write to the packet, a curve or a level line.
		/// </summary>
		public override string GetEnumText()
		{
			return Utils.GetLocalizedName((EPenStyle)_value);
		}

		public override Icon Icon
		{
			get
			{
				return Utils.GetIcon((EPenStyle)_value);
			}
		}
	}
	internal class EnumLineWidth : GenericEnum
	{
		public EnumLineWidth(IDiffGenericContentProviderBase provider, object value, AssignBGDelegate assignDelegate) : base(provider, value, assignDelegate)
		{}
		public EnumLineWidth(IDiffGenericContentProviderBase provider, object value, int index, AssignCVDelegate assignDelegate) : base(provider, value, index, assignDelegate)
		{}
		public EnumLineWidth(IDiffGenericContentProviderBase provider, object value, int index, int indexLvLn, AssignLLDelegate assignDelegate) : base(provider, value, index, indexLvLn, assignDelegate)
		{}

		/// <summary>
		/// The stored byte is shown one higher, so a stored 0 displays as "1" and a stored 2 as
		/// "3". The value must be a boxed byte.
		/// </summary>
		public override string GetEnumText()
		{
			byte bConvert = (byte)_value;
			++bConvert;
			return bConvert.ToString();
		}

		/// <summary>
		/// A null value falls back to 1, the same number a stored 0 displays, so this icon works
		/// even where GetString would show nothing.
		/// </summary>
		public override Icon Icon
		{
			get
			{
				byte bConvert = (byte)1;
				if (_value != null)
				{
					bConvert = (byte)_value;
					++bConvert;
				}
				return Utils.GetIcon(bConvert);
			}
		}
	}
	/// <summary>
	/// Only a gradient constructor exists, so this node writes through the gradient delegate with
	/// its index and context.
	/// </summary>
	internal class EnumGradientLookType : GenericEnum
	{
		public EnumGradientLookType(IDiffGenericContentProviderBase provider, object value, int index, int context, AssignGDDelegate assignDelegate) : base(provider, value, index, context, assignDelegate)
		{}

		public override string GetEnumText()
		{
			return Common.GetLocalizedName((PELTELOR.ElreVia.PropertyView.GradientLookType)_value);
		}
	}
	internal class EnumEXYCurveChartType : GenericEnum
	{
		public EnumEXYCurveChartType(IDiffGenericContentProviderBase provider, object value, int index, AssignCVDelegate assignDelegate) : base(provider, value, index, assignDelegate)
		{}

		public override string GetEnumText()
		{
			return Common.GetLocalizedName((EXYCurveChartType)_value);
		}
	}
	internal class EnumEXYCurveLineType : GenericEnum
	{
		public EnumEXYCurveLineType(IDiffGenericContentProviderBase provider, object value, int index, AssignCVDelegate assignDelegate) : base(provider, value, index, assignDelegate)
		{}

		public override string GetEnumText()
		{
			return Common.GetLocalizedName((EXYCurveLineType)_value);
		}

		public override Icon Icon
		{
			get
			{
				return Common.GetIcon((EXYCurveLineType)_value);
			}
		}
	}
	internal class EnumEXYPointType : GenericEnum
	{
		public EnumEXYPointType(IDiffGenericContentProviderBase provider, object value, int index, AssignCVDelegate assignDelegate) : base(provider, value, index, assignDelegate)
		{}

		public override string GetEnumText()
		{
			return Common.GetLocalizedName((EXYPointType)_value);
		}

		public override Icon Icon
		{
			get
			{
				return Common.GetIcon((EXYPointType)_value);
			}
		}
	}

	internal class EnumEXYChartBarType : GenericEnum
	{
		public EnumEXYChartBarType(IDiffGenericContentProviderBase provider, object value, int index, AssignCVDelegate assignDelegate) : base(provider, value, index, assignDelegate)
		{}

		public override string GetEnumText()
		{
			return Common.GetLocalizedName((EXYChartBarType)_value);
		}
	}

	internal class EnumEXYAxisPosition : GenericEnum
	{
		public EnumEXYAxisPosition(IDiffGenericContentProviderBase provider, object value, int index, AssignAXDelegate assignDelegate) : base(provider, value, index, assignDelegate)
		{}

		public override string GetEnumText()
		{
			return Common.GetLocalizedName((EXYAxisPosition)_value);
		}
	}

	/// <summary>
	/// Offers both an axis and a level-line constructor, so one rotation node type covers both
	/// targets.
	/// </summary>
	internal class EnumEAxLabelRotation : GenericEnum
	{
		public EnumEAxLabelRotation(IDiffGenericContentProviderBase provider, object value, int index, AssignAXDelegate assignDelegate) : base(provider, value, index, assignDelegate)
		{}

		public EnumEAxLabelRotation(IDiffGenericContentProviderBase provider, object value, int index, int indexLvLn, AssignLLDelegate assignDelegate) : base(provider, value, index, indexLvLn, assignDelegate)
		{}

		public override string GetEnumText()
		{
			return Common.GetLocalizedName((EAxLabelRotation)_value);
		}
	}

	internal class EnumEXYLvLLabelPosition : GenericEnum
	{
		public EnumEXYLvLLabelPosition(IDiffGenericContentProviderBase provider, object value, int index, int indexLvLn, AssignLLDelegate assignDelegate) : base(provider, value, index, indexLvLn, assignDelegate)
		{}

		public override string GetEnumText()
		{
			return Common.GetLocalizedName((EXYLvLLabelPosition)_value);
		}
	}
	internal class EnumEXYCurveFillingType : GenericEnum
	{
		public EnumEXYCurveFillingType(IDiffGenericContentProviderBase provider, object value, int index, AssignCVDelegate assignDelegate) : base(provider, value, index, assignDelegate)
		{}

		public override string GetEnumText()
		{
			// The value is first mapped by CvType_to_CvTypeDisplay, and that mapped value is
			// localized.
			return Common.GetLocalizedName(Common.CvType_to_CvTypeDisplay((EXYCurveFillingType)_value));
		}
	}
}

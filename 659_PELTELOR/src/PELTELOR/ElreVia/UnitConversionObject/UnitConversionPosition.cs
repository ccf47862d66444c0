namespace PELTELOR.ElreVia.UnitConversionObject
{
	using System;

	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// Packs a message source position into one 64-bit value: bits 0–15 hold the info entry, 16–39
	/// the conversion id, 40–43 the detailed kind and 44–47 the general kind. Example:
	/// SetConversionTypePos(5, 3) on a zero position gives 0x100000050003.
	/// </summary>
	[TypeGuid("{9CCBF4BD-6CE7-4329-B758-DE2319B02385}")]
	public class UnitConversionPosition : IUnitConversionSourcePosition2
	{
		#region Fields

		private long _lPositionId;

		// General flags to describe the character type in a general way
		public static Int64 CONVERSIONMASK = (0xFFFFFFL << 16);		// this character belongs to the conversion object Name
		public static Int64 INFOMASK = 0xFFFF;						// 0xFFFF: this character belong to the configured conversion

		/// <summary>
		/// General kinds are values of one 4-bit field, not independent flags. TypeUsesCondition
		/// (3) has the bits of Type and Condition together, and only one kind is set at a time.
		/// </summary>
		public const Int64 Const_Mask				= 0xFL << 44;	// special char at condition variable 1 or 2 or language
		public const Int64 Const_Type				= 0x1L << 44;	// conversion type initialization symbol
		public const Int64 Const_Condition			= 0x2L << 44;	// condition initialization symbol
		public const Int64 Const_TypeUsesCondition	= 0x3L << 44;	// e.g. Switch requires a condition parameter
		public const Int64 Const_ConvName			= 0x4L << 44;	// part of Conversion Object name

		// Corresponding to OnlineChange entry CompileVersion >= V 3.5 SP6
		public const Int64 Const_Mask_Detailed				= 0xFL << 40;
		public const Int64 Const_ConditionLeftValue			= 0x1L << 40;	// switched value
		public const Int64 Const_SwitchRefConversion		= 0x2L << 40;	// switched reference conversion type
		#endregion


		#region Constructors
		public UnitConversionPosition()
		{
		}

		public UnitConversionPosition(long lPositionId)
		{
			_lPositionId = lPositionId;
		}
		#endregion


		#region Position manipulators
		public long SetConversionTypePos(int ConversionId, int TypeInfo)
		{
			// Shift binds tighter than &, so the id is masked to 24 bits before moving to bit 16.
			// Bits are OR-ed in without clearing earlier id or info bits, so the id and info parts
			// should still be zero.
			_lPositionId |= (ConversionId & CONVERSIONMASK >> 16) << 16;	// The first four bytes are the conversion index
			_lPositionId |= (TypeInfo & INFOMASK);							// The second conversion index byte is the specification info type
			// Replaces any other general kind already set.
			ConversionType = true;
			return _lPositionId;
		}

		public long SetConditionSettingPos(int ConversionId, int ConditionInfo)
		{
			_lPositionId |= (ConversionId & CONVERSIONMASK >> 16) << 16;	// The first four bytes are the conversion index
			_lPositionId |= (ConditionInfo & INFOMASK);						// The second conversion index byte is the specification info type
			ConditionSetting = true;
			return _lPositionId;
		}
		#endregion


		#region Properties

		// The complete position data
		public long Position
		{
			get { return _lPositionId; }
			set { _lPositionId = value; }
		}

		// The mask bits that identify the conversion id
		public int ConversionId
		{
			get { return (int)(_lPositionId & CONVERSIONMASK) >> 16; }
			// OR-only: an id set earlier is not cleared.
			set { _lPositionId |= (value & CONVERSIONMASK >> 16) << 16; }
		}

		// The mask bits that contains additional conversion info (e.g. conversion type, conversion name)
		public Int32 InfoEntry
		{
			get { return (int)(_lPositionId & INFOMASK); }
			set { _lPositionId |= (Int32)(value & INFOMASK); }
		}

		// The conversion setting defines the initialization value of the IConversionType (used online and offline)
		public bool ConversionType
		{
			get { return IsGeneralPositionSet(Const_Type); }
			set { SetGeneralPosition(Const_Type, value); }
		}

		// The conversion condition parameter value (used online and offline)
		public bool ConditionSetting
		{
			get { return IsGeneralPositionSet(Const_Condition); }
			set { SetGeneralPosition(Const_Condition, value); }
		}

		// The conversion condition parameter value (used online and offline)
		public bool TypeUsesConditionSetting
		{
			get { return IsGeneralPositionSet(Const_TypeUsesCondition); }
			set { SetGeneralPosition(Const_TypeUsesCondition, value); }
		}

		// The conversion condition parameter compare value specification (used online only)
		public bool ConditionSettingValueLeft
		{
			get { return IsDetailedPositionSet(Const_ConditionLeftValue); }
			set { SetDetailedPosition(Const_ConditionLeftValue, value); }
		}

		public bool SwitchableTypeRefConversionName
		{
			get { return IsDetailedPositionSet(Const_SwitchRefConversion); }
			set { SetDetailedPosition(Const_SwitchRefConversion, value); }
		}

		public bool ConversionName
		{
			get { return IsGeneralPositionSet(Const_ConvName); }
			set { SetGeneralPosition(Const_ConvName, value); }
		}
		#endregion

		#region Private helper functions
		private bool IsGeneralPositionSet(long lValPos)
		{
			return ((_lPositionId & Const_Mask) == lValPos) ? true : false;
		}

		/// <summary>
		/// The whole 4-bit field is cleared first, so setting any general property to false also
		/// removes a different kind set before.
		/// </summary>
		private void SetGeneralPosition(long lValPos, bool bSet)
		{
			_lPositionId &= ~Const_Mask;

			if (bSet)
				_lPositionId |= (lValPos & Const_Mask);
		}
		
		private bool IsDetailedPositionSet(long lValPos)
		{
			return ((_lPositionId & Const_Mask_Detailed) == lValPos) ? true : false;
		}

		/// <summary>
		/// Separate from the general field, so a position can carry one general and one detailed
		/// kind.
		/// </summary>
		private void SetDetailedPosition(long lValPos, bool bSet)
		{
			_lPositionId &= ~Const_Mask_Detailed;

			if (bSet)
				_lPositionId |= (lValPos & Const_Mask_Detailed);
		}
		#endregion
	}
}

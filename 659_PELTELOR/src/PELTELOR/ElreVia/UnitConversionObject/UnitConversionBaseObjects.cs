namespace PELTELOR.ElreVia.UnitConversionObject
{
	using System;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.LanguageModelUtilities;
	using PELTELOR.ElreVia.PlcLogicObject;

	#region UnitConversionBaseObject

	[TypeGuid("{67A80FE1-F960-4052-B2D1-B59286C6FEE8}")]
	[StorageVersion("3.5.4.0")]
	class UnitConversionBaseObjects : GenericObject2, IUnitConversionBase
	{
		#region Fields

		// Base conversion id in the conversion list
		[DefaultSerialization("ConversionId"), StorageVersion("3.5.4.0"), DefaultDuplication(DuplicationMethod.Normal)]
		int _Id;

		// Base conversion name in the conversion list
		[DefaultSerialization("ConversionName"), StorageVersion("3.5.4.0"), DefaultDuplication(DuplicationMethod.Normal)]
		string _ConversionName;

		// Base conversion type (e.g. MathSimple, Lookup)
		[DefaultSerialization("ConversionType"), StorageVersion("3.5.4.0"), DefaultDuplication(DuplicationMethod.Normal)]
		IConversionType _ConversionType;

		// Base conversion setting string (e.g. (Constant=2.3; Order=Converted = Original * Constant))
		[DefaultSerialization("ConversionSetting"), StorageVersion("3.5.4.0"), DefaultDuplication(DuplicationMethod.Normal)]
		string _ConversionSetting;

		// Condition whether this conversion is choosen in case of multiple rules
		[DefaultSerialization("ConversionCondition"), StorageVersion("3.5.4.0"), DefaultDuplication(DuplicationMethod.Normal)]
		ConversionCondition _ConversionCondition;


		// ConditionValue (online switched value)
		[DefaultSerialization("ConditionValue"), StorageVersion("3.5.4.0"), DefaultDuplication(DuplicationMethod.Normal)]
		string _ConditionValue;

		// Conversion FB GUID
		[DefaultSerialization("ConversionFBGuid"), StorageVersion("3.5.4.0"), DefaultDuplication(DuplicationMethod.Normal)]
		Guid _ConversionFBGuid;

		// Convert method GUID
		[DefaultSerialization("MethodConvertGuid"), StorageVersion("3.5.4.0"), DefaultDuplication(DuplicationMethod.Normal)]
		Guid _MethodConvertGuid;

		// Reverse method GUID
		[DefaultSerialization("MethodReverseGuid"), StorageVersion("3.5.4.0"), DefaultDuplication(DuplicationMethod.Normal)]
		Guid _MethodReverseGuid;

		#endregion

		#region Constructors

		// Empty constructor necessary for IArchivable and Clone constructor necessary for ICloneable
		//
		public UnitConversionBaseObjects()
		{
		}

		/// <summary>
		/// The id arrives as a ushort, so this constructor only sets 0 to 65535, though the
		/// ConversionId setter accepts any int. No GUID field has an initializer, so all three are
		/// still Guid.Empty at the checks and each gets a fresh GUID.
		/// </summary>
		public UnitConversionBaseObjects(ushort id, string name, IConversionType type, string setting, ConversionCondition condition, string conditionvalue)
		{
			_Id = id;
			_ConversionName = name;
			_ConversionType = type;
			_ConversionSetting = setting;
			_ConversionCondition = condition;
			_ConditionValue = conditionvalue;

			if (_ConversionFBGuid == Guid.Empty)
				_ConversionFBGuid = Guid.NewGuid();

			if (_MethodConvertGuid == Guid.Empty)
				_MethodConvertGuid = Guid.NewGuid();

			if (_MethodReverseGuid == Guid.Empty)
				_MethodReverseGuid = Guid.NewGuid();
		}

		/// <summary>
		/// Keeps any GUIDs the caller passes and replaces only the empty ones. For example, passing
		/// a known FB GUID with Guid.Empty for both methods keeps the FB GUID and generates two new
		/// method GUIDs.
		/// </summary>
		public UnitConversionBaseObjects(ushort id, string name, IConversionType type, string setting, ConversionCondition condition, string conditionvalue, Guid FBGuid, Guid ConvertGuid, Guid ReverseGuid)
		{
			_Id = id;
			_ConversionName = name;
			_ConversionType = type;
			_ConversionSetting = setting;
			_ConversionCondition = condition;
			_ConditionValue = conditionvalue;

			_ConversionFBGuid = FBGuid;
			_MethodConvertGuid = ConvertGuid;
			_MethodReverseGuid = ReverseGuid;

			if (_ConversionFBGuid == Guid.Empty)
				_ConversionFBGuid = Guid.NewGuid();

			if (_MethodConvertGuid == Guid.Empty)
				_MethodConvertGuid = Guid.NewGuid();

			if (_MethodReverseGuid == Guid.Empty)
				_MethodReverseGuid = Guid.NewGuid();
		}

		#endregion


		#region Properties
		public int ConversionId
		{
			get { return _Id; }
			set { _Id = value; }
		}

		public string ConversionName
		{
			get { return _ConversionName; }

			// An empty string is ignored and the old name stays; null is stored, since null does
			// not equal string.Empty.
			set
			{
				if (value != string.Empty)
					_ConversionName = value;
			}
		}

		public IConversionType ConversionType
		{
			get { return _ConversionType; }
			set { _ConversionType = value; }
		}
		/// <summary>
		/// Virtual, so a derived conversion type can change how its setting string is read or
		/// stored.
		/// </summary>
		public virtual string ConversionSetting
		{
			get { return _ConversionSetting; }
			set { _ConversionSetting = value; }
		}

		public ConversionCondition ConversionCondition
		{
			get { return _ConversionCondition; }
			set { _ConversionCondition = value; }
		}

		public string ConditionValue
		{
			get { return _ConditionValue; }
			set { _ConditionValue = value; }
		}
		

		/// <summary>
		/// Unlike the constructors, the GUID setters store Guid.Empty as given.
		/// </summary>
		public Guid ConversionFBGuid
		{
			get { return _ConversionFBGuid; }
			set { _ConversionFBGuid = value; }
		}

		public Guid MethodConvertGuid
		{
			get { return _MethodConvertGuid; }
			set { _MethodConvertGuid = value; }
		}

		public Guid MethodReverseGuid
		{
			get { return _MethodReverseGuid; }
			set { _MethodReverseGuid= value; }
		}
		#endregion
	}
	#endregion
}

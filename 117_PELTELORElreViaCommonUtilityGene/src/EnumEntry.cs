/*
 * Holds one enum entry: an identifier, its numeric value and the key used to find a localized
 * display name. EnumValueTemplate keeps these entries in a list and searches them by identifier or
 * by value.
 */
namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
	/// <summary>
	/// Entry of an enum value template: identifier, numeric value and localization key.
	/// </summary>
	#region AttributesOfClass
	[PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{4185E6DA-1717-44c9-B705-102861764479}")]
	[PELTELOR.ElreVia.Core.Components.StorageVersion("3.3.0.0")]
	#endregion
	public class EnumEntry : PELTELOR.ElreVia.Core.Objects.GenericObject2
	{
		#region Attributes
		/// <summary>
		/// Compared with input text by the template's comparer, which ignores case by default.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.3.0.0")]
		[Core.Objects.DefaultSerialization("Identifier")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Normal)]
		protected string _stIdentifier;
		/// <summary>
		/// Numeric value. The template does not reject duplicates, and its lookups return the first
		/// entry in list order that matches.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.3.0.0")]
		[Core.Objects.DefaultSerialization("Value")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Normal)]
		protected long _lValue;
		/// <summary>
		/// Key into the template's LocalizationTable.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.3.0.0")]
		[Core.Objects.DefaultSerialization("Key")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Normal)]
		protected string _stKey;
		#endregion
		#region Construction/destruction
		//================================================================================
		public EnumEntry() { }
		/// <summary>
		/// Constructor; the identifier is used as key when no key is given.
		/// </summary>
		//================================================================================
		public EnumEntry(string Identifier, long Value, string Key)
		{
			// Only null falls back to the identifier. An empty key is kept as given. For example,
			// ("S1", 0, null) stores the key "S1".
			if (Key == null)
				Key = Identifier;
			_stIdentifier = Identifier;
			_lValue = Value;
			_stKey = Key;
		}
		#endregion
		#region Properties
		//================================================================================
		public string Identifier
		{
			get { return _stIdentifier; }
		}
		//================================================================================
		public long Value
		{
			get { return _lValue; }
		}
		//================================================================================
		public string Key
		{
			get { return _stKey; }
		}
		#endregion
	} // end of EnumEntry

} // end of GenericValue

/*	ShortDescription: Implementation of base class for value plugins
 *
 * 	Abstract based value class
 *
 *	==== implementation =====
 *	- Abstract based value class which is base class for all values that are
 *		based on a data type. The type text is the name of the base type.
 */

using System;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
	/// <summary>
	/// Base class implementation of abstract datatype values.
	/// </summary>
	#region AttributesOfClass
	[PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{C8305076-921B-4f2e-98A6-A4439621AEC6}")]
	[PELTELOR.ElreVia.Core.Components.StorageVersion("3.3.0.0")]
	#endregion
	public abstract class AbstractBasedValue : AbstractValue
	{
		#region Attributes
		/// <summary>
		/// Type name used as TypeText; stays null when built with the parameterless constructor
		/// until deserialization fills it.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.3.0.0")]
		[Core.Objects.DefaultSerialization("BaseType")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Normal)]
		protected string _stBaseType;
		#endregion
		#region Construction/Destruction
		//================================================================================
		public AbstractBasedValue() { }
		/// <summary>
		/// Constructor initializing the variable _stBaseType.
		/// </summary>
		//================================================================================
		public AbstractBasedValue(string stBaseType)
		{
			_stBaseType = stBaseType;
		}
		#endregion
		#region IGenericValue
		/// <summary>
		/// Property to get the base type of the value.
		/// </summary>
		//================================================================================
		// type:	String
		// access:	read
		// note:	throws no exceptions
		//================================================================================
		public string BaseType
		{
			get
			{
				return _stBaseType;
			}
		}
		//================================================================================
		public override string TypeText
		{
			// Based values report their base type name, for example DINT, as type text.
			get { return BaseType; }
		}
		#endregion

	} // end of AbstractBasedValue

} // end of GenericValue

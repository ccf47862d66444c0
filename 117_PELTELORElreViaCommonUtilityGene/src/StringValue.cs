/*	ShortDescription: Implementation of value plugins
 *
 * 	String value for themed value editor control
 *
 *	==== implementation =====
 *	- String value class
 */

using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
	/// <summary>
	/// String value.
	/// </summary>
	#region AttributesOfClass
	//---------------------------------------------------------------------------
	[PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{778C8BAC-3FA0-41e1-99D3-2B628D12D3E5}")]
	[PELTELOR.ElreVia.Core.Components.StorageVersion("3.3.0.0")]
	#endregion
	public class StringValue : AbstractValue, IStringValue
	{
		#region Construction/destruction
		//================================================================================
		// signature:	() void
		// access:	public
		//================================================================================
		public StringValue()
		{		}
		#endregion
		#region IStringValue
		/// <summary>
		/// Plain alias for Value, so setting it raises ValueChanged.
		/// </summary>
		public string TypedValue
		{
			get
			{
				return Value;
			}
			set
			{
				Value = value;
			}

		}
		public int Length
		{
			get
			{
				// Throws if Value was set to null.
				return Value.Length;				
			}
		}
		#endregion

		#region IGenericValue
		/// <summary>
		/// Property to get the type text of the value.
		/// </summary>
		//================================================================================
		// type:	String
		// access:	read
		//================================================================================
		public override string TypeText
		{
			get
			{
				// The length reflects the current content, for example "abc" gives STRING(3).
				return string.Format("STRING({0:d})", Length);
			}
		}
		#endregion


	} // end of StringValue

} // end of GenericValue

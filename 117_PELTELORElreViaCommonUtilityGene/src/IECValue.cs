/*	ShortDescription: Implementation of value plugins
 *
 * 	IEC value
 *
 *	==== implementation =====
 *	IEC value
 */

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
	/// <summary>
	/// IEC value.
	/// </summary>
	#region AttributesOfClass
	//---------------------------------------------------------------------------
	[PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{502EB901-A808-4ffc-80DE-8DFBC791C554}")]
	[PELTELOR.ElreVia.Core.Components.StorageVersion("3.3.0.0")]
	#endregion
	public class IECValue : AbstractBasedValue, IIECValue
	{
		#region Construction/destruction
		//================================================================================
		// signature:	() void
		// access:	public
		//================================================================================
		public IECValue()
		{		}
		/// <summary>
		/// Constructor initializing the datatype.
		/// </summary>
		//================================================================================
		public IECValue(string stBaseType)
			: base(stBaseType)
		{		}
		#endregion

		#region Implementation of interface IGenericValue

		//================================================================================
		public override bool Validate(string stValue, out string stMessage)
		{
			// Any text is accepted; no check against the base type is made.
			stMessage = string.Empty;
			return true;
		}
		#endregion

	} // end of IECValue

} // end of GenericValue

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
	/// <summary>
	/// Template for a IEC value.
	/// </summary>
	#region AttributesOfClass
	//---------------------------------------------------------------------------
	[PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{7576F34D-6CAF-4414-8B41-4E49665080E3}")]
	[PELTELOR.ElreVia.Core.Components.StorageVersion("3.3.0.0")]
	#endregion
	public class IECValueTemplate : ValueTemplate, IIECValueTemplate
	{
		// <summary>
		// Default construction/destruction.
		// </summary>
		//================================================================================
		public IECValueTemplate()
		{		}
	} // end of IECValueTemplate
} // end of CommonUtility

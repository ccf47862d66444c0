namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
	/// <summary>
	/// Base class for a generic value template.
	/// </summary>
	#region AttributesOfClass
	//---------------------------------------------------------------------------
	[PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{EC72E0FC-2A61-4c55-96BE-AE13100F9CBE}")]
	[PELTELOR.ElreVia.Core.Components.StorageVersion("3.3.0.0")]
	#endregion
	public abstract class ValueTemplate : PELTELOR.ElreVia.Core.Objects.GenericObject2, IGenericValueTemplate
	{
		#region Attributes
		// <summary>
		// type
		// </summary>
		protected string _stBaseType;
		#endregion
		#region Construction/destruction
		//================================================================================
		// signature:	() void
		// access:	public
		//================================================================================
		public ValueTemplate() { }
		#endregion

		#region IGenericValueTemplate

		// <summary>
		// Get and set type of template.
		// </summary>
		//================================================================================
		public string BaseType
		{
			// Base type name handed to the values the factory creates from this template.
			get
			{
				return _stBaseType;
			}
			set
			{
				_stBaseType = value;
			}
		}

		#endregion
	} // end of ValueTemplate

} // end of CommonUtility
